-- A form to fill in or to report on (TransactionManager.GetTemplate, DocumentManager.GetTemplate): one row per answer
-- of every question, with the form's header, the section and the question. Q_ columns become the question's
-- properties, QAM_ columns the answer's validation (and its data sources the question's properties). Sections in
-- order; each question follows its row-column parent. Dates are never NULL (the callers convert them).
CREATE PROCEDURE dbo.eForms_GetTemplateInfo_V1
    @TemplateId INT
AS
BEGIN
    SELECT t.TemplateId, t.TemplateCode, t.TemplateName, t.TemplateDesc, t.CreatedBy, ISNULL(t.CreatedOn, GETUTCDATE()) AS CreatedOn,
           t.ModifiedBy, t.IsActive, t.Version, t.IsPublish, ISNULL(t.PublishDate, ISNULL(t.CreatedOn, GETUTCDATE())) AS PublishDate,
           c.QuestionCategoryId, c.QuestionCategoryName, c.Parent, c.Sequence AS QCSequence,
           q.QuestionId, q.QuestionText, q.Sequence AS Q_Sequence, ISNULL(q.ParentQuestion, 0) AS ParentQuestion,
           ISNULL(q.ParentAnswer, 0) AS ParentAnswer, CAST(ISNULL(q.IsRepeater, 0) AS BIT) AS IsRepeater,
           ISNULL(q.RepeaterParent, 0) AS RepeaterParent, q.IsSignLayoutVisible, ISNULL(q.Hyperlink, N'') AS Hyperlink,
           a.AnswerTypeId, ty.AnswerType, a.AnswerId, a.AnswerText,
           q.AllowComment AS Q_AllowComment, q.AllowPhoto AS Q_AllowPhoto, q.AllowVideo AS Q_AllowVideo, q.AllowDocument AS Q_AllowDocument,
           q.MandateComment AS Q_MandateComment, q.MandatePhoto AS Q_MandatePhoto, q.MandateVideo AS Q_MandateVideo,
           q.MandateDocument AS Q_MandateDocument, q.MandateAnswer AS Q_MandateAnswer, q.MinimumImages AS Q_MinimumImages,
           q.MaximumImages AS Q_MaximumImages, q.MinimumVideos AS Q_MinimumVideos, q.MaximumVideos AS Q_MaximumVideos,
           q.MinimumDocs AS Q_MinimumDocs, q.MaximumDocs AS Q_MaximumDocs, q.MandateSignature AS Q_MandateSignature,
           q.MandateSignatureName AS Q_MandateSignatureName, q.IsPrint AS Q_IsPrint, q.IsReadOnly AS Q_IsReadOnly,
           q.HiddenOnForm AS Q_HiddenOnForm, q.HiddenOnReport AS Q_HiddenOnReport, ISNULL(q.AnsFormatting, 0) AS Q_AnsFormatting,
           ISNULL(q.MaxSizeDuration, N'') AS Q_MaxSizeDuration, ISNULL(q.FileTypes, N'') AS Q_FileTypes,
           ISNULL(q.MaxCharAnsTextBox, N'') AS Q_MaxCharAnsTextBox, q.SearchId AS Q_SearchId,
           a.AnswerCode AS QAM_AnswerCode, a.AllowComment AS QAM_AllowComment, a.AllowPhoto AS QAM_AllowPhoto,
           a.AllowVideo AS QAM_AllowVideo, a.AllowDocument AS QAM_AllowDocument, a.MandateComment AS QAM_MandateComment,
           a.MandatePhoto AS QAM_MandatePhoto, a.MandateVideo AS QAM_MandateVideo, a.MandateDocument AS QAM_MandateDocument,
           a.MinimumImages AS QAM_MinimumImages, a.MaximumImages AS QAM_MaximumImages, a.MinimumVideos AS QAM_MinimumVideos,
           a.MaximumVideos AS QAM_MaximumVideos, a.MinimumDocs AS QAM_MinimumDocs, a.MaximumDocs AS QAM_MaximumDocs,
           ISNULL(d.DynamicDataSourceMasterName, N'') AS QAM_DynamicDataSourceMasterName,
           ISNULL(a.StaticDataSourceName, N'') AS QAM_StaticDataSourceName, ISNULL(a.AutopopulateFiledName, N'') AS QAM_AutopopulateFiledName,
           a.MandateSOSegment AS QAM_MandateSOSegment, ISNULL(a.ParamVal, N'') AS QAM_ParamVal
    FROM dbo.MstTemplateMaster t
    INNER JOIN dbo.MstQuestionCategory c ON c.TemplateId = t.TemplateId AND c.IsDelete = 0
    INNER JOIN dbo.MstQuestion q ON q.QuestionCategoryId = c.QuestionCategoryId AND q.IsDelete = 0
    INNER JOIN dbo.MstQuestionAnswerMapping a ON a.QuestionId = q.QuestionId AND a.IsDelete = 0
    LEFT JOIN dbo.MstAnswerType ty ON ty.AnswerTypeId = a.AnswerTypeId
    LEFT JOIN dbo.MstDynamicDataSourceMaster d ON d.DynamicDataSourceMasterId = a.DynamicDataSourceId
    LEFT JOIN dbo.MstQuestion p ON p.QuestionId = q.ParentQuestion AND ISNULL(q.ParentAnswer, 0) = 0
    WHERE t.TemplateId = @TemplateId AND t.IsDelete = 0
    ORDER BY c.Sequence, c.QuestionCategoryId, ISNULL(p.Sequence, q.Sequence), ISNULL(p.QuestionId, q.QuestionId),
             CASE WHEN p.QuestionId IS NULL THEN 0 ELSE 1 END, q.Sequence, q.QuestionId, a.AnswerId;
END
