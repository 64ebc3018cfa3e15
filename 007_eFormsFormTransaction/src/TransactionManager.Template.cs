/*
 * Builds a TemplateInfo for one template id from a single stored-procedure result on the OB
 * database, where each row is one answer of one question and also carries template, category and
 * question columns. Rows are grouped first by category and then by question. Each question becomes
 * a QuestionInfo whose options and property dictionaries come from its rows, or from PP or ERP
 * lookups for a few auto-populated answer types. Child questions are linked to their parent
 * question or parent option, and media-control questions are collected at form level. The method
 * then loads signature, dynamic and static data, fills hyperlink placeholders from the dynamic
 * data, and prunes meter-reading questions or categories. Logging reads and writes the instance
 * fields methodInput, source and tenantHelper.
 */
using eForms.Data.Common;
using eForms.Data.ERP;
using eForms.Data.Local;
using eForms.Logging;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Transaction;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Web;

namespace eForms.FormTransaction;

public partial class TransactionManager
{
    /// <summary>
    /// The template dictionary must hold "templateId". The rental lookups also need "company", and
    /// the rental sub-type lookup needs "rentalContractNo". "moduleId" and "currentUser" are
    /// optional for logging, and the whole dictionary is passed on to the dynamic and static data
    /// loaders. If the stored procedure returns no rows, the method returns a TemplateInfo that has
    /// only its defaults and no templateId. Any exception is logged when exception logging is on
    /// and then rethrown.
    /// </summary>
    public TemplateInfo GetTemplate(Dictionary<string, string> template, string tenantCode, bool isOffline = false)
    {
        // Created before the try so that the empty-result path still returns an object rather than
        // null.
        TemplateInfo templateInfo = new TemplateInfo();
        try
        {
            // Start and end logging run only when API logging is enabled for the tenant and
            // tracing is also on for the user; a missing or null currentUser is checked as an
            // empty string.
            var enableNLog = NLogger.CheckEnableNLog(tenantCode, "api") &&
               NLogger.CheckUserTraceNLog(tenantCode, template.ContainsKey("currentUser") && template["currentUser"] != null ? template["currentUser"].ToString() : string.Empty,
                LoggingConstants.CALL_FROM_COMMON);
            if (enableNLog)
            {
                // methodInput is an instance field, so the catch block reuses this serialized
                // input instead of computing it a second time.
                methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { template });
                NLogger.AddLogDetails(template.ContainsKey("moduleId") && template["moduleId"] != null ? Convert.ToInt16(template["moduleId"]) : 0, tenantCode,
                    template.ContainsKey("currentUser") && template["currentUser"] != null ? template["currentUser"].ToString() : string.Empty,
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
            }

            // The tenant data is shared by every DBHelper below; each one targets a different
            // database type (OB here, PP and ERP in the lookups).
            tenantHelper = new TenantHelper();
            TenantData tenant = tenantHelper.GetTenantData(tenantCode);
            DBHelper dbhelper = new DBHelper(tenant, DBHelper.DatabaseType.OB);

            // template["templateId"] is read without a key check, so a missing key raises
            // KeyNotFoundException, which is logged and rethrown by the catch.
            List<DbParameter> dbParams = new List<DbParameter>()
                {
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, template["templateId"].ToString())
                };

            DataSet ds;

            // The result is flat: a question with three answers appears as three rows, each
            // repeating the template, category and question columns.
            ds = dbhelper.GetDataSets(DBPropertyLocal.GetTemplateInfo, dbParams, CommandType.StoredProcedure);

            // Template header fields are read from the first row only, because every row repeats
            // them.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Values are turned into strings before conversion, so a DBNull date, boolean or
                // number becomes an empty string, which Convert rejects with a FormatException;
                // these header columns must be filled.
                templateInfo.templateCode = ds.Tables[0].Rows[0]["TemplateCode"].ToString();
                templateInfo.createdBy = ds.Tables[0].Rows[0]["CreatedBy"].ToString();
                templateInfo.CreatedOn = Convert.ToDateTime(ds.Tables[0].Rows[0]["CreatedOn"].ToString());
                templateInfo.modifiedBy = ds.Tables[0].Rows[0]["ModifiedBy"].ToString();
                templateInfo.TempDesc = ds.Tables[0].Rows[0]["TemplateDesc"].ToString();
                templateInfo.isActive = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsActive"].ToString());
                templateInfo.version = Convert.ToInt32(ds.Tables[0].Rows[0]["Version"].ToString());
                templateInfo.isPublish = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsPublish"].ToString());
                templateInfo.publishDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["PublishDate"].ToString());
                templateInfo.TenantCode = tenantCode;

