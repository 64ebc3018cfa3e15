/*
 * Fills an HTML report template with one form transaction's answers, renders it to PDF and files
 * it. CreatePDF loads the layout from reportHtmlPath and walks sections, questions, child answers
 * and dependent questions, finding elements by ids built from sequence numbers such as S1Q2A3 to
 * write encoded answers, tick inputs or hide unused blocks with display:none. It then adds
 * signature, picture, video and document sections, renders the HTML with DinkToPdf or through
 * IdmManager, writes the file under the TemplateLocalPDFLocation setting and records it. The
 * IDMEnabled setting routes the file to IDM or to a DRASAVEL folder, and _filePath and
 * _directoryPath keep the last report's paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.StaticFiles;
using System.Net.Security;
using System.Net.Http;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Linq.Expressions;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.AspNetCore.Http;
using System.Security.Principal;
using System.Text;
using eForms.Common;
using eForms.Notification;
using eForms.Logging;
using eForms.Master;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Data.Common;
using DinkToPdf;
using DinkToPdf.Contracts;
using System.Net.Http.Headers;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using eForms.Model.Common;
using eForms.Model.IDM;


namespace eForms.DocumentManagement
{
    public partial class DocumentManager
    {
        /// <summary>
        /// Returns a DownloadUrl that first names the local file written here. The IDM job path
        /// replaces it with the first entry of GetDRASAVELFilePath, the direct IDM path with the
        /// upload result, and the DRASAVEL path again with GetDRASAVELFilePath. When the IDM job
        /// path finds no saved record (result not above 0), the local file reference is returned.
        /// Any exception is logged when exception logging is on and then rethrown.
        /// isReportRegeneration picks update over insert of the file record; isOffline and
        /// idmSession only pass through to IdmManager calls.
        /// </summary>
        public DownloadUrl CreatePDF(TemplateInfo templateInfo, Dictionary<string, string> additinalInfo, string company, string activityTypeName, GenerateReportInfo generateReportInfo, List<SignatureDetails> signatureDetailsList, string tenantCode, string rootPath, DBHelper dBHelper, AppConfigManager configManager, string reportHtmlPath, byte[] bannerData, string templateReportName, string reportLayoutId, ChunkDetails chunkDetails, IOptions<DefaultSetting> defaultSetting, string trnDateFormat, string trnTimeFormat, string trnTimeZone, string userID,string activityId, bool isReportRegeneration = false, bool isOffline = false, string idmSession = "", string orientation = "portrait")
        {
            // Method tracing needs both the tenant's api NLog switch and the per-user trace check;
            // a null userID is checked as an empty string, and the same flag gates the
            // end-of-method log.
            bool methodCallEnabled = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, userID != null ? userID : string.Empty, LoggingConstants.CALL_FROM_COMMON);
            if (methodCallEnabled == true)
            {
               // Captures only the first six arguments for the start log; the catch block reuses
               // this value and captures it itself if it is still empty.
               methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { templateInfo, additinalInfo, company, activityTypeName, generateReportInfo, signatureDetailsList });
                NLogger.AddLogDetails((generateReportInfo is object) == true ? generateReportInfo.moduleId : 0, tenantCode, userID != null ? userID : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "");
            }
            HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlDocument();
            configManager.GetAppConfigByKey("ShortDateFormat", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
            configManager.GetAppConfigByKey("TimeFormat", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
            // When generateReportInfo is null the settings are read for module 0; each setting
            // lookup in this method repeats that guard.
            var TemplateLocalPDFLocation = configManager.GetAppConfigByKey("TemplateLocalPDFLocation", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
            var idmEnabled = configManager.GetAppConfigByKey("IDMEnabled", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
            string timeZoneOffset;
            bool reportNumbering = IsReportNumbering(templateInfo.templateId.ToString(), reportLayoutId, tenantCode);
            // The shared fields are cleared up front so that, if rendering fails before the file
            // is written, they hold empty strings rather than the paths of an earlier call on this
            // instance.
            _filePath = String.Empty;
            _directoryPath = String.Empty;
            _templateSpecificDirectoryPath = String.Empty;
            // Starts empty and is filled with the local file details once the PDF is written; the
            // routing at the end may swap it for another object.
            DownloadUrl downloadUrl = new DownloadUrl();
            try
            {

                // The template header comes from a stored procedure keyed by template id; the
                // header label below reads the first row of its first table, so the procedure must
                // return at least one row for the template.
                List<DbParameter> parameters = new List<DbParameter>{
                 dBHelper.GetParameter(DBParameterLocal.TemplateId, templateInfo.templateId)
                };
                DataSet dataSet = dBHelper.GetDataSet(DBPropertyLocal.GetGetTemplateHeaderInfo, parameters, CommandType.StoredProcedure);

                // The offset is kept as a string of seconds and is later added to signature times;
                // when the caller does not pass TimeZoneOffset in additinalInfo, the server's own
                // offset is used instead.
                if (!additinalInfo.TryGetValue("TimeZoneOffset", out timeZoneOffset))
                {
                    TimeSpan utcOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                    string utcOffsetText = utcOffset.ToString();
                    // Rebuilds the offset from the hour and minute parts of its text form,
                    // dropping seconds: for +05:30 the text is 05:30:00, giving 5 hours 30 minutes
                    // and then 19800 seconds.
                    utcOffset = new TimeSpan(Convert.ToInt32(utcOffsetText.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0]), Convert.ToInt32(utcOffsetText.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[1]), 0);
                    timeZoneOffset = utcOffset.TotalSeconds.ToString();
                }

                // reportHtmlPath is a file path; HtmlDocument.Load reads the layout from disk, so
                // a null or unreadable path makes the load throw into the catch block.
                htmlDocument.Load((reportHtmlPath) ?? "");
                // Makes empty elements such as input and img be written as self-closed tags when
                // the document is saved for the PDF renderer.
                htmlDocument.OptionWriteEmptyNodes = true;
                // HtmlAgilityPack returns null rather than an empty list when nothing matches.
                // inputNodes is null-checked before inputs are ticked, but labelNodes, tableNodes,
                // rowNodes, spanNodes and, when a banner is given, imageNodes are used directly,
                // so the layout needs those elements. These lists are snapshots taken now: rows
                // and cells added later are not in them.
                var inputNodes = htmlDocument.DocumentNode.SelectNodes("//input");

               
                var imageNodes = htmlDocument.DocumentNode.SelectNodes("//img");

                var labelNodes = htmlDocument.DocumentNode.SelectNodes("//label");
                var spanNodes = htmlDocument.DocumentNode.SelectNodes("//span");
                var tableNodes = htmlDocument.DocumentNode.SelectNodes("//table");
                var rowNodes =  htmlDocument.DocumentNode.SelectNodes("//tr");
                int iQuestioncount = 0;
                int iCateCount = 0;

                //to display banner on HTML
                if (bannerData is object)
                {
                    // Only the first img whose id is banner receives the picture, embedded as a
                    // base64 data URI so the renderer needs no separate image file.
                    foreach (var divNode in imageNodes)
                    {
                        if (divNode.Id == "banner")
                        {
                            divNode.SetAttributeValue("src", "data:image/jpg;base64," + Convert.ToBase64String(bannerData));
                            break;
                        }
                    }
                }
                // Only the first label with id header is styled centred and bold and filled with
                // the TemplateDesc column of the header row.
                foreach (var divNode in labelNodes)
                {
                    if (divNode.Id == "header")
                    {
                        divNode.SetAttributeValue("style", "word-wrap: break-word;text-align:center;font-weight:bold;");
                        divNode.InnerHtml = Convert.ToString(dataSet.Tables[0].Rows[0]["TemplateBanner"]) == null ? "" : Convert.ToString(dataSet.Tables[0].Rows[0]["TemplateDesc"]);
                        break;
                    }
                }


                // The flags below record whether a section dealt with the meter table or the
                // linked table, so the cleanup after the section loop hides only the tables no
                // section used.
                if (templateInfo is not null)
                {
                    bool meterRowRemoved = false;
                    bool linkedRowRemoved = false;
                    int count = 0;
                    bool unitConfigRemoved = false;
                    foreach (QuestionCategoryInfo QCI in templateInfo.questionCategoryInfo)
                    {
                        iQuestioncount++;
                        // Set per section: true when the section holds any question of answer type
                        // 25. Besides trimming the meter table, it makes parent checkboxes in this
                        // section be matched by label text instead of by input.
                        linkedRowRemoved = QCI.questionInfo.Where(x => x.answerTypeId == "25").FirstOrDefault() is not null;

                        //Used to remove readings from the report if the template does enough have meter section
                        if (linkedRowRemoved)
                        {
                            // Only a section with a type-25 question trims the meter table, and
                            // only when the layout has a table whose classes include metertable.
                            if (tableNodes.Where(x => x.GetClasses().Contains("metertable")).Count() > 0)
                            {
                                // Integer division decides how many meter rows stay: a section of
                                // 9 questions gives (9 - 1) / 4 = 2, while 1 to 4 questions give 0
                                // and hide the whole table.
                                int meterLines = (QCI.questionInfo.Count() - 1) / 4;
                                if(meterLines==0)
                                {
                                    tableNodes.Where(x => x.GetClasses().Contains("metertable")).FirstOrDefault().SetAttributeValue("style", "display:none");
                                }
                                else
                                {
                                    // Counts rows whose direct parent is the metertable, so rows
                                    // wrapped in a tbody are neither counted nor hidden.
                                    int metertableRows = rowNodes.Where(x => x.ParentNode.GetClasses().Contains("metertable")).Count();
                                    // Hides rows from the last one down to index meterLines + 1:
                                    // with 6 rows and meterLines 2, rows 5, 4 and 3 are hidden and
                                    // rows 0 to 2 stay visible.
                                    for (int i = metertableRows - 1; i > meterLines; i--)
                                    {
                                        rowNodes.Where(x => x.ParentNode.GetClasses().Contains("metertable")).ToList()[i].SetAttributeValue("style", "display:none");
                                    }
                                }
                                // Marks the meter table as handled so the cleanup after the loop
                                // does not hide it.
                                meterRowRemoved = true;
                            }
                        }

                        // Questions are processed in list order; every id below combines the
                        // section's questionCategorySequence with the question's questionSequence.
                        foreach (var QI in QCI.questionInfo)
                        {
                            // Answer type 31 is a hyperlink: the first anchor with id
                            // S{section}Q{question}QT, for example S2Q3QT, gets the question's
                            // Hyperlink. SelectNodes returns null when the layout has no anchors,
                            // so such a question needs one in the layout.
                            if (QI.answerTypeId == "31")
                            {
                                htmlDocument.DocumentNode.SelectNodes("//a").Where(q => q.Id == "S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "QT").FirstOrDefault().SetAttributeValue("href", QI.Hyperlink);
                            }

                            count++;
                            iQuestioncount++;
                           

                            //Comment box.

                            foreach (var divNode in labelNodes)
                            {
                                // The service-order label is rewritten on every question pass.
                                // When ServiceOrderNo is null or empty, the element three levels
                                // above the label is hidden, so the layout must keep that nesting
                                // for the right block to disappear.
                                if (divNode.Id == "A_SONumber")
                                {
                                    divNode.InnerHtml = System.Net.WebUtility.HtmlEncode(Convert.ToString(generateReportInfo.ServiceOrderNo)) ?? string.Empty;
                                    if (generateReportInfo.ServiceOrderNo == null || generateReportInfo.ServiceOrderNo == "")
                                    {
                                        divNode.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                    }
                                }
                                // Question comment label, for example S1Q2Comments: a non-blank
                                // comment is HTML-encoded into it, otherwise the block three
                                // levels up is hidden; the loop stops at the first match either
                                // way.
                                if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "Comments"))
                                {
                                    bool removeComments = true;
                                    if (QI.comment is not null && QI.comment.ToString().Trim() != "")
                                    {
                                        divNode.InnerHtml = System.Net.WebUtility.HtmlEncode(QI.comment.ToString());
                                        removeComments = false;
                                    }

                                    if (removeComments == false)
                                        break;
                                    else
                                    {
                                        divNode.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                        break;
                                    }
                                }
                            }
                            // Child answers are addressed as S{section}Q{question}C{child}, where
                            // the child part is the child's own questionSequence rather than its
                            // position in the list.
                            if (QI.additionalAnswers is not null && QI.additionalAnswers.Count > 0)
                            {
                                int childQuestionSequence = 0;
                                foreach (var CQI in QI.additionalAnswers)
                                {
                                    childQuestionSequence++;
                                    //Child Comment box.
                                    foreach (var divNode in labelNodes)
                                    {
                                        // No break here, so every label carrying the child comment
                                        // id is either filled or has its block hidden.
                                        if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "C" + CQI.questionSequence + "Comments"))
                                        {
                                            bool removeComments = true;
                                            if (CQI.comment is not null && CQI.comment.ToString().Trim() != "")
                                            {
                                                divNode.InnerHtml = System.Net.WebUtility.HtmlEncode(CQI.comment.ToString());
                                                removeComments = false;
                                            }

                                            if (removeComments == true)
                                                divNode.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                        }
                                    }

                                    // Options are numbered from 1 in list order, so a child's
                                    // second option maps to ids ending in C{child}A2.
                                    if (CQI.options is not null)
                                    {
                                        int childOptionSeqNo = 0;
                                        foreach (var option in CQI.options)
                                        {
                                            childOptionSeqNo++;
                                            // These answer types write the chosen value as text
                                            // into the option's label; types 1 and 4 tick inputs
                                            // instead. answerTypeId must be non-null because it is
                                            // trimmed and lowered for each test.
                                            if (CQI.answerTypeId.ToLower().Trim() == "2" || CQI.answerTypeId.ToLower().Trim() == "9" ||
                                                CQI.answerTypeId.ToLower().Trim() == "10" || CQI.answerTypeId.ToLower().Trim() == "3" ||
                                                CQI.answerTypeId.ToLower().Trim() == "12" || CQI.answerTypeId.ToLower().Trim() == "13" ||
                                                CQI.answerTypeId.ToLower().Trim() == "14" || CQI.answerTypeId.ToLower().Trim() == "27" || CQI.answerTypeId.ToLower().Trim() == "30")
                                            {
                                                if (CQI.answerTypeId.ToLower().Trim() == "3")
                                                {
                                                    // Type 3: an empty first key means a typed value,
                                                    // written into the first label whose id contains the
                                                    // option id (a Contains match, so S1Q2C1A1 also
                                                    // matches S1Q2C1A10). Otherwise options other than
                                                    // the first selected key, or every option when the
                                                    // selection is null, are hidden with their child
                                                    // labels through IsIdOrChildId. A non-null but empty
                                                    // selection hides nothing.
                                                    if (((CQI.selectedOption is not null) && (CQI.selectedOption.Count > 0)) && CQI.selectedOption[0].key == "")
                                                    {
                                                        labelNodes.Where(x => x.Id.Contains(string.Concat("S", QCI.questionCategorySequence, "Q", QI.questionSequence,
                                                                                          "C",
                                                                                          CQI.questionSequence, "A",
                                                                                          childOptionSeqNo))).FirstOrDefault().InnerHtml = System.Net.WebUtility.HtmlEncode(CQI.selectedOption[0].value.ToString());
                                                    }
                                                    else if (((CQI.selectedOption is not null) && (CQI.selectedOption.Count > 0)
                                                          && (option.answerId.ToString() != CQI.selectedOption[0].key)) || CQI.selectedOption is null)
                                                        labelNodes.Where(x => IsIdOrChildId(x.Id, string.Concat("S", QCI.questionCategorySequence, "Q", QI.questionSequence,
                                                                       "C",
                                                                       CQI.questionSequence, "A",
                                                                       childOptionSeqNo))).ToList().ForEach(y => y.SetAttributeValue("style", "display:none"));

                                                }
                                                // The label with exactly the option id gets the
                                                // value of the first selection whose key equals the
                                                // option's answerId; with no match the loop stops
                                                // and the layout text stays.
                                                foreach (var divNode in labelNodes)
                                                {
                                                    if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "C" + CQI.questionSequence + "A" + childOptionSeqNo))
                                                    {
                                                        // Keys and answerIds are compared as strings, so
                                                        // when several selections share a key only the first
                                                        // value is shown.
                                                        IEnumerable<SelectedOption> selectedoption = CQI.selectedOption == null ? null : CQI.selectedOption.Where(x => x.key.ToString() == option.answerId.ToString());
                                                        if (selectedoption is null || selectedoption.Count() <= 0)
                                                            break;
                                                        divNode.InnerHtml = System.Net.WebUtility.HtmlEncode(selectedoption.FirstOrDefault().value.ToString());
                                                        break;
                                                    }
                                                }
                                            }
                                            //Checkbox
                                            else if (CQI.answerTypeId.ToLower().Trim() == "1")
                                            {
                                                // Checkbox child answers need inputs; the input with
                                                // the option id is ticked only when the selected
                                                // entry for this option has a value equal, ignoring
                                                // case, to the input's value attribute, so each such
                                                // input must carry a value attribute.
                                                if (inputNodes is object)
                                                {
                                                    foreach (var divNode in inputNodes)
                                                    {
                                                        if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "C" + CQI.questionSequence + "A" + childOptionSeqNo))
                                                        {
                                                            SelectedOption selectedoption = CQI.selectedOption == null ? null : CQI.selectedOption.Where(x => x.key.ToString() == option.answerId.ToString()).FirstOrDefault();
                                                            // A selected entry for the option whose value
                                                            // differs from the input's value leaves the input
                                                            // unticked.
                                                            if (selectedoption is not null && selectedoption.value is not null && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                            {
                                                                divNode.SetAttributeValue("checked", "checked");
                                                                divNode.SetAttributeValue("style", "align:center;");
                                                            }
                                                            // The comment label id is the input id plus
                                                            // Comments; it is shown only for a ticked input with
                                                            // a non-blank comment, and its block three levels up
                                                            // is hidden otherwise.
                                                            foreach (var comment in labelNodes)
                                                            {
                                                                if (comment.Id == (divNode.Id + "Comments"))
                                                                {
                                                                    bool removeComments = true;
                                                                    if (selectedoption is not null && selectedoption.comment is not null && selectedoption.comment.ToString().Trim() != "" && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                                    {
                                                                        comment.InnerHtml = System.Net.WebUtility.HtmlEncode(selectedoption.comment.ToString());
                                                                        removeComments = false;
                                                                    }

                                                                    if (removeComments)
                                                                        comment.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (CQI.answerTypeId.ToLower().Trim() == "4")
                                            {
                                                //radio button
                                                if (inputNodes is object)
                                                {
                                                    // Radio child answers follow the same tick and
                                                    // comment rules as checkboxes.
                                                    foreach (var divNode in inputNodes)
                                                    {
                                                        if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "C" + CQI.questionSequence + "A" + childOptionSeqNo))
                                                        {
                                                            SelectedOption selectedoption = CQI.selectedOption == null ? null : CQI.selectedOption.Where(x => x.key.ToString() == option.answerId.ToString()).FirstOrDefault();
                                                            if (selectedoption is not null && selectedoption.value is not null && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                            {
                                                                divNode.SetAttributeValue("checked", "checked");
                                                                divNode.SetAttributeValue("style", "align:center;");
                                                            }
                                                            foreach (var comment in labelNodes)
                                                            {
                                                                if (comment.Id == (divNode.Id + "Comments"))
                                                                {
                                                                    bool removeComments = true;
                                                                    if (selectedoption is not null && selectedoption.comment is not null && selectedoption.comment.ToString().Trim() != "" && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                                    {
                                                                        comment.InnerHtml = System.Net.WebUtility.HtmlEncode(selectedoption.comment.ToString());
                                                                        removeComments = false;
                                                                    }

                                                                    if (removeComments)
                                                                        comment.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }


                                                }
                                            }
                                        }

                                    }

                                }
                            }
                            if (QI.options is not null)
                            {
                                if (QI.options.Count > 0)
                                {
                                    // Parent options are numbered from 1, so the third option of
                                    // question 2 in section 1 maps to S1Q2A3.
                                    int parentOptionSequence = 0;
                                    foreach (var option in QI.options)
                                    {
                                        parentOptionSequence++;
                                        // Same text-type set as for child answers; the chosen
                                        // value goes into the label
                                        // S{section}Q{question}A{option}.
                                        if (QI.answerTypeId.ToLower().Trim() == "2" || QI.answerTypeId.ToLower().Trim() == "9" ||
                                            QI.answerTypeId.ToLower().Trim() == "10" || QI.answerTypeId.ToLower().Trim() == "3" ||
                                            QI.answerTypeId.ToLower().Trim() == "12" || QI.answerTypeId.ToLower().Trim() == "13" ||
                                            QI.answerTypeId.ToLower().Trim() == "14" || QI.answerTypeId.ToLower().Trim() == "27"
                                            || QI.answerTypeId.ToLower().Trim() == "30")
                                        {
                                            if (QI.answerTypeId.ToLower().Trim() == "3")
                                            {
                                                // Type 3 for parent questions: an empty first key
                                                // writes the typed value into the first label
                                                // containing the option id; otherwise unselected
                                                // options and their child labels, matched through
                                                // IsIdOrChildId, are hidden.
                                                if (((QI.selectedOption is not null) && (QI.selectedOption.Count > 0)) && QI.selectedOption[0].key == "")
                                                {
                                                    labelNodes.Where(x => x.Id.Contains(string.Concat("S", QCI.questionCategorySequence, "Q", QI.questionSequence,
                                                                                      "A",
                                                                                      parentOptionSequence))).FirstOrDefault().InnerHtml = System.Net.WebUtility.HtmlEncode(QI.selectedOption[0].value.ToString());
                                                }
                                                else if (((QI.selectedOption is not null) && (QI.selectedOption.Count > 0)
                                                          && (option.answerId.ToString() != QI.selectedOption[0].key)) || QI.selectedOption is null)
                                                    labelNodes.Where(x => IsIdOrChildId(x.Id, string.Concat("S", QCI.questionCategorySequence, "Q", QI.questionSequence,
                                                                      "A",
                                                                      parentOptionSequence))).ToList().ForEach(y => y.SetAttributeValue("style", "display:none"));
                                            }
                                            foreach (var divNode in labelNodes)
                                            {
                                                // Sets the service-order text again without hiding
                                                // its container; hiding happens only in the earlier
                                                // comment pass.
                                                if (divNode.Id == "A_SONumber")
                                                {
                                                    divNode.InnerHtml = System.Net.WebUtility.HtmlEncode(Convert.ToString(generateReportInfo.ServiceOrderNo)) ?? string.Empty;
                                                }

                                                if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "A" + parentOptionSequence))
                                                {
                                                    IEnumerable<SelectedOption> selectedoption = QI.selectedOption == null ? null
                                                                                                            : QI.selectedOption.Where(x => x.key.ToString() == option.answerId.ToString());
                                                    if (selectedoption is null || selectedoption.Count() <= 0)
                                                        break;
                                                    divNode.InnerHtml = System.Net.WebUtility.HtmlEncode(selectedoption.FirstOrDefault().value.ToString());
                                                    break;
                                                }
                                            }
                                        }
                                        //Checkbox
                                        else if (QI.answerTypeId.ToLower().Trim() == "1")
                                        {
                                            // For sections with a type-25 question, parent
                                            // checkboxes are matched through label text, so only
                                            // labels are needed; other sections need input
                                            // elements.
                                            if (inputNodes is not null || (labelNodes is not null && linkedRowRemoved))
                                            {
                                                if ( linkedRowRemoved)
                                                {
                                                    string removeLabelId = "";
                                                    //If the checkbox's are from Majetype/stock item, then the checkbox answers will have values like 1,2,3.
                                                    foreach (var labelNode in labelNodes)
                                                    {
                                                        // A Contains match on S{section}Q{question}A, so
                                                        // every option label of the question and any label
                                                        // whose id extends it, such as its Comments label,
                                                        // is compared.
                                                        if (labelNode.Id.Contains(string.Concat("S",QCI.questionCategorySequence , "Q" , QI.questionSequence, "A")))
                                                        {
                                                            // A label whose text equals, ignoring case, the
                                                            // first selected value counts as chosen and gets
                                                            // that selection's non-blank comment in its Comments
                                                            // label.
                                                            if (QI.selectedOption is not null && QI.selectedOption.Count>0 && QI.selectedOption[0].value.ToString().ToLower() == labelNode.InnerText.ToString().ToLower())
                                                            {
                                                                foreach (var comment in labelNodes)
                                                                {
                                                                    if (comment.Id == (labelNode.Id + "Comments"))
                                                                    {
                                                                        if (QI.selectedOption is not null && QI.selectedOption[0].comment is not null && QI.selectedOption[0].comment.ToString().Trim() != "")
                                                                        {
                                                                            comment.InnerHtml = System.Net.WebUtility.HtmlEncode(QI.selectedOption[0].comment.ToString());
                                                                        }

                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Only the first non-matching label is remembered,
                                                                // so one label is hidden per pass: with labels 1 and
                                                                // 2 and value 2 selected, label 1 is hidden; with no
                                                                // selection the first label found is hidden. The
                                                                // pass repeats for each option with the same
                                                                // outcome.
                                                                if (removeLabelId == "")
                                                                {
                                                                    removeLabelId = labelNode.Id;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    if (removeLabelId != "")
                                                    {
                                                        labelNodes.Where(x => x.Id == removeLabelId).FirstOrDefault().SetAttributeValue("style", "display:none");
                                                    }
                                                }
                                                else
                                                {
                                                    // Ordinary checkbox questions tick the input
                                                    // S{section}Q{question}A{option} and show or hide
                                                    // its comment block by the same rules as child
                                                    // answers.
                                                    foreach (var divNode in inputNodes)
                                                    {
                                                        if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "A" + parentOptionSequence))
                                                        {
                                                            SelectedOption selectedoption = QI.selectedOption == null ? null : QI.selectedOption.Where(x => x.key.ToString() == option.answerId.ToString()).FirstOrDefault();
                                                            if (selectedoption is not null && selectedoption.value is not null && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                            {
                                                                divNode.SetAttributeValue("checked", "checked");
                                                                divNode.SetAttributeValue("style", "align:center;");
                                                            }
                                                            foreach (var comment in labelNodes)
                                                            {
                                                                if (comment.Id == (divNode.Id + "Comments"))
                                                                {
                                                                    bool removeComments = true;
                                                                    if (selectedoption is not null && selectedoption.comment is not null && selectedoption.comment.ToString().Trim() != "" && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                                    {
                                                                        comment.InnerHtml = System.Net.WebUtility.HtmlEncode(selectedoption.comment.ToString());
                                                                        removeComments = false;
                                                                    }

                                                                    if (removeComments)
                                                                        comment.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }

                                                }

                                            }
                                        }
                                        else if (QI.answerTypeId.ToLower().Trim() == "4")
                                        {
                                            //radio button
                                            if (inputNodes is not null)
                                            {
                                                // Radio parent answers follow the same tick and
                                                // comment rules.
                                                foreach (var divNode in inputNodes)
                                                {
                                                    if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "A" + parentOptionSequence))
                                                    {
                                                        SelectedOption selectedoption = QI.selectedOption == null ? null : QI.selectedOption.Where(x => x.key.ToString() == option.answerId.ToString()).FirstOrDefault();
                                                        if (selectedoption is not null && selectedoption.value is not null && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                        {
                                                            divNode.SetAttributeValue("checked", "checked");
                                                            divNode.SetAttributeValue("style", "align:center;");
                                                        }
                                                        foreach (var comment in labelNodes)
                                                        {
                                                            if (comment.Id == (divNode.Id + "Comments"))
                                                            {
                                                                bool removeComments = true;
                                                                if (selectedoption is not null && selectedoption.comment is not null && selectedoption.comment.ToString().Trim() != "" && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                                {
                                                                    comment.InnerHtml = System.Net.WebUtility.HtmlEncode(selectedoption.comment.ToString());
                                                                    removeComments = false;
                                                                }

                                                                if (removeComments)
                                                                    comment.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (QI.answerTypeId.ToLower().Trim() == "26")
                                        {
                                            // Type 26 fills the first table whose classes include
                                            // LinkedTable; without such a table the question is
                                            // skipped.
                                            if (tableNodes.Where(x => x.GetClasses().Contains("LinkedTable")).FirstOrDefault() is not null)
                                            {
                                                List<LinkedIds> linkedIds = null;
                                                try
                                                {
                                                    // The first selection's value holds a JSON list of
                                                    // linked units. A parse failure, or an empty
                                                    // selection list whose first element cannot be read,
                                                    // is swallowed and treated as no units.
                                                    linkedIds = QI.selectedOption != null ? JsonConvert.DeserializeObject<List<LinkedIds>>(QI.selectedOption[0].value) : null;
                                                }
                                                catch (Exception)
                                                {
                                                }
                                                if (linkedIds is not null && linkedIds.Count > 0)
                                                {
                                                    int linkedRow = 0;
                                                    foreach (var linkedId in linkedIds)
                                                    {
                                                        linkedRow++;
                                                        string unitNoText = System.Net.WebUtility.HtmlEncode(Convert.ToString(linkedId.UnitNo));
                                                        // Each unit adds a row: running number from 1, unit
                                                        // number, serial number, description, a checkbox
                                                        // ticked when IsMissing, and the comment, all
                                                        // HTML-encoded; two units give rows numbered 1 and
                                                        // 2.
                                                        string missingCheckbox = linkedId.IsMissing ? "<input type='checkbox' name='" + unitNoText + "' checked='checked'/>" : "<input type='checkbox' name='" + unitNoText + "'/>";
                                                        HtmlNode linkedRowNode = HtmlNode.CreateNode("<tr><td>" + linkedRow + "</td><td>" + unitNoText + "</td><td>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(linkedId.SerialNo)) + "</td><td>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(linkedId.Description)) + "</td><td>" + missingCheckbox + "</td><td>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(linkedId.Comment)) + "</td></tr>");
                                                        tableNodes.Where(x => x.GetClasses().Contains("LinkedTable")).FirstOrDefault().AppendChild(linkedRowNode);
                                                    }
                                                }
                                                else
                                                {
                                                    // With no units the table's last child node is
                                                    // hidden.
                                                    tableNodes.Where(x => x.GetClasses().Contains("LinkedTable")).FirstOrDefault().LastChild.SetAttributeValue("style", "display:none");
                                                }
                                                // Marks the linked table as handled, so the cleanup
                                                // after the loop leaves it alone.
                                                unitConfigRemoved = true;
                                            }
                                        }
                                        else if (QI.answerTypeId.ToLower().Trim() == "28")
                                        {
                                            // Type 28 looks up the span S{section}Q{question}QT,
                                            // for example S1Q4QT, and appends one row to the
                                            // element three levels above it.
                                            HtmlNode questionTitleNode = spanNodes.Where(x => x.Id.Trim() == "S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "QT").FirstOrDefault();
                                            if (questionTitleNode != null)
                                            {
                                                var htmlParentNode = questionTitleNode.ParentNode.ParentNode.ParentNode;
                                                // Only the first selection's rows are used, one
                                                // encoded cell per entry; nothing is added when
                                                // there is no selection or its rows list is empty.
                                                if (htmlParentNode is not null && QI.selectedOption is not null && QI.selectedOption.Count > 0 && QI.selectedOption[0] is not null && QI.selectedOption[0].rows is not null && QI.selectedOption[0].rows.Count > 0)
                                                {
                                                    HtmlNode rowNode = HtmlNode.CreateNode($@"<tr></tr>");
                                                    foreach (var col in QI.selectedOption[0].rows)
                                                    {
                                                        rowNode.AppendChild(HtmlNode.CreateNode($@"<td>{System.Net.WebUtility.HtmlEncode(Convert.ToString(col.value))}</td>"));
                                                    }
                                                    htmlParentNode.AppendChild(rowNode);
                                                }
                                            }
                                        }

                                        // Dependent questions of every option are processed,
                                        // selected or not; their ids extend the option id, so the
                                        // first option of dependent question 4 under option 3 of
                                        // question 2 in section 1 is S1Q2A3C4A1.
                                        if (option.dependantQuestion is not null)
                                        {
                                            int dependentQuestionSequence = 0;
                                            if (option.dependantQuestion.Count() > 0)
                                            {
                                                foreach (var dependentQuestion in option.dependantQuestion)
                                                {
                                                    dependentQuestionSequence++;

                                                    foreach (var divNode in labelNodes)
                                                    {
                                                        // The dependent comment label
                                                        // S{section}Q{question}A{option}C{dependent}Comments
                                                        // is filled when non-blank, otherwise its block is
                                                        // hidden; with no break, every label with that id is
                                                        // handled.
                                                        if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "A" + parentOptionSequence + "C" + dependentQuestion.questionSequence + "Comments"))
                                                        {
                                                            bool removeComments = true;
                                                            if (dependentQuestion.comment is not null && dependentQuestion.comment.ToString().Trim() != "")
                                                            {
                                                                divNode.InnerHtml = System.Net.WebUtility.HtmlEncode(dependentQuestion.comment.ToString());
                                                                removeComments = false;
                                                            }

                                                            if (removeComments == true)
                                                                divNode.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                                        }
                                                    }
                                                    if (dependentQuestion.options is not null)
                                                    {
                                                        int dependentOptionSequence = 0;
                                                        foreach (var dOpt in dependentQuestion.options)
                                                        {
                                                            dependentOptionSequence++;
                                                            if (dependentQuestion.answerTypeId.ToLower().Trim() == "2" || dependentQuestion.answerTypeId.ToLower().Trim() == "9" ||
                                                                dependentQuestion.answerTypeId.ToLower().Trim() == "10" || dependentQuestion.answerTypeId.ToLower().Trim() == "3" ||
                                                                dependentQuestion.answerTypeId.ToLower().Trim() == "12" || dependentQuestion.answerTypeId.ToLower().Trim() == "13" ||
                                                                dependentQuestion.answerTypeId.ToLower().Trim() == "14" || dependentQuestion.answerTypeId.ToLower().Trim() == "27" ||
                                                                dependentQuestion.answerTypeId.ToLower().Trim() == "30")
                                                            {
                                                                if (dependentQuestion.answerTypeId.ToLower().Trim() == "3")
                                                                {
                                                                    // Type 3 dependent answers follow the parent rules:
                                                                    // a blank first key writes typed text into the first
                                                                    // label containing the id, otherwise unselected
                                                                    // options are hidden with their child labels.
                                                                    if (((dependentQuestion.selectedOption is not null) && (dependentQuestion.selectedOption.Count > 0)) && dependentQuestion.selectedOption[0].key == "")
                                                                    {
                                                                        labelNodes.Where(x => x.Id.Contains(string.Concat("S", QCI.questionCategorySequence, "Q", QI.questionSequence,
                                                                                          "A", parentOptionSequence,
                                                                                          "C",
                                                                                          dependentQuestion.questionSequence, "A",
                                                                                          dependentOptionSequence))).FirstOrDefault().InnerHtml = System.Net.WebUtility.HtmlEncode(dependentQuestion.selectedOption[0].value.ToString());
                                                                    }

                                                                    else if (((dependentQuestion.selectedOption is not null) && (dependentQuestion.selectedOption.Count > 0)
                                                                          && (dOpt.answerId.ToString() != dependentQuestion.selectedOption[0].key)) || dependentQuestion.selectedOption is null)
                                                                        labelNodes.Where(x => IsIdOrChildId(x.Id, string.Concat("S", QCI.questionCategorySequence, "Q", QI.questionSequence,
                                                                          "A", parentOptionSequence,
                                                                          "C",
                                                                          dependentQuestion.questionSequence, "A",
                                                                          dependentOptionSequence))).ToList().ForEach(y => y.SetAttributeValue("style", "display:none"));
                                                                }
                                                                foreach (var divNode in labelNodes)
                                                                {
                                                                    // Writes the first selection matching this dependent
                                                                    // option's answerId into its exact-id label, leaving
                                                                    // the layout text when none matches.
                                                                    if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "A" + parentOptionSequence + "C" + dependentQuestion.questionSequence + "A" + dependentOptionSequence))
                                                                    {
                                                                        IEnumerable<SelectedOption> selectedoption = dependentQuestion.selectedOption == null ? null : dependentQuestion.selectedOption.Where(x => x.key.ToString() == dOpt.answerId.ToString());
                                                                        if (selectedoption is null || selectedoption.Count() <= 0)
                                                                            break;
                                                                        divNode.InnerHtml = System.Net.WebUtility.HtmlEncode(selectedoption.FirstOrDefault().value.ToString());
                                                                        break;
                                                                    }
                                                                }

                                                            }
                                                            //Checkbox
                                                            else if (dependentQuestion.answerTypeId.ToLower().Trim() == "1")
                                                            {
                                                                if (inputNodes is not null)
                                                                {
                                                                    foreach (var divNode in inputNodes)
                                                                    {
                                                                        // Checkbox dependent answers tick the matching input
                                                                        // and show its comment only when the input is ticked
                                                                        // and the comment is non-blank.
                                                                        if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "A" + parentOptionSequence + "C" + dependentQuestion.questionSequence + "A" + dependentOptionSequence))
                                                                        {
                                                                            SelectedOption selectedoption = dependentQuestion.selectedOption == null ? null : dependentQuestion.selectedOption.Where(x => x.key.ToString() == dOpt.answerId.ToString()).FirstOrDefault();
                                                                            if (selectedoption is not null && selectedoption.value is not null && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                                            {
                                                                                divNode.SetAttributeValue("checked", "checked");
                                                                                divNode.SetAttributeValue("style", "align:center;");
                                                                            }
                                                                            foreach (var comment in labelNodes)
                                                                            {
                                                                                if (comment.Id == (divNode.Id + "Comments"))
                                                                                {
                                                                                    bool removeComments = true;
                                                                                    if (selectedoption is not null && selectedoption.comment is not null && selectedoption.comment.ToString().Trim() != "" && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                                                    {
                                                                                        comment.InnerHtml = System.Net.WebUtility.HtmlEncode(selectedoption.comment.ToString());
                                                                                        removeComments = false;
                                                                                    }

                                                                                    if (removeComments)
                                                                                        comment.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                                                                    break;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else if (dependentQuestion.answerTypeId.ToLower().Trim() == "4")
                                                            {
                                                                //radio button
                                                                if (inputNodes is not null)
                                                                {
                                                                    // Radio dependent answers use the same rule.
                                                                    foreach (var divNode in inputNodes)
                                                                    {
                                                                        if (divNode.Id == ("S" + QCI.questionCategorySequence + "Q" + QI.questionSequence + "A" + parentOptionSequence + "C" + dependentQuestion.questionSequence + "A" + dependentOptionSequence))
                                                                        {
                                                                            SelectedOption selectedoption = dependentQuestion.selectedOption == null ? null : dependentQuestion.selectedOption.Where(x => x.key.ToString() == dOpt.answerId.ToString()).FirstOrDefault();
                                                                            if (selectedoption is not null && selectedoption.value is not null && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                                            {
                                                                                divNode.SetAttributeValue("checked", "checked");
                                                                                divNode.SetAttributeValue("style", "align:center;");
                                                                            }
                                                                            foreach (var comment in labelNodes)
                                                                            {
                                                                                if (comment.Id == (divNode.Id + "Comments"))
                                                                                {
                                                                                    bool removeComments = true;
                                                                                    if (selectedoption is not null && selectedoption.comment is not null && selectedoption.comment.ToString().Trim() != "" && selectedoption.value.ToString().ToLower() == divNode.Attributes["value"].Value.ToString().ToLower())
                                                                                    {
                                                                                        comment.InnerHtml = System.Net.WebUtility.HtmlEncode(selectedoption.comment.ToString());
                                                                                        removeComments = false;
                                                                                    }

                                                                                    if (removeComments)
                                                                                        comment.ParentNode.ParentNode.ParentNode.SetAttributeValue("style", "display:none");
                                                                                    break;
                                                                                }
                                                                            }
                                                                        }
                                                                    }


                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }


                        }
                    }

                    //unit configuration
                    if (templateInfo.dynamicFieldData != null && templateInfo.dynamicFieldData.ContainsKey("UnitConfiguration"))
                    {
                        // Unit configuration rows go into every table with id tblUnitConfig, one
                        // row for each selected option whose key matches an item key.
                        foreach (var node in tableNodes)
                        {
                            if (node.Id == "tblUnitConfig")
                            {
                               // The row counter restarts for each UnitConfiguration value, so
                               // numbering starts at 1 within it.
                               foreach (var unitconfig in templateInfo.dynamicFieldData.Where(x => x.Key == "UnitConfiguration").Select(x => x.Value))
                                {
                                    int unitrow = 0;
                                    foreach (var uitem in unitconfig)
                                    {
                                        for (int iCategory = 0; iCategory < templateInfo.questionCategoryInfo.Count(); iCategory++)
                                        {
                                            for (int iQuestion = 0; iQuestion < templateInfo.questionCategoryInfo[iCategory].questionInfo.Count(); iQuestion++)
                                            {
                                                if (templateInfo.questionCategoryInfo[iCategory].questionInfo[iQuestion].selectedOption != null)
                                                {
                                                    for (int iSelectedOpt = 0; iSelectedOpt < templateInfo.questionCategoryInfo[iCategory].questionInfo[iQuestion].selectedOption.Count(); iSelectedOpt++)
                                                    {
                                                        if(!string.IsNullOrEmpty(Convert.ToString(templateInfo.questionCategoryInfo[iCategory].questionInfo[iQuestion].selectedOption[iSelectedOpt].key)))
                                                        {
                                                            // Keys match ignoring case; the selected key is also
                                                            // trimmed, the item key is not. An item that matches
                                                            // several selected options adds a row for each of
                                                            // them.
                                                            if (templateInfo.questionCategoryInfo[iCategory].questionInfo[iQuestion].selectedOption[iSelectedOpt].key.ToString().ToLower().Trim() == uitem.key.ToString().ToLower().ToString())
                                                            {
                                                                HtmlAgilityPack.HtmlNode rowNode = htmlDocument.CreateElement("tr");

                                                                HtmlNode tdNode = htmlDocument.CreateElement("td");
                                                                // The first cell is the running number; each further
                                                                // cell holds one encoded value from the item's value
                                                                // list, read dynamically, so its entries must expose
                                                                // value.Value.
                                                                tdNode.InnerHtml = Convert.ToString(unitrow + 1);
                                                                rowNode.AppendChild(tdNode);

                                                                // Iterate through the value elements of the item
                                                                foreach (var childItem in uitem.value as IEnumerable<dynamic>)
                                                                {
                                                                    HtmlAgilityPack.HtmlNode td = htmlDocument.CreateElement("td");
                                                                    td.InnerHtml = System.Net.WebUtility.HtmlEncode(Convert.ToString(childItem.value.Value));
                                                                    rowNode.AppendChild(td);
                                                                }
                                                                unitrow++;
                                                                node.AppendChild(rowNode);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }

                    // Cleanup: when no section trimmed the meter table, the first metertable is
                    // hidden entirely.
                    if (!meterRowRemoved)
                    {
                        if (tableNodes.Where(x => x.GetClasses().Contains("metertable")).FirstOrDefault() is not null)
                        {
                            tableNodes.Where(x => x.GetClasses().Contains("metertable")).FirstOrDefault().SetAttributeValue("style", "display:none");
                        }
                        meterRowRemoved = true;
                    }
                    // Likewise, when no type-26 question filled the linked table, the last child
                    // of the first LinkedTable is hidden.
                    if (!unitConfigRemoved)
                    {
                        if (tableNodes.Where(x => x.GetClasses().Contains("LinkedTable")).FirstOrDefault() is not null)
                        {

                            tableNodes.Where(x => x.GetClasses().Contains("LinkedTable")).FirstOrDefault().LastChild.SetAttributeValue("style", "display:none");
                        }
                        unitConfigRemoved = true;
                    }
                }
                // Only the first section that holds a type-16 question builds the signature table;
                // signature questions in later sections get no column.
                QuestionCategoryInfo signatureCategory = templateInfo.questionCategoryInfo.Where(x => x.questionInfo.Where(y => y.answerTypeId == "16").Count() > 0).FirstOrDefault();

                if (signatureCategory is not null)
                {
                    configManager.GetAppConfigByKey("TemplateSignatueLocation", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                    // The width and height settings are inserted as-is into CSS, so they must be
                    // valid CSS lengths.
                    var SignatureWidth = configManager.GetAppConfigByKey("SignatureWidth", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                    var SignatureHeight = configManager.GetAppConfigByKey("SignatureHeight", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                    // Keeps the time format up to its first space and appends the AM/PM
                    // designator: HH:mm becomes HH:mm tt, and hh:mm tt stays hh:mm tt. Only this
                    // call's copy of the parameter changes.
                    trnTimeFormat = trnTimeFormat.Split(' ')[0]+" tt";
                    // A question gets a column when its signature layout is visible or a signature
                    // was captured for it; signatureDetailsList must be non-null. The query is
                    // lazy and runs again for the count and the loop.
                    var signatureQuestions = signatureCategory.questionInfo.Where(x => x.IsSignLayoutVisible || signatureDetailsList.Where(s => s.questionId == x.questionId).Count() > 0);

                    if (signatureQuestions.Count() > 0)
                    {
                        // Integer division happens before the float assignment: 3 signature
                        // columns get 26 percent each, 1 gets 80, and more than 80 get 0.
                        float unitWidth = 80 / signatureQuestions.Count();

                        HtmlNode divNode = HtmlNode.CreateNode("<div>&nbsp;</div>");
                        // The layout must contain a table with id tblSignature; its style is set
                        // to full width.
                        var signatureTable = tableNodes.Where(x => x.Id == "tblSignature").FirstOrDefault();
                        signatureTable.Attributes.Add("style", "width:100%;");
                        // Four rows, each opened by a header cell (Signed By, Signature, Name,
                        // Date & Time), so each signature question becomes one column running
                        // through all four.
                        HtmlAgilityPack.HtmlNode rowUnit = htmlDocument.CreateElement("tr");
                        HtmlAgilityPack.HtmlNode rowSignature = htmlDocument.CreateElement("tr");
                        HtmlAgilityPack.HtmlNode rowName = htmlDocument.CreateElement("tr");
                        HtmlAgilityPack.HtmlNode rowDate = htmlDocument.CreateElement("tr");
                        HtmlNode unitNode = htmlDocument.CreateElement("td");
                        unitNode.Attributes.Add("scope", "row");
                        unitNode.Attributes.Add("class", "sectionheader");
                        unitNode.InnerHtml = "Signed By";
                        HtmlNode signNode = htmlDocument.CreateElement("td");
                        signNode.Attributes.Add("class", "sectionheader");
                        signNode.Attributes.Add("scope", "row");
                        signNode.InnerHtml = "Signature";
                        HtmlNode nameNode = htmlDocument.CreateElement("td");
                        nameNode.Attributes.Add("class", "sectionheader");
                        nameNode.Attributes.Add("scope", "row");
                        nameNode.InnerHtml = "Name";
                        HtmlNode dateNode = htmlDocument.CreateElement("td");
                        dateNode.Attributes.Add("class", "sectionheader");
                        dateNode.Attributes.Add("scope", "row");
                        dateNode.InnerHtml = "Date & Time";
                        rowUnit.ChildNodes.Append(unitNode);
                        rowSignature.ChildNodes.Append(signNode);
                        rowName.ChildNodes.Append(nameNode);
                        rowDate.ChildNodes.Append(dateNode);  
                        // For each question four cells of equal width are built and appended to
                        // the four rows, which keeps the columns aligned.
                        foreach (var signQue in signatureQuestions)
                        {
                            HtmlNode tdunitnode = htmlDocument.CreateElement("td");
                            tdunitnode.Attributes.Add("style", "width:" + unitWidth + "%");
                            tdunitnode.Attributes.Add("class", "tdborder");

                            // The column head is the question text as-is, not HTML-encoded.
                            tdunitnode.InnerHtml = signQue.questionText;
                            HtmlNode tdsignatuenode = htmlDocument.CreateElement("td");
                            tdsignatuenode.Attributes.Add("style", "width:" + unitWidth + "%; height:" + SignatureHeight.Value);
                            tdsignatuenode.Attributes.Add("class", "tdborder p-1");
                            HtmlNode signatureNode = htmlDocument.CreateElement("img");
                            HtmlNode tdnamenode = htmlDocument.CreateElement("td");
                            tdnamenode.Attributes.Add("style", "width:" + unitWidth + "%");
                            tdnamenode.Attributes.Add("class", "tdborder");
                            HtmlNode tddatenode = htmlDocument.CreateElement("td");
                            tddatenode.Attributes.Add("style", "width:" + unitWidth + "%");
                            tddatenode.Attributes.Add("class", "tdborder");
                            // Only the first detail with this questionId is used; a visible
                            // question without a captured signature keeps an empty picture, name
                            // and date.
                            SignatureDetails signDetails = signatureDetailsList.Where(s => s.questionId == signQue.questionId).FirstOrDefault();
                            if (signDetails is not null)
                            {

                                // Takes the text after the first '=' as a file path, or the whole
                                // value when there is none, so x=D:\sign\a.png gives
                                // D:\sign\a.png.
                                int lastIndex = signDetails.signatureURL.IndexOf('=');

                                string path = string.Empty;

                                if (lastIndex >= 0)
                                {
                                    path = signDetails.signatureURL.Substring(lastIndex + 1);
                                }
                                else
                                {
                                    path = signDetails.signatureURL;
                                }
                                // The image source is set only when that file exists on this
                                // server, so a missing file leaves an empty img in the cell.
                                if (File.Exists(path))
                                {
                                    signatureNode.SetAttributeValue("src", path);
                                    signatureNode.Attributes.Add("style", "max-width: " + SignatureWidth.Value + "; max-height: " + SignatureHeight.Value + ";");
                                }
                                tdnamenode.InnerHtml = System.Net.WebUtility.HtmlEncode(signDetails.signerName);
                                // A date is printed only when both the signature URL and the
                                // signature date are present.
                                if (signDetails.signatureURL != "" && signDetails.signatureURL != null && signDetails.signatureDate.ToString() != "" && signDetails.signatureDate != null)
                                {
                                    // The date's string form is parsed, shifted by the offset
                                    // seconds and formatted with the transaction date format and
                                    // the adjusted time format; 10:00 with offset 19800 becomes
                                    // 15:30 before formatting.
                                    var dateTime = Convert.ToDateTime(signDetails.signatureDate.ToString());
                                    var signDate = dateTime.AddSeconds(Convert.ToDouble(timeZoneOffset));
                                    tddatenode.InnerHtml = signDate.ToString(trnDateFormat + " " + trnTimeFormat);
                                }
                            }
                            tdsignatuenode.AppendChild(signatureNode);
                            rowUnit.ChildNodes.Append(tdunitnode);
                            rowSignature.ChildNodes.Append(tdsignatuenode);
                            rowName.ChildNodes.Append(tdnamenode);
                            rowDate.ChildNodes.Append(tddatenode);

                        }
                        // Rows are added after all columns exist, in order: question texts,
                        // signatures, names, dates.
                        signatureTable.ChildNodes.Append(rowUnit);
                        signatureTable.ChildNodes.Append(rowSignature);
                        signatureTable.ChildNodes.Append(rowName);
                        signatureTable.ChildNodes.Append(rowDate);
                       
                    }
                }
                // Pictures and files come from the tenant's local database by transaction id; the
                // dBHelper argument is replaced here, and this new helper is the one later passed
                // to the direct IDM upload.
                List<PictureInfo> lstImages = new List<PictureInfo>();
                dBHelper = new DBHelper((new TenantHelper()).GetTenantData(tenantCode), DBHelper.DatabaseType.LocalDbServer);
                List<DbParameter> parametersPictures = new List<DbParameter>{
                                                    dBHelper.GetParameter(DBParameterLocal.TransactionId, generateReportInfo.TransactionId)
                                            };
                // One PictureInfo per stored file row; FileId must convert to an int for the
                // annotation lookup.
                using (var datareader = dBHelper.GetDataReader(DBPropertyLocal.GetPictureDetails, parametersPictures, CommandType.StoredProcedure))
                {
                    if (datareader is not null)
                    {
                        if (datareader.HasRows == true)
                        {

                            while (datareader.Read())
                            {
                                PictureInfo picture = new PictureInfo();

                                picture.PhotoId = (Convert.ToString(datareader["FileId"]));
                                picture.PhotoURL = (Convert.ToString(datareader["FileStagingPath"]));
                                picture.PhotoName = (Convert.ToString(datareader["FileName"]));
                                picture.PhotoCaption = (Convert.ToString(datareader["Caption"]));
                                picture.FileType = (Convert.ToString(datareader["FileType"]));
                                // A blank height or width becomes 0, which makes the picture pass
                                // below read the real size from the file.
                                picture.Height = Convert.ToDouble(String.IsNullOrEmpty(datareader["Height"].ToString()) ? "0" : datareader["Height"].ToString());
                                picture.Width = Convert.ToDouble(String.IsNullOrEmpty(datareader["Width"].ToString()) ? "0" : datareader["Width"].ToString());
                                // GetAnnotations runs once per file, so each stored file adds one
                                // more lookup.
                                picture.lstAnnotationDetails = GetAnnotations(Convert.ToInt32(datareader["FileId"]), tenantCode);

                                lstImages.Add(picture);

                            }

                        }
                    }
                }
                // Picture, video and document sections are added only when at least one file is
                // stored, and all of them go after the existing body content.
                if (lstImages.Count() > 0)
                {
                    // The layout needs a body element, since SelectSingleNode returns null when
                    // none exists.
                    HtmlNode divbody = htmlDocument.DocumentNode.SelectSingleNode("//body");
                    var container1 = HtmlNode.CreateNode(@"<div class='container'></div>");
                    var div1 = htmlDocument.CreateElement("div");
                    div1.Attributes.Add("style", "border:double;");
                    // These settings must parse: ReportImageOnNewPage as a boolean, and the page
                    // sizes and annotation height as integers when passed to SetImageHW.
                    bool newPage = Convert.ToBoolean(configManager.GetAppConfigByKey("ReportImageOnNewPage", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value);
                    var imgUpdated = configManager.GetAppConfigByKey("ImageResizeOnReport", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                    var pageHeight = configManager.GetAppConfigByKey("ReportPageHeight", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                    var pageWidth = configManager.GetAppConfigByKey("ReportPageWidth", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                    var annotHeight = configManager.GetAppConfigByKey("AnnotHeightOnReport", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                    for (int iImages = 0; iImages < lstImages.Count(); iImages++)
                    {
                        // Only entries whose FileType is image, compared trimmed and ignoring
                        // case, become picture tables.
                        if (lstImages[iImages].FileType.Trim().ToLower() == "image")
                        {
                            if (lstImages[iImages].Height == 0 || lstImages[iImages].Width == 0)
                            {
                                // System.Drawing keeps the file open while the Image exists, so it
                                // is disposed as soon as its pixel size is read.
                                Image photoImage = Image.FromFile(lstImages[iImages].PhotoURL);
                                lstImages[iImages].Height = photoImage.Height;
                                lstImages[iImages].Width = photoImage.Width;

                                photoImage.Dispose();
                            }


                            // Annotations are joined one per line with </br>: two give Comments:
                            // a, Points: p</br>Comments: b, Points: q. An empty list leaves the
                            // text empty, which SetImageHW is told through its third argument.
                            string annotationString = string.Empty;

                            foreach (AnnotationDetails annot in lstImages[iImages].lstAnnotationDetails)
                            {
                                if (!string.IsNullOrEmpty(annotationString))
                                {
                                    annotationString += "</br>Comments: " + System.Net.WebUtility.HtmlEncode(Convert.ToString(annot.Comments)) + ", Points: " + System.Net.WebUtility.HtmlEncode(Convert.ToString(annot.Points));
                                }
                                else
                                {
                                    annotationString = "Comments: " + System.Net.WebUtility.HtmlEncode(Convert.ToString(annot.Comments)) + ", Points: " + System.Net.WebUtility.HtmlEncode(Convert.ToString(annot.Points));
                                }
                            }

                            // Each value was encoded on its own, so the text is inserted as HTML
                            // to keep the </br> separators working.
                            HtmlNode annotDiv = HtmlNode.CreateNode("<div>" + annotationString + "</div>");

                            // SetImageHW returns the display size as a dictionary that must hold
                            // width and height keys, read below when thumbnails are off.
                            var dictHeightWidth = SetImageHW(lstImages[iImages].Width, lstImages[iImages].Height, !(string.IsNullOrEmpty(annotationString))
                                                                                        , imgUpdated.Value.ToLower() == "true"
                                                                                        , orientation
                                                                                        , Convert.ToInt32(pageWidth.Value)
                                                                                        , Convert.ToInt32(pageHeight.Value)
                                                                                        , Convert.ToInt32(annotHeight.Value));

                            var table = htmlDocument.CreateElement("table");

                            // Each picture table either forces a new page before it or asks the
                            // renderer to avoid a break there.
                            if (newPage == true)
                            {
                                table.Attributes.Add("style", "page-break-before:always");
                            }
                            else
                            {
                                table.Attributes.Add("style", "page-break-before:avoid");
                            }

                            // Three rows per picture: the image, its caption and its annotations,
                            // each centred.
                            var row1 = htmlDocument.CreateElement("tr");
                            var row2 = htmlDocument.CreateElement("tr");
                            var row3 = htmlDocument.CreateElement("tr");

                            var image = htmlDocument.CreateElement("td");

                            image.Attributes.Add("style", "display: flex; justify-content: center;");
                            var caption = htmlDocument.CreateElement("td");

                            caption.Attributes.Add("style", "display: flex; justify-content: center;");

                            var annotAndCaption = htmlDocument.CreateElement("td");

                            annotAndCaption.Attributes.Add("style", "display: flex; justify-content: center;");

                            var imageURL = htmlDocument.CreateElement("a");
                            var baseUrlPath = defaultSetting.Value.ServiceUrl;
                            // The thumbnail sits next to the original with a thumb_ prefix:
                            // D:\files\a.jpg gives D:\files\thumb_a.jpg. Only backslashes split
                            // the path, and when none is found past the first character the whole
                            // path is kept as the folder.
                            var URLPath = lstImages[iImages].PhotoURL;
                            var fileName = lstImages[iImages].PhotoURL.Split('\\').Last();
                            var thumbnailPath = "thumb_" + fileName;
                            int index = URLPath.LastIndexOf(@"\");
                            if (index > 0)
                            {
                                URLPath = URLPath.Substring(0, index);
                            }
                            var finalThumbnailPath = URLPath + "\\" + thumbnailPath;
                            // The link opens the ImageDisplay page under WebsiteBaseAddress with
                            // the transaction details encrypted into the query; filename is the
                            // name up to its first dot, so photo.v2.jpg sends photo.
                            var url = configManager.GetAppConfigByKey("WebsiteBaseAddress", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value +
                                                                        _customQueryStringHelper.EncryptStringMobile("", "Index", "ImageDisplay",
                                                                        new
                                                                        {
                                                                            transactionId = generateReportInfo.TransactionId,
                                                                            tenantCode = tenantCode,
                                                                            filename = lstImages[iImages].PhotoName.Split('.').First(),
                                                                            type = "image",
                                                                            company = company,
                                                                            moduleId = generateReportInfo.moduleId,
                                                                            unitNo = generateReportInfo.UnitNo,
                                                                            serviceOrderNo = generateReportInfo.ServiceOrderNo,
                                                                            sequenceNo=generateReportInfo.SegmentNo
                                                                        });
                            var img = htmlDocument.CreateElement("image");

                            // With UseThumbnail true the picture shows the thumbnail at its own
                            // size and links to the full view; otherwise the original is shown
                            // without a link.
                            if (Convert.ToBoolean(configManager.GetAppConfigByKey("UseThumbnail", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value))
                            {
                                img.Attributes.Add("src", finalThumbnailPath);
                                imageURL.Attributes.Add("href", url);
                            }
                            else
                            {
                                // The original is drawn at the computed width and height in
                                // pixels, with padding on all sides.
                                img.Attributes.Add("src", lstImages[iImages].PhotoURL);
                                img.Attributes.Add("width", dictHeightWidth["width"] + "px");
                                img.Attributes.Add("height", dictHeightWidth["height"] + "px");
                                img.Attributes.Add("style", "padding: 5px 5px 5px 5px;");
                            }


                            imageURL.AppendChild(img);
                            image.AppendChild(imageURL);

                            // The caption is HTML-encoded before it is wrapped in a label.
                            var imgCaption = HtmlNode.CreateNode("<label>" + System.Net.WebUtility.HtmlEncode(lstImages[iImages].PhotoCaption) + "</label>");

                            caption.AppendChild(imgCaption);
                            annotAndCaption.AppendChild(annotDiv);

                            row1.ChildNodes.Append(image);
                            row2.ChildNodes.Append(caption);
                            row3.ChildNodes.Append(annotAndCaption);
                            table.ChildNodes.Append(row1);
                            table.ChildNodes.Append(row2);
                            table.ChildNodes.Append(row3);
                            div1.AppendChild(table);
                        }
                    }
                    // All picture tables share one double-bordered div, added to the body once
                    // after the loop.
                    container1.AppendChild(div1);
                    divbody.AppendChild(container1);
                    HtmlNode container2 = HtmlNode.CreateNode("<div class='container'><p style='text-align:center;font-weight:bold;text-decoration:underline;font-size:12px;font-family:Arial;page-break-before:avoid;'></p></div>");

                    var VideoTable = htmlDocument.CreateElement("table");
                    VideoTable.Attributes.Add("style", "border:double");
                    // The Video URL heading is added straight to the body only when there are
                    // videos, while the container with the video table is appended even when the
                    // table is empty.
                    if (lstImages.Where(x => x.FileType.Trim().ToLower() == "video").Count() > 0)
                    {
                        var body1 = HtmlNode.CreateNode(@"<div><p style='text-align:center;font-weight:bold;text-decoration:underline;font-size:12px;font-family:Arial;page-break-before:avoid;'>Video URL</p></div>");
                        divbody.AppendChild(body1);
                    }
                    foreach (var item in lstImages)
                    {
                        if (item.FileType.Trim().ToLower() == "video")
                        {
                            HtmlNode rowVideoURL = htmlDocument.CreateElement("tr");

                            HtmlNode dotNode = htmlDocument.CreateElement("td");
                            var divline = HtmlNode.CreateNode(@"</br>");
                            HtmlNode VideoURL = htmlDocument.CreateElement("a");

                            var baseUrlPath = defaultSetting.Value.ServiceUrl;
                            var openReport = configManager.GetAppConfigByKey("WebsiteBaseAddress", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value;
                            // Video links use the same encrypted ImageDisplay route as pictures,
                            // with type video; the link text is the encoded file name.
                            VideoURL.Attributes.Add("href", openReport + _customQueryStringHelper.EncryptStringMobile("", "Index", "ImageDisplay",
                                                                   new
                                                                   {
                                                                       transactionId = generateReportInfo.TransactionId,
                                                                       tenantCode = tenantCode,
                                                                       filename = item.PhotoName.Split('.').First(),
                                                                       type = "video",
                                                                       company = company,
                                                                       moduleId = generateReportInfo.moduleId,
                                                                       unitNo = generateReportInfo.UnitNo,
                                                                       serviceOrderNo = generateReportInfo.ServiceOrderNo,
                                                                       sequenceNo = generateReportInfo.SegmentNo
                                                                   }));

                            VideoURL.InnerHtml = System.Net.WebUtility.HtmlEncode(item.PhotoName);
                            dotNode.AppendChild(VideoURL);
                            rowVideoURL.AppendChild(dotNode);
                            VideoTable.AppendChild(rowVideoURL);
                        }
                    }
                    container2.AppendChild(VideoTable);
                    divbody.AppendChild(container2);

                    HtmlNode container3 = HtmlNode.CreateNode("<div class='container'><p style='text-align:center;font-weight:bold;text-decoration:underline;font-size:12px;font-family:Arial;page-break-before:avoid;'></p></div>");
                    var LinkTable = htmlDocument.CreateElement("table");
                    LinkTable.Attributes.Add("style", "border:double");
                    // Documents get a Document URL heading and a table of links after the video
                    // section, so the body ends with pictures, then videos, then documents.
                    if (lstImages.Where(x => x.FileType.Trim().ToLower() == "document").Count() > 0)
                    {
                        var body1 = HtmlNode.CreateNode(@"<div><p style='text-align:center;font-weight:bold;text-decoration:underline;font-size:12px;font-family:Arial;page-break-before:avoid;'>Document URL</p></div>");
                        divbody.AppendChild(body1);
                    }
                    foreach (var item in lstImages)
                    {
                        if (item.FileType.Trim().ToLower() == "document")
                        {
                            HtmlNode rowDocumentURL = htmlDocument.CreateElement("tr");
                            HtmlNode dotNode = htmlDocument.CreateElement("td");
                            var divline = HtmlNode.CreateNode(@"</br>");

                            HtmlNode LinkURL = htmlDocument.CreateElement("a");
                            var baseUrlPath = defaultSetting.Value.ServiceUrl;
                            // Document links point at the service's GetPublicLink endpoint with
                            // the staging path URL-path-encoded into the query.
                            LinkURL.Attributes.Add("href", baseUrlPath + "/api/FormTransaction/GetPublicLink?filePath=" + System.Web.HttpUtility.UrlPathEncode(item.PhotoURL));
                            LinkURL.InnerHtml = System.Net.WebUtility.HtmlEncode(item.PhotoName);
                            dotNode.AppendChild(LinkURL);
                            rowDocumentURL.AppendChild(dotNode);
                            LinkTable.AppendChild(rowDocumentURL);
                        }
                    }
                    container3.AppendChild(LinkTable);
                    divbody.AppendChild(container3);

                }
                // The document is saved to memory and read back as a string, because both the
                // local converter and the remote call take HTML text.
                var stream = new MemoryStream();
                var htmlContent = string.Empty;
                try
                {
                    // The finally block closes and disposes the memory stream whether saving
                    // succeeds or not; a failure is rethrown to the outer handler.
                    htmlDocument.Save(stream);
                    stream.Position = 0;
                    htmlContent = new StreamReader(stream).ReadToEnd();
                }
                catch (Exception e) { throw; }
                finally
                {
                    stream.Close();
                    stream.Flush();
                    stream.Dispose();
                }

                HtmlToPdfDocument doc = new HtmlToPdfDocument();

                // Layouts 4 and 5 are always landscape; other layouts are landscape only when
                // orientation is exactly the lower-case text landscape, and portrait otherwise.
                // reportLayoutId must parse as an integer.
                if (Convert.ToInt32(reportLayoutId) == 4 || Convert.ToInt32(reportLayoutId) == 5)
                {
                    doc = new HtmlToPdfDocument()
                    {
                        GlobalSettings =
                            {
                                
                                ColorMode = ColorMode.Color,
                                Orientation = Orientation.Landscape,
                                PaperSize = PaperKind.A4,
                            },
                        Objects = {
                                        new ObjectSettings() {
                                            // Each variant prints a footer with the transaction id
                                            // in the centre and Page [page] of [toPage] on the
                                            // right, where wkhtmltopdf fills in the page numbers;
                                            // margins are the same in all three.
                                            PagesCount = true,
                                            HtmlContent = htmlContent,
                                            WebSettings = { DefaultEncoding = "utf-8"},
                                            FooterSettings = { FontSize = 9, Center = "Transaction Id: "+generateReportInfo.TransactionId, Right = "Page [page] of [toPage]",Line = true, Spacing = 2.812 }
                                            }
                                        }
                    };
                    doc.GlobalSettings.Margins = new MarginSettings { Top = 5, Left = 1, Right = 0.5 };
                }
                else
                {
                    if (orientation == "landscape")
                    {
                        doc = new HtmlToPdfDocument()
                        {
                            GlobalSettings =
                            {

                                ColorMode = ColorMode.Color,
                                Orientation = Orientation.Landscape,
                                PaperSize = PaperKind.A4,
                            },
                            Objects = {
                                        new ObjectSettings() {
                                            PagesCount = true,
                                            HtmlContent = htmlContent,
                                            WebSettings = { DefaultEncoding = "utf-8"},
                                            FooterSettings = { FontSize = 9, Center = "Transaction Id: "+generateReportInfo.TransactionId, Right = "Page [page] of [toPage]",Line = true, Spacing = 2.812 }
                                            }
                                        }
                        };
                        doc.GlobalSettings.Margins = new MarginSettings { Top = 5, Left = 1, Right = 0.5 };
                    }
                    else
                    {
                        doc = new HtmlToPdfDocument()
                        {
                            GlobalSettings =
                            {

                                ColorMode = ColorMode.Color,
                                Orientation = Orientation.Portrait,
                                PaperSize = PaperKind.A4,
                            },
                            Objects = {
                                        new ObjectSettings() {
                                            PagesCount = true,
                                            HtmlContent = htmlContent,
                                            WebSettings = { DefaultEncoding = "utf-8"},
                                            FooterSettings = { FontSize = 9, Center = "Transaction Id: "+generateReportInfo.TransactionId, Right = "Page [page] of [toPage]",Line = true, Spacing = 2.812 }
                                            }
                                        }
                        };
                        doc.GlobalSettings.Margins = new MarginSettings { Top = 5, Left = 1, Right = 0.5 };
                    }
                }
                // IdmManager is created here because both the remote renderer and the IDM routing
                // below use it.
                IdmManager idmManager = new IdmManager();
                var createPdfRemotely = configManager.GetAppConfigByKey("CreatePdfRemotely", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                byte[] pdfByteArray = null;
                // CreatePdfRemotely picks the renderer: false uses the DinkToPdf converter with
                // the page settings built above, true sends only the HTML text to
                // IdmManager.getPdfBytes, so those page settings are not passed to it.
                if (Convert.ToBoolean(createPdfRemotely.Value) == false)
                {
                    pdfByteArray = converter.Convert(doc);
                }
                else
                {
                    pdfByteArray = idmManager.getPdfBytes(tenantCode,configManager,htmlContent,generateReportInfo.TransactionId.ToString(),userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                }

                string offlineServerIDMKey = string.Empty;
                // The path is the setting plus the file name with invalid characters removed,
                // joined by plain concatenation, so the setting must end with a separator:
                // D:\Reports\ and R1.pdf give D:\Reports\R1.pdf.
                _filePath = TemplateLocalPDFLocation.Value + CommonManager.RemoveInvalidChar(generateReportInfo.FileName);
                
                // updatedFilePath keeps only the folder; it is what the IDM and DRASAVEL jobs
                // receive, and an empty setting stops the IDM job.
                string updatedFilePath= TemplateLocalPDFLocation.Value;
                _directoryPath =  TemplateLocalPDFLocation.Value;
                DirectoryFileManager directoryFileManager = new DirectoryFileManager();
                // DirectoryFileManager works through its fields, so the order matters: _filePath
                // holds the folder for createDirectory, then the file path together with the bytes
                // for writeFile.
                directoryFileManager._filePath = _directoryPath;
                directoryFileManager.createDirectory();
                directoryFileManager._filePath = _filePath;
                directoryFileManager._byteArray = pdfByteArray;
                directoryFileManager.writeFile();

                doc = null;


                // The result first points at the local file; the routing below may replace it.
                downloadUrl.filename = generateReportInfo.FileName;

               
                downloadUrl.fileurl = _filePath;

                FileCommonData fileCommonData = new FileCommonData();
                List<FileDetails> fileDetailsList = new List<FileDetails>();
                FileDetails fileDetails = new FileDetails();
                AnnotationDetails annotationdetails = new AnnotationDetails();

                // One file record of type Report stands for the whole PDF; question and answer ids
                // are 0.
                fileDetails.FileName = generateReportInfo.FileName;
                fileDetails.FileType = "Report";
                fileDetails.StagingFilePath = _filePath;
                fileDetails.QuestionId = 0;
                fileDetails.AnswerId = 0;
                fileDetails.Caption = "";
                fileDetails.Latitude = "";
                fileDetails.Longitude = "";
                // The capture time is the server's local clock, not the transaction time zone.
                fileDetails.CapturedDate = DateTime.Now;
                fileDetails.SignerName = "";
                fileDetails.SignatureType = "";

                fileDetailsList.Add(fileDetails);
                fileCommonData.lstFileDetails = fileDetailsList;
                fileCommonData.tenantCode = tenantCode;
                fileCommonData.TransactionId = generateReportInfo.TransactionId;
                int result = 0;

                string response=string.Empty;
                // The size in MB is measured from the file just written and stored with the
                // record.
                double fileSizeinMB = CommonManager.GetFileSizeinMB(_filePath);
                // A new report inserts the file record; a regeneration updates the existing record
                // for this transaction and file name, needs userID as an integer, and fills
                // response, which the direct IDM upload receives later. result is then passed to
                // the IDM and DRASAVEL jobs and to GetDRASAVELFilePath.
                if (!isReportRegeneration)
                    result = SaveFileUploadReportCommonData(fileCommonData, configManager, fileSizeinMB);
                else
                    result = UpdateFileUploadDataOnRegenerateReport(generateReportInfo.TransactionId, generateReportInfo.FileName, _filePath, Convert.ToInt32(userID), generateReportInfo.tenantCode, configManager, ref response, fileSizeinMB);
                var uploadReportToIDM = configManager.GetAppConfigByKey("UploadDocViaETools", tenantCode, offlineServerIDMKey, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                var useSDDApi = Convert.ToBoolean(idmEnabled.Value);
                // IDMEnabled chooses IDM over DRASAVEL; it and UploadDocViaETools must hold true
                // or false text, otherwise Convert.ToBoolean throws.
                if (useSDDApi)
                {
                    // UploadDocViaETools true hands the file to a job and returns the path from
                    // GetDRASAVELFilePath; false uploads the bytes straight to IDM.
                    if (Convert.ToBoolean(uploadReportToIDM.Value) == true)
                    {
                        // The job only runs when the record was saved (result above 0) and the
                        // folder setting is non-empty; otherwise the local file reference is
                        // returned.
                        if (result > 0 && !string.IsNullOrEmpty(updatedFilePath))
                        {
                            // The template creator's id, or 0 when absent, is sent as the job key.
                            offlineServerIDMKey = templateInfo.createdBy == null ? "0" : Convert.ToString(templateInfo.createdBy);
                            generateReportInfo.tenantCode = tenantCode;
                            List<IdmAtrributes> lstIdmAttributes = idmManager.getMainAttributesMapping(generateReportInfo.tenantCode, generateReportInfo.moduleId, false, generateReportInfo.RentalContractNo);

                            // The string flag is true only for module 2, activity 2 and an empty
                            // unit number; every other case sends false.
                            idmManager.SendFileToEServiceJob(lstIdmAttributes, result, generateReportInfo.FileName, updatedFilePath, generateReportInfo.moduleId, generateReportInfo.TransactionId, generateReportInfo.ServiceOrderNo, generateReportInfo.SegmentNo, company, activityTypeName, offlineServerIDMKey, configManager, defaultSetting, generateReportInfo.UnitNo, generateReportInfo.tenantCode, generateReportInfo.RentalContractNo, generateReportInfo.sequenceNo, generateReportInfo.positionNo, idmSession, generateReportInfo.SerialNo
                                , ((generateReportInfo.moduleId == 2 && (activityId == "2") && string.IsNullOrEmpty(generateReportInfo.UnitNo)) ? "true" : "false"), "", templateInfo.templateName, templateReportName);
                            List<DownloadUrl> drasavelFilePath = new List<DownloadUrl>();
                            // Only the first path returned for this transaction, file type Report
                            // and result becomes the method's result.
                            downloadUrl = GetDRASAVELFilePath(Convert.ToString(generateReportInfo.TransactionId), "Report", tenantCode, defaultSetting, result).FirstOrDefault();
                        }
                    }
                    else
                    {
                        // _filePath is rebuilt from the setting and the raw file name; the size
                        // alert below quotes this value.
                        _filePath = TemplateLocalPDFLocation.Value + generateReportInfo.FileName;
                        string fileContent = Convert.ToBase64String(pdfByteArray);
                        // The PDF travels as Base64 text, and the returned object becomes the
                        // method's result.
                        downloadUrl = idmManager.uploadFileToIDM(generateReportInfo.TransactionId, generateReportInfo.UnitNo, generateReportInfo.ServiceOrderNo, generateReportInfo.SegmentNo, generateReportInfo.RentalContractNo, generateReportInfo.positionNo, generateReportInfo.sequenceNo, generateReportInfo.moduleId, generateReportInfo.FileName, fileContent, company, activityTypeName, templateInfo.templateName, dBHelper, tenantCode, configManager, templateReportName, generateReportInfo.SerialNo, generateReportInfo.IsSerialNoCheckIn, response, isOffline, false, idmSession);
                    }

                    // IDMUploadSizeLimit must parse as an integer number of MB.
                    var IDMuploadSizeLimit = configManager.GetAppConfigByKey("IDMUploadSizeLimit", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);                    
                    var FileSizeLimit = Convert.ToInt32(IDMuploadSizeLimit.Value);

                    // The size rounds up to whole MiB: 5,500,000 bytes is about 5.25 and becomes
                    // 6.
                    var fileSize = Convert.ToInt32(Math.Ceiling((double)(pdfByteArray.Length) / (1024 * 1024)));                    

                    // Only an oversized file triggers a mail; the upload above has already been
                    // attempted, and this check exists only on the IDM route.
                    if (fileSize > FileSizeLimit)
                    {
                        var smtpserver = configManager.GetAppConfigByKey("SMTPServer", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value;
                        var smtpport = configManager.GetAppConfigByKey("SMTPPort", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value;
                        var smtputser = configManager.GetAppConfigByKey("SMTPAuthUser", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value;
                        var smtppassword = configManager.GetAppConfigByKey("SMTPAuthPwd", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value;
                        // The stored SMTP password is decrypted here before use.
                        smtppassword = (new GeneratePassword()).Decrypt(smtppassword);

                        var isModernAuth = configManager.GetAppConfigByKey("IsSMTPModernAuth", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value;
                        var isSslLink = configManager.GetAppConfigByKey("IsSSL", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value;
                        var adminEmailId = configManager.GetAppConfigByKey("AdminEmailId", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value;
                        var pdfErrorNotifTo = configManager.GetAppConfigByKey("PDFErrorNotifTo", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0);
                        var toMailIds = pdfErrorNotifTo.Value;
                        List<string> emailIds = new List<string>();
                        // PDFErrorNotifTo is split on semicolons and trimmed, so a; b gives two
                        // recipients, and a trailing semicolon adds an empty entry.
                        foreach (var emailId in (toMailIds.Split(';')))
                        { emailIds.Add(emailId.Trim()); }
                        AzureConfiguration azureConfiguration = new AzureConfiguration();
                        // Modern auth (IsSMTPModernAuth equal to true, ignoring case) loads the
                        // Azure app for the default SMTP service; otherwise the freshly created
                        // AzureConfiguration supplies its default values.
                        if (configManager.GetAppConfigByKey("IsSMTPModernAuth", tenantCode, userID, (generateReportInfo is object) == true ? generateReportInfo.moduleId : 0).Value.ToLower() == "true")
                        {
                            azureConfiguration = new AzureADConfigurationManager().GetAzureConfguration(tenantCode, AppEnums.DefaultSMTPService);
                        }
                        EmailManager emailManager = new EmailManager();
                        // The mail names the module through AppEnums.Module by moduleId, plus the
                        // activity, transaction, size, limit and local file path.
                        emailManager.SendEmail(smtpserver, isSslLink, smtpport, smtputser, smtppassword
                                               , emailIds, null, "Alert: Large report file generated in " + Enum.GetName(typeof(AppEnums.Module), generateReportInfo.moduleId) + " for " + activityTypeName + " transaction: " + generateReportInfo.TransactionId + " (Customer : " + tenantCode + ")"
                                               , "<p>Hi,</p><p>The PDF report of " + Enum.GetName(typeof(AppEnums.Module), generateReportInfo.moduleId) + " for " + activityTypeName + " transaction " + generateReportInfo.TransactionId + " is " + fileSize + " MB, which is larger than the permitted file size of " + FileSizeLimit + " MB to be uploaded on the IDM and may fail to upload. The PDF report can be located at " + _filePath + ". Please take the necessary action, if required.</p><p>Regards,</p><p>eForms Admin&nbsp;</p>"
                                               , adminEmailId
                                               , null, isModernAuth, azureConfiguration.ClientID, azureConfiguration.TenantID, azureConfiguration.ClientSecretValue);
                    }
                }
                else
                {
                    // Without IDM the report goes to a DRASAVEL folder found by company, module,
                    // activity and file type Report; the lookup must return a row, since its path
                    // is read directly.
                    DrasavelManager drasavelManager = new DrasavelManager();

                    LocalRepository localrepository = new LocalRepository((new ConnectionSetting()).SetContext(tenantCode));
                    Data.Local.Models.MstDRASAVELDetails mstDRASAVELDetails = localrepository.GetDRASAVELDetailsByCompModuleActType(company, generateReportInfo.moduleId.ToString(), activityId , "Report", tenantCode);

                    // curateDRASAVELPath builds the target folder from that path with the company,
                    // service center, unit, serial number and transaction.
                    var newDrasavelRootPath = curateDRASAVELPath(mstDRASAVELDetails.DRASAVELPath, company, generateReportInfo.ServiceCenter, generateReportInfo.UnitNo,
                        generateReportInfo.SerialNo, generateReportInfo.TransactionId);

                    // The copy job is queued first, then UpdateDrasavelPath records the new folder
                    // for this transaction and file name, and the returned path is read afterwards
                    // from GetDRASAVELFilePath.
                    drasavelManager.SendFileToEServiceJob(tenantCode, result, generateReportInfo.FileName, updatedFilePath, generateReportInfo.TransactionId, newDrasavelRootPath);
                    UpdateDrasavelPath(newDrasavelRootPath, generateReportInfo.TransactionId, generateReportInfo.FileName, tenantCode);
                    List<DownloadUrl> drasavelFilePath = new List<DownloadUrl>();
                    downloadUrl = GetDRASAVELFilePath(Convert.ToString(generateReportInfo.TransactionId), "Report", tenantCode, defaultSetting, result).FirstOrDefault();

                }
                // The end log uses the same tracing flag as the start log.
                if (methodCallEnabled)
                {
                    NLogger.AddLogDetails((generateReportInfo is object) == true ? generateReportInfo.moduleId : 0, tenantCode, userID != null ? userID : String.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own switch, independent of method tracing.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {                    
                    // When tracing was off the arguments were never captured, so they are captured
                    // now for the exception log.
                    if (methodInput == String.Empty)
                    {
                           methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { templateInfo, additinalInfo, company, activityTypeName, generateReportInfo, signatureDetailsList });
                    }
                    string serializedObject = NLogger.GetSerializedData(ex, "","", "", "");
                    // The entry carries the message, stack trace and serialized exception next to
                    // the captured arguments.
                    NLogger.AddLogDetails((generateReportInfo is object) == true ? generateReportInfo.moduleId : 0, tenantCode, userID != null ? userID : String.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedObject);
                }
                // Rethrows with the original stack, so callers handle the failure and no partial
                // result is returned.
                throw;
            }

            return downloadUrl;

        }

        /// <summary>
        /// Tests whether a label id is an option id itself or one of its child or comment ids, so
        /// hiding an option also hides what hangs under it.
        /// </summary>
        private static bool IsIdOrChildId(string id, string baseId)
        {
            // True when id equals baseId or continues it with a non-digit: for base S1Q2A1,
            // S1Q2A1Comments and S1Q2A1C3A1 match, while S1Q2A10 does not, so option 1 never
            // catches option 10. The index is read only when id starts with baseId and differs
            // from it, so it is longer and the index is in range.
            return id == baseId || (id.StartsWith(baseId) && !char.IsDigit(id[baseId.Length]));
        }
    }
}
