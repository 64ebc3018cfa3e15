-- Saves a question of the designer (FormCreationManager.UpdateQuestionAnswer): a @QuestionId of 0 adds it to the
-- section (a new row of a row-column question), else the question is updated. Answers of @tblAnswer with an
-- AnswerId are updated, the others added (removed answers are deleted by eForms_DeleteAnswer before). Result sets as
-- eForms_InsertQuestionAnswer.
CREATE PROCEDURE dbo.eForms_UpdateQuestionAnswer_V1
    @TemplateId INT,
    @QuestionId INT = 0,
    @QuestionText NVARCHAR(MAX),
    @QuestionCategoryId INT,
    @AllowComment BIT = 0,
    @AllowPhoto BIT = 0,
    @MandateComment BIT = 0,
    @MandatePhoto BIT = 0,
    @MandateAnswer BIT = 0,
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
    @MandateSign BIT = 0,
    @MandateSignName BIT = 0,
    @Sequence INT = 0,
    @IsPrint BIT = 0,
    @IsReadOnly BIT = 0,
    @HiddenOnForm BIT = 0,
    @HiddenOnReport BIT = 0,
    @ChildQuestion NVARCHAR(MAX) = NULL,
    @AllChildQuestion NVARCHAR(MAX) = NULL,
    @ParentQuestion INT = 0,
    @ParentAnswer INT = 0,
    @CreatedOn DATETIME2 = NULL,
    @ModifiedOn DATETIME2 = NULL,
    @CreatedBy NVARCHAR(256) = NULL,
    @ModifiedBy NVARCHAR(256) = NULL,
    @MaxSizeDuration NVARCHAR(256) = NULL,
    @FileType NVARCHAR(MAX) = NULL,
    @AnsFormatting INT = 0,
    @IsRepeater BIT = 0,
    @RepeaterParent INT = 0,
    @tblAnswer dbo.AnswerTableType READONLY,
    @MaxCharAnsTextBox NVARCHAR(256) = NULL,
    @SearchId INT = 0,
    @IsSignLayoutVisible BIT = 0,
    @Hyperlink NVARCHAR(MAX) = NULL