                List<QuestionCategoryInfo> lstQuesCat = new List<QuestionCategoryInfo>();

                // ToTable(true, ...) returns one row per distinct category id, and these rows
                // drive the outer loop.
                DataTable dtQuestionCategory = new DataView(ds.Tables[0]).ToTable(true, "QuestionCategoryId");

                // Columns prefixed "Q_" later become question properties and "QAM_" columns become
                // option validation entries, with the prefix stripped in both cases.
                var questionColumns = ds.Tables[0].Columns.Cast<DataColumn>().ToList().Where((DataColumn a) => a.ColumnName.StartsWith("Q_")).Select((DataColumn a) => a.ColumnName).ToArray();
                var qamColumns = ds.Tables[0].Columns.Cast<DataColumn>().ToList().Where((DataColumn a) => a.ColumnName.StartsWith("QAM_")).Select((DataColumn a) => a.ColumnName).ToArray();

                // The counter is declared outside the category loop, so numbering runs across the
                // whole template. For example, categories with three and then two top-level
                // questions number them 1 to 3 and 4 to 5.
                int calculateQuestionNumber = 0;
                List<QuestionInfo> lstQuesInfo = new List<QuestionInfo>();
                List<HrefAutopopulate> hrefAutopopulates = new List<HrefAutopopulate>();

