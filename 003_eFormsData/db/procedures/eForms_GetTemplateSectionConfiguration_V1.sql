-- One section of a report (DocumentManager.GenerateReportHtml and GenerateTemplateHtml): one row per answer of the
-- questions chosen for the section (QuestionIdList of the report's section at @SectionSequence), a question that
-- follows another one right after it, with the form's description, the section and the answer types. The question
-- id comes first (GenerateTemplateHtml reads it as the first column).
CREATE PROCEDURE dbo.eForms_GetTemplateSectionConfiguration_V1
    @TemplateId INT,
    @QuestionCategoryId INT,
    @ReportLayoutId INT,
    @TemplateReportId INT,
    @SectionSequence INT
AS
BEGIN
    SELECT q.QuestionId, t.TemplateDesc, c.QuestionCategoryId, c.QuestionCategoryName, c.Parent, c.Sequence AS QCSequence,
           q.QuestionText, q.Sequence, q.Sequence AS FinalSequence, a.AnswerTypeId, ty.AnswerType,
           a.AnswerId, a.AnswerText, ISNULL(q.ParentQuestion, 0) AS ParentQuestion, ISNULL(q.ParentAnswer, 0) AS ParentAnswer,
           q.AllowComment AS Q_AllowComment, a.AllowComment AS QAM_AllowComment,
           CAST(ISNULL(a.MandateSOSegment, 0) AS BIT) AS QAM_MandateSOSegment, a.AutopopulateFiledName
    FROM dbo.MstReportLayoutConfiguration rc
    JOIN dbo.MstTemplateMaster t ON t.TemplateId = rc.TemplateId
    JOIN dbo.MstQuestionCategory c ON c.QuestionCategoryId = rc.QuestionCategoryId
    JOIN dbo.MstQuestion q ON q.QuestionCategoryId = c.QuestionCategoryId AND q.IsDelete = 0
    JOIN dbo.MstQuestionAnswerMapping a ON a.QuestionId = q.QuestionId AND a.IsDelete = 0
    LEFT JOIN dbo.MstAnswerType ty ON ty.AnswerTypeId = a.AnswerTypeId
    LEFT JOIN dbo.MstQuestion p ON p.QuestionId = q.ParentQuestion
    WHERE rc.TemplateId = @TemplateId AND rc.QuestionCategoryId = @QuestionCategoryId AND rc.ReportLayoutId = @ReportLayoutId
      AND rc.TemplateReportId = @TemplateReportId AND rc.QuestionCategorySequence = @SectionSequence AND rc.IsDelete = 0
      AND CONCAT(N',', REPLACE(rc.QuestionIdList, N' ', N''), N',') LIKE CONCAT(N'%,', q.QuestionId, N',%')
    ORDER BY ISNULL(p.Sequence, q.Sequence), CASE WHEN ISNULL(q.ParentQuestion, 0) > 0 THEN 1 ELSE 0 END, q.Sequence,
             q.QuestionId, a.AnswerId;
END
