-- A new version of a form (HomeManager.AddNewVerSameTemplate): same template code (@TemplateCode, else the form's),
-- the next version number of the code, unpublished, with copies of the sections, questions, answers (question
-- dependencies follow the copies), module/activity mappings, reports (same name and layout, so
-- LocalRepository.GetNewReportID finds them) and report configuration. Returns the new TemplateId (none when the
-- form does not exist).
CREATE PROCEDURE dbo.eForms_AddNewVerSameTemplate_V1
    @TemplateId INT,
    @TemplateName NVARCHAR(256),
    @TemplateCode NVARCHAR(256),
    @CreatedBy NVARCHAR(256)
AS
BEGIN
    INSERT INTO dbo.MstTemplateMaster (TemplateCode, TemplateName, TemplateDesc, Version, IsActive, IsPublish, IsDelete, CreatedOn, CreatedBy)
    SELECT ISNULL(NULLIF(@TemplateCode, N''), t.TemplateCode), ISNULL(NULLIF(@TemplateName, N''), t.TemplateName), t.TemplateDesc,
        ISNULL((SELECT MAX(v.Version) FROM dbo.MstTemplateMaster v WHERE v.TemplateCode = ISNULL(NULLIF(@TemplateCode, N''), t.TemplateCode)),
            t.Version) + 1,
        1, 0, 0, GETUTCDATE(), @CreatedBy
    FROM dbo.MstTemplateMaster t
    WHERE t.TemplateId = @TemplateId AND t.IsDelete = 0;
    DECLARE @NewTemplateId INT = CASE WHEN @@ROWCOUNT > 0 THEN SCOPE_IDENTITY() ELSE 0 END;
    INSERT INTO dbo.MstTemplateActivityMappings (TemplateId, ModuleID, Company, ServiceCenter, ActivityId, LanguageCode, MappingValue,
        TemplateFilterName, CreatedOn, CreatedBy)
    SELECT @NewTemplateId, m.ModuleID, m.Company, m.ServiceCenter, m.ActivityId, m.LanguageCode, m.MappingValue, m.TemplateFilterName,
        GETUTCDATE(), @CreatedBy
    FROM dbo.MstTemplateActivityMappings m
    WHERE @NewTemplateId > 0 AND m.TemplateId = @TemplateId
    ORDER BY m.MappingId;
    INSERT INTO dbo.MstQuestionCategory (TemplateId, QuestionCategoryName, QuestionCategoryDesc, Sequence, Parent, IsDelete, SourceId,
        CreatedOn, CreatedBy)
    SELECT @NewTemplateId, c.QuestionCategoryName, c.QuestionCategoryDesc, c.Sequence, ISNULL(c.Parent, 0), 0, c.QuestionCategoryId,
        GETUTCDATE(), @CreatedBy
    FROM dbo.MstQuestionCategory c
    WHERE @NewTemplateId > 0
      AND c.TemplateId = @TemplateId AND c.IsDelete = 0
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
    FROM dbo.MstQuestion q
    JOIN dbo.MstQuestionCategory n ON n.TemplateId = @NewTemplateId AND n.SourceId = q.QuestionCategoryId
    WHERE @NewTemplateId > 0
      AND q.TemplateId = @TemplateId AND q.IsDelete = 0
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
    FROM dbo.MstQuestionAnswerMapping a
    JOIN dbo.MstQuestion n ON n.TemplateId = @NewTemplateId AND n.SourceId = a.QuestionId
    WHERE @NewTemplateId > 0 AND a.IsDelete = 0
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
    SELECT @NewTemplateId, r.ReportLayoutId, r.ReportNumbering, r.TemplateReportName, r.Orientation, r.RestrictEdit, 0,
        GETUTCDATE(), @CreatedBy
    FROM dbo.MstTemplateReport r
    WHERE @NewTemplateId > 0
      AND r.TemplateId = @TemplateId AND r.IsDelete = 0
    ORDER BY r.TemplateReportId;
    INSERT INTO dbo.MstReportLayoutConfiguration (TemplateId, TemplateReportId, ReportLayoutId, ReportPanelId, QuestionCategoryId,
        QuestionCategorySequence, QuestionIdList, IsAnsSame, IsDelete, CreatedOn, CreatedBy)
    SELECT @NewTemplateId, nr.TemplateReportId, c.ReportLayoutId, c.ReportPanelId, ISNULL(ns.QuestionCategoryId, 0),
        c.QuestionCategorySequence,
        ISNULL((SELECT STRING_AGG(CAST(nq.QuestionId AS NVARCHAR(20)), N',') FROM dbo.MstQuestion nq
                WHERE nq.TemplateId = @NewTemplateId
                  AND CONCAT(N',', REPLACE(c.QuestionIdList, N' ', N''), N',') LIKE CONCAT(N'%,', nq.SourceId, N',%')), c.QuestionIdList),
        c.IsAnsSame, 0, GETUTCDATE(), @CreatedBy
    FROM dbo.MstReportLayoutConfiguration c
    JOIN dbo.MstTemplateReport orr ON orr.TemplateReportId = c.TemplateReportId
    JOIN dbo.MstTemplateReport nr ON nr.TemplateId = @NewTemplateId AND nr.TemplateReportName = orr.TemplateReportName
        AND nr.ReportLayoutId = orr.ReportLayoutId
    LEFT JOIN dbo.MstQuestionCategory ns ON ns.TemplateId = @NewTemplateId AND ns.SourceId = c.QuestionCategoryId
    WHERE @NewTemplateId > 0
      AND c.TemplateId = @TemplateId AND c.IsDelete = 0;
    SELECT TemplateId FROM dbo.MstTemplateMaster WHERE TemplateId = @NewTemplateId;
END
