-- Copies a question with its answers to the end of its section (FormCreationManager.CopyQuestion); the rows of a
-- row-column question are copied with it. The copy is the user's (@UserId). Result sets as eForms_InsertQuestionAnswer.
CREATE PROCEDURE dbo.eForms_CopyQuestion_V1
    @UserId INT,
    @QuestionId INT
AS
BEGIN
    DECLARE @UserName NVARCHAR(256) = (SELECT u.UserName FROM dbo.MstUser u WHERE u.UserId = @UserId);
    INSERT INTO dbo.MstQuestion (TemplateId, QuestionCategoryId, QuestionText, Sequence, IsDelete, AnsFormatting, IsRepeater, RepeaterParent,
        ParentQuestion, ParentAnswer, AllowComment, AllowPhoto, AllowVideo, AllowDocument, MandateComment, MandatePhoto, MandateVideo,
        MandateDocument, MandateAnswer, MinimumImages, MaximumImages, MinimumVideos, MaximumVideos, MinimumDocs, MaximumDocs,
        MandateSignature, MandateSignatureName, IsPrint, IsReadOnly, HiddenOnForm, HiddenOnReport, MaxSizeDuration, FileTypes,
        MaxCharAnsTextBox, SearchId, IsSignLayoutVisible, Hyperlink, CreatedOn, CreatedBy, SourceId)
    SELECT q.TemplateId, q.QuestionCategoryId, q.QuestionText,
        (SELECT ISNULL(MAX(s.Sequence), 0) + 1 FROM dbo.MstQuestion s WHERE s.QuestionCategoryId = q.QuestionCategoryId AND s.IsDelete = 0
                   AND ISNULL(s.ParentQuestion, 0) = ISNULL(q.ParentQuestion, 0)),
        0, q.AnsFormatting, q.IsRepeater, q.RepeaterParent, q.ParentQuestion, q.ParentAnswer, q.AllowComment, q.AllowPhoto, q.AllowVideo,
        q.AllowDocument, q.MandateComment, q.MandatePhoto, q.MandateVideo, q.MandateDocument, q.MandateAnswer, q.MinimumImages,
        q.MaximumImages, q.MinimumVideos, q.MaximumVideos, q.MinimumDocs, q.MaximumDocs, q.MandateSignature, q.MandateSignatureName,
        q.IsPrint, q.IsReadOnly, q.HiddenOnForm, q.HiddenOnReport, q.MaxSizeDuration, q.FileTypes, q.MaxCharAnsTextBox, q.SearchId,
        q.IsSignLayoutVisible, q.Hyperlink, GETUTCDATE(), @UserName, q.QuestionId
    FROM dbo.MstQuestion q
    WHERE q.QuestionId = @QuestionId AND q.IsDelete = 0;
    DECLARE @NewQuestionId INT = CASE WHEN @@ROWCOUNT > 0 THEN SCOPE_IDENTITY() ELSE 0 END;
    INSERT INTO dbo.MstQuestion (TemplateId, QuestionCategoryId, QuestionText, Sequence, IsDelete, AnsFormatting, IsRepeater, RepeaterParent,
        ParentQuestion, ParentAnswer, AllowComment, AllowPhoto, AllowVideo, AllowDocument, MandateComment, MandatePhoto, MandateVideo,
        MandateDocument, MandateAnswer, MinimumImages, MaximumImages, MinimumVideos, MaximumVideos, MinimumDocs, MaximumDocs,
        MandateSignature, MandateSignatureName, IsPrint, IsReadOnly, HiddenOnForm, HiddenOnReport, MaxSizeDuration, FileTypes,
        MaxCharAnsTextBox, SearchId, IsSignLayoutVisible, Hyperlink, CreatedOn, CreatedBy, SourceId)
    SELECT q.TemplateId, q.QuestionCategoryId, q.QuestionText, q.Sequence, 0, q.AnsFormatting, q.IsRepeater, q.RepeaterParent,
        @NewQuestionId, 0, q.AllowComment, q.AllowPhoto, q.AllowVideo, q.AllowDocument, q.MandateComment, q.MandatePhoto, q.MandateVideo,
        q.MandateDocument, q.MandateAnswer, q.MinimumImages, q.MaximumImages, q.MinimumVideos, q.MaximumVideos, q.MinimumDocs,
        q.MaximumDocs, q.MandateSignature, q.MandateSignatureName, q.IsPrint, q.IsReadOnly, q.HiddenOnForm, q.HiddenOnReport,
        q.MaxSizeDuration, q.FileTypes, q.MaxCharAnsTextBox, q.SearchId, q.IsSignLayoutVisible, q.Hyperlink, GETUTCDATE(), @UserName,
        q.QuestionId
    FROM dbo.MstQuestion q
    WHERE @NewQuestionId > 0 AND q.ParentQuestion = @QuestionId AND ISNULL(q.ParentAnswer, 0) = 0 AND q.IsDelete = 0
    ORDER BY q.QuestionId;
    INSERT INTO dbo.MstQuestionAnswerMapping (QuestionId, IsDelete, CreatedOn, CreatedBy, AnswerText, AnswerTypeId, AnswerCode, AllowComment, AllowPhoto, MinimumImages, MaximumImages,
        MandateComment, MandatePhoto, DynamicDataSourceId, StaticDataSourceName, AutopopulateFiledName, AllowVideo, MinimumVideos,
        MaximumVideos, MandateVideo, AllowDocument, MinimumDocs, MaximumDocs, MandateDocument, MandateSOSegment, ParamVal)
    SELECT n.QuestionId, 0, GETUTCDATE(), @UserName, a.AnswerText, a.AnswerTypeId, ISNULL(a.AnswerCode, 0), ISNULL(a.AllowComment, 0), ISNULL(a.AllowPhoto, 0),
        ISNULL(a.MinimumImages, 0), ISNULL(a.MaximumImages, 0), ISNULL(a.MandateComment, 0), ISNULL(a.MandatePhoto, 0),
        ISNULL(a.DynamicDataSourceId, 0), a.StaticDataSourceName, a.AutopopulateFiledName, ISNULL(a.AllowVideo, 0),
        ISNULL(a.MinimumVideos, 0), ISNULL(a.MaximumVideos, 0), ISNULL(a.MandateVideo, 0), ISNULL(a.AllowDocument, 0),
        ISNULL(a.MinimumDocs, 0), ISNULL(a.MaximumDocs, 0), ISNULL(a.MandateDocument, 0), ISNULL(a.MandateSOSegment, 0), a.ParamVal
    FROM dbo.MstQuestionAnswerMapping a
    JOIN dbo.MstQuestion n ON n.SourceId = a.QuestionId AND (n.QuestionId = @NewQuestionId OR n.ParentQuestion = @NewQuestionId)
    WHERE @NewQuestionId > 0 AND a.IsDelete = 0
    ORDER BY n.QuestionId, a.AnswerId;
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
    WHERE q.QuestionId = @NewQuestionId AND q.IsDelete = 0;
    SELECT a.AnswerId, a.QuestionId, a.AnswerTypeId, t.AnswerType, a.AnswerCode, a.AnswerText, a.AllowComment, a.AllowPhoto,
           a.MandateComment, a.MandatePhoto, a.MinimumImages, a.MaximumImages, a.DynamicDataSourceId AS DynamicDataSourceID,
           a.StaticDataSourceName, a.AutopopulateFiledName, a.AllowVideo, a.MinimumVideos, a.MaximumVideos, a.MandateVideo,
           a.AllowDocument, a.MinimumDocs, a.MaximumDocs, a.MandateDocument, a.MandateSOSegment, a.ParamVal
    FROM dbo.MstQuestionAnswerMapping a
    LEFT JOIN dbo.MstAnswerType t ON t.AnswerTypeId = a.AnswerTypeId
    WHERE a.QuestionId = @NewQuestionId AND a.IsDelete = 0
    ORDER BY a.AnswerId;
    SELECT p.PropId, p.PropertyName, p.ControlId, p.IsQuestionProp, p.VisibilityStatus
    FROM dbo.MstPropertyMapping p
    WHERE p.ControlId IN (SELECT a.AnswerTypeId FROM dbo.MstQuestionAnswerMapping a WHERE a.QuestionId = @NewQuestionId AND a.IsDelete = 0)
    ORDER BY p.PropId;
    SELECT FileTypeId, FileTypeName, FileTypeDesc, FileTypeCategory
    FROM dbo.MstFileType
    ORDER BY FileTypeId;
END
