/*
 * Builds a printable HTML form for one template report by loading a layout-specific HTML skeleton,
 * filling its panels with one generated table per template section, and saving the result under a
 * configured per-tenant directory. GenerateTemplateHtml first scans sections until one carries a
 * mandatory service-order flag. It then fetches each section's question and answer rows through a
 * stored procedure and HTML-encodes their text with EncodeTextColumns. Each question is rendered
 * as radio buttons, checkboxes, meter grids, unit-configuration, repeater or row-column tables, or
 * placeholder labels, with element ids built from section, question and answer sequences. Question
 * numbering and the one-time service-order row carry across sections, and the header panel's table
 * may be split over left and centre panels. A signature table is added last, the directory is
 * created, the document is saved, and the saved path is returned and also left in the partial
 * class's path fields.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data;
using eForms.Master;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using eForms.Data.Local;

namespace eForms.DocumentManagement
{
    public partial class DocumentManager
    {

        /// <summary>
        /// Produces the HTML file for the template report named in templateReportInfo, which must
        /// hold "templateId", "templateReportId" and "userId" keys and may hold "moduleId".
        /// TemplateLayoutData's first table has one row per section, giving the section's category
        /// id and sequence, target panel name and isAnsSame flag. The method returns the full path
        /// of the saved file, or rethrows whatever a step threw.
        /// </summary>
        public string GenerateTemplateHtml(Dictionary<string, string> templateReportInfo, DataSet TemplateLayoutData,
            string rootPath, String tenantCode, eForms.Data.Common.DBHelper dBHelper, AppConfigManager configManager, string culture)
        {
            // Only ever assigned the saved file path after doc.Save succeeds; any exception is
            // rethrown, so callers never receive the empty initial value.
            string retFilePath = "";
            // These instance fields are cleared up front and rebuilt near the end, so after a
            // failed call they may hold empty or partial values rather than paths from an earlier
            // report.
            _directoryPath = "";
            _templateSpecificDirectoryPath = "";
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            try
            {
                _filePath = "";
                // The layout id is read from the first section row only, so that row must exist
                // and all sections are treated as sharing one layout. The value picks the skeleton
                // file, is passed to every stored procedure call, and value 4 switches the header
                // split to three columns.
                int templateLayType = Convert.ToInt32(TemplateLayoutData.Tables[0].Rows[0]["ReportLayoutId"].ToString());
                bool IsNumbering = false;
                // The cleaned id is used both as a stored procedure parameter and as a directory
                // name in the output path.
                String templateId = CommonManager.RemoveInvalidChar(templateReportInfo["templateId"]);

                // When numbering is on, each question label is prefixed with the running qCount,
                // for example "3. ".
                IsNumbering = IsReportNumbering(templateId, System.Convert.ToString(templateLayType), tenantCode);
                // With layout id 4 this loads rootPath + "/wwwroot/HTMLTemplate/4.htm".
                doc.Load(rootPath+"/wwwroot/HTMLTemplate/" + templateLayType + ".htm");

                // Both collections are taken once, before any content is added, so tables appended
                // later are never searched again. HtmlAgilityPack's SelectNodes yields null when
                // nothing matches, and both collections are enumerated below without a check, so
                // the skeleton must contain at least one div and one label.
                HtmlNodeCollection divCollection = doc.DocumentNode.SelectNodes("//div");
                HtmlNodeCollection labelCollection = doc.DocumentNode.SelectNodes("//label");
                // Makes HtmlAgilityPack write empty elements as closed tags on save, which matters
                // for the many empty label placeholders generated below.
                doc.OptionWriteEmptyNodes = true;
                // isPanelSet lets the header title be filled only once. IsSOSection makes the
                // service-order row appear once per document. qCount keeps counting across
                // sections, so if the first section holds three questions, numbering in the second
                // section starts at 4.
                bool isPanelSet = false;
                bool IsSOSection = false;
                bool IsSOField = false;
                int qCount = 0;

                // Pre-pass over the sections. It must finish before rendering starts, because the
                // service-order row is placed at the end of the first rendered section and needs
                // to know whether any section requires it.
                for (int i = 0; i <= TemplateLayoutData.Tables[0].Rows.Count - 1; i++)
                {
                    List<System.Data.Common.DbParameter> isSOFieldparameterList = new List<System.Data.Common.DbParameter>
                    {
                        dBHelper.GetParameter(DBParameterLocal.TemplateId, (templateId)),
                        dBHelper.GetParameter(DBParameterLocal.QuestionCategoryId, (TemplateLayoutData.Tables[0].Rows[i]["QuestionCategoryId"].ToString())),
                        dBHelper.GetParameter(DBParameterLocal.ReportLayoutId, (templateLayType)),
                        dBHelper.GetParameter(DBParameterLocal.TemplateReportId, (templateReportInfo["templateReportId"].ToString())),
                        dBHelper.GetParameter(DBParameterLocal.SectionSequence, (TemplateLayoutData.Tables[0].Rows[i]["QuestionCategorySequence"].ToString()))
                    };
                    DataSet isSOFieldDataSet = dBHelper.GetDataSet(DBPropertyLocal.GetTemplateSectionConfiguration, isSOFieldparameterList, CommandType.StoredProcedure);
                    // DataTable filter expression on the boolean column; a single matching row in
                    // any section is enough to set IsSOField, and the loop stops at the first such
                    // section.
                    DataRow[] result = isSOFieldDataSet.Tables[0].Select("QAM_MandateSOSegment=true");
                    int Rowcount = result.Count();
                    if (Rowcount > 0)
                    {
                        IsSOField = true;
                        break;
                    }
                }

                // Main pass: one generated table per section row, appended to the div whose id
                // matches that row's ReportPanelName.
                for (int i = 0; i <= TemplateLayoutData.Tables[0].Rows.Count - 1; i++)
                {

                    // Meter counters are reset for every section. iMeter counts cells written into
                    // the meter grid and iMeterNo is the next meter number shown at the start of
                    // each grid row.
                    bool isMeterSection = false;
                    int iMeter = 0;
                    int iMeterNo = 1;

                    List<System.Data.Common.DbParameter> parameterList = new List<System.Data.Common.DbParameter>
                    {
                        dBHelper.GetParameter(DBParameterLocal.TemplateId, (templateId )),
                        dBHelper.GetParameter(DBParameterLocal.QuestionCategoryId, (TemplateLayoutData.Tables[0].Rows[i]["QuestionCategoryId"].ToString())),
                        dBHelper.GetParameter(DBParameterLocal.ReportLayoutId, (templateLayType)),
                        dBHelper.GetParameter(DBParameterLocal.TemplateReportId, (templateReportInfo["templateReportId"].ToString())),
                        dBHelper.GetParameter(DBParameterLocal.SectionSequence, (TemplateLayoutData.Tables[0].Rows[i]["QuestionCategorySequence"].ToString()))
                    };
                    // Same stored procedure and parameters as the pre-pass, fetched again for
                    // rendering. The rendering loops rely on the rows being grouped by question,
                    // one row per answer, with each question's answers contiguous.
                    DataSet templateSectionInfo = dBHelper.GetDataSet(DBPropertyLocal.GetTemplateSectionConfiguration, parameterList, CommandType.StoredProcedure);
                    // Encodes the free-text columns in place before any markup is built, so every
                    // later read of these columns, including the filtered views and the
                    // "metersection" test, sees the encoded text.
                    EncodeTextColumns(templateSectionInfo.Tables[0], "TemplateDesc", "QuestionCategoryName", "QuestionText", "AnswerText", "AutopopulateFiledName");

                    int TotalRows = 0;
                    // The header title comes from TemplateDesc of the first section rendered. If
                    // no label has id "header", isPanelSet stays false and this restyling is
                    // repeated for every section.
                    if (!isPanelSet)
                    {
                        foreach (var lab in labelCollection)
                        {
                            if (lab.Id == "header")
                            {
                                lab.SetAttributeValue("style", "word-wrap: break-word;text-align:center;font-weight:bold;");
                                lab.InnerHtml = Convert.ToString(templateSectionInfo.Tables[0].Rows[0]["TemplateDesc"]);
                                isPanelSet = true;
                                break;
                            }
                            // Only labels that come before the "header" label in document order
                            // get this style, because the loop stops as soon as the header label
                            // is handled.
                            lab.SetAttributeValue("style", "word-break: break-all;");
                        }
                    }
                    TotalRows = Convert.ToInt32(templateSectionInfo.Tables[0].Rows.Count);
                    // A section is a meter section when the text of its last row, trimmed, is
                    // exactly "metersection". Reading the last and first rows means each section
                    // must return at least one row.
                    if (templateSectionInfo.Tables[0].Rows[TotalRows - 1]["QuestionText"].ToString().Trim() == "metersection")
                    {
                        isMeterSection = true;
                    }
                    else
                    {
                        isMeterSection = false;

                    }

                    DataView view = new DataView(templateSectionInfo.Tables[0]);
                    // Distinct QuestionID values give the number of questions in the section,
                    // which is the basis for the header-panel split.
                    DataTable distinctValues = view.ToTable(true, "QuestionID");
                    int questionsInColumn = 0;
                    int columnCount = 0;
                    // Example: with 7 distinct questions, layout 4 gives ceil(7/3) = 3 questions
                    // per header column, any other layout gives ceil(7/2) = 4.
                    if (templateLayType == 4)
                    {
                        columnCount = (int)Math.Ceiling(Convert.ToDecimal(distinctValues.Rows.Count) / 3);
                    }
                    else
                    {
                        columnCount = (int)Math.Ceiling(Convert.ToDecimal(distinctValues.Rows.Count) / 2);
                    }
                    StringBuilder sbTable = new StringBuilder();
                    if (isMeterSection)
                    {
                        // The extra "metersection" class marks meter tables in the output;
                        // otherwise the outer table markup is identical.
                        sbTable = new StringBuilder("<table frame='box' class='mt-3 metersection'>");
                    }
                    else
                    {
                        sbTable = new StringBuilder("<table frame='box' class='mt-3'>");
                    }
                    StringBuilder answerHeader = new StringBuilder();
                    bool anshFound = false;
                    sbTable.AppendLine();
                    // Section title row. Its second cell optionally carries the [AnswerHeaders]
                    // placeholder, which is replaced with the shared answer captions once the
                    // first question has been rendered.
                    sbTable.Append("<tr style='background: #ccc;padding: 10px;margin: -15px;'><td class='mark-underline' style='padding: 6px;'><strong>" + templateSectionInfo.Tables[0].Rows[0]["QuestionCategoryName"].ToString() + "</strong></td><td>");
                    // When isAnsSame is true, answer captions appear once in this header row and
                    // the per-answer text beside each input is left out further down.
                    if (Convert.ToBoolean(TemplateLayoutData.Tables[0].Rows[i]["isAnsSame"]))
                    {
                        sbTable.Append("<div class='row mr-2'>[AnswerHeaders]</div>");
                    }
                    sbTable.Append("</td></tr>");
                    sbTable.AppendLine();

                    if (isMeterSection)
                    {
                        // Meter sections get a nested grid with localized column headings, looked
                        // up per culture and tenant. The grid is closed after the question loop.
                        LanguageManager languageManager = new LanguageManager();
                        sbTable.Append("<tr><td colspan='2'><table class='metertable'>");
                        sbTable.AppendLine();
                        sbTable.Append("<tr><td class='metertd tablehead'>" + languageManager.GetLocalizationForKey("MeterNo", culture, tenantCode) + "</td><td></td><td class='metertd tablehead'>" + languageManager.GetLocalizationForKey("MeterType", culture, tenantCode) + "</td><td class='metertd tablehead'>" + languageManager.GetLocalizationForKey("MeterSequence", culture, tenantCode) + "</td><td class='metertd tablehead'>" + languageManager.GetLocalizationForKey("MeterReplaced", culture, tenantCode) + "</td><td class='metertd tablehead'>" + languageManager.GetLocalizationForKey("CurrMtrReading", culture, tenantCode) + "</td><td class='metertd tablehead'>" + languageManager.GetLocalizationForKey("LastMtrReading", culture, tenantCode) + "</td><td class='metertd tablehead'>" + languageManager.GetLocalizationForKey("TotalMtrReading", culture, tenantCode) + "</td></tr>");
                        sbTable.AppendLine();
                    }
                    StringBuilder sbTableP1 = new StringBuilder();
                    StringBuilder sbTableP2 = new StringBuilder();
                    sbTableP2.Append("");
                    // Walks the section's rows one question at a time. The answer loop, the meter
                    // branches and the row-column branch advance sectionRows themselves, and this
                    // loop's own increment then moves on to the next question's first row.
                    for (int sectionRows = 0; sectionRows <= TotalRows - 1; sectionRows++)
                    {
                        // In a meter section, the first row with answer type 25 ends rendering of
                        // the section's questions. Any remaining rows, including the trailing
                        // "metersection" row, are not rendered.
                        if (templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString() == "25")
                        {
                            if (isMeterSection)
                            {
                                break;
                            }
                        }
                        bool isUnitConfig = false;
                        // Type 26 marks a unit-configuration question. It is rendered as its own
                        // nested LinkedTable, and no answer comments are generated for it.
                        if (templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString() == "26")
                        {
                            isUnitConfig = true;
                        }
                        bool isRepeaterSection = false;
                        List<string> repeaterSection = new List<string>();
                        // For a repeater question (type 28), the column captions come from
                        // getRepeaterQuestions using the question's id.
                        if (templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString() == "28")
                        {
                            isRepeaterSection = true;
                            repeaterSection = getRepeaterQuestions(Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionId"]), dBHelper);
                        }
                        String commentRowsHtml = "";
                        DataView dView = new DataView(templateSectionInfo.Tables[0]);
                        // Filters the section rows to the current question; the row count is the
                        // number of answers the answer loop will walk.
                        dView.RowFilter = string.Format("QuestionID = " + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionID"].ToString());
                        DataTable dtAnswercount = dView.ToTable();
                        int answerCount = dtAnswercount.Rows.Count;
                        // Header panel overflow: once questionsInColumn questions have filled a column, the table
                        // so far is closed into sbTableP1 (left), then the next one into sbTableP2
                        // (centre). After that, the rest stays in sbTable for the panel itself.
                        // The answer header placeholder is dropped from the split part.
                        if (TemplateLayoutData.Tables[0].Rows[i]["ReportPanelName"].ToString() == "HeaderPanel" && questionsInColumn > columnCount - 1)
                        {
                            sbTable.Replace("[AnswerHeaders]", "");
                            if (sbTableP1.ToString() == "")
                            {
                                sbTableP1.Append(sbTable.ToString());
                                sbTable.Clear();
                                sbTableP1.Append("</table>");
                                sbTable.Append("<table frame='box' class='mt-3'>");
                                sbTable.Append("<tr><td></td><td>&nbsp;</td></tr>");
                                sbTable.AppendLine();
                            }
                            else if (sbTableP2.ToString() == "")
                            {
                                sbTableP2.Append(sbTable.ToString());
                                sbTable.Clear();
                                sbTableP2.Append("</table>");
                                sbTable.Append("<table frame='box' class='mt-3'>");
                                sbTable.Append("<tr><td></td><td>&nbsp;</td></tr>");
                                sbTable.AppendLine();
                            }
                            questionsInColumn = 0;
                        }
                        // Incremented once per pass of the question loop, and never reset between
                        // sections, so numbering is continuous for the whole document.
                        qCount++;
                        bool childQuestion = false;
                        // A question is a child question when ParentQuestion holds a positive id;
                        // empty values and 0 mean top level.
                        if (!string.IsNullOrEmpty(System.Convert.ToString(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])) && Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"]) > 0)
                        {
                            childQuestion = true;
                        }
                        bool childAnswer = false;
                        // A positive ParentAnswer takes precedence: the question is then treated
                        // as depending on a specific answer rather than just on a parent question,
                        // and childQuestion is cleared.
                        if (!string.IsNullOrEmpty(System.Convert.ToString(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])) && Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"]) > 0)
                        {
                            childAnswer = true;
                            childQuestion = false;
                        }
                        if (isMeterSection)
                        {
                            // A new grid row, labelled with the next meter number, starts when
                            // iMeter is 0 or a multiple of 7. Example: after seven cells iMeter is
                            // 7, the row is closed below, and the next pass opens the row for
                            // meter 2.
                            if (iMeter == 0 || iMeter % 7 == 0)
                            {
                                sbTable.Append("<tr><td class='metertd'><label>" + System.Convert.ToString(iMeterNo) + "</label><td/>");
                                iMeterNo = iMeterNo + 1;
                            }
                            iMeter = iMeter + 1;
                            sbTable.AppendLine();
                            sbTable.Append("<td class='metertd'>");
                        }
                        else if (isUnitConfig)
                        {
                            // The unit-configuration question text spans six columns, matching the
                            // six localized headings added for answer type 26; this nested table
                            // is closed after the answer loop.
                            sbTable.Append("<tr><td colspan='2'><table class='LinkedTable'><tr><td colspan='6'><span id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "QT'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionText"].ToString() + "</span></td></tr> ");
                        }
                        else if (isRepeaterSection)
                        {
                            // The question text spans as many columns as there are repeater
                            // captions.
                            sbTable.Append("<tr><td colspan='2'><table class='RepeaterTable'><tr><td colspan='" + repeaterSection.Count + "'><span id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "QT'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionText"].ToString() + "</span></td></tr> ");
                        }
                        else
                        {
                            // Normal questions get a fixed-width text cell and an answer cell. The
                            // span id is "S" + QCSequence + "Q" + Sequence + "QT", for example
                            // S2Q5QT.
                            string textwidth = "width:270px;";
                            if (IsNumbering)
                            {
                                // In numbered mode, top-level rows also get the id "Parent_"
                                // followed by the question id; child rows are indented by 10px
                                // instead.
                                if (templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"].ToString() == "0" || templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"].ToString() == "")
                                {
                                    sbTable.Append("<tr id = 'Parent_" + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionId"].ToString() + "'><td style='" + textwidth + "'><span id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "QT'>" + qCount + ". " + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionText"].ToString() + "</span> </td><td>");
                                }
                                else
                                {
                                    sbTable.Append("<tr><td style='" + textwidth + "'><span style='margin-left:10px;' id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "QT'>" + qCount + ". " + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionText"].ToString() + "</span> </td><td>");
                                }
                            }
                            else
                            {
                                if (templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"].ToString() == "0" || templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"].ToString() == "")
                                {
                                    sbTable.Append("<tr><td style='" + textwidth + "'><span id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "QT'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionText"].ToString() + "</span> </td><td>");
                                }
                                else
                                {
                                    sbTable.Append("<tr><td style='" + textwidth + "'><span style='margin-left:10px;' id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "QT'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionText"].ToString() + "</span> </td><td>");
                                }
                            }
                            sbTable.Append("<div class='row mr-2'>");
                            #region QuestionComment
                            // The question comment row is collected in commentRowsHtml and only
                            // appended after the question's row is closed, so it renders beneath
                            // the answers.
                            if (Convert.ToBoolean(templateSectionInfo.Tables[0].Rows[sectionRows]["Q_AllowComment"].ToString()))
                            {
                                // For a question that depends on a parent answer, the comment
                                // label id is built from the Sequence of the row holding that
                                // answer and from the answer's 1-based position among the parent
                                // question's rows. Example: QCSequence 2, parent row Sequence 3,
                                // parent answer second of its question, own Sequence 1 gives
                                // S2Q3A2C1Comments. Nothing is added when the parent answer is not
                                // in this section.
                                if (childAnswer)
                                {
                                    string ParAns2Seq = "";
                                    if (templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).Count() > 0)
                                    {
                                        ParAns2Seq = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).First()["Sequence"].ToString();
                                        string parentQuestionId1 = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["QuestionId"].ToString();
                                        string anshId = templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"].ToString();
                                        int anshNo = 1;
                                        DataView dView1 = new DataView(templateSectionInfo.Tables[0]);
                                        dView1.RowFilter = string.Format("QuestionID = " + parentQuestionId1);
                                        DataTable dtAnsw = dView1.ToTable();
                                        int cntdtAnsw = dtAnsw.Rows.Count;
                                        for (int anshRow1 = 0; anshRow1 < cntdtAnsw; anshRow1++)
                                        {
                                            if (anshId == Convert.ToString(dtAnsw.Rows[anshRow1]["AnswerId"]))
                                            {
                                                anshNo = anshRow1 + 1;
                                                break;
                                            }
                                        }
                                        commentRowsHtml = commentRowsHtml + "<tr style='background: #efefef; padding: 10px; margin: -15px;'><td style = 'padding: 10px;' colspan='2'><div class='row m-0 mb-1'><span style='margin-left:10px;'>Question Comment: </span></div>   <div class='row m-0 mb-1'><div style='margin-left:10px;'><label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + ParAns2Seq + "A" + anshNo + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "Comments'/></div></div></td></tr>";
                                    }
                                }
                                else if (childQuestion)
                                {
                                    // For a child question, the parent's Sequence is taken from
                                    // the first row carrying the parent's question id, giving ids
                                    // like S2Q3C1Comments. That row must be present in the same
                                    // section.
                                    string ParAns = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["Sequence"].ToString();
                                    commentRowsHtml = commentRowsHtml + "<tr style='background: #efefef; padding: 10px; margin: -15px;'><td style = 'padding: 10px;' colspan='2'><div class='row m-0 mb-1'><span style='margin-left:10px;'>Question Comment: </span></div>   <div class='row m-0 mb-1'><div style='margin-left:10px;'><label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + ParAns.ToString() + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "Comments'/></div></div></td></tr>";
                                }
                                else
                                {
                                    // A top-level question's comment label id is just
                                    // S{QCSequence}Q{Sequence}Comments.
                                    commentRowsHtml = commentRowsHtml + "<tr style='background: #efefef; padding: 10px; margin: -15px;'><td style = 'padding: 10px;' colspan='2'><div class='row m-0 mb-1'><span>Question Comment: </span></div>   <div class='row m-0 mb-1'><div><label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "Comments'/></div></div>";
                                }
                            }
                            #endregion
                        }
                        // One pass per answer row of the current question. Outside meter sections,
                        // the end of each pass moves sectionRows to the next answer row.
                        for (int ans = 0; ans <= answerCount - 1; ans++)
                        {
                            string ansWidth = "";
                            if (!isMeterSection)
                            {
                                // Grid class chosen by answer count: 1 answer gives col-8, 4
                                // answers give col-3, and any other count, including 2, 3 or 5,
                                // gives col-4.
                                if (answerCount == 1)
                                {
                                    ansWidth = "col-8";
                                }
                                else if (answerCount == 4)
                                {
                                    ansWidth = "col-3";
                                }
                                else
                                {
                                    ansWidth = "col-4";
                                }
                                // The shared answer captions are collected only from the first
                                // question rendered in the section; anshFound is set after that
                                // question, so later questions never add to the header.
                                if (!anshFound)
                                {
                                    answerHeader.Append("<div class='" + ansWidth + "'><span>" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "</span></div>");
                                }
                            }
                            //Single and Multiple Choice-RadioButton 
                            if (System.Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString()) == 1)
                            {
                                // Radio input for a child of a parent answer. The id embeds the
                                // parent answer's row Sequence and position plus this answer's
                                // 1-based index, for example S2Q3A2C1A1.
                                if (childAnswer)
                                {
                                    //get question Id of child answer
                                    string anshSeq = String.Empty;
                                    string parentQuestionId = String.Empty;
                                    if (templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).Count() > 0)
                                    {
                                        anshSeq = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).First()["Sequence"].ToString();
                                        parentQuestionId = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["QuestionId"].ToString();
                                        string anshId = templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"].ToString();
                                        int anshNo = 1;
                                        DataView dView1 = new DataView(templateSectionInfo.Tables[0]);
                                        dView1.RowFilter = string.Format("QuestionID = " + parentQuestionId);
                                        DataTable dtAnsw = dView1.ToTable();
                                        int cntdtAnsw = dtAnsw.Rows.Count;
                                        for (int anshRow = 0; anshRow < cntdtAnsw; anshRow++)
                                        {
                                            if (anshId == Convert.ToString(dtAnsw.Rows[anshRow]["AnswerId"]))
                                            {
                                                anshNo = anshRow + 1;
                                                break;
                                            }
                                        }
                                        if (isMeterSection)
                                        {
                                            sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + anshSeq + "A" + anshNo + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "</label>");
                                        }
                                        else
                                        {
                                            // The name is always S{QCSequence}Q{Sequence} of the
                                            // question itself, so all radios of one question form
                                            // one group even when their ids follow the child
                                            // pattern.
                                            sbTable.Append("<div class='" + ansWidth + "'><input id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + anshSeq + "A" + anshNo + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "' name='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "' type='radio' value='" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "' />");
                                        }
                                    }
                                }
                                else if (childQuestion)
                                {
                                    // For a child question, the id uses the parent question's
                                    // Sequence, for example S2Q3C1A2 for the second answer.
                                    string parentQueSeq = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["Sequence"].ToString();
                                    if (isMeterSection)
                                    {
                                        sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + parentQueSeq + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "</label>");
                                    }
                                    else
                                    {
                                        sbTable.Append("<div class='" + ansWidth + "'><input id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + parentQueSeq + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "' name='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "' type='radio' value='" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "' />");
                                    }
                                }
                                else if (isMeterSection)
                                {
                                    // A top-level radio question in a meter section writes two
                                    // labels into one meter cell: the current row and the next
                                    // row. sectionRows, ans and iMeter are advanced by one extra
                                    // step so the second row is consumed and counts toward the
                                    // seven cells of the meter row.
                                    sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "</label>");
                                    sectionRows = sectionRows + 1;
                                    ans++;
                                    iMeter++;
                                    sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "</label>");
                                }
                                else
                                {
                                    sbTable.Append("<div class='" + ansWidth + "'><input id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "' name='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "' type='radio' value='" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "' />");
                                }
                                if (!isMeterSection)
                                {
                                    // The answer text is written next to the input only when the
                                    // section does not show shared answer captions in its header.
                                    if (!Convert.ToBoolean(TemplateLayoutData.Tables[0].Rows[i]["isAnsSame"]))
                                    {
                                        sbTable.Append(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString());
                                    }
                                    sbTable.Append("</div>");
                                }
                            }
                            //Boolean
                            else if (System.Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString()) == 4)
                            {
                                // Checkbox answers follow the same id scheme as radio answers but
                                // get no name attribute, so each checkbox can be ticked on its
                                // own.
                                if (childAnswer)
                                {
                                    string anshSeq = String.Empty;
                                    string parentQuestionId = String.Empty;
                                    if (templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).Count() > 0)
                                    {
                                        anshSeq = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).First()["Sequence"].ToString();
                                        parentQuestionId = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["QuestionId"].ToString();
                                        string anshId = templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"].ToString();
                                        int anshNo = 1;
                                        DataView dView1 = new DataView(templateSectionInfo.Tables[0]);
                                        dView1.RowFilter = string.Format("QuestionID = " + parentQuestionId);
                                        DataTable dtAnsw = dView1.ToTable();
                                        int cntdtAnsw = dtAnsw.Rows.Count;
                                        for (int anshRow = 0; anshRow < cntdtAnsw; anshRow++)
                                        {
                                            if (anshId == Convert.ToString(dtAnsw.Rows[anshRow]["AnswerId"]))
                                            {
                                                anshNo = anshRow + 1;
                                                break;
                                            }
                                        }
                                        if (isMeterSection)
                                        {
                                            sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + anshSeq + "A" + anshNo + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "' >" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "</label>");
                                        }
                                        else
                                        {
                                            // The child-answer checkbox id embeds the parent
                                            // answer's row Sequence and 1-based position, exactly
                                            // as for radios.
                                            sbTable.Append("<div class='" + ansWidth + "'><input  id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + anshSeq + "A" + anshNo + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "' type='checkbox' value='" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "' />");
                                        }
                                    }
                                }
                                else if (childQuestion)
                                {
                                    string parentQueSeq = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["Sequence"].ToString();
                                    if (isMeterSection)
                                    {
                                        sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + parentQueSeq + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "</label>");
                                    }
                                    else
                                    {
                                        sbTable.Append("<div class='" + ansWidth + "'><input  id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + parentQueSeq + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "' type='checkbox' value='" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "' />");
                                    }
                                }
                                else if (isMeterSection)
                                {
                                    // Meter Boolean questions also pack two consecutive rows into
                                    // one meter cell and count both toward iMeter.
                                    sbTable.Append("<label  id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "</label>");
                                    sectionRows = sectionRows + 1;
                                    ans++;
                                    iMeter++;

                                    sbTable.Append("<label  id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'>" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "</label>");
                                }
                                else
                                {
                                    sbTable.Append("<div class='" + ansWidth + "'><input  id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "' type='checkbox' value='" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "' />");
                                }
                                if (!isMeterSection)
                                {
                                    if (!Convert.ToBoolean(TemplateLayoutData.Tables[0].Rows[i]["isAnsSame"]))
                                    {
                                        sbTable.Append(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString());
                                    }
                                    sbTable.Append("</div>");
                                }
                            }
                            //Row Column
                            else if (System.Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString()) == 15)
                            {
                                // A row-column question is laid out as a grid. Its rows are the
                                // section rows whose ParentQuestion equals this question's id, and
                                // each such child question contributes one grid row.
                                DataRow[] foundRows;
                                foundRows = templateSectionInfo.Tables[0].Select("ParentQuestion =" + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionID"].ToString());
                                int countRow = 0;
                                string QCol = "";
                                foreach (DataRow row in foundRows)
                                {
                                    // Counts changes in the first column of the result set rather
                                    // than distinct values, so it relies on each child question's
                                    // rows being contiguous. Example: first-column values A, A, A,
                                    // B, B, B give countRow = 2.
                                    if (QCol != row[0].ToString())
                                    {
                                        QCol = row[0].ToString();
                                        countRow++;
                                    }
                                }

                                // The column count is the number of answer rows of the first child
                                // question, so every child question is expected to have the same
                                // number of answers.
                                int countCol = templateSectionInfo.Tables[0].Select("QuestionID =" + foundRows[0][0].ToString()).Length;
                                StringBuilder rowColSB = new StringBuilder("<table>");
                                rowColSB.Append("<tr><td></td>");
                                rowColSB.AppendLine();
                                for (int cells = 0; cells <= countCol - 1; cells++)
                                {
                                    // Column headings come from the countCol rows directly after
                                    // the current row. Example: at row 10 with countCol 3, rows 11
                                    // to 13 supply the headings.
                                    rowColSB.Append("<td>" + templateSectionInfo.Tables[0].Rows[sectionRows + (cells + 1)]["AnswerText"].ToString() + "</td>");
                                    rowColSB.AppendLine();
                                }
                                rowColSB.Append("</tr>");
                                rowColSB.AppendLine();
                                for (int rows = 0; rows <= countRow - 1; rows++)
                                {
                                    // Each grid row consumes countCol rows: it steps to the first
                                    // one for the label cell and its first input, then steps once
                                    // more for every further column. Example: starting at row 10
                                    // with a 2 by 3 grid, the rows used are 11 to 13 and then 14
                                    // to 16, leaving sectionRows at 16.
                                    sectionRows = sectionRows + 1;
                                    rowColSB.Append("<tr>");
                                    rowColSB.AppendLine();
                                    for (int cells = 0; cells <= countCol - 1; cells++)
                                    {
                                        if (cells == 0)
                                        {
                                            rowColSB.Append("<td>" + templateSectionInfo.Tables[0].Rows[sectionRows]["QuestionText"].ToString() + "</td>");
                                        }
                                        if (cells != 0)
                                        {
                                            sectionRows = sectionRows + 1;
                                        }
                                        rowColSB.Append("<td>");
                                        // The input kind is chosen by the AnswerType text of each
                                        // cell row. Rows with any other value get an empty cell.
                                        if (templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerType"].ToString() == "Radio Button")
                                        {
                                            // Cell ids take the form
                                            // S{QCSequence}Q{Sequence}C{row}A{column}, both
                                            // 1-based. Radios share the name
                                            // S{QCSequence}Q{Sequence}C{row}, so each grid row is
                                            // its own group.
                                            rowColSB.Append("<div class='" + ansWidth + "'><input id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "C" + (rows + 1) + "A" + (cells + 1) + "' name='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "C" + (rows + 1) + "' type='radio' value='" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "' /></div>");
                                        }
                                        else if (templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerType"].ToString() == "CheckBox")
                                        {
                                            rowColSB.Append("<div class='" + ansWidth + "'><input id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "C" + (rows + 1) + "A" + (cells + 1) + "' type='checkbox' value='" + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + "' /></div>");
                                        }
                                        rowColSB.Append("</td>");
                                        rowColSB.AppendLine();
                                    }
                                    rowColSB.Append("</tr>");
                                    rowColSB.AppendLine();
                                }
                                rowColSB.Append("</table>");
                                sbTable.Append("<tr><td colspan='2'>" + rowColSB.ToString() + "</td></tr>");
                            }
                            //End Row Column
                            else if (System.Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString()) == 16)
                            {
                            }
                            //Unit configuration and new Unit config
                            else if (System.Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString()) == 18)
                            {
                                // For type 18, AutopopulateFiledName holds a comma-separated list
                                // of field captions. An empty value produces no table.
                                string autopopulate = string.Empty;
                                autopopulate = templateSectionInfo.Tables[0].Rows[sectionRows]["AutopopulateFiledName"].ToString();
                                if (!string.IsNullOrEmpty(autopopulate))
                                {
                                    // Example: "Unit, Serial" produces a table with heading cells
                                    // "Sr No", "Unit" and "Serial". The captions were HTML-encoded
                                    // earlier, and each is trimmed.
                                    string[] arrAutopopulate = autopopulate.Split(',');
                                    string st = "<table id='tblUnitConfig' frame='box' border='1' style=' width: 95%; margin: auto;'><tbody><tr><td>Sr No</td>";
                                    string col = "";
                                    for (int fieldIndex = 0; fieldIndex < arrAutopopulate.Length; fieldIndex++)
                                    {
                                        col = col + "<td>" + arrAutopopulate[fieldIndex].Trim() + "</td>";
                                    }
                                    string l = "</tr></tbody></table>";
                                    sbTable.Append(st + col + l);
                                }
                            }
                            else if (System.Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString()) == 26)
                            {
                                // Adds the six localized headings inside the unit-configuration
                                // table opened for this type 26 question, but only when the
                                // question names autopopulated fields.
                                if (!String.IsNullOrEmpty(templateSectionInfo.Tables[0].Rows[sectionRows]["AutopopulateFiledName"].ToString()))
                                {
                                    LanguageManager languageManager = new LanguageManager();
                                    sbTable.Append("<tr><td class='tablehead'>"+ languageManager.GetLocalizationForKey("SrNo", culture, tenantCode) + "</td><td class='tablehead'>" + languageManager.GetLocalizationForKey("UnitNo", culture, tenantCode) + "</td><td class='tablehead'>" + languageManager.GetLocalizationForKey("SerialNo", culture, tenantCode) + "</td><td class='tablehead'>" + languageManager.GetLocalizationForKey("Description", culture, tenantCode) + "</td><td class='tablehead'>" + languageManager.GetLocalizationForKey("IsMissing", culture, tenantCode) + "</td><td class='tablehead'>" + languageManager.GetLocalizationForKey("Comments", culture, tenantCode) + "</td></tr>");
                                }
                            }
                            else if (System.Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString()) == 28)
                            {
                                sbTable.Append("<tr class='repeaterhead'>");
                                // Integer percentage per caption. Example: 3 captions give 33%
                                // each, leaving 1% unassigned.
                                int width = 100 / repeaterSection.Count;
                                foreach (string header in repeaterSection)
                                {
                                    // Captions come from getRepeaterQuestions rather than the
                                    // encoded section table, so they are encoded here.
                                    sbTable.Append("<td class='tablehead' style='width:" + width + "%;'>" + WebUtility.HtmlEncode(header) + "</td>");
                                }
                                sbTable.Append("</tr>");
                            }
                            else if (childAnswer)
                            {
                                //get question Id of child answer
                                string anshSeq = String.Empty;
                                string parentQuestionId = String.Empty;
                                // For any other answer type, an empty label is placed as a slot
                                // for the answer value, with the same id scheme as the inputs
                                // above. Nothing is written when the parent answer is not in this
                                // section.
                                if (templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).Count() > 0)
                                {
                                    anshSeq = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).First()["Sequence"].ToString();
                                    parentQuestionId = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["QuestionId"].ToString();
                                    string anshId = templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"].ToString();
                                    int anshNo = 1;
                                    DataView dView1 = new DataView(templateSectionInfo.Tables[0]);
                                    dView1.RowFilter = string.Format("QuestionID = " + parentQuestionId);
                                    DataTable dtAnsw = dView1.ToTable();
                                    int cntdtAnsw = dtAnsw.Rows.Count;
                                    for (int anshRow = 0; anshRow < cntdtAnsw; anshRow++)
                                    {
                                        if (anshId == Convert.ToString(dtAnsw.Rows[anshRow]["AnswerId"]))
                                        {
                                            anshNo = anshRow + 1;
                                            break;
                                        }
                                    }
                                    if (isMeterSection)
                                    {
                                        // Meter cells write an explicit closing tag, while other
                                        // cells use the self-closing form that
                                        // OptionWriteEmptyNodes keeps on save.
                                        sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + anshSeq + "A" + anshNo + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'></label>");
                                    }
                                    else
                                    {
                                        sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + anshSeq + "A" + anshNo + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'/>");
                                    }
                                }
                            }
                            else if (childQuestion)
                            {
                                // The parent's Sequence is read from the first row with the parent
                                // question's id, giving ids like S2Q3C1A1.
                                string parentQueSeq = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["Sequence"].ToString();
                                if (isMeterSection)
                                {
                                    sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + parentQueSeq + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'></label>");
                                }
                                else
                                {
                                    sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + parentQueSeq + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'/>");
                                }
                            }
                            else if (isMeterSection)
                            {
                                // Top-level answer slot id: S{QCSequence}Q{Sequence}A{answer
                                // index}, for example S2Q5A1.
                                sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'></label>");
                            }
                            else
                            {
                                sbTable.Append("<label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "'/>");
                            }
                            if (!isMeterSection)
                            {
                                //Answer Comment
                                if (Convert.ToBoolean(templateSectionInfo.Tables[0].Rows[sectionRows]["QAM_AllowComment"].ToString()) && !isUnitConfig)
                                {
                                    // Answer comments are skipped for unit-configuration questions
                                    // and for every meter section. Their ids add the answer's
                                    // 1-based index before "Comments", and the rows are collected
                                    // in commentRowsHtml with the question comment.
                                    if (childAnswer)
                                    {
                                        string ParAns2Seq = "";
                                        if (templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).Count() > 0)
                                        {
                                            ParAns2Seq = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"])).First()["Sequence"].ToString();
                                            string parentQuestionId1 = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["QuestionId"].ToString();
                                            string anshId = templateSectionInfo.Tables[0].Rows[sectionRows]["ParentAnswer"].ToString();
                                            int anshNo = 1;
                                            DataView dView1 = new DataView(templateSectionInfo.Tables[0]);
                                            dView1.RowFilter = string.Format("QuestionID = " + parentQuestionId1);
                                            DataTable dtAnsw = dView1.ToTable();
                                            int cntdtAnsw = dtAnsw.Rows.Count;
                                            for (int anshRow1 = 0; anshRow1 < cntdtAnsw; anshRow1++)
                                            {
                                                if (anshId == Convert.ToString(dtAnsw.Rows[anshRow1]["AnswerId"]))
                                                {
                                                    anshNo = anshRow1 + 1;
                                                    break;
                                                }
                                            }
                                            // Example: parent row Sequence 3, parent answer in
                                            // position 2, own Sequence 1, second answer gives the
                                            // label S2Q3A2C1A2Comments.
                                            commentRowsHtml = commentRowsHtml + "<tr style='background: #efefef; padding: 10px; margin: -15px;'><td style = 'padding: 10px;' colspan='2'><div class='row m-0 mb-1'><span style='margin-left:10px;'>Answer Comment for " + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + ": </span></div>   <div class='row m-0 mb-1'><div style='margin-left:10px;'><label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + ParAns2Seq + "A" + anshNo + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "Comments'/></div></div></td></tr>";
                                        }
                                    }
                                    else if (childQuestion)
                                    {
                                        string ParAns = templateSectionInfo.Tables[0].Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"])).First()["Sequence"].ToString();

                                        // The length check repeats what childQuestion already
                                        // requires, since childQuestion is only set for a positive
                                        // ParentQuestion.
                                        if (templateSectionInfo.Tables[0].Rows[sectionRows]["ParentQuestion"].ToString().Length > 0)
                                        {
                                            commentRowsHtml = commentRowsHtml + "<tr style='background: #efefef; padding: 10px; margin: -15px;'><td style = 'padding: 10px;' colspan='2'><div class='row m-0 mb-1'><span style='margin-left:10px;'>Answer Comment for " + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + ": </span></div>   <div class='row m-0 mb-1'><div style='margin-left:10px;'><label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + ParAns + "C" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "Comments'/></div></div></td></tr>";
                                        }
                                    }
                                    else if ((Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString()) == 4) || (Convert.ToInt32(templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerTypeId"].ToString()) == 1))//Multiple Choice
                                    {
                                        // Radio and checkbox answers of top-level questions get a
                                        // comment label S{QCSequence}Q{Sequence}A{n}Comments
                                        // captioned with the answer text.
                                        commentRowsHtml = commentRowsHtml + "<tr style='background: #efefef; padding: 10px; margin: -15px;'><td style = 'padding: 10px;' colspan='2'><div class='row m-0 mb-1'><span>Answer Comment for " + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + ": </span><div>   </div>   </div>   <div class='row m-0 mb-1'><div><label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "Comments'/></div></div>";
                                    }
                                    else
                                    {
                                        // Other answer types of top-level questions get the same
                                        // label. This check repeats the enclosing condition, so it
                                        // is always true here.
                                        if (Convert.ToBoolean(templateSectionInfo.Tables[0].Rows[sectionRows]["QAM_AllowComment"].ToString()))
                                        {
                                            commentRowsHtml = commentRowsHtml + "<tr style='background: #efefef; padding: 10px; margin: -15px;'><td style = 'padding: 10px;' colspan='2'><div class='row m-0 mb-1'><span>Answer Comment for " + templateSectionInfo.Tables[0].Rows[sectionRows]["AnswerText"].ToString() + ": </span><div>   </div>   </div>   <div class='row m-0 mb-1'><div><label id='S" + templateSectionInfo.Tables[0].Rows[sectionRows]["QCSequence"].ToString() + "Q" + templateSectionInfo.Tables[0].Rows[sectionRows]["Sequence"].ToString() + "A" + (ans + 1) + "Comments'/></div></div>";
                                        }
                                    }
                                }
                                // Moves to the next answer row, except after the last answer, so
                                // the question loop's own increment lands on the next question.
                                // Example: a question with 3 answers starting at row 5 uses rows
                                // 5, 6 and 7 and leaves sectionRows at 7; the next question starts
                                // at row 8.
                                if (ans != answerCount - 1)
                                {
                                    sectionRows = sectionRows + 1;
                                }
                            }
                        }
                        // From here on, no more captions are collected for [AnswerHeaders] in this
                        // section.
                        anshFound = true;
                        if (isMeterSection)
                        {
                            sbTable.Append("</td>");
                            // Closes the meter grid row after every seventh counted cell, matching
                            // the test that opens rows above.
                            if (iMeter % 7 == 0)
                            {
                                sbTable.Append("</tr>");
                                sbTable.AppendLine();
                            }
                        }
                        else if (isUnitConfig)
                        {
                            // Closes the nested LinkedTable and its wrapping cell and row opened
                            // for the unit-configuration question.
                            sbTable.Append("</table></td></tr>");
                        }
                        else
                        {
                            sbTable.Append("</tr>");
                            sbTable.AppendLine();
                            // Comment rows are written only after the question's row is closed, so
                            // they appear beneath it. Meter and unit-configuration questions never
                            // reach this point.
                            sbTable.Append(commentRowsHtml);
                            // Adds the service-order row once per document, after the last row of
                            // the first section that reaches its end through this branch, and only
                            // if some section required it in the pre-pass.
                            if (IsSOField && !IsSOSection && (sectionRows == TotalRows - 1))
                            {
                                sbTable.Append("<tr><td style='width:270px;'><span id='QT_SONumber'>Service Order</span> </td><td><div class='row mr-2'><label id='A_SONumber'></label></div></td></tr>");
                                sbTable.AppendLine();
                                IsSOSection = true;
                            }
                        }
                        sbTable.AppendLine();
                        // questionsInColumn counts questions placed in the current header column and is reset at
                        // each split.
                        questionsInColumn++;
                    }
                    // Closes the nested meter grid and the cell and row that hold it.
                    if (isMeterSection)
                    {
                        sbTable.Append("</table></td></tr>");
                    }
                    // Fills the placeholder with the captions of the section's first rendered
                    // question. If no question was rendered, the placeholder text remains in the
                    // markup.
                    if (anshFound)
                    {
                        sbTable.Replace("[AnswerHeaders]", answerHeader.ToString());
                    }
                    sbTable.Append("</table>");
                    sbTable.AppendLine();
                    // Walks the skeleton's divs in document order and stops at the div named by
                    // the section's ReportPanelName. The left and centre split tables are attached
                    // only to header divs met before that point, so in the skeleton they must come
                    // before the HeaderPanel div.
                    foreach (var div in divCollection)
                    {

                        // The whole remaining section table becomes one child node of the matching
                        // panel. For a split header, this is only the last column's part.
                        if (div.Id == TemplateLayoutData.Tables[0].Rows[i]["ReportPanelName"].ToString())
                        {
                            div.AppendChild(HtmlAgilityPack.HtmlNode.CreateNode(sbTable.ToString()));
                            break;
                        }
                        else if (div.Id == "HeaderLeftPanel" && TemplateLayoutData.Tables[0].Rows[i]["ReportPanelName"].ToString() == "HeaderPanel" && sbTableP1.ToString() != "")
                        {
                            // Left and centre parts exist only for the header panel and only when
                            // that panel filled more than one column.
                            div.AppendChild(HtmlAgilityPack.HtmlNode.CreateNode(sbTableP1.ToString()));
                        }
                        else if (div.Id == "HeaderCentrePanel" && TemplateLayoutData.Tables[0].Rows[i]["ReportPanelName"].ToString() == "HeaderPanel" && sbTableP2.ToString() != "")
                        {
                            div.AppendChild(HtmlAgilityPack.HtmlNode.CreateNode(sbTableP2.ToString()));
                        }
                    }
                }
                // An empty signature table is appended to every div with id "SignPanel".
                StringBuilder sbTable1 = new StringBuilder("<table id='tblSignature' frame='box' class='mt-3'></table>");
                for (int i = 0; i < divCollection.Count(); i++)
                {
                    if (divCollection[i].Id == "SignPanel")
                    {
                        divCollection[i].AppendChild(HtmlAgilityPack.HtmlNode.CreateNode(sbTable1.ToString()));
                    }
                }
                // Output base directory comes from the "TemplateReportHtmlLocation" setting for
                // the tenant, user and module, with module 0 when "moduleId" is absent or null.
                // The tenant code is then appended as a subdirectory.
                _directoryPath = configManager.GetAppConfigByKey("TemplateReportHtmlLocation", tenantCode, templateReportInfo["userId"].ToString(), (templateReportInfo.ContainsKey("moduleId") && templateReportInfo["moduleId"] != null) ? Convert.ToInt16(templateReportInfo["moduleId"]) : 0).Value.ToString() + "/" + tenantCode;
                // Example: base "/reports", tenant "t1", template 12, report 34 give
                // "/reports/t1/12/34.html".
                _filePath = _directoryPath + "/" + templateId + "/" + templateReportInfo["templateReportId"].ToString() + ".html";
                _templateSpecificDirectoryPath = _directoryPath + "/" + templateId;
                // The template-specific directory is handed to createDirectory through the
                // helper's _filePath field before saving, so the save has a folder to write into.
                DirectoryFileManager directoryFileManager = new DirectoryFileManager();
                directoryFileManager._filePath = _templateSpecificDirectoryPath;
                directoryFileManager.createDirectory();
                // Writes the filled document to disk at the computed path.
                doc.Save(_filePath);
                retFilePath = _filePath;
            }
            catch (Exception)
            {
                // Rethrows without wrapping, so callers see the original exception and stack
                // trace.
                throw;
            }
            finally
            {
                // Runs on both success and failure and only drops the local reference to the
                // document.
                doc = null;
            }
            return retFilePath;
        }

        /// <summary>
        /// HTML-encodes, in place, every string value in the named columns of the table. Example:
        /// "A&lt;B &amp; C" becomes "A&amp;lt;B &amp;amp; C", so text later concatenated into
        /// element content and attribute values no longer contains raw markup characters.
        /// </summary>
        private static void EncodeTextColumns(DataTable table, params string[] columnNames)
        {
            foreach (string columnName in columnNames)
            {
                // Names not present in the table are skipped rather than treated as an error.
                if (!table.Columns.Contains(columnName))
                {
                    continue;
                }
                DataColumn column = table.Columns[columnName];
                // Cleared so encoded values can be written back into a column that might otherwise
                // be read-only.
                column.ReadOnly = false;
                foreach (DataRow row in table.Rows)
                {
                    // Only string cells are rewritten; DBNull and non-string values stay as they
                    // are.
                    if (row[column] is string text)
                    {
                        row[column] = WebUtility.HtmlEncode(text);
                    }
                }
            }
        }
    }
}
