-- The annotations drawn on an uploaded photo (DocumentManager.GetAnnotations).
CREATE PROCEDURE dbo.eForms_GetAnnotations_V1
    @FileId INT
AS
BEGIN
    SELECT AnnotationsDetailId, FileId, Comments, Points
    FROM dbo.TrnAnnotationDetails
    WHERE FileId = @FileId
    ORDER BY AnnotationsDetailId;
END