AS
BEGIN
    UPDATE dbo.MstQuestion
    SET QuestionText = @QuestionText, QuestionCategoryId = ISNULL(NULLIF(@QuestionCategoryId, 0), QuestionCategoryId),
        AllowComment = ISNULL(@AllowComment, 0), AllowPhoto = ISNULL(@AllowPhoto, 0), AllowVideo = ISNULL(@AllowVideo, 0),
        AllowDocument = ISNULL(@AllowDocument, 0), MandateComment = ISNULL(@MandateComment, 0), MandatePhoto = ISNULL(@MandatePhoto, 0),
        MandateVideo = ISNULL(@MandateVideo, 0), MandateDocument = ISNULL(@MandateDocument, 0), MandateAnswer = ISNULL(@MandateAnswer, 0),
        MinimumImages = ISNULL(@MinimumImages, 0), MaximumImages = ISNULL(@MaximumImages, 0), MinimumVideos = ISNULL(@MinimumVideos, 0),
        MaximumVideos = ISNULL(@MaximumVideos, 0), MinimumDocs = ISNULL(@MinimumDocs, 0), MaximumDocs = ISNULL(@MaximumDocs, 0),
        MandateSignature = ISNULL(@MandateSign, 0), MandateSignatureName = ISNULL(@MandateSignName, 0),
        Sequence = CASE WHEN ISNULL(@Sequence, 0) > 0 THEN @Sequence ELSE Sequence END, IsPrint = ISNULL(@IsPrint, 0),
        IsReadOnly = ISNULL(@IsReadOnly, 0), HiddenOnForm = ISNULL(@HiddenOnForm, 0), HiddenOnReport = ISNULL(@HiddenOnReport, 0),
        ParentQuestion = ISNULL(@ParentQuestion, 0), ParentAnswer = ISNULL(@ParentAnswer, 0), MaxSizeDuration = @MaxSizeDuration,
        FileTypes = @FileType, AnsFormatting = ISNULL(@AnsFormatting, 0), IsRepeater = ISNULL(@IsRepeater, 0),
        RepeaterParent = ISNULL(@RepeaterParent, 0), MaxCharAnsTextBox = @MaxCharAnsTextBox, SearchId = ISNULL(@SearchId, 0),
        IsSignLayoutVisible = ISNULL(@IsSignLayoutVisible, 0), Hyperlink = @Hyperlink, ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE QuestionId = @QuestionId AND ISNULL(@QuestionId, 0) > 0 AND IsDelete = 0;
    INSERT INTO dbo.MstQuestion (TemplateId, QuestionCategoryId, QuestionText, Sequence, IsDelete, AnsFormatting, IsRepeater, RepeaterParent,
        ParentQuestion, ParentAnswer, AllowComment, AllowPhoto, AllowVideo, AllowDocument, MandateComment, MandatePhoto, MandateVideo,
        MandateDocument, MandateAnswer, MinimumImages, MaximumImages, MinimumVideos, MaximumVideos, MinimumDocs, MaximumDocs,
        MandateSignature, MandateSignatureName, IsPrint, IsReadOnly, HiddenOnForm, HiddenOnReport, MaxSizeDuration, FileTypes,
        MaxCharAnsTextBox, SearchId, IsSignLayoutVisible, Hyperlink, CreatedOn, CreatedBy)
    SELECT c.TemplateId, c.QuestionCategoryId, @QuestionText,
        CASE WHEN ISNULL(@Sequence, 0) > 0 THEN @Sequence
             ELSE (SELECT ISNULL(MAX(s.Sequence), 0) + 1 FROM dbo.MstQuestion s WHERE s.QuestionCategoryId = c.QuestionCategoryId AND s.IsDelete = 0
                   AND ISNULL(s.ParentQuestion, 0) = ISNULL(@ParentQuestion, 0)) END,
        0, ISNULL(@AnsFormatting, 0), ISNULL(@IsRepeater, 0), ISNULL(@RepeaterParent, 0), ISNULL(@ParentQuestion, 0), ISNULL(@ParentAnswer, 0),
        ISNULL(@AllowComment, 0), ISNULL(@AllowPhoto, 0), ISNULL(@AllowVideo, 0), ISNULL(@AllowDocument, 0), ISNULL(@MandateComment, 0),
        ISNULL(@MandatePhoto, 0), ISNULL(@MandateVideo, 0), ISNULL(@MandateDocument, 0), ISNULL(@MandateAnswer, 0),
        ISNULL(@MinimumImages, 0), ISNULL(@MaximumImages, 0), ISNULL(@MinimumVideos, 0), ISNULL(@MaximumVideos, 0),
        ISNULL(@MinimumDocs, 0), ISNULL(@MaximumDocs, 0), ISNULL(@MandateSign, 0), ISNULL(@MandateSignName, 0), ISNULL(@IsPrint, 0),
        ISNULL(@IsReadOnly, 0), ISNULL(@HiddenOnForm, 0), ISNULL(@HiddenOnReport, 0), @MaxSizeDuration, @FileType,
        @MaxCharAnsTextBox, ISNULL(@SearchId, 0), ISNULL(@IsSignLayoutVisible, 0), @Hyperlink, GETUTCDATE(), ISNULL(@CreatedBy, @ModifiedBy)
    FROM dbo.MstQuestionCategory c
    WHERE ISNULL(@QuestionId, 0) = 0 AND c.QuestionCategoryId = @QuestionCategoryId AND c.TemplateId = @TemplateId AND c.IsDelete = 0;
    DECLARE @Id INT = CASE WHEN ISNULL(@QuestionId, 0) > 0 THEN @QuestionId WHEN @@ROWCOUNT > 0 THEN SCOPE_IDENTITY() ELSE 0 END;
    UPDATE dbo.MstQuestionAnswerMapping
    SET AnswerText = t.AnswerText, AnswerTypeId = t.AnswerTypeId, AnswerCode = ISNULL(t.AnswerCode, 0),
        AllowComment = ISNULL(t.AllowComment, 0), AllowPhoto = ISNULL(t.AllowPhoto, 0), MinimumImages = ISNULL(t.MinimumImages, 0),
        MaximumImages = ISNULL(t.MaximumImages, 0), MandateComment = ISNULL(t.MandateComment, 0), MandatePhoto = ISNULL(t.MandatePhoto, 0),
        DynamicDataSourceId = ISNULL(t.DynamicDataSourceId, 0), StaticDataSourceName = t.StaticDataSourceName,
        AutopopulateFiledName = t.AutopopulateFiledName, AllowVideo = ISNULL(t.AllowVideo, 0), MinimumVideos = ISNULL(t.MinimumVideos, 0),
        MaximumVideos = ISNULL(t.MaximumVideos, 0), MandateVideo = ISNULL(t.MandateVideo, 0), AllowDocument = ISNULL(t.AllowDocument, 0),
        MinimumDocs = ISNULL(t.MinimumDocs, 0), MaximumDocs = ISNULL(t.MaximumDocs, 0), MandateDocument = ISNULL(t.MandateDocument, 0),
        MandateSOSegment = ISNULL(t.MandateSOSegment, 0), ParamVal = t.ParamVal, ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    FROM @tblAnswer t
    WHERE t.AnswerId = dbo.MstQuestionAnswerMapping.AnswerId AND dbo.MstQuestionAnswerMapping.QuestionId = @Id
      AND dbo.MstQuestionAnswerMapping.IsDelete = 0;
    INSERT INTO dbo.MstQuestionAnswerMapping (QuestionId, IsDelete, CreatedOn, CreatedBy, AnswerText, AnswerTypeId, AnswerCode, AllowComment, AllowPhoto, MinimumImages, MaximumImages,
        MandateComment, MandatePhoto, DynamicDataSourceId, StaticDataSourceName, AutopopulateFiledName, AllowVideo, MinimumVideos,
        MaximumVideos, MandateVideo, AllowDocument, MinimumDocs, MaximumDocs, MandateDocument, MandateSOSegment, ParamVal)
    SELECT @Id, 0, GETUTCDATE(), @ModifiedBy, t.AnswerText, t.AnswerTypeId, ISNULL(t.AnswerCode, 0), ISNULL(t.AllowComment, 0), ISNULL(t.AllowPhoto, 0),
        ISNULL(t.MinimumImages, 0), ISNULL(t.MaximumImages, 0), ISNULL(t.MandateComment, 0), ISNULL(t.MandatePhoto, 0),
        ISNULL(t.DynamicDataSourceId, 0), t.StaticDataSourceName, t.AutopopulateFiledName, ISNULL(t.AllowVideo, 0),
        ISNULL(t.MinimumVideos, 0), ISNULL(t.MaximumVideos, 0), ISNULL(t.MandateVideo, 0), ISNULL(t.AllowDocument, 0),
        ISNULL(t.MinimumDocs, 0), ISNULL(t.MaximumDocs, 0), ISNULL(t.MandateDocument, 0), ISNULL(t.MandateSOSegment, 0), t.ParamVal
    FROM @tblAnswer t
    WHERE @Id > 0 AND ISNULL(t.AnswerId, 0) = 0;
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
    WHERE q.QuestionId = @Id AND q.IsDelete = 0;
    SELECT a.AnswerId, a.QuestionId, a.AnswerTypeId, t.AnswerType, a.AnswerCode, a.AnswerText, a.AllowComment, a.AllowPhoto,
           a.MandateComment, a.MandatePhoto, a.MinimumImages, a.MaximumImages, a.DynamicDataSourceId AS DynamicDataSourceID,
           a.StaticDataSourceName, a.AutopopulateFiledName, a.AllowVideo, a.MinimumVideos, a.MaximumVideos, a.MandateVideo,
           a.AllowDocument, a.MinimumDocs, a.MaximumDocs, a.MandateDocument, a.MandateSOSegment, a.ParamVal
    FROM dbo.MstQuestionAnswerMapping a
    LEFT JOIN dbo.MstAnswerType t ON t.AnswerTypeId = a.AnswerTypeId
    WHERE a.QuestionId = @Id AND a.IsDelete = 0
    ORDER BY a.AnswerId;
    SELECT p.PropId, p.PropertyName, p.ControlId, p.IsQuestionProp, p.VisibilityStatus
    FROM dbo.MstPropertyMapping p
    WHERE p.ControlId IN (SELECT a.AnswerTypeId FROM dbo.MstQuestionAnswerMapping a WHERE a.QuestionId = @Id AND a.IsDelete = 0)
    ORDER BY p.PropId;
    SELECT FileTypeId, FileTypeName, FileTypeDesc, FileTypeCategory
    FROM dbo.MstFileType
    ORDER BY FileTypeId;
END
