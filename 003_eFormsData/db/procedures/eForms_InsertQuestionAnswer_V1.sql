-- Adds a question with its answers to a section of a form (FormCreationManager.InsertQuestionAnswer). A @Sequence
-- of 0 puts it last in the section; @ParentQuestion/@ParentAnswer make it a child question (of a row-column question,
-- or shown when the parent's answer is chosen). Result sets: the question, its answers, the designer properties of its
-- control, the file types. Nothing is added to a section that is not in the form.
CREATE PROCEDURE dbo.eForms_InsertQuestionAnswer_V1
    @TemplateId INT,
    @QuestionText NVARCHAR(MAX),
    @QuestionCategoryId INT,
    @AllowComment BIT = 0,
    @AllowPhoto BIT = 0,
    @MandateComment BIT = 0,
    @MandatePhoto BIT = 0,
    @MandateAnswer BIT = 0,
    @Sequence INT = 0,
    @IsPrint BIT = 0,
    @IsReadOnly BIT = 0,
    @ParentQuestion INT = 0,
    @ParentAnswer INT = 0,
    @CreatedOn DATETIME2 = NULL,
    @CreatedBy NVARCHAR(256) = NULL,
    @ModifiedOn DATETIME2 = NULL,
    @ModifiedBy NVARCHAR(256) = NULL,
    @AnsFormatting INT = 0,
    @AllowVideo BIT = 0,
    @AllowDocument BIT = 0,
    @MandateVideo BIT = 0,
    @MandateDocument BIT = 0,
    @MinimumImages INT = 0,
    @MaximumImages INT = 0,
    @MinimumVideos INT = 0,
    @MaximumVideos INT = 0,
    @MinimumDocs INT = 0,
    @MaximumDocs INT = 0,
    @IsRepeater BIT = 0,
    @tblAnswer dbo.AnswerTableType READONLY,
    @MaxCharAnsTextBox NVARCHAR(256) = NULL,
    @SearchId INT = 0,
    @IsSignLayoutVisible BIT = 0,
    @Hyperlink NVARCHAR(MAX) = NULL
AS
BEGIN
    INSERT INTO dbo.MstQuestion (TemplateId, QuestionCategoryId, QuestionText, Sequence, IsDelete, AnsFormatting, IsRepeater, RepeaterParent,
        ParentQuestion, ParentAnswer, AllowComment, AllowPhoto, AllowVideo, AllowDocument, MandateComment, MandatePhoto, MandateVideo,
        MandateDocument, MandateAnswer, MinimumImages, MaximumImages, MinimumVideos, MaximumVideos, MinimumDocs, MaximumDocs,
        MandateSignature, MandateSignatureName, IsPrint, IsReadOnly, HiddenOnForm, HiddenOnReport, MaxSizeDuration, FileTypes,
        MaxCharAnsTextBox, SearchId, IsSignLayoutVisible, Hyperlink, CreatedOn, CreatedBy)
    SELECT @TemplateId, c.QuestionCategoryId, @QuestionText,
        CASE WHEN ISNULL(@Sequence, 0) > 0 THEN @Sequence
             ELSE (SELECT ISNULL(MAX(s.Sequence), 0) + 1 FROM dbo.MstQuestion s WHERE s.QuestionCategoryId = c.QuestionCategoryId AND s.IsDelete = 0
                   AND ISNULL(s.ParentQuestion, 0) = ISNULL(@ParentQuestion, 0)) END,
        0, ISNULL(@AnsFormatting, 0), ISNULL(@IsRepeater, 0), 0, ISNULL(@ParentQuestion, 0), ISNULL(@ParentAnswer, 0),
        ISNULL(@AllowComment, 0), ISNULL(@AllowPhoto, 0), ISNULL(@AllowVideo, 0), ISNULL(@AllowDocument, 0), ISNULL(@MandateComment, 0),
        ISNULL(@MandatePhoto, 0), ISNULL(@MandateVideo, 0), ISNULL(@MandateDocument, 0), ISNULL(@MandateAnswer, 0),
        ISNULL(@MinimumImages, 0), ISNULL(@MaximumImages, 0), ISNULL(@MinimumVideos, 0), ISNULL(@MaximumVideos, 0),
        ISNULL(@MinimumDocs, 0), ISNULL(@MaximumDocs, 0), 0, 0, ISNULL(@IsPrint, 0), ISNULL(@IsReadOnly, 0), 0, 0, NULL, NULL,
        @MaxCharAnsTextBox, ISNULL(@SearchId, 0), ISNULL(@IsSignLayoutVisible, 0), @Hyperlink, GETUTCDATE(), @CreatedBy
    FROM dbo.MstQuestionCategory c
    WHERE c.QuestionCategoryId = @QuestionCategoryId AND c.TemplateId = @TemplateId AND c.IsDelete = 0;
    DECLARE @QuestionId INT = CASE WHEN @@ROWCOUNT > 0 THEN SCOPE_IDENTITY() ELSE 0 END;
    INSERT INTO dbo.MstQuestionAnswerMapping (QuestionId, IsDelete, CreatedOn, CreatedBy, AnswerText, AnswerTypeId, AnswerCode, AllowComment, AllowPhoto, MinimumImages, MaximumImages,
        MandateComment, MandatePhoto, DynamicDataSourceId, StaticDataSourceName, AutopopulateFiledName, AllowVideo, MinimumVideos,
        MaximumVideos, MandateVideo, AllowDocument, MinimumDocs, MaximumDocs, MandateDocument, MandateSOSegment, ParamVal)
    SELECT @QuestionId, 0, GETUTCDATE(), ISNULL(t.CreatedBy, @CreatedBy), t.AnswerText, t.AnswerTypeId, ISNULL(t.AnswerCode, 0), ISNULL(t.AllowComment, 0), ISNULL(t.AllowPhoto, 0),
        ISNULL(t.MinimumImages, 0), ISNULL(t.MaximumImages, 0), ISNULL(t.MandateComment, 0), ISNULL(t.MandatePhoto, 0),
        ISNULL(t.DynamicDataSourceId, 0), t.StaticDataSourceName, t.AutopopulateFiledName, ISNULL(t.AllowVideo, 0),
        ISNULL(t.MinimumVideos, 0), ISNULL(t.MaximumVideos, 0), ISNULL(t.MandateVideo, 0), ISNULL(t.AllowDocument, 0),
        ISNULL(t.MinimumDocs, 0), ISNULL(t.MaximumDocs, 0), ISNULL(t.MandateDocument, 0), ISNULL(t.MandateSOSegment, 0), t.ParamVal
    FROM @tblAnswer t
    WHERE @QuestionId > 0;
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
