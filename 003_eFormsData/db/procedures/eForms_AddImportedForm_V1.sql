-- Imports a form exported by eForms_GetTemplateDataToExport (HomeManager.ImportExcel; the tables are its result sets,
-- in the same column order): a new form (version 1 of a new template code FRM<id>, unpublished) with the
-- sections, questions, answers (question dependencies follow the new ids), module/activity mappings, reports and
-- report configuration of the tables. The first result set holds the new TemplateId, the second the ids of the new
-- reports in the order of @TemplateReportTable (the banners and report files are written from them afterwards).
CREATE PROCEDURE dbo.eForms_AddImportedForm_V1
    @TemplateMasterTable dbo.TemplateMasterTableType READONLY,
    @TemplateActivityMappingTable dbo.TemplateActivityMappingTableType READONLY,
    @QuestionCategoryTable dbo.QuestionCategoryTableType READONLY,
    @QuestionTable dbo.QuestionTableType READONLY,
    @QuestionAnswerMappingTable dbo.QuestionAnswerMappingTableType READONLY,
    @TemplateReportTable dbo.TemplateReportTableType READONLY,
    @ReportLayoutConfigurationTable dbo.ReportLayoutConfigurationTableType READONLY,
    @CreatedBy NVARCHAR(256)
AS
BEGIN
    INSERT INTO dbo.MstTemplateMaster (TemplateName, TemplateDesc, Version, IsActive, IsPublish, IsDelete, CreatedOn, CreatedBy)
    SELECT TOP 1 t.TemplateName, t.TemplateDesc, 1, 1, 0, 0, GETUTCDATE(), @CreatedBy
    FROM @TemplateMasterTable t;
    DECLARE @NewTemplateId INT = CASE WHEN @@ROWCOUNT > 0 THEN SCOPE_IDENTITY() ELSE 0 END;
    UPDATE dbo.MstTemplateMaster SET TemplateCode = CONCAT(N'FRM', @NewTemplateId) WHERE TemplateId = @NewTemplateId;
    INSERT INTO dbo.MstTemplateActivityMappings (TemplateId, ModuleID, Company, ServiceCenter, ActivityId, LanguageCode, MappingValue,
        TemplateFilterName, CreatedOn, CreatedBy)
    SELECT @NewTemplateId, m.ModuleID, m.Company, m.ServiceCenter, m.ActivityId, m.LanguageCode, m.MappingValue, m.TemplateFilterName,
        GETUTCDATE(), @CreatedBy
    FROM @TemplateActivityMappingTable m
    WHERE @NewTemplateId > 0;
    INSERT INTO dbo.MstQuestionCategory (TemplateId, QuestionCategoryName, QuestionCategoryDesc, Sequence, Parent, IsDelete, SourceId,
        CreatedOn, CreatedBy)
    SELECT @NewTemplateId, c.QuestionCategoryName, c.QuestionCategoryDesc, c.Sequence, ISNULL(c.Parent, 0), 0, c.QuestionCategoryId,
        GETUTCDATE(), @CreatedBy
    FROM @QuestionCategoryTable c
    WHERE @NewTemplateId > 0
    ORDER BY c.QuestionCategoryId;
    UPDATE dbo.MstQuestionCategory
    SET Parent = ISNULL((SELECT p.QuestionCategoryId FROM dbo.MstQuestionCategory p
                         WHERE p.TemplateId = @NewTemplateId AND p.SourceId = MstQuestionCategory.Parent), 0)
    WHERE TemplateId = @NewTemplateId AND Parent <> 0;
    INSERT INTO dbo.MstQuestion (TemplateId, QuestionCategoryId, IsDelete, SourceId, CreatedOn, CreatedBy,
        QuestionText, Sequence, AnsFormatting, IsRepeater, RepeaterParent, ParentQuestion, ParentAnswer,
        AllowComment, AllowPhoto, AllowVideo, AllowDocument, MandateComment, MandatePhoto, MandateVideo,
        MandateDocument, MandateAnswer, MinimumImages, MaximumImages, MinimumVideos, MaximumVideos,
        MinimumDocs, MaximumDocs, MandateSignature, MandateSignatureName, IsPrint, IsReadOnly, HiddenOnForm,
        HiddenOnReport, MaxSizeDuration, FileTypes, MaxCharAnsTextBox, SearchId, IsSignLayoutVisible,
        Hyperlink)
    SELECT @NewTemplateId, n.QuestionCategoryId, 0, q.QuestionId, GETUTCDATE(), @CreatedBy,
        q.QuestionText, q.Sequence, q.AnsFormatting, q.IsRepeater, q.RepeaterParent, q.ParentQuestion,
        q.ParentAnswer, q.AllowComment, q.AllowPhoto, q.AllowVideo, q.AllowDocument, q.MandateComment,
        q.MandatePhoto, q.MandateVideo, q.MandateDocument, q.MandateAnswer, q.MinimumImages, q.MaximumImages,
        q.MinimumVideos, q.MaximumVideos, q.MinimumDocs, q.MaximumDocs, q.MandateSignature,
        q.MandateSignatureName, q.IsPrint, q.IsReadOnly, q.HiddenOnForm, q.HiddenOnReport, q.MaxSizeDuration,
        q.FileTypes, q.MaxCharAnsTextBox, q.SearchId, q.IsSignLayoutVisible, q.Hyperlink
    FROM @QuestionTable q
    JOIN dbo.MstQuestionCategory n ON n.TemplateId = @NewTemplateId AND n.SourceId = q.QuestionCategoryId
    WHERE @NewTemplateId > 0
    ORDER BY q.QuestionId;
    INSERT INTO dbo.MstQuestionAnswerMapping (QuestionId, IsDelete, SourceId, CreatedOn, CreatedBy,
        AnswerText, AnswerTypeId, AnswerCode, AllowComment, AllowPhoto, AllowVideo, AllowDocument,
        MandateComment, MandatePhoto, MandateVideo, MandateDocument, MinimumImages, MaximumImages,
        MinimumVideos, MaximumVideos, MinimumDocs, MaximumDocs, DynamicDataSourceId, StaticDataSourceName,
        AutopopulateFiledName, MandateSOSegment, ParamVal)
    SELECT n.QuestionId, 0, a.AnswerId, GETUTCDATE(), @CreatedBy,
        a.AnswerText, a.AnswerTypeId, a.AnswerCode, a.AllowComment, a.AllowPhoto, a.AllowVideo,
        a.AllowDocument, a.MandateComment, a.MandatePhoto, a.MandateVideo, a.MandateDocument,
        a.MinimumImages, a.MaximumImages, a.MinimumVideos, a.MaximumVideos, a.MinimumDocs, a.MaximumDocs,
        a.DynamicDataSourceId, a.StaticDataSourceName, a.AutopopulateFiledName, a.MandateSOSegment,
        a.ParamVal
    FROM @QuestionAnswerMappingTable a
    JOIN dbo.MstQuestion n ON n.TemplateId = @NewTemplateId AND n.SourceId = a.QuestionId
    WHERE @NewTemplateId > 0
    ORDER BY a.AnswerId;
    UPDATE dbo.MstQuestion
    SET ParentQuestion = ISNULL((SELECT p.QuestionId FROM dbo.MstQuestion p
                                 WHERE p.TemplateId = @NewTemplateId AND p.SourceId = MstQuestion.ParentQuestion), 0)
    WHERE TemplateId = @NewTemplateId AND ParentQuestion <> 0;
    UPDATE dbo.MstQuestion
    SET RepeaterParent = ISNULL((SELECT p.QuestionId FROM dbo.MstQuestion p
                                 WHERE p.TemplateId = @NewTemplateId AND p.SourceId = MstQuestion.RepeaterParent), 0)
    WHERE TemplateId = @NewTemplateId AND RepeaterParent <> 0;
    UPDATE dbo.MstQuestion
    SET ParentAnswer = ISNULL((SELECT a.AnswerId FROM dbo.MstQuestionAnswerMapping a
                               JOIN dbo.MstQuestion p ON p.QuestionId = a.QuestionId
                               WHERE p.TemplateId = @NewTemplateId AND a.SourceId = MstQuestion.ParentAnswer), 0)
    WHERE TemplateId = @NewTemplateId AND ParentAnswer <> 0;
    INSERT INTO dbo.MstTemplateReport (TemplateId, ReportLayoutId, ReportNumbering, TemplateReportName, Orientation, RestrictEdit,
        IsDelete, CreatedOn, CreatedBy)
    SELECT @NewTemplateId, r.ReportLayoutId, ISNULL(r.ReportNumbering, 0), r.TemplateReportName, r.Orientation, ISNULL(r.RestrictEdit, 0), 0,
        GETUTCDATE(), @CreatedBy
    FROM @TemplateReportTable r
    WHERE @NewTemplateId > 0
    ORDER BY r.TemplateReportId;
    INSERT INTO dbo.MstReportLayoutConfiguration (TemplateId, TemplateReportId, ReportLayoutId, ReportPanelId, QuestionCategoryId,
        QuestionCategorySequence, QuestionIdList, IsAnsSame, IsDelete, CreatedOn, CreatedBy)
    SELECT @NewTemplateId, nr.TemplateReportId, c.ReportLayoutId, c.ReportPanelId, ISNULL(ns.QuestionCategoryId, 0),
        c.QuestionCategorySequence,
        ISNULL((SELECT STRING_AGG(CAST(nq.QuestionId AS NVARCHAR(20)), N',') FROM dbo.MstQuestion nq
                WHERE nq.TemplateId = @NewTemplateId
                  AND CONCAT(N',', REPLACE(c.QuestionIdList, N' ', N''), N',') LIKE CONCAT(N'%,', nq.SourceId, N',%')), c.QuestionIdList),
        c.IsAnsSame, 0, GETUTCDATE(), @CreatedBy
    FROM @ReportLayoutConfigurationTable c
    JOIN @TemplateReportTable orr ON orr.TemplateReportId = c.TemplateReportId
    JOIN dbo.MstTemplateReport nr ON nr.TemplateId = @NewTemplateId AND nr.TemplateReportName = orr.TemplateReportName
        AND nr.ReportLayoutId = orr.ReportLayoutId
    LEFT JOIN dbo.MstQuestionCategory ns ON ns.TemplateId = @NewTemplateId AND ns.SourceId = c.QuestionCategoryId
    WHERE @NewTemplateId > 0;
    SELECT @NewTemplateId AS TemplateId WHERE @NewTemplateId > 0;
    SELECT TemplateReportId FROM dbo.MstTemplateReport WHERE TemplateId = @NewTemplateId ORDER BY TemplateReportId;
END