                for (int cntQuesCat = 0; cntQuesCat <= dtQuestionCategory.Rows.Count - 1; cntQuesCat++)
                {
                    // Both dictionaries are rebuilt for each category, so a child question can
                    // attach only to a parent in the same category. dictQuesInfo holds top-level
                    // questions keyed by id, and the second dictionary holds option-dependent
                    // questions keyed by "parentQuestion-parentAnswer".
                    IDictionary<int, QuestionInfo> dictQuesInfo = new Dictionary<int, QuestionInfo>();
                    IDictionary<string, QuestionInfo> questionsBasedOnOptionsOfQuestions = new Dictionary<string, QuestionInfo>();

                    QuestionCategoryInfo quesCatInfo = new QuestionCategoryInfo();

                    // The filter is built by plain concatenation of the category id into the
                    // filter expression. ToTable(true, "QuestionId") leaves one row per distinct
                    // question in that category.
                    DataTable dtQuestionFilter = new DataView(ds.Tables[0]) { RowFilter = string.Format("QuestionCategoryId = " + dtQuestionCategory.Rows[cntQuesCat]["QuestionCategoryId"].ToString()) }.ToTable(true, "QuestionId");

                    for (int cntQuestion = 0; cntQuestion <= dtQuestionFilter.Rows.Count - 1; cntQuestion++)
                    {
                        // All rows for one question are its answers. Row 0 supplies every
                        // question-level field, and the per-answer loop below walks the remaining
                        // rows.
                        DataView dtQuesAnswer = new DataView(ds.Tables[0]);

                        dtQuesAnswer.RowFilter = string.Format("QuestionId = " + dtQuestionFilter.Rows[cntQuestion]["QuestionId"].ToString());
                        DataTable answerBasedOnQuestionTable = dtQuesAnswer.ToTable();

                        int rowCount = answerBasedOnQuestionTable.Rows.Count;

                        // templateName is overwritten for each question, so it ends up holding the
                        // value from the last question processed.
                        templateInfo.templateName = answerBasedOnQuestionTable.Rows[0]["TemplateName"].ToString(); // template data
                        // Category fields are reassigned for every question, but all rows in this
                        // loop belong to one category, so the values do not change.
                        quesCatInfo.questionCategoryId = Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["QuestionCategoryId"]);
                        quesCatInfo.questionCategoryName = answerBasedOnQuestionTable.Rows[0]["QuestionCategoryName"].ToString();
                        quesCatInfo.questionCategoryParent = answerBasedOnQuestionTable.Rows[0]["Parent"].ToString() == "" ? 0 : Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["Parent"]);
                        quesCatInfo.questionCategorySequence = Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["QCSequence"]);

                        QuestionInfo Quesinfo = new QuestionInfo();
                        Quesinfo.questionId = Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["QuestionId"]);
                        // Only questions with neither a parent question nor a parent answer
                        // receive a running number; dependent questions get "0".
                        if (Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["ParentQuestion"]) == 0 && Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["ParentAnswer"]) == 0)
                        {
                            calculateQuestionNumber = calculateQuestionNumber + 1;
                            Quesinfo.questionNumber = Convert.ToString(calculateQuestionNumber);
                        }
                        else
                        {
                            Quesinfo.questionNumber = "0";
                        }
                        Quesinfo.questionText = answerBasedOnQuestionTable.Rows[0]["QuestionText"].ToString();
                        Quesinfo.questionSequence = Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["Q_Sequence"]);
                        Quesinfo.answerTypeId = answerBasedOnQuestionTable.Rows[0]["AnswerTypeId"].ToString();
                        Quesinfo.answerType = answerBasedOnQuestionTable.Rows[0]["AnswerType"].ToString();
                        // An empty ParentQuestion (DBNull converts to "") is stored as 0, meaning
                        // no parent.
                        Quesinfo.parentQuestion = answerBasedOnQuestionTable.Rows[0]["ParentQuestion"].ToString() == "" ? 0 : Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["ParentQuestion"]);
                        // Both collections are created here so that later additions from child
                        // questions and from the property loops never find them null.
                        Quesinfo.additionalAnswers = new List<QuestionInfo>();
                        Quesinfo.properties = new Dictionary<string, string>();
                        // Check Repeater
                        Quesinfo.IsRepeater = answerBasedOnQuestionTable.Rows[0]["IsRepeater"] != null && !(answerBasedOnQuestionTable.Rows[0]["IsRepeater"] is DBNull) && Convert.ToBoolean(answerBasedOnQuestionTable.Rows[0]["IsRepeater"]);
                        // A DBNull RepeaterParent becomes 0; IsRepeater above and
                        // IsSignLayoutVisible below treat DBNull as false.
                        Quesinfo.RepeaterParent = (answerBasedOnQuestionTable.Rows[0]["RepeaterParent"] != null && !(answerBasedOnQuestionTable.Rows[0]["RepeaterParent"] is DBNull)) ? Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["RepeaterParent"]) : 0;

                        // Check Sign Layout 
                        Quesinfo.IsSignLayoutVisible = answerBasedOnQuestionTable.Rows[0]["IsSignLayoutVisible"] != null && !(answerBasedOnQuestionTable.Rows[0]["IsSignLayoutVisible"] is DBNull) && Convert.ToBoolean(answerBasedOnQuestionTable.Rows[0]["IsSignLayoutVisible"]);

                        List<Option> answer = new List<Option>();

                        // A DBNull hyperlink stringifies to "". An empty hyperlink keeps answer
                        // type 31 from building a query string below.
                        Quesinfo.Hyperlink = answerBasedOnQuestionTable.Rows[0]["Hyperlink"] != null ? answerBasedOnQuestionTable.Rows[0]["Hyperlink"].ToString() : "";

                        // For answer type 27 whose auto-populate field is "purpose" (any case),
                        // the options come from a parameterless PP stored procedure, and the
                        // question's own answer rows are ignored. Column-name lookup on a DataRow
                        // ignores case, so this column is the same one later read as
                        // "QAM_AutopopulateFiledName".
                        if (Quesinfo.answerTypeId == "27" && answerBasedOnQuestionTable.Rows[0]["QAM_AutoPopulateFiledName"].ToString().ToLower() == "purpose")
                        {
                            DBHelper dbhelper_NAV = new DBHelper(tenant, DBHelper.DatabaseType.PP);
                            List<DbParameter> dbParamsNav = null;

                            DataSet dsNav = dbhelper_NAV.GetDataSet(DBPropertyLocal.getAllPurposes, dbParamsNav, CommandType.StoredProcedure);
                            // If the lookup returns no rows, options is not assigned here and
                            // keeps whatever value the new QuestionInfo started with.
                            if (dsNav.Tables[0] != null && dsNav.Tables[0].Rows.Count > 0)
                            {
                                List<Option> options = new List<Option>();

                                // Every option built from a lookup row takes the AnswerId of the
                                // question's first row, so all of them share a single answerId.
                                options = dsNav.Tables[0].Rows.Cast<DataRow>().Select(row => new Option
                                {
                                    answerId = Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["AnswerId"]),
                                    key = row["PurposeID"].ToString(),
                                    value = row["Purpose"].ToString()
                                }).ToList<Option>();
                                Quesinfo.options = options;
                            }
                            // Only the data-source columns are copied into properties, all taken
                            // from row 0; ContainsKey keeps the first value if two columns strip
                            // to the same key.
                            foreach (var item in qamColumns)
                            {
                                if (item.Contains("DynamicDataSourceMasterName") || item.Contains("AutopopulateFiledName") || item.Contains("StaticDataSourceName"))
                                {
                                    if (!Quesinfo.properties.ContainsKey(item.Replace("QAM_", "")))
                                        Quesinfo.properties.Add(item.Replace("QAM_", ""), answerBasedOnQuestionTable.Rows[0][item].ToString());
                                }
                            }
                        }
                        else if (Quesinfo.answerTypeId == "3" && answerBasedOnQuestionTable.Rows[0]["QAM_AutoPopulateFiledName"].ToString().ToLower() == "rentaloffice")
                        {
                            DBHelper dbhelper_ERP = new DBHelper(tenant, DBHelper.DatabaseType.ERP);
                            List<DbParameter> dbParamsErp = new List<DbParameter>()
                                {
                                    dbhelper_ERP.GetParameter(DBParameter.Company, template["company"].ToString())
                                };

                            DataSet dsErp = dbhelper_ERP.GetDataSet(DBProperty.GetRentalOffices, dbParamsErp, CommandType.StoredProcedure);
                            if (dsErp.Tables[0] != null && dsErp.Tables[0].Rows.Count > 0)
                            {
                                List<Option> options = new List<Option>();

                                // The key is RentalToInfo with its "<%ToCompany%>" token replaced
                                // by the part of RentalOfficeDisplay before its first hyphen. For
                                // example, a display of "ABC-Main" puts "ABC" into the key, while
                                // a display with no hyphen is used whole.
                                options = dsErp.Tables[0].Rows.Cast<DataRow>().Select(row => new Option
                                {
                                    answerId = Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["AnswerId"]),
                                    key = row["RentalToInfo"].ToString().Replace("<%ToCompany%>", row["RentalOfficeDisplay"].ToString().Contains('-') ? row["RentalOfficeDisplay"].ToString().Split("-")[0] : row["RentalOfficeDisplay"].ToString()),
                                    value = row["RentalOfficeDisplay"].ToString()
                                }).ToList<Option>();
                                Quesinfo.options = options;
                            }
                            foreach (var item in qamColumns)
                            {
                                if (item.Contains("DynamicDataSourceMasterName") || item.Contains("AutopopulateFiledName") || item.Contains("StaticDataSourceName"))
                                {
                                    if (!Quesinfo.properties.ContainsKey(item.Replace("QAM_", "")))
                                        Quesinfo.properties.Add(item.Replace("QAM_", ""), answerBasedOnQuestionTable.Rows[0][item].ToString());
                                }
                            }
                        }
                        else if (Quesinfo.answerTypeId == "3" && answerBasedOnQuestionTable.Rows[0]["QAM_AutoPopulateFiledName"].ToString().ToLower() == "rentalsubtype")
                        {
                            DBHelper dbhelper_ERP = new DBHelper(tenant, DBHelper.DatabaseType.ERP);
                            List<DbParameter> dbParamsErp = new List<DbParameter>()
                                {
                                  dbhelper_ERP.GetParameter(DBParameter.Company, template["company"].ToString()),
                                  dbhelper_ERP.GetParameter(DBParameter.RentalContractNo, template["rentalContractNo"].ToString())
                                };
                            // GetDataSets returns several tables, and the sub-type options are
                            // read from the second table (index 1); the first table is not used
                            // here.
                            DataSet dsErp = dbhelper_ERP.GetDataSets(DBProperty.GetRentalSubTypeInfo, dbParamsErp, CommandType.StoredProcedure);
                            if (dsErp.Tables[1] != null && dsErp.Tables[1].Rows.Count > 0)
                            {
                                List<Option> options = new List<Option>();

                                options = dsErp.Tables[1].Rows.Cast<DataRow>().Select(row => new Option
                                {
                                    answerId = Convert.ToInt32(answerBasedOnQuestionTable.Rows[0]["AnswerId"]),
                                    key = row["RentalSubType"].ToString(),
                                    value = row["RentalSubTypeDesc"].ToString()
                                }).ToList<Option>();
                                Quesinfo.options = options;
                            }
                            foreach (var item in qamColumns)
                            {
                                if (item.Contains("DynamicDataSourceMasterName") || item.Contains("AutopopulateFiledName") || item.Contains("StaticDataSourceName"))
                                {
                                    if (!Quesinfo.properties.ContainsKey(item.Replace("QAM_", "")))
                                        Quesinfo.properties.Add(item.Replace("QAM_", ""), answerBasedOnQuestionTable.Rows[0][item].ToString());
                                }
                            }
                        }
                        else
                        {

                            // This is the default path: each answer row becomes one option, keyed
                            // by its AnswerText, with a fresh dependantQuestion list and a
                            // validation dictionary built from every QAM_ column of that row.
                            for (int cntAnswer = 0; cntAnswer <= rowCount - 1; cntAnswer++)
                            {
                                Option option = new Option();

                                option.answerId = Convert.ToInt32(answerBasedOnQuestionTable.Rows[cntAnswer]["AnswerId"]);
                                option.key = Convert.ToString(answerBasedOnQuestionTable.Rows[cntAnswer]["AnswerText"]);
                                option.dependantQuestion = new List<QuestionInfo>();
                                option.validation = new Dictionary<string, string>();

                                // Data-source columns go into question properties from the first
                                // answer row that supplies them, and into the option's own
                                // validation from each row.
                                foreach (var item in qamColumns)
                                {
                                    if (item.Contains("DynamicDataSourceMasterName") || item.Contains("AutopopulateFiledName") || item.Contains("StaticDataSourceName"))
                                    {
                                        if (!Quesinfo.properties.ContainsKey(item.Replace("QAM_", "")))
                                            Quesinfo.properties.Add(item.Replace("QAM_", ""), answerBasedOnQuestionTable.Rows[cntAnswer][item].ToString());
                                    }
                                    option.validation.Add(item.Replace("QAM_", ""), answerBasedOnQuestionTable.Rows[cntAnswer][item].ToString());
                                }

                                // The validation dictionary must contain "AllowPhoto",
                                // "AllowVideo" and "AllowDocument", or the indexer throws
                                // KeyNotFoundException. When a flag is "false", keys that contain
                                // the matching word after position 0 are removed. For example,
                                // "MaxImages" goes, while a key that starts with "images" stays
                                // because IndexOf returns 0.
                                if (option.validation["AllowPhoto"].ToString().ToLower() == "false")
                                {
                                    // The matches are copied with ToList first, because removing
                                    // from a Dictionary while enumerating it directly throws
                                    // InvalidOperationException.
                                    foreach (var item in (option.validation.AsEnumerable().Where(a => a.Key.ToLower().IndexOf("images") > 0).ToList()))
                                    {
                                        option.validation.Remove(item.Key);
                                    }
                                }
                                if (option.validation["AllowVideo"].ToString().ToLower() == "false")
                                {
                                    foreach (var item in (option.validation.AsEnumerable().Where(a => a.Key.ToLower().IndexOf("videos") > 0).ToList()))
                                    {
                                        option.validation.Remove(item.Key);
                                    }
                                }
                                if (option.validation["AllowDocument"].ToString().ToLower() == "false")
                                {
                                    foreach (var item in (option.validation.AsEnumerable().Where(a => a.Key.ToLower().IndexOf("docs") > 0).ToList()))
                                    {
                                        option.validation.Remove(item.Key);
                                    }
                                }

                                answer.Add(option);
                                // For answer type 31 with a stored hyperlink, each answer appends
                                // one query parameter named by the option key: the first answer
                                // adds "?" and each later one adds "&".
                                if (Quesinfo.answerTypeId == "31" && Quesinfo.Hyperlink != "")
                                {

                                    if (cntAnswer != 0)
                                        Quesinfo.Hyperlink += "&";
                                    else
                                        Quesinfo.Hyperlink += "?";

                                    // Without an auto-populate field, the literal QAM_ParamVal
                                    // becomes the value. Otherwise a "<%source|field%>"
                                    // placeholder is written, to be replaced after the dynamic
                                    // data loads. For example, "form" with answers id (ParamVal 7)
                                    // and name (source S, field F) becomes
                                    // "form?id=7&name=<%S|F%>".
                                    if (answerBasedOnQuestionTable.Rows[cntAnswer]["QAM_AutopopulateFiledName"] == null || answerBasedOnQuestionTable.Rows[cntAnswer]["QAM_AutopopulateFiledName"].ToString() == "")
                                    {
                                        Quesinfo.Hyperlink = Quesinfo.Hyperlink + option.key + "=" + (answerBasedOnQuestionTable.Rows[cntAnswer]["QAM_ParamVal"] != null ? answerBasedOnQuestionTable.Rows[cntAnswer]["QAM_ParamVal"].ToString() : "");
                                    }
                                    else
                                    {
                                        string dynamicDataSource = answerBasedOnQuestionTable.Rows[cntAnswer]["QAM_DynamicDataSourceMasterName"].ToString();
                                        string autoPopulate = answerBasedOnQuestionTable.Rows[cntAnswer]["QAM_AutopopulateFiledName"].ToString();
                                        string optionVal = "<%" + dynamicDataSource + "|" + autoPopulate + "%>";
                                        Quesinfo.Hyperlink = Quesinfo.Hyperlink + option.key + "=" + optionVal;

                                        // hrefAutopopulates is shared across the whole template,
                                        // so each distinct placeholder is recorded only once,
                                        // however many questions use it.
                                        if (hrefAutopopulates.Where(x => x.Key == optionVal).Count() == 0)
                                        {
                                            hrefAutopopulates.Add(
                                                new HrefAutopopulate
                                                {
                                                    Key = optionVal,
                                                    DynamicDataSource = dynamicDataSource,
                                                    Autopopulate = autoPopulate
                                                }
                                            );
                                        }
                                    }
                                }

                            }
                            Quesinfo.options = answer;
                        }

                        // Q_ columns are added with Add, so a stripped name that matches a
                        // data-source key already copied from a QAM_ column throws
                        // ArgumentException.
                        foreach (var item in questionColumns)
                        {
                            Quesinfo.properties.Add(item.Replace("Q_", ""), answerBasedOnQuestionTable.Rows[0][item].ToString());
                        }

                        // This is the same media filtering as for options, applied to question
                        // properties, so Q_AllowPhoto, Q_AllowVideo and Q_AllowDocument columns
                        // must exist.
                        if (Quesinfo.properties["AllowPhoto"].ToString().ToLower() == "false")
                        {
                            foreach (var item in (Quesinfo.properties.AsEnumerable().Where(a => a.Key.ToLower().IndexOf("images") > 0).ToList()))
                            {
                                Quesinfo.properties.Remove(item.Key);
                            }
                        }

                        if (Quesinfo.properties["AllowVideo"].ToString().ToLower() == "false")
                        {
                            foreach (var item in (Quesinfo.properties.AsEnumerable().Where(a => a.Key.ToLower().IndexOf("videos") > 0).ToList()))
                            {
                                Quesinfo.properties.Remove(item.Key);
                            }
                        }

                        if (Quesinfo.properties["AllowDocument"].ToString().ToLower() == "false")
                        {
                            foreach (var item in (Quesinfo.properties.AsEnumerable().Where(a => a.Key.ToLower().IndexOf("docs") > 0).ToList()))
                            {
                                Quesinfo.properties.Remove(item.Key);
                            }
                        }

                        // Image, video and document controls are checked before any parent link.
                        // They go only to the form-level list, never into a category's questions,
                        // even when they have a parent.
                        if (Quesinfo.answerType.Contains("CtrlImage") == true)
                        {
                            lstQuesInfo.Add(Quesinfo);
                        }
                        else if (Quesinfo.answerType.Contains("CtrlVideo") == true)
                        {
                            lstQuesInfo.Add(Quesinfo);
                        }
                        else if (Quesinfo.answerType.Contains("CtrlDocument") == true)
                        {
                            lstQuesInfo.Add(Quesinfo);
                        }
                        else if (answerBasedOnQuestionTable.Rows[0]["ParentQuestion"].ToString() != ""
                            && answerBasedOnQuestionTable.Rows[0]["ParentQuestion"].ToString() != null
                            && answerBasedOnQuestionTable.Rows[0]["ParentQuestion"].ToString() != "0"
                            && answerBasedOnQuestionTable.Rows[0]["ParentAnswer"].ToString() != ""
                            && answerBasedOnQuestionTable.Rows[0]["ParentAnswer"].ToString() != null
                            && answerBasedOnQuestionTable.Rows[0]["ParentAnswer"].ToString() != "0")
                        {
                            if (!questionsBasedOnOptionsOfQuestions.ContainsKey(answerBasedOnQuestionTable.Rows[0]["ParentQuestion"].ToString() + "-" + answerBasedOnQuestionTable.Rows[0]["ParentAnswer"].ToString()))
                                questionsBasedOnOptionsOfQuestions.Add(answerBasedOnQuestionTable.Rows[0]["ParentQuestion"].ToString() + "-" + answerBasedOnQuestionTable.Rows[0]["ParentAnswer"].ToString(), Quesinfo);
                        }
                        else if (answerBasedOnQuestionTable.Rows[0]["ParentQuestion"].ToString() != "" && answerBasedOnQuestionTable.Rows[0]["ParentQuestion"].ToString() != null && answerBasedOnQuestionTable.Rows[0]["ParentQuestion"].ToString() != "0")
                        {
                            if (dictQuesInfo.ContainsKey(Quesinfo.parentQuestion))
                                dictQuesInfo[Quesinfo.parentQuestion].additionalAnswers.Add(Quesinfo);
                        }
                        else
                            dictQuesInfo.Add(Quesinfo.questionId, Quesinfo);
                    }
                    // Dependent questions are attached only after the whole category is read, so a
                    // parent that appears later in the rows is still found.
                    // dictQuesInfo[questionId] throws KeyNotFoundException if the parent is not a
                    // top-level question of this category.
                    if (questionsBasedOnOptionsOfQuestions.Count > 0)
                    {
                        foreach (KeyValuePair<string, QuestionInfo> item in questionsBasedOnOptionsOfQuestions)
                        {
                            // The key "12-40" splits into questionId 12 and answerId 40, and every
                            // option of question 12 whose answerId is 40 receives the dependent
                            // question.
                            int questionId = Convert.ToInt32(item.Key.ToString().Split('-')[0]);
                            int answerId = Convert.ToInt32(item.Key.ToString().Split('-')[1]);
                            // A parent built from a purpose or rental lookup gives all its options
                            // the same AnswerId, so the dependent question attaches to every one
                            // of them. The dependantQuestion list is created on options from the
                            // default path; options from the purpose and rental lookups get it
                            // here when first needed.
                            for (int i = 0; i < dictQuesInfo[questionId].options.Count; i++)
                            {
                                if (dictQuesInfo[questionId].options[i].answerId == answerId)
                                {
                                    dictQuesInfo[questionId].options[i].dependantQuestion ??= new List<QuestionInfo>();
                                    dictQuesInfo[questionId].options[i].dependantQuestion.Add(item.Value);

                                }
                            }
                        }
                    }
                    // Only top-level questions are listed here; children remain reachable through
                    // additionalAnswers or an option's dependantQuestion list.
                    quesCatInfo.questionInfo = new List<QuestionInfo>();
                    foreach (KeyValuePair<int, QuestionInfo> item in dictQuesInfo)
                    {
                        quesCatInfo.questionInfo.Add(item.Value);
                    }
                    // The category is added even when it has no top-level questions, for example
                    // when all its questions are media controls.
                    lstQuesCat.Add(quesCatInfo);
                }

                templateInfo.formLevelMediaControls = lstQuesInfo;
                templateInfo.questionCategoryInfo = lstQuesCat;
                // The id is taken from the input dictionary, not from the result, and is set only
                // when rows were found.
                templateInfo.templateId = Convert.ToInt32(template["templateId"].ToString());

                // Signature, dynamic and static data, placeholder substitution and meter pruning
                // all run only for a positive id; otherwise the categories built above are
                // returned unchanged.
                if (templateInfo.templateId > 0)
                {
                    templateInfo.signatureInfo = GetTemplateSignatureInfo(Convert.ToInt32(template["templateId"].ToString()), tenantCode);

                    // dynamicFieldData must be loaded before the two steps below, which both read
                    // it. isOffline is passed only to this loader.
                    templateInfo.dynamicFieldData = GetDynamicTemplateData(template, tenantCode, isOffline);
                    templateInfo.staticFieldData = GetStaticTemplateData(template, tenantCode);

                    // Placeholders are replaced only in top-level category questions of type 31,
                    // using the trimmed, HTML-encoded value found in the dynamic data. Type-31
                    // questions held as children or as form-level media keep their placeholders.
                    if (hrefAutopopulates.Count() > 0)
                    {
                        templateInfo.questionCategoryInfo.ForEach(x =>
                        {
                            x.questionInfo.Where(q => q.answerTypeId == "31").ToList().ForEach(q =>
                            {
                                hrefAutopopulates.ForEach(a =>
                                {
                                    q.Hyperlink = q.Hyperlink.Replace(a.Key, HttpUtility.HtmlEncode(getValueFromDynamicObject(a.DynamicDataSource, a.Autopopulate, templateInfo.dynamicFieldData).Trim()));
                                });
                            });
                        });
                    }

                    // An empty string means no category is to be removed. Because only one index
                    // is stored, the last matching category wins and at most one category is
                    // dropped.
                    string indexToRemove = "";
                    // When meter-reading data exists, each category with an answer type 25
                    // question is trimmed. For every absent MeterNo_n key, the four questions just
                    // before the "metersection" question are removed.
                    if (templateInfo.dynamicFieldData.ContainsKey("MeterReading"))
                    {
                        List<DynamicDataForForm> dynamicDataForFormList = templateInfo.dynamicFieldData["MeterReading"];


                        foreach (QuestionCategoryInfo questionCategoryInfo in templateInfo.questionCategoryInfo)
                        {
                            if (questionCategoryInfo.questionInfo.Where(y => y.answerTypeId == "25").FirstOrDefault() != null)
                            {

                                // Each absent key removes the block adjacent to "metersection", so
                                // the number of absent keys, not which ones, decides how many
                                // blocks go. For example, with "metersection" at index 20 and two
                                // keys absent, indices 16–19 go first; it then sits at 16, and
                                // 12–15 go next.
                                if (dynamicDataForFormList.Where(x => x.key == "MeterNo_4").FirstOrDefault() == null)
                                {
                                    // A category with a type 25 question must contain a question
                                    // whose text is exactly "metersection" and have at least four
                                    // questions before it for each absent key; otherwise RemoveAt
                                    // gets a negative index and throws.
                                    int index = questionCategoryInfo.questionInfo.IndexOf(questionCategoryInfo.questionInfo.Where(x => x.questionText == "metersection").FirstOrDefault());
                                    // RemoveAt(index - 1) through RemoveAt(index - 4) remove
                                    // positions that only shift items after them, so these four
                                    // calls take the four entries immediately before
                                    // "metersection".
                                    for (int i = 1; i < 5; i++)
                                    {
                                        questionCategoryInfo.questionInfo.RemoveAt(index - i);
                                    }
                                }

                                if (dynamicDataForFormList.Where(x => x.key == "MeterNo_3").FirstOrDefault() == null)
                                {
                                    int index = questionCategoryInfo.questionInfo.IndexOf(questionCategoryInfo.questionInfo.Where(x => x.questionText == "metersection").FirstOrDefault());
                                    for (int i = 1; i < 5; i++)
                                    {
                                        questionCategoryInfo.questionInfo.RemoveAt(index - i);
                                    }
                                }
                                if (dynamicDataForFormList.Where(x => x.key == "MeterNo_2").FirstOrDefault() == null)
                                {
                                    int index = questionCategoryInfo.questionInfo.IndexOf(questionCategoryInfo.questionInfo.Where(x => x.questionText == "metersection").FirstOrDefault());
                                    for (int i = 1; i < 5; i++)
                                    {
                                        questionCategoryInfo.questionInfo.RemoveAt(index - i);
                                    }
                                }
                                if (dynamicDataForFormList.Where(x => x.key == "MeterNo_1").FirstOrDefault() == null)
                                {
                                    int index = questionCategoryInfo.questionInfo.IndexOf(questionCategoryInfo.questionInfo.Where(x => x.questionText == "metersection").FirstOrDefault());
                                    for (int i = 1; i < 5; i++)
                                    {
                                        questionCategoryInfo.questionInfo.RemoveAt(index - i);
                                    }
                                }

                                // With no meter present at all, the whole category is marked for
                                // removal instead of being kept empty of meter blocks.
                                if (dynamicDataForFormList.Where(x => x.key == "MeterNo_1").FirstOrDefault() == null
                                    && dynamicDataForFormList.Where(x => x.key == "MeterNo_2").FirstOrDefault() == null
                                    && dynamicDataForFormList.Where(x => x.key == "MeterNo_3").FirstOrDefault() == null
                                    && dynamicDataForFormList.Where(x => x.key == "MeterNo_4").FirstOrDefault() == null
                                    )
                                {
                                    {
                                        int index = templateInfo.questionCategoryInfo.IndexOf(questionCategoryInfo);
                                        indexToRemove = index.ToString();
                                    }
                                }

                            }
                        }

                    }
                    else
                    {
                        // Without any MeterReading data, the category holding a type 25 question
                        // is marked for removal.
                        foreach (QuestionCategoryInfo questionCategoryInfo in templateInfo.questionCategoryInfo)
                        {
                            if (questionCategoryInfo.questionInfo.Where(y => y.answerTypeId == "25").FirstOrDefault() != null)
                            {
                                int index = templateInfo.questionCategoryInfo.IndexOf(questionCategoryInfo);
                                indexToRemove = index.ToString();
                            }
                        }
                    }

                    // Removal is deferred to this point because removing from questionCategoryInfo
                    // inside the foreach over it would throw InvalidOperationException.
                    if (!string.IsNullOrEmpty(indexToRemove))
                    {
                        templateInfo.questionCategoryInfo.RemoveAt(Convert.ToInt32(indexToRemove));
                    }
                }
            }

            // The end log reads template["tenantCode"] without a key check, so that key must be
            // present whenever logging is enabled.
            if (enableNLog)
            {
                NLogger.AddLogDetails(template.ContainsKey("moduleId") && template["moduleId"] != null ? Convert.ToInt16(template["moduleId"]) : 0, template["tenantCode"],
                    template.ContainsKey("currentUser") && template["currentUser"] != null ? template["currentUser"].ToString() : string.Empty,
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
            }
        }
        catch (Exception ex)
        {

            // Exception logging is checked separately, so failures are logged even when start and
            // end tracing are off.
            if (NLogger.CheckExceptionNLog(tenantCode, "api"))
            {
                // Reuses the input serialized by the start log when there is one; otherwise it
                // serializes the input here.
                if (methodInput == string.Empty)
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { template });

                string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");

                NLogger.AddLogDetails(template.ContainsKey("moduleId") && template["moduleId"] != null ? Convert.ToInt16(template["moduleId"]) : 0, tenantCode, template.ContainsKey("currentUser") ? template["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
            }

            // throw; rethrows the original exception with its stack trace, so callers never
            // receive a partly built TemplateInfo.
            throw;
        }
        // Reached on success, including the no-rows case, where the object holds only its
        // defaults.
        return templateInfo;
    }
}
