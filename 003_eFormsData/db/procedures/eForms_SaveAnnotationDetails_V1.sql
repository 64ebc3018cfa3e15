-- An annotation drawn on an uploaded photo (TransactionManager.SaveFileUploadCommonData): @AnnotationsDetailId is the
-- device's number of it; saving the same number for the same photo again replaces it. Returns its id.
CREATE PROCEDURE dbo.eForms_SaveAnnotationDetails_V1
    @AnnotationsDetailId NVARCHAR(50) = NULL,
    @FileId INT,
    @Comments NVARCHAR(MAX) = NULL,
    @Points NVARCHAR(MAX) = NULL,
    @CreatedBy NVARCHAR(256) = NULL
AS
BEGIN
    UPDATE dbo.TrnAnnotationDetails
    SET Comments = @Comments, Points = @Points
    WHERE FileId = @FileId AND CAST(AnnotationsDetailId AS NVARCHAR(50)) = @AnnotationsDetailId;
    INSERT INTO dbo.TrnAnnotationDetails (FileId, Comments, Points, CreatedOn, CreatedBy)
    SELECT f.FileId, @Comments, @Points, GETUTCDATE(), @CreatedBy
    FROM dbo.TrnFileUploadDetails f
    WHERE f.FileId = @FileId
      AND NOT EXISTS (SELECT 1 FROM dbo.TrnAnnotationDetails a WHERE a.FileId = @FileId AND CAST(a.AnnotationsDetailId AS NVARCHAR(50)) = @AnnotationsDetailId);
    SELECT TOP 1 AnnotationsDetailId AS AnnotationId
    FROM dbo.TrnAnnotationDetails
    WHERE FileId = @FileId
    ORDER BY AnnotationsDetailId DESC;
END
