-- The definition of one form for export (HomeManager.GetTemplateDataToExport), one result set per table, in the
-- column order of the table types eForms_AddImportedForm takes them back in: mstTemplateMaster,
-- mstTemplateActivityMappings, mstQuestionCategory, mstQuestion, mstQuestionAnswerMapping, mstTemplateReport (with the
-- banner) and mstReportLayoutConfiguration. Deleted rows are left out.
CREATE PROCEDURE dbo.eForms_GetTemplateDataToExport_V1
    @TemplateId INT
AS
BEGIN
    SELECT t.TemplateId, t.TemplateCode, t.TemplateName, t.TemplateDesc, t.Version
    FROM dbo.MstTemplateMaster t
    WHERE t.TemplateId = @TemplateId AND t.IsDelete = 0;

    SELECT m.MappingId, m.TemplateId, m.ModuleID, m.Company, m.ServiceCenter, m.ActivityId, m.LanguageCode, m.MappingValue,
           m.TemplateFilterName
    FROM dbo.MstTemplateActivityMappings m
    WHERE m.TemplateId = @TemplateId
    ORDER BY m.MappingId;

    SELECT c.QuestionCategoryId, c.TemplateId, c.QuestionCategoryName, c.QuestionCategoryDesc, c.Sequence, c.Parent
    FROM dbo.MstQuestionCategory c
    WHERE c.TemplateId = @TemplateId AND c.IsDelete = 0
    ORDER BY c.QuestionCategoryId;

    SELECT q.QuestionId, q.TemplateId, q.QuestionCategoryId, q.QuestionText, q.Sequence,
           ISNULL(q.AnsFormatting, 0) AS AnsFormatting, ISNULL(q.IsRepeater, 0) AS IsRepeater,
           ISNULL(q.RepeaterParent, 0) AS RepeaterParent, ISNULL(q.ParentQuestion, 0) AS ParentQuestion,
           ISNULL(q.ParentAnswer, 0) AS ParentAnswer, q.AllowComment, q.AllowPhoto, q.AllowVideo,
           q.AllowDocument, q.MandateComment, q.MandatePhoto, q.MandateVideo, q.MandateDocument,
           q.MandateAnswer, q.MinimumImages, q.MaximumImages, q.MinimumVideos, q.MaximumVideos,
           q.MinimumDocs, q.MaximumDocs, q.MandateSignature, q.MandateSignatureName, q.IsPrint, q.IsReadOnly,
           q.HiddenOnForm, q.HiddenOnReport, q.MaxSizeDuration, q.FileTypes, q.MaxCharAnsTextBox, q.SearchId,
           q.IsSignLayoutVisible, q.Hyperlink
    FROM dbo.MstQuestion q
    WHERE q.TemplateId = @TemplateId AND q.IsDelete = 0
    ORDER BY q.QuestionId;

    SELECT a.AnswerId, a.QuestionId, a.AnswerText, a.AnswerTypeId, a.AnswerCode, a.AllowComment,
           a.AllowPhoto, a.AllowVideo, a.AllowDocument, a.MandateComment, a.MandatePhoto, a.MandateVideo,
           a.MandateDocument, a.MinimumImages, a.MaximumImages, a.MinimumVideos, a.MaximumVideos,
           a.MinimumDocs, a.MaximumDocs, a.DynamicDataSourceId, a.StaticDataSourceName,
           a.AutopopulateFiledName, a.MandateSOSegment, a.ParamVal
    FROM dbo.MstQuestionAnswerMapping a
    JOIN dbo.MstQuestion q ON q.QuestionId = a.QuestionId
    WHERE q.TemplateId = @TemplateId AND q.IsDelete = 0 AND a.IsDelete = 0
    ORDER BY a.AnswerId;

    SELECT r.TemplateReportId, r.TemplateId, r.ReportLayoutId, r.ReportNumbering, r.TemplateReportName, r.Orientation, r.Banner,
           r.BannerPath, r.ReportPath, r.RestrictEdit
    FROM dbo.MstTemplateReport r
    WHERE r.TemplateId = @TemplateId AND r.IsDelete = 0
    ORDER BY r.TemplateReportId;

    SELECT c.ReportConfigurationId, c.TemplateId, c.TemplateReportId, c.ReportLayoutId, c.ReportPanelId, c.QuestionCategoryId,
           c.QuestionCategorySequence, c.QuestionIdList, c.IsAnsSame
    FROM dbo.MstReportLayoutConfiguration c
    WHERE c.TemplateId = @TemplateId AND c.IsDelete = 0
    ORDER BY c.ReportConfigurationId;
END
