/*
 * Builds HTML table-cell markup for form questions, and fills in and stores a per-transaction file
 * path. createQuestionCell reads one question row and the shared question/answer table, filters
 * that question's answer rows, and returns one of three shapes: a linked-item header table, a
 * repeater header table, or a question-text cell followed by an answer cell. In the answer cell,
 * each option's id encodes the section, the question, the option position and any parent question
 * or answer. curateDRASAVELPath fills placeholders in a path template with given values or fixed
 * fallback words, and UpdateDrasavelPath writes a folder-plus-file path for a transaction to the
 * tenant's master database. A single static PDF converter is shared by all instances of the class.
 */
using DinkToPdf;
using DinkToPdf.Contracts;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Logging;
using eForms.Model;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace eForms.DocumentManagement
{
    public partial class DocumentManager
    {
        /// <summary>
        /// Static, so the native PDF tools are wrapped once per process and shared by every
        /// DocumentManager instance; SynchronizedConverter runs conversions one at a time on its
        /// own thread.
        /// </summary>
        private static IConverter converter = new SynchronizedConverter(new PdfTools());

        #region Constructor
        #endregion

        #region Private Methods
        #region Create Question Cell

        /// <summary>
        /// Returns only td elements, so the caller must supply the surrounding tr. isLinkedId takes
        /// precedence over isRepeater, and both take precedence over the normal question layout. An
        /// empty queWidth or ansWidth falls back to a CSS class or a plain td instead of an inline
        /// width.
        /// </summary>
        private string createQuestionCell(DataTable queAnsTbl, int queIndex, DataRow queRow, bool reportNumbering, bool isAnsSame, bool isLinkedId = false, bool isRepeater = false, bool isMeter = false, List<Localization> lstLocals = null, List<string> repeaterQuestions = null, String queWidth = "", String ansWidth = "")
        {
            // The catch only rethrows, so any conversion, lookup or division error reaches the
            // caller unchanged.
            try
            {
                // These two flags pick the option id scheme below: parent answer, parent question,
                // or simple.
                bool _isChild = false;
                bool _isAnswerChild = false;
                String queCell = "";
                string parentQDivStyle = "";
                // The filter is built by concatenating the raw QuestionID into the expression, so
                // answerRows holds every answer row of this question in table order. Its position
                // drives the "A" suffix of each option id.
                DataView answerView = new DataView(queAnsTbl) { RowFilter = string.Format("QuestionId = " + queRow["QuestionID"].ToString()) };

                DataTable answerRows = answerView.ToTable();
                // optCount sets both the number of loop passes and the width share of each option.
                int optCount = answerRows.Rows.Count;

                // parent question
                if (!string.IsNullOrEmpty(Convert.ToString(queRow["ParentQuestion"])) && Convert.ToInt32(queRow["ParentQuestion"]) > 0)
                {
                    _isChild = true;
                    parentQDivStyle = "margin-left:10px";
                }

                //parent option
                if (!string.IsNullOrEmpty(Convert.ToString(queRow["ParentAnswer"])) && Convert.ToInt32(queRow["ParentAnswer"]) > 0)
                {
                    // A parent answer overrides a parent question: _isChild is cleared, so only
                    // the answer-child id scheme is used. Both cases indent the question text by
                    // 10px.
                    _isAnswerChild = true;
                    _isChild = false;
                    parentQDivStyle = "margin-left:10px";
                }

                // The linked layout spans both columns and writes only the question text and a
                // six-column header; this question's answer rows are not rendered.
                if (isLinkedId)
                {
                    queCell += "<td colspan='2'><table class='LinkedTable'>";
                    queCell += "<tr><td colspan='6'><span id='S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString() + "QT'>" + queRow["QuestionText"].ToString() + "</span></td></tr>";

                    // lstLocals must be non-null and must contain each of the six resource keys,
                    // because the FirstOrDefault result is dereferenced directly and a missing key
                    // throws NullReferenceException.
                    queCell += "<tr><td class='tablehead'>" + lstLocals.Where(x => x.ResourceKey == "SrNo").FirstOrDefault().ResourceValue + "</td><td class='tablehead'>" + lstLocals.Where(x => x.ResourceKey == "UnitNo").FirstOrDefault().ResourceValue + "</td><td class='tablehead'>" + lstLocals.Where(x => x.ResourceKey == "SerialNo").FirstOrDefault().ResourceValue + "</td><td class='tablehead'>" + lstLocals.Where(x => x.ResourceKey == "Description").FirstOrDefault().ResourceValue + "</td><td class='tablehead'>" + lstLocals.Where(x => x.ResourceKey == "IsMissing").FirstOrDefault().ResourceValue + "</td><td class='tablehead'>" + lstLocals.Where(x => x.ResourceKey == "Comments").FirstOrDefault().ResourceValue + "</td></tr>";
                    queCell += "</table></td>";

                }
                else if (isRepeater)
                {
                    // Integer division: 3 columns give 33 and 7 give 14, so the widths can total
                    // less than 100%. An empty repeaterQuestions throws DivideByZeroException.
                    int cellWidth = 100 / repeaterQuestions.Count;

                    queCell += "<td colspan='2'><table class='RepeaterTable'>";
                    queCell += "<tr><td colspan='" + repeaterQuestions.Count + "'><span id='S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString() + "QT'>" + queRow["QuestionText"].ToString() + "</span></td></tr>";

                    queCell += "<tr class='repeaterhead'>";
                    foreach (String colText in repeaterQuestions)
                    {
                        queCell += "<td class='tablehead' style='width:" + cellWidth.ToString() + "%;'>" + colText + "</td>";
                    }
                    queCell += "</tr>";
                    queCell += "</table></td>";
                }
                else
                {
                    // With numbering on and queIndex 5, the text is prefixed with "5. ". Meter
                    // questions are never numbered.
                    string questionIndex = (reportNumbering && !isMeter) ? queIndex.ToString() + ". " : "";

                    // Answer type "31" gets its question text in an anchor and an empty answer
                    // cell, with no options rendered.
                    if (queRow["AnswerTypeId"].ToString() != "31")
                    {
                        if (!isMeter)
                        {
                            // The question text id has the form S{QCSequence}Q{Sequence}QT, for
                            // example S2Q4QT for section 2, question 4. Meter questions omit this
                            // cell entirely.
                            queCell += (queWidth != "") ? "<td style='width:" + queWidth + ";'><span style='" + parentQDivStyle + "' id='S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString() + "QT'>" + questionIndex + queRow["QuestionText"].ToString() + "</span> </td>" : "<td class='queWidth'><span style='" + parentQDivStyle + "' id='S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString() + "QT'>" + questionIndex + queRow["QuestionText"].ToString() + "</span> </td>";
                        }

                        // Meter cells get no d-flex wrapper div, which is why the closing tag
                        // after the branches also depends on isMeter.
                        queCell += isMeter ? "<td class='metertd'>" : (ansWidth!="") ? "<td style='width:" + ansWidth + ";'><div class='d-flex'>" : "<td><div class='d-flex'>";
                        string optionText, optionKey, optionHtmlId, optionName, optionWidth;

                        for (int i = 0; i < optCount; i++)
                        {
                            // The four strings are reset on every pass, so an answer-child option
                            // whose parent answer is not found is emitted with an empty id, name
                            // and text.
                            optionHtmlId = "";
                            optionName = "";
                            optionText = "";
                            optionWidth = "";

                            if (!isMeter)
                            {
                                // Each option gets an equal share of the width, for example 100.0
                                // / 4 gives "25%;". Meter options get no width.
                                double optionPercentage = 100.0 / optCount;
                                optionWidth = optionPercentage.ToString() + "%;";
                            }

                            if (_isAnswerChild)
                            {
                                string parentQAnswerSequence = "";
                                // Searches the whole table, not just this question's rows, for the
                                // answer row whose AnswerId equals ParentAnswer.
                                var parentOpt = from DataRow dRow in queAnsTbl.Rows
                                                where Convert.ToInt32(dRow["AnswerId"]) == Convert.ToInt32(queRow["ParentAnswer"])
                                                select dRow;

                                if (parentOpt.Count() > 0)
                                {
                                    string parentQuestionId = Convert.ToString(queRow["ParentQuestion"]);
                                    string pAnswer = Convert.ToString(queRow["ParentAnswer"]);
                                    // get question sequence

                                    parentQAnswerSequence = parentOpt.FirstOrDefault()["Sequence"].ToString();
                                    var parentAnswerView = new DataView(queAnsTbl) { RowFilter = string.Format("QuestionId = " + parentQuestionId) };
                                    DataTable parentAnswerRows = parentAnswerView.ToTable();

                                    // parentAnswerPosition is the 1-based position of the parent answer among
                                    // the parent question's rows. It defaults to 1 when the answer
                                    // is not found.
                                    int parentAnswerPosition = 1;
                                    int opts2Cnt = parentAnswerRows.Rows.Count;
                                    for (int opsNo = 0; opsNo < opts2Cnt; opsNo++)
                                    {
                                        if (pAnswer == Convert.ToString(parentAnswerRows.Rows[opsNo]["AnswerId"]))
                                        {
                                            parentAnswerPosition = opsNo + 1;
                                            break;
                                        }
                                    }
                                    // Example: QCSequence 2, parent answer Sequence 3, parentAnswerPosition 1,
                                    // own Sequence 4, second option gives "S2Q3A1C4A2".
                                    optionHtmlId = "S" + queRow["QCSequence"].ToString() + "Q" + parentQAnswerSequence + "A" + parentAnswerPosition.ToString() + "C" + queRow["Sequence"].ToString() + "A" + (i + 1).ToString();
                                    optionText = answerRows.Rows[i]["AnswerText"].ToString();
                                    optionName = "S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString();
                                }


                            }
                            else if (_isChild)
                            {
                                // Takes the Sequence of the first row belonging to the parent
                                // question. If the parent question has no rows, FirstOrDefault
                                // returns null and the indexer throws NullReferenceException.
                                string parentQuestionSeq = queAnsTbl.Rows.Cast<DataRow>().Where(x => Convert.ToInt32(x["QuestionId"]) == Convert.ToInt32(queRow["ParentQuestion"])).FirstOrDefault()["Sequence"].ToString();

                                // Example: QCSequence 1, parent question Sequence 2, own Sequence
                                // 5, first option gives "S1Q2C5A1".
                                optionHtmlId = "S" + queRow["QCSequence"].ToString() + "Q" + parentQuestionSeq + "C" + queRow["Sequence"].ToString() + "A" + (i + 1).ToString(); ;
                                optionText = answerRows.Rows[i]["AnswerText"].ToString();
                                optionName = "S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString();
                            }
                            else
                            { //simple question
                                // Example: QCSequence 1, Sequence 3, second option gives "S1Q3A2".
                                optionHtmlId = "S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString() + "A" + (i + 1).ToString();
                                optionText = answerRows.Rows[i]["AnswerText"].ToString();
                                // All options of a question share this name in every scheme, so
                                // radio inputs form a single group per question.
                                optionName = "S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString();
                            }

                            // Types 15, 16 and 18 emit nothing per option. Type 1 is a radio
                            // button and type 4 a checkbox, and in a meter both become plain
                            // labels. Every other type becomes a label followed by a non-breaking
                            // space.
                            switch (queRow["AnswerTypeId"].ToString())
                            {
                                case "15":
                                case "16":
                                case "18":
                                    break;
                                case "1":
                                    if (isMeter)
                                        queCell += "<label id='" + optionHtmlId + "'>" + optionText + "</label>";
                                    else
                                    {
                                        // The input's value is the answer text itself, not an id,
                                        // and the option's percentage width is applied through the
                                        // wrapper div.
                                        queCell += "<div style='width:" + optionWidth + "'><input id='" + optionHtmlId + "' name='" + optionName + "' type='radio' value='" + optionText + "' />";
                                        // When isAnsSame is set, only the bare input is written
                                        // and the option text is left out.
                                        if (!isAnsSame)
                                            queCell += optionText;
                                        queCell += "</div>";
                                    }
                                    break;
                                case "4":
                                    if (isMeter)
                                        queCell += "<label id='" + optionHtmlId + "'>" + optionText + "</label>";
                                    else
                                    {
                                        queCell += "<div style='width:" + optionWidth + "'><input id='" + optionHtmlId + "' name='" + optionName + "' type='checkbox' value='" + optionText + "' />";
                                        if (!isAnsSame)
                                            queCell += optionText;
                                        queCell += "</div>";
                                    }
                                    break;
                                default:
                                    queCell += "<label id='" + optionHtmlId + "'>" + optionText + "&nbsp;</label>";
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Same question cell as above, but built with an anchor instead of a span,
                        // keeping the same QT id format.
                        if (!isMeter)
                        {
                            queCell += (queWidth != "") ? "<td style='width:" + queWidth + ";'><a style='" + parentQDivStyle + "' id='S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString() + "QT'>" + questionIndex + queRow["QuestionText"].ToString() + "</a> </td>" : "<td class='queWidth'><a style='" + parentQDivStyle + "' id='S" + queRow["QCSequence"].ToString() + "Q" + queRow["Sequence"].ToString() + "QT'>" + questionIndex + queRow["QuestionText"].ToString() + "</a> </td>";

                        }

                        queCell += isMeter ? "<td class='metertd'>" : (ansWidth != "") ? "<td style='width:" + ansWidth + ";'><div class='d-flex'>" : "<td><div class='d-flex'>";

                    }
                    // Closes both the answer td and, outside a meter, the d-flex div, for type
                    // "31" as well as for ordinary answers.
                    queCell += isMeter ? "</td>" : "</div></td>";
                }


                return queCell;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion  Create Question Cell

        #region DRASAVEL
        /// <summary>
        /// A null or empty template is returned unchanged. Placeholders are matched
        /// case-sensitively in lowercase, and a missing value is replaced by a fixed word. Example:
        /// "{company}/{unitnumber}/{transactionid}" with company "C1", an empty unitNumber and
        /// transactionId 0 gives "C1/UnitNumber/TransactionId".
        /// </summary>
        public string curateDRASAVELPath(string drasavelFilePath, string company, string serviceCenter, string unitNumber, string serialNumber, int transactionId)
        {
            try
            {
                if (!String.IsNullOrEmpty(drasavelFilePath))
                {
                    drasavelFilePath = String.IsNullOrEmpty(company) ? drasavelFilePath.Replace("{company}", "Company") : drasavelFilePath.Replace("{company}", company);
                    drasavelFilePath = String.IsNullOrEmpty(serviceCenter) ? drasavelFilePath.Replace("{servicecenter}", "ServiceCenter") : drasavelFilePath.Replace("{servicecenter}", serviceCenter);
                    drasavelFilePath = !String.IsNullOrEmpty(unitNumber) ? drasavelFilePath.Replace("{unitnumber}", unitNumber) : drasavelFilePath.Replace("{unitnumber}", "UnitNumber");
                    drasavelFilePath = !String.IsNullOrEmpty(serialNumber) ? drasavelFilePath.Replace("{serialnumber}", serialNumber) : drasavelFilePath.Replace("{serialnumber}", "SerialNumber");
                    // Only a positive transactionId is substituted, so 57 gives "57", while 0 or a
                    // negative value gives the word "TransactionId".
                    drasavelFilePath = transactionId > 0 ? drasavelFilePath.Replace("{transactionid}", Convert.ToString(transactionId)) : drasavelFilePath.Replace("{transactionid}", "TransactionId");
                }

                return drasavelFilePath;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The stored path is the folder plus the path separator plus fileName. fileName is also passed on
        /// its own. The method returns true only after ExecuteScalar completes; any exception is
        /// rethrown, so false is never returned.
        /// </summary>
        public bool UpdateDrasavelPath(string drasavelFilePath, int transactionId, string fileName, string tenantCode)
        {
            bool Result = false;
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                // The connection targets the master database of the tenant named by tenantCode,
                // and the helper is created anew on every call.
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Master);

                // The path parameter already includes the file name, so the stored record holds
                // the full path and the bare file name separately.
                List<DbParameter> mstFileParameters = new List<DbParameter>
                {
                        dbHelper.GetParameter(DBParameterLocal.TransactionId, transactionId),
                        dbHelper.GetParameter(DBParameterLocal.DRASAVELPath,drasavelFilePath+ Path.DirectorySeparatorChar + fileName),
                        dbHelper.GetParameter(DBParameterLocal.FileName, fileName)
                };
                // The scalar result is discarded; reaching the next line is what counts as
                // success.
                dbHelper.ExecuteScalar(DBPropertyLocal.UpdateDRASAVELFilePath, mstFileParameters);
                Result = true;
            }
            catch (Exception)
            {
                throw;
            }
            return Result;
        }
        #endregion DRASAVEL
        #endregion
    }
}
