-- One question of the designer with its answers (FormCreationManager.GetQueAnsByQueId, GetTemplateData). Result sets
-- as eForms_InsertQuestionAnswer.
CREATE PROCEDURE dbo.eForms_GetQueAnsByQueId_V1
    @QuestionId INT
AS
BEGIN
    SELECT q.QuestionId, q.TemplateId, q.QuestionText, q.QuestionCategoryId, q.AllowComment, q.AllowPhoto, q.AllowVideo,
           q.AllowDocument, q.MandateComment, q.MandatePhoto, q.MandateVideo, q.MandateDocument, q.MandateAnswer, q.MinimumImages,
           q.MaximumImages, q.MinimumVideos, q.MaximumVideos, q.MinimumDocs, q.MaximumDocs, q.MandateSignature,
           q.MandateSignatureName, q.Sequence, q.IsPrint, q.IsReadOnly, q.HiddenOnForm, q.HiddenOnReport,
           ISNULL(q.ParentQuestion, 0) AS ParentQuestion, ISNULL(q.ParentAnswer, 0) AS ParentAnswer,
           ISNULL(q.AnsFormatting, 0) AS AnsFormatting, q.MaxSizeDuration, q.FileTypes, CAST(ISNULL(q.IsRepeater, 0) AS BIT) AS IsRepeater,
           ISNULL(q.RepeaterParent, 0) AS RepeaterParent, q.MaxCharAnsTextBox, q.SearchId, q.IsSignLayoutVisible, q.Hyperlink,
           CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.MstQuestion d WHERE d.ParentQuestion = q.QuestionId AND d.ParentAnswer <> 0
                                  AND d.IsDelete = 0) THEN 1 ELSE 0 END AS BIT) AS IsParent
    FROM dbo.MstQuestion q
    WHERE q.QuestionId = @QuestionId AND q.IsDelete = 0;
    SELECT a.AnswerId, a.QuestionId, a.AnswerTypeId, t.AnswerType, a.AnswerCode, a.AnswerText, a.AllowComment, a.AllowPhoto,
           a.MandateComment, a.MandatePhoto, a.MinimumImages, a.MaximumImages, a.DynamicDataSourceId AS DynamicDataSourceID,
           a.StaticDataSourceName, a.AutopopulateFiledName, a.AllowVideo, a.MinimumVideos, a.MaximumVideos, a.MandateVideo,
           a.AllowDocument, a.MinimumDocs, a.MaximumDocs, a.MandateDocument, a.MandateSOSegment, a.ParamVal
    FROM dbo.MstQuestionAnswerMapping a
    LEFT JOIN dbo.MstAnswerType t ON t.AnswerTypeId = a.AnswerTypeId
    WHERE a.QuestionId = @QuestionId AND a.IsDelete = 0
    ORDER BY a.AnswerId;
    SELECT p.PropId, p.PropertyName, p.ControlId, p.IsQuestionProp, p.VisibilityStatus
    FROM dbo.MstPropertyMapping p
    WHERE p.ControlId IN (SELECT a.AnswerTypeId FROM dbo.MstQuestionAnswerMapping a WHERE a.QuestionId = @QuestionId AND a.IsDelete = 0)
    ORDER BY p.PropId;
    SELECT FileTypeId, FileTypeName, FileTypeDesc, FileTypeCategory
    FROM dbo.MstFileType
    ORDER BY FileTypeId;
END
