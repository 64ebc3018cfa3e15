/*
 * Builds a report's HTML file from a layout template and saves it to disk, returning the saved
 * path. GenerateReportHtml loads the layout's .htm file, then for each section row in the layout
 * data fetches that section's questions and answers through a stored procedure. It hands them to
 * one of three table builders (meter, header panel, or general) and appends the result to the
 * template div whose id matches the panel name. A running question number (indNum) is passed into
 * each builder and advanced after it. The instance fields _filePath, _directoryPath and
 * _templateSpecificDirectoryPath are cleared on entry and set just before saving.
 * createQuestionComments supplies the comment rows that createTable places under each question.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Master;
using eForms.Model.Common;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace eForms.DocumentManagement
{
    public partial class DocumentManager
    {

        /// <summary>
        /// <para>Container for all report generation logics</para>
        /// <para>
        /// General flow:
        /// 1. Load specific template html with the appropriate layout
        /// 2. Re-create the DOM object and insert questions
        /// </para>
        /// </summary>
        public String GenerateReportHtml(Dictionary<string, string> templateReportInfo, DataSet TemplateLayoutData, string rootPath, string tenantCode, DBHelper dBHelper, AppConfigManager configManager, string culture, bool isReportNumbering)
        {
            // Stays empty until the document has been saved; it is the method's return value.
            string filePath = "";
            HtmlDocument doc = new HtmlDocument();

            try
            {
                // These instance fields are cleared first so that values from an earlier call do
                // not remain if this call throws before they are set again.
                _filePath = "";
                _directoryPath = "";
                _templateSpecificDirectoryPath = "";

                // The layout id comes from the first layout row only and names the template file,
                // so the table must have at least one row.
                int templateLayoutId = Convert.ToInt32(TemplateLayoutData.Tables[0].Rows[0]["ReportLayoutId"].ToString());
                // The template id is later used as a folder name in the output path, so invalid
                // characters are removed here once.
                string templateId = CommonManager.RemoveInvalidChar(templateReportInfo["templateId"]);

                // Example: rootPath "/app" and layout id 3 load "/app/wwwroot/HTMLTemplate/3.htm".
                doc.Load(rootPath + "/wwwroot/HTMLTemplate/" + templateLayoutId + ".htm");

                // Both collections are taken from the template as loaded, before any section is
                // appended, so the later lookups by id only see the template's own divs and
                // labels.
                HtmlNodeCollection divNodeCollection = doc.DocumentNode.SelectNodes("//div");
                HtmlNodeCollection labelNodes = doc.DocumentNode.SelectNodes("//label");

                // Makes the saved output write empty elements in closed form, which affects the
                // empty labels that the builders insert as answer placeholders.
                doc.OptionWriteEmptyNodes = true;

                // isLabelSet fills the header label only once; isFirstSection is cleared by the
                // first non-meter section; indNum carries the question number across sections.
                bool isLabelSet = false;
                bool isFirstSection = true;
                int indNum = 0;

                // Localized texts are fetched once for the culture and tenant and shared by every
                // builder for resource lookups.
                List<Localization> lstLocals = new LanguageManager().GetLocalization(culture, tenantCode);

                for (int i = 0; i < TemplateLayoutData.Tables[0].Rows.Count; i++)
                {

                    int tbodyCount = 0;
                    // One query per section, keyed by template, category, layout, report and the
                    // section's sequence.
                    List<DbParameter> parameters = new List<DbParameter>()
                    {
                        (DbParameter)dBHelper.GetParameter(DBParameterLocal.TemplateId, templateId),
                        (DbParameter)dBHelper.GetParameter(DBParameterLocal.QuestionCategoryId, TemplateLayoutData.Tables[0].Rows[i]["QuestionCategoryId"].ToString()),
                        (DbParameter)dBHelper.GetParameter(DBParameterLocal.ReportLayoutId, templateLayoutId),
                        (DbParameter)dBHelper.GetParameter(DBParameterLocal.TemplateReportId, templateReportInfo["templateReportId"].ToString()),
                        (DbParameter)dBHelper.GetParameter(DBParameterLocal.SectionSequence, TemplateLayoutData.Tables[0].Rows[i]["QuestionCategorySequence"].ToString())
                    };

                    // Table 0 can hold several rows for one question (one per answer), so the
                    // distinct QuestionID count below is used as the question count.
                    DataSet dsHTMLReport = dBHelper.GetDataSet(DBPropertyLocal.GetTemplateSectionConfiguration, parameters, CommandType.StoredProcedure);

                    // The header label text comes from the first section's TemplateDesc and is
                    // HTML-encoded before insertion.
                    if (!isLabelSet)
                    {
                        //Reusing the label for other purposes.
                        HtmlNode headerLabel = labelNodes.Where(x => x.Id == "header").FirstOrDefault();
                        headerLabel.SetAttributeValue("class", "headerLabel");
                        headerLabel.InnerHtml = HtmlDocument.HtmlEncode(Convert.ToString(dsHTMLReport.Tables[0].Rows[0]["TemplateDesc"]));
                        isLabelSet = true;
                    }

                    var v = new DataView(dsHTMLReport.Tables[0]);
                    var dt = v.ToTable(true, "QuestionID");
                    // Example: 5 distinct questions with indNum at 3 move indNum to 8 after a
                    // header or general section.
                    tbodyCount = Convert.ToInt32(dt.Rows.Count);


                    // A section is treated as a meter section only when its last row's trimmed
                    // QuestionText equals "metersection".
                    int iSMeter = dsHTMLReport.Tables[0].Rows[dsHTMLReport.Tables[0].Rows.Count - 1]["QuestionText"].ToString().Trim() == "metersection" ? 1 : 0;
                    HtmlNode sectionTable = null;
                    if (iSMeter == 1)
                    {
                        // Meter sections advance indNum by one regardless of how many questions
                        // they hold, and they leave isFirstSection unchanged.
                        sectionTable = createMeterTable(doc, TemplateLayoutData.Tables[0].Rows[i], dsHTMLReport.Tables[0], lstLocals, isReportNumbering, indNum);
                        indNum++;
                    }
                    else if (TemplateLayoutData.Tables[0].Rows[i]["ReportPanelName"].ToString() == "HeaderPanel")
                    {
                        // Panels named "HeaderPanel" use the two-column header layout; everything
                        // else that is not a meter section goes to createTable.
                        sectionTable = createHeaderTable(doc, TemplateLayoutData.Tables[0].Rows[i], dsHTMLReport.Tables[0], lstLocals, dBHelper, isReportNumbering, indNum, isFirstSection);
                        indNum += tbodyCount;
                        isFirstSection = false;
                    }
                    else
                    {
                        sectionTable = createTable(doc, TemplateLayoutData.Tables[0].Rows[i], dsHTMLReport.Tables[0], lstLocals, dBHelper, isReportNumbering, indNum, isFirstSection);
                        indNum += tbodyCount;
                        isFirstSection = false;
                    }

                    // If no template div has the panel name as its id, the built table is not
                    // attached and never appears in the saved file.
                    HtmlNode currentNode = divNodeCollection.Where(x => x.Id == TemplateLayoutData.Tables[0].Rows[i]["ReportPanelName"].ToString()).FirstOrDefault();

                    if (currentNode != null)
                    {
                        currentNode.AppendChild(sectionTable);
                    }

                    // When any row of the section sets QAM_MandateSOSegment, the element with id
                    // ServiceOrderRow has its d-none class removed; nothing happens if no such
                    // element is found.
                    if (dsHTMLReport.Tables[0].Select("QAM_MandateSOSegment=true").Count() > 0)
                    {
                        HtmlNode divServicorder = doc.GetElementbyId("ServiceOrderRow");
                        if (divServicorder != null && divServicorder.HasClass("d-none")) { divServicorder.RemoveClass("d-none"); }
                    }
                }

                // An empty signature table with id tblSignature is added to the SignPanel div when
                // the template has one.
                HtmlNode signatureNode = divNodeCollection.Where(x => x.Id == "SignPanel").FirstOrDefault();
                if (signatureNode != null)
                {
                    signatureNode.AppendChild(HtmlAgilityPack.HtmlNode.CreateNode("<table id='tblSignature' frame='box' class='mt-3'></table>"));
                }

                // The base folder comes from the TemplateReportHtmlLocation setting, using
                // moduleId when it is present and not null, otherwise 0. Example: "D:/Reports"
                // with tenant "T1" gives "D:/Reports/T1".
                _directoryPath = configManager.GetAppConfigByKey("TemplateReportHtmlLocation", tenantCode, templateReportInfo["currentUser"], templateReportInfo.ContainsKey("moduleId") && templateReportInfo["moduleId"] != null ? Convert.ToInt16(templateReportInfo["moduleId"]) : 0).Value.ToString() + "/" + tenantCode;

                // Example: templateId 12 and templateReportId 40 give "D:/Reports/T1/12/40.html".
                _filePath = _directoryPath + "/" + templateId + "/" + CommonManager.RemoveInvalidChar(templateReportInfo["templateReportId"].ToString()) + ".html";
                _templateSpecificDirectoryPath = _directoryPath + "/" + templateId;

                // The template folder is created before saving so that the save has a folder to
                // write into.
                DirectoryFileManager dfm = new DirectoryFileManager() { _filePath = _templateSpecificDirectoryPath };
                dfm.createDirectory();

                doc.Save(_filePath);

                filePath = _filePath;
            }
            catch (Exception)
            {
                // Rethrows with the original stack; the path fields may already hold values for
                // this call.
                throw;
            }
            finally
            {
                doc = null;
            }
            return filePath;
        }

        /// <summary>
        /// <para>Method to create meter table</para>
        /// </summary>
        public HtmlNode createMeterTable(HtmlDocument doc, DataRow panelRow, DataTable queAnsTable, List<Localization> lstLocals, bool reportNumbering, int indNum)
        {
            try
            {
                // Taking distinct rows over the question columns gives one row per question,
                // although queAnsTable has one row per answer.
                var v = new DataView(queAnsTable);
                var quesTable = v.ToTable(true, "QuestionId", "QuestionText", "QuestionCategoryId", "QuestionCategoryName", "QCSequence", "Parent", "Q_AllowComment", "ParentQuestion", "ParentAnswer", "Sequence", "AnswerTypeId", "AnswerType", "FinalSequence");

                HtmlNode tableNode = doc.CreateElement("table");
                tableNode.SetAttributeValue("frame", "box");
                tableNode.AddClass("mt-3 metersection");

                tableNode.AppendChild(HtmlAgilityPack.HtmlNode.CreateNode("<tr class='headerRow'><td class='mark-underline' style='padding: 6px;'><strong>" + HtmlDocument.HtmlEncode(quesTable.Rows[0]["QuestionCategoryName"].ToString()) + "</strong></td></tr>"));
                // Seven header cells whose texts come from lstLocals; each of these resource keys
                // must exist, because the lookup reads ResourceValue directly from FirstOrDefault.
                HtmlNode metertableNode = HtmlNode.CreateNode("<table class='metertable'><tr><td class='metertd tablehead'>" + lstLocals.Where(x => x.ResourceKey == "MeterNo").FirstOrDefault().ResourceValue + "</td><td class='metertd tablehead'>" + lstLocals.Where(x => x.ResourceKey == "MeterType").FirstOrDefault().ResourceValue + "</td><td class='metertd tablehead'>" + lstLocals.Where(x => x.ResourceKey == "MeterSequence").FirstOrDefault().ResourceValue + "</td><td class='metertd tablehead'>" + lstLocals.Where(x => x.ResourceKey == "MeterReplaced").FirstOrDefault().ResourceValue + "</td><td class='metertd tablehead'>" + lstLocals.Where(x => x.ResourceKey == "CurrMtrReading").FirstOrDefault().ResourceValue + "</td><td class='metertd tablehead'>" + lstLocals.Where(x => x.ResourceKey == "LastMtrReading").FirstOrDefault().ResourceValue + "</td><td class='metertd tablehead'>" + lstLocals.Where(x => x.ResourceKey == "TotalMtrReading").FirstOrDefault().ResourceValue + "</td></tr></table>");

                // Each block of six consecutive question rows forms one meter row, and integer
                // division drops any remainder. Example: 14 question rows give 2 meter rows, and
                // the last 2 are not shown.
                for (int numMeters = 0; numMeters < (quesTable.Rows.Count / 6); numMeters++)
                {
                    // The first cell holds the 1-based meter number, which lines up with the first
                    // header column; the six question cells fill the other six.
                    string innerHtml = "<tr><td class='metertd'><label>" + (numMeters + 1).ToString() + "</label></td>";
                    // All six cells receive the same number, indNum + 1, and pass true for the
                    // eighth argument, where the other builders pass false.
                    innerHtml += createQuestionCell(queAnsTable, indNum + 1, quesTable.Rows[numMeters * 6], reportNumbering, Convert.ToBoolean(panelRow["isAnsSame"]), false, false, true, lstLocals);
                    innerHtml += createQuestionCell(queAnsTable, indNum + 1, quesTable.Rows[numMeters * 6 + 1], reportNumbering, Convert.ToBoolean(panelRow["isAnsSame"]), false, false, true, lstLocals);
                    innerHtml += createQuestionCell(queAnsTable, indNum + 1, quesTable.Rows[numMeters * 6 + 2], reportNumbering, Convert.ToBoolean(panelRow["isAnsSame"]), false, false, true, lstLocals);
                    innerHtml += createQuestionCell(queAnsTable, indNum + 1, quesTable.Rows[numMeters * 6 + 3], reportNumbering, Convert.ToBoolean(panelRow["isAnsSame"]), false, false, true, lstLocals);
                    innerHtml += createQuestionCell(queAnsTable, indNum + 1, quesTable.Rows[numMeters * 6 + 4], reportNumbering, Convert.ToBoolean(panelRow["isAnsSame"]), false, false, true, lstLocals);
                    innerHtml += createQuestionCell(queAnsTable, indNum + 1, quesTable.Rows[numMeters * 6 + 5], reportNumbering, Convert.ToBoolean(panelRow["isAnsSame"]), false, false, true, lstLocals);
                    innerHtml += "</tr>";

                    metertableNode.AppendChild(HtmlNode.CreateNode(innerHtml));
                }

                // The meter table is wrapped in a cell and a row so that it sits inside the boxed
                // outer table, below the header row.
                var tmpTD = HtmlNode.CreateNode("<td></td>");
                tmpTD.AppendChild(metertableNode);

                var mainRow = HtmlNode.CreateNode("<tr></tr>");
                mainRow.AppendChild(tmpTD);
                tableNode.AppendChild(mainRow);

                return tableNode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Method to create table
        /// </summary>
        public HtmlNode createTable(HtmlDocument doc, DataRow panelRow, DataTable queAnsTable, List<Localization> lstLocals, DBHelper dBHelper, bool reportNumbering, int indNum, bool isFirstSection)
        {
            try
            {
                // Ensures the answer header is filled from only one question per section.
                bool isAnsTypeAdded = false;
                var v = new DataView(queAnsTable);
                var quesTable = v.ToTable(true, "QuestionId", "QuestionText", "QuestionCategoryId", "QuestionCategoryName", "QCSequence", "Parent", "Q_AllowComment", "ParentQuestion", "ParentAnswer", "Sequence", "AnswerTypeId", "AnswerType", "FinalSequence");

                HtmlNode tableNode = doc.CreateElement("table");
                tableNode.SetAttributeValue("frame", "box");
                tableNode.AddClass("mt-3");
                // The empty AnswerHeader cell is the last cell of this first row; it is filled
                // later when the panel uses the same answers for every question.
                tableNode.AppendChild(HtmlNode.CreateNode("<tr class='headerRow'><td class='mark-underline' style='padding: 6px;'><strong>" + HtmlDocument.HtmlEncode(quesTable.Rows[0]["QuestionCategoryName"].ToString()) + "</strong></td><td id='AnswerHeader'></td></tr>"));

                for (int sectionRows = 0; sectionRows < quesTable.Rows.Count; sectionRows++)
                {
                    bool isLinkedId = false;
                    bool repeater = false;
                    bool hasParent = false;
                    bool hasParentAnswer = false;
                    List<string> repeaterQuestions = new List<string>();
                    List<HtmlNode> hNodeList = new List<HtmlNode>();

                    // Answer type "26" marks the question as linked and "28" as a repeater; both
                    // flags are passed to the cell and comment builders.
                    if (quesTable.Rows[sectionRows]["AnswerTypeId"].ToString() == "26")
                    {
                        isLinkedId = true;
                    }

                    if (quesTable.Rows[sectionRows]["AnswerTypeId"].ToString() == "28")
                    {
                        repeater = true;
                        repeaterQuestions = getRepeaterQuestions(Convert.ToInt32(quesTable.Rows[sectionRows]["QuestionId"]), dBHelper);
                    }

                    // A positive ParentQuestion marks a child question; a positive ParentAnswer
                    // takes precedence and clears hasParent, so at most one of the two flags is
                    // set.
                    if (!String.IsNullOrEmpty(Convert.ToString(quesTable.Rows[sectionRows]["ParentQuestion"])) && Convert.ToInt32(quesTable.Rows[sectionRows]["ParentQuestion"]) > 0)
                    {
                        hasParent = true;
                    }

                    if (!String.IsNullOrEmpty(Convert.ToString(quesTable.Rows[sectionRows]["ParentAnswer"])) && Convert.ToInt32(quesTable.Rows[sectionRows]["ParentAnswer"]) > 0)
                    {
                        hasParentAnswer = true;
                        hasParent = false;
                    }

                    // Only top-level questions get the row id Parent_ followed by the QuestionId;
                    // child rows have no id.
                    string strHtmlContent = ((!hasParent && !hasParentAnswer) ? ("<tr id = 'Parent_" + quesTable.Rows[sectionRows]["QuestionId"].ToString() + "'>") : ("<tr>"));

                    // The assignment inside the call increments the local indNum first. Example:
                    // indNum 3 with three questions numbers them 4, 5 and 6, and the caller
                    // separately adds 3.
                    strHtmlContent += createQuestionCell(queAnsTable, indNum = indNum + 1, quesTable.Rows[sectionRows], reportNumbering, Convert.ToBoolean(panelRow["isAnsSame"]), isLinkedId, repeater, false, lstLocals, repeaterQuestions);
                    strHtmlContent += "</tr>";

                    // Comment rows are built now but appended after the question row, so they
                    // appear directly beneath it.
                    if (Convert.ToBoolean(quesTable.Rows[sectionRows]["Q_AllowComment"].ToString()))
                    {
                        hNodeList = createQuestionComments(queAnsTable, quesTable.Rows[sectionRows], isLinkedId, repeater, false, lstLocals);
                    }

                    // For the first question of type "1" or "4" in a same-answers panel, its
                    // answer texts go into the header cell as columns of equal width.
                    if (Convert.ToBoolean(panelRow["isAnsSame"]) && !isAnsTypeAdded)
                    {
                        if (quesTable.Rows[sectionRows]["AnswerTypeId"].ToString() == "1" || quesTable.Rows[sectionRows]["AnswerTypeId"].ToString() == "4")
                        {
                            IEnumerable<DataRow> drAnswers = queAnsTable.Select().Where(x => x["QuestionId"].ToString() == quesTable.Rows[sectionRows]["QuestionId"].ToString());
                            String AnswerSeq = "<div class='d-flex'>";
                            // Depends on the header row being the table's first child and
                            // AnswerHeader being that row's last cell.
                            HtmlNode TdNode = tableNode.FirstChild.LastChild;
                            foreach (DataRow drAns in drAnswers)
                            {
                                // Each answer column gets 100 divided by the answer count.
                                // Example: 4 answers give 25%, and 3 give about 33.33%.
                                AnswerSeq += "<div style='width:" + (100.00 / (drAnswers.Count())) + "%;'><span>" + HtmlDocument.HtmlEncode(drAns["AnswerText"].ToString()) + "</span></div>";
                            }

                            AnswerSeq += "</div>";
                            TdNode.AppendChild(HtmlNode.CreateNode(AnswerSeq));
                            isAnsTypeAdded = true;
                        }
                    }

                    // The question row is appended before its comment nodes so that the order in
                    // the table matches the order in the form.
                    tableNode.AppendChild(HtmlNode.CreateNode(strHtmlContent));

                    foreach (HtmlNode hNode in hNodeList)
                    {
                        tableNode.AppendChild(hNode);
                    }
                }

                // Only the first non-meter section gets the hidden service order row;
                // GenerateReportHtml removes d-none from the element with that id when a section
                // requires it.
                if (isFirstSection != false)
                {
                    tableNode.AppendChild(HtmlNode.CreateNode("<tr class='d-none' id='ServiceOrderRow'><td class='queWidth'><span id='QT_SONumber'>" + lstLocals.Where(x => x.ResourceKey == "ServiceOrderNo").FirstOrDefault().ResourceValue + "</span> </td><td><div class='d-flex'><label id='A_SONumber'></label></div></td></tr>"));
                }

                return tableNode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Method to create header table
        /// </summary>
        public HtmlNode createHeaderTable(HtmlDocument doc, DataRow panelRow, DataTable queAnsTable, List<Localization> lstLocals, DBHelper dBHelper, bool reportNumbering, int indNum, bool isFirstSection)
        {
            try
            {
                var v = new DataView(queAnsTable);
                var quesTable = v.ToTable(true, "QuestionId", "QuestionText", "QuestionCategoryId", "QuestionCategoryName", "QCSequence", "Parent", "Q_AllowComment", "ParentQuestion", "ParentAnswer", "Sequence", "AnswerTypeId", "AnswerType", "FinalSequence");
                // Two question and answer pairs per row, which gives four columns; the header and
                // service order rows use colspans derived from this.
                int perSectionCount = 2;
                HtmlNode tableNode = doc.CreateElement("table");
                tableNode.SetAttributeValue("frame", "box");
                tableNode.AddClass("mt-3");

                tableNode.AppendChild(HtmlNode.CreateNode("<tr class='headerRow'><td class='mark-underline' style='padding: 6px;' colspan='" + (perSectionCount * 2) + "'><strong>" + HtmlDocument.HtmlEncode(quesTable.Rows[0]["QuestionCategoryName"].ToString()) + "</strong></td></tr>"));

                int totalRows = quesTable.Rows.Count;
                // Ceiling division. Example: 5 questions give 3 rows.
                int noOfRows = totalRows % perSectionCount == 0 ? (totalRows / perSectionCount) : (totalRows / perSectionCount) + 1;

                // 100 / 2 is integer division giving 50, so the question width is "20%" and the
                // answer width is about 28.25%.
                string queWidth = (100 / perSectionCount / 2.5).ToString() + "%";
                string ansWidth = (100 / perSectionCount / 1.77).ToString() + "%";

                for (int sectionRow = 0; sectionRow < noOfRows; sectionRow++)
                {
                    string rowData = "<tr>";

                    for (int sectionCol = 0; sectionCol < perSectionCount; sectionCol++)
                    {
                        // Questions fill the grid column by column. Example: with 5 questions and
                        // 3 rows, row 0 holds questions 0 and 3, row 1 holds 1 and 4, and row 2
                        // holds 2 plus an empty pair.
                        int i = sectionRow + (noOfRows * sectionCol);

                        if (i < totalRows)
                        {
                            // The number comes from the question's position within this section, i
                            // + 1.
                            int questionNumber = i + 1;
                            rowData += createQuestionCell(queAnsTable, questionNumber, quesTable.Rows[i], reportNumbering, Convert.ToBoolean(panelRow["isAnsSame"]), false, false, false, lstLocals, null, queWidth, ansWidth);
                        }
                        else
                        {
                            // Two empty cells keep every row at four columns when the last column
                            // is short.
                            rowData += "<td></td><td></td>";
                        }
                    }
                    rowData += "</tr>";

                    tableNode.AppendChild(HtmlNode.CreateNode(rowData));
                }

                if (isFirstSection != false)
                {
                    // The answer cell spans the remaining three columns so that the row stays as
                    // wide as the header.
                    tableNode.AppendChild(HtmlNode.CreateNode("<tr class='d-none' id='ServiceOrderRow'><td style='width:" + queWidth + "'><span id='QT_SONumber'>" + lstLocals.Where(x => x.ResourceKey == "ServiceOrderNo").FirstOrDefault().ResourceValue + "</span> </td><td colspan='" + ((perSectionCount * 2) - 1) + "'><div class='d-flex'><label id='A_SONumber'></label></div></td></tr>"));
                }
                return tableNode;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Method to create question comments. This is a private method because it is being called within the class itself.
        /// </summary>
        private List<HtmlNode> createQuestionComments(DataTable queAnsTbl, DataRow queRow, bool isLinked, bool isRepeater, bool isMeter, List<Localization> lstLocals)
        {
            try
            {
                List<HtmlNode> listHtmlNode = new List<HtmlNode>();

                bool hasParent = false;
                bool hasParentAnswer = false;

                string queSeqNum = "";

                string classname = "ml-2";

                // Selects every answer row of this question; string.Format has no arguments here,
                // so the filter text is used as built.
                DataView dataRowView = new DataView(queAnsTbl)
                {
                    RowFilter = string.Format("QuestionId = " + queRow["QuestionID"].ToString())
                };

                DataTable AnsTable = dataRowView.ToTable();

                // Example: a question with 3 answer rows can add up to 3 answer-comment rows after
                // its question comment row.
                int noOfAnswers = AnsTable.Rows.Count;

                // The same parent rules as in createTable: ParentAnswer takes precedence and
                // clears hasParent.
                if (!String.IsNullOrEmpty(Convert.ToString(queRow["ParentQuestion"])) && Convert.ToInt32(queRow["ParentQuestion"]) > 0)
                {
                    hasParent = true;
                }

                if (!String.IsNullOrEmpty(Convert.ToString(queRow["ParentAnswer"])) && Convert.ToInt32(queRow["ParentAnswer"]) > 0)
                {
                    hasParentAnswer = true;
                    hasParent = false;
                }

                string strHtmlContent;
                
                if (hasParentAnswer)
                {
                    classname = "ml-2";
                    string pQueSeqNum = "";

                    // Finds the parent answer's row by AnswerId; its Sequence becomes the Q part
                    // of the id. If no row matches, queSeqNum stays empty and the label id becomes
                    // just "Comments".
                    IEnumerable<DataRow> drPAns = queAnsTbl.Select().Where(x => Convert.ToInt32(x["AnswerId"]) == Convert.ToInt32(queRow["ParentAnswer"]));
                    if (drPAns.Count() > 0)
                    {
                        string parentQueId = queRow["ParentQuestion"].ToString();
                        string parentAnsId = queRow["ParentAnswer"].ToString();
                        pQueSeqNum = drPAns.First()["Sequence"].ToString();

                        int pAnsSeqNum = 1;
                        DataView pdataRowView = new DataView(queAnsTbl)
                        {
                            RowFilter = string.Format("QuestionId = " + parentQueId)
                        };
                        DataTable pFullAnsTable = pdataRowView.ToTable();

                        int noOfParentAnswers = pFullAnsTable.Rows.Count;
                        // The A part is the parent answer's 1-based position among the parent
                        // question's answer rows, and defaults to 1 when no position matches.
                        for (int j=0; j < noOfParentAnswers; j++)
                        {
                            if (parentAnsId == Convert.ToString(pFullAnsTable.Rows[j]["AnswerId"]))
                            {
                                pAnsSeqNum = j + 1;
                                break;
                            }
                        }
                        // Example: QCSequence 2, parent sequence 3, answer position 2 and Sequence
                        // 1 give "S2Q3A2C1".
                        queSeqNum = "S" + queRow["QCSequence"].ToString() + "Q" + pQueSeqNum.ToString() + "A" + pAnsSeqNum.ToString() + "C" + queRow["Sequence"].ToString();
                    }
                }
                else if (hasParent)
                {
                    classname = "ml-2";
                    // The parent question must be present in queAnsTbl, because First throws when
                    // no row matches. Example id: "S2Q3C1".
                    var pQueSeqNum = queAnsTbl.Select().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(queRow["ParentQuestion"])).First()["Sequence"].ToString();
                    queSeqNum = "S" + queRow["QCSequence"].ToString() + "Q" + pQueSeqNum.ToString() + "C" + queRow["Sequence"].ToString();
                }
                else
                {
                    classname = "";
                    // A top-level question is identified by section and sequence only, e.g.
                    // "S2Q4".
                    queSeqNum = "S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString();
                }

                // The question comment label id is queSeqNum followed by "Comments", e.g.
                // "S2Q4Comments"; the prefix text comes from the QuestionComment resource.
                strHtmlContent = "<tr class='queComment'><td class='queCommentTd' colspan='2'><div class='d-flex m-0 mb-1'><span class='" + classname + "'>" + lstLocals.Where(x => x.ResourceKey == "QuestionComment").FirstOrDefault().ResourceValue + " : </span><label id='" + queSeqNum + "Comments'/></div></td></tr>";
                listHtmlNode.Add(HtmlNode.CreateNode(strHtmlContent));

                // Answers that allow comments get their own row with id queSeqNum plus "A" and the
                // answer's position, e.g. "S2Q4A2Comments"; linked and repeater questions get
                // none.
                for (int ansCount = 0; ansCount < noOfAnswers; ansCount++)
                {
                    if (Convert.ToBoolean(AnsTable.Rows[ansCount]["QAM_AllowComment"].ToString()) && !isLinked && !isRepeater)
                    {
                        String ansSeqNum = queSeqNum + "A" + (ansCount + 1).ToString();
                        String ansData = "<tr class='ansComment'><td class='ansCommentTd' colspan='2'><div class='d-flex m-0 mb-1'><span class='" + classname + "'>" + lstLocals.Where(x => x.ResourceKey == "AnswerCommentFor").FirstOrDefault().ResourceValue + " " + HtmlDocument.HtmlEncode(AnsTable.Rows[ansCount]["AnswerText"].ToString()) + " : </span><label id='" + ansSeqNum + "Comments'/></div></td></tr>";
                        listHtmlNode.Add(HtmlNode.CreateNode(ansData));
                    }
                }

                return listHtmlNode;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
