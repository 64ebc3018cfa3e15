/*
 * Reads and writes form-template designs (sections, questions, answers and their lookup lists) in
 * a per-tenant SQL Server database, almost entirely through stored procedures. Each method gets
 * tenant connection data from a fresh TenantHelper, builds a DBHelper and a DbParameter list, runs
 * a procedure and maps reader columns by name onto model objects. Most methods share one NLogger
 * pattern: start and end entries when tenant API logging and user tracing are both on, and an
 * exception entry followed by a rethrow when exception logging is on. The question loaders end
 * with a shared pass that nests child questions under their answer-type-15 parent.
 * UpdateQuestionAnswer calls DeleteQuestionAnswer and DeleteAnswer before it saves anything.
 */
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Master;
using eForms.Model.FormEngine;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Data.Common;
using eForms.Model.Common;
using eForms.Logging;
using eForms.Common;
using System.Text.RegularExpressions;

namespace eForms.FormCreation
{
    public class FormCreationManager
    {
        /// <summary>
        /// Each database method overwrites this with a new TenantHelper. The helper only serves
        /// that call's GetTenantData lookup, so no method reads a helper left behind by an earlier
        /// call.
        /// </summary>
        TenantHelper tenantHelper;
        /// <summary>
        /// Cache supplied by the caller; in this class it is only handed to the NLogger
        /// constructor.
        /// </summary>
        private readonly IDistributedCache _distributedCache;        
        private bool addNLog = false;
        /// <summary>
        /// Holds the serialized method parameters used in log entries. A start block fills it only
        /// when tracing is on. A catch block reuses it when it is not empty and serializes the
        /// parameters itself otherwise. Because it is a field, a value written by one call is still
        /// present when a later call on the same instance reaches a catch block.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Passed as the source argument of every NLogger.AddLogDetails call in this class, so all
        /// entries from here carry the same tag.
        /// </summary>
        private string source = "BAL";
        /// <summary>
        /// Used only by GetSearchOptions, which reaches its data through LocalRepository and
        /// cs.SetContext instead of DBHelper.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();
        /// <summary>
        /// Takes the distributed cache from the caller; no database work happens at construction.
        /// </summary>
        public FormCreationManager(IDistributedCache distributedCache)
        {
            _distributedCache = distributedCache;
            // The NLogger instance is not stored anywhere; every later logging call in this class
            // goes through NLogger's static members.
            new NLogger(_distributedCache);
        }

        /// <summary>
        /// Gets all answer types.
        /// </summary>
        /// <returns>List of answer types.</returns>
        public List<AnswerType> GetAllAnswerTypes(AnswerType answerType)
        {
            // Returns the answer types for answerType.TemplateId from the GetAllAnswerTypes
            // procedure, one AnswerType per row in reader order. Only TemplateId, TenantCode and
            // currentUser are read from the argument. A null reader or an empty result gives an
            // empty list, never null.
            try
            {
                // Tracing needs both the tenant's API logging switch and the user trace check, and
                // a null currentUser is checked as an empty string. This local decides both the
                // start entry and the end entry, so a successful call writes them as a pair or
                // writes neither.
                bool addNLog = NLogger.CheckEnableNLog(answerType.TenantCode, "api") && NLogger.CheckUserTraceNLog(answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), answerType);
                    // The logged method name joins the declaring type and the method name, here
                    // FormCreationManager.GetAllAnswerTypes. Both come from reflection at run
                    // time, so renaming the method changes the name in the logs.
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                List<AnswerType> lstAnswerType = new List<AnswerType>();
                AnswerType addAnswerType;
                this.tenantHelper = new TenantHelper();
                // A new DBHelper per call binds the procedure to the tenant's SQL Server database;
                // GetTenantData turns TenantCode into that tenant's connection data.
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(answerType.TenantCode), DBHelper.DatabaseType.SQLSERVER);

                // TemplateId is the only value the procedure receives.
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, answerType.TemplateId)
                };

                // The using block disposes the reader on both paths, including when a column
                // conversion below throws.
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetAllAnswerTypes, parameters, CommandType.StoredProcedure))
                {
                    // dr may be null. Both a null reader and an empty result skip the loop and
                    // leave the list empty.
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            addAnswerType = new AnswerType();
                            // The column must hold a non-null integer. DBNull turns into an empty
                            // string here, and Convert.ToInt32 then throws FormatException, which
                            // goes to the catch block.
                            addAnswerType.AnswerTypeId = Convert.ToInt32(dr["AnswerTypeId"].ToString());
                            // Convert.ToString maps DBNull to an empty string, so nulls in the
                            // text columns of this row never throw.
                            addAnswerType.AnswerTypeName = Convert.ToString(dr["AnswerType"]);
                            addAnswerType.ValidationTypeId = Convert.ToString(dr["ValidationTypeId"]);
                            addAnswerType.IconPath = Convert.ToString(dr["IconPath"]);
                            // Convert.ToBoolean throws InvalidCastException on DBNull, so
                            // IsRepeaterType and IsBusinessCtrl must be non-null in every row.
                            addAnswerType.IsRepeaterType = Convert.ToBoolean(dr["IsRepeaterType"]);
                            addAnswerType.AnswerTypeDesc = Convert.ToString(dr["AnswerTypeDesc"]);
                            addAnswerType.IsBusinessCtrl = Convert.ToBoolean(dr["IsBusinessCtrl"]);
                            // ModuleId is converted directly, without the ToString step, so DBNull
                            // throws InvalidCastException rather than FormatException.
                            addAnswerType.ModuleId = Convert.ToInt32(dr["ModuleId"]);
                            lstAnswerType.Add(addAnswerType);
                        }
                    }
                }

                // Written only when the start entry was written, so the trace log shows a matching
                // end for each successful call.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }

                // Each call returns a new list; the caller owns it.
                return lstAnswerType;
            }
            catch (Exception ex)
            {
                // Exception logging has its own switch, CheckExceptionNLog, independent of the
                // trace gate. Failures are therefore logged even when tracing is off.
                if (NLogger.CheckExceptionNLog(answerType.TenantCode, "api"))
                {
                    // An empty methodInput means no start entry has filled it on this instance, so
                    // the parameters are serialized now for the exception entry.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), answerType);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    // The exception entry carries the message, the stack trace and the serialized
                    // exception, with module id 0.
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the database or conversion error itself.
                throw;
            }
        }

        /// <summary>
        /// Get the Validation Types
        /// </summary>
        /// <returns>List of validation types</returns>
        public List<ValidationType> GetValidationByAnswerType(AnswerType answerType)
        {
            // Lists validation types for answerType.AnswerTypeId through
            // GetValidationTypesByAnswerTypeId; TemplateId is not used here. Logging uses the same
            // gate and pairing as GetAllAnswerTypes.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(answerType.TenantCode, "api") && NLogger.CheckUserTraceNLog(answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), answerType);
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                List<ValidationType> lstValidationType = new List<ValidationType>();
                ValidationType addValidationType;
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(answerType.TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.AnswerTypeId, answerType.AnswerTypeId)
                };

                // A null reader or an empty result gives an empty list.
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetValidationTypesByAnswerTypeId, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            addValidationType = new ValidationType();
                            // ValidationTypeId goes through ToString and then ToInt32, so a DBNull
                            // value throws FormatException.
                            addValidationType.ValidationTypeId = Convert.ToInt32(dr["ValidationTypeId"].ToString());
                            // DBNull.ToString returns an empty string, so a null ValidationName
                            // yields "" rather than an exception.
                            addValidationType.ValidationName = dr["ValidationName"].ToString();
                            lstValidationType.Add(addValidationType);
                        }
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }

                return lstValidationType;
            }
            catch (Exception ex)
            {
                // Same exception path as GetAllAnswerTypes: the error is logged only when
                // exception logging is on, then rethrown.
                if (NLogger.CheckExceptionNLog(answerType.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), answerType);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Question, answers save to db and fill the object with question and answers
        /// </summary>
        /// <param name="FormEngineModel.QuestionCategory.TemplateDesign"></param>
        /// <returns>returns FormEngineModel.QuestionCategory.TemplateDesign</returns>
        public TemplateDesign InsertQuestionAnswer(TemplateDesign templateDesign)
        {
            // Saves each question in templateDesign.listQuestion with its answers, one
            // InsertQuestionAnswer procedure call per question. Each entry is replaced with the
            // saved row, and children are then nested under answer-type-15 questions. The result
            // is a new TemplateDesign. It holds the rebuilt list, plus the property mappings and
            // file types returned for the last question saved. templateDesign itself only supplies
            // input.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(templateDesign.TenantCode, "api") && NLogger.CheckUserTraceNLog(templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), templateDesign);
                    NLogger.AddLogDetails(0, templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }

                List<Question> lstQuestion = new List<Question>();
                // ToList builds a separate list, so the index assignments below replace entries in
                // lstQuestion without touching templateDesign.listQuestion. A null listQuestion
                // makes ToList throw ArgumentNullException.
                lstQuestion = templateDesign.listQuestion.ToList();

                // Output object. Only listQuestion, listPropertyMappings and listFileType are
                // filled.
                TemplateDesign tempDesign = new TemplateDesign();

                // Id of the question most recently read back from the procedure. It is copied into
                // matrixQuestionId when that question's answers include type 15.
                int addQuestionID = 0;
                // Stays 0 until a saved question returns a type-15 answer, and is never reset
                // during the call, so a later type-15 question takes over for the rows after it.
                // Example: for questions A (type 15, new id 40), B, C, D (type 15, new id 43) and
                // E, the code sends B, C and D with parent 40 and E with parent 43.
                int matrixQuestionId = 0;
                // The parent id actually sent as the ParentQuestion parameter for the current
                // question.
                int parQueId = 0;
                for (int i = 0; i < lstQuestion.Count(); i++)
                {
                    // matrixQuestionId carries over between iterations: once a saved question comes back
                    // with an answer of type 15, every later question in the same batch is stored
                    // with that question's new id as its parent. Until then, each question keeps
                    // the ParentQuestion it arrived with. So the order of listQuestion matters:
                    // the type 15 question must come before its child rows.
                    if (matrixQuestionId != 0)
                    {
                        // D in the example above is itself sent under 40, because its own type is
                        // only known once its answers are read back.
                        parQueId = matrixQuestionId;
                    }
                    else
                    {
                        parQueId = lstQuestion[i].ParentQuestion;
                    }
                    // A new TenantHelper and DBHelper are created for every question, so each
                    // procedure call resolves the tenant data again.
                    this.tenantHelper = new TenantHelper();
                    DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(templateDesign.TenantCode), DBHelper.DatabaseType.SQLSERVER);
                    Question addQuestion = new Question();
                    Answer addAnswer;
                    // Answers read back for this question only. A new list per iteration keeps the
                    // answers of different questions apart.
                    List<Answer> lstAnswer = new List<Answer>();

                    // Built per question as the tblAnswer table-valued parameter. Columns.Add with
                    // only a name creates string columns, so every value below is stored as text.
                    // SQL Server matches DataTable columns to the table type by position, so the
                    // order of these Add calls must follow the type's column order.
                    DataTable tblAnswer = new DataTable();
                    tblAnswer.Columns.Add("AnswerId");
                    tblAnswer.Columns.Add("AnswerTypeId");
                    tblAnswer.Columns.Add("AnswerCode");
                    tblAnswer.Columns.Add("AnswerText");
                    tblAnswer.Columns.Add("AllowComment");
                    tblAnswer.Columns.Add("AllowPhoto");
                    tblAnswer.Columns.Add("MinimumImages");
                    tblAnswer.Columns.Add("MaximumImages");
                    tblAnswer.Columns.Add("MandateComment");
                    tblAnswer.Columns.Add("MandatePhoto");
                    tblAnswer.Columns.Add("DynamicDataSourceId");
                    tblAnswer.Columns.Add("StaticDataSourceName");
                    tblAnswer.Columns.Add("AutopopulateFiledName");
                    tblAnswer.Columns.Add("AnswersChildQuestion");
                    tblAnswer.Columns.Add("CreatedOn");
                    tblAnswer.Columns.Add("CreatedBy");
                    tblAnswer.Columns.Add("ModifiedOn");
                    tblAnswer.Columns.Add("ModifiedBy");
                    tblAnswer.Columns.Add("AllowVideo");
                    tblAnswer.Columns.Add("MinimumVideos");
                    tblAnswer.Columns.Add("MaximumVideos");
                    tblAnswer.Columns.Add("MandateVideo");
                    tblAnswer.Columns.Add("AllowDocument");
                    tblAnswer.Columns.Add("MinimumDocs");
                    tblAnswer.Columns.Add("MaximumDocs");
                    tblAnswer.Columns.Add("MandateDocument");
                    tblAnswer.Columns.Add("MandateSOSegment");
                    tblAnswer.Columns.Add("ParamVal");

                    // One row per answer of the current question. AnswerId, CreatedOn and
                    // ModifiedOn are never set, so they go as DBNull in every row. An empty
                    // listAnswers sends an empty table; a null one throws NullReferenceException.
                    foreach (var item in lstQuestion[i].listAnswers)
                    {
                        DataRow row = tblAnswer.NewRow();
                        row["AnswerTypeId"] = item.AnswerTypeId;
                        // A null AnswerCode is sent as 0.
                        row["AnswerCode"] = item.AnswerCode != null ? item.AnswerCode : 0;
                        row["AnswerText"] = item.AnswerText;
                        row["AllowComment"] = item.AllowComment;
                        row["AllowPhoto"] = item.AllowPhoto;
                        row["MinimumImages"] = item.MinimumImages;
                        row["MaximumImages"] = item.MaximumImages;
                        row["MandateComment"] = item.MandateComment;
                        row["MandatePhoto"] = item.MandatePhoto;
                        row["DynamicDataSourceId"] = item.DynamicDataSourceId;
                        row["StaticDataSourceName"] = item.StaticDataSourceName;
                        row["AutopopulateFiledName"] = item.AutoPopulateFieldName;
                        row["AnswersChildQuestion"] = item.AnswersChildQuestion;
                        row["CreatedBy"] = item.CreatedBy;
                        row["ModifiedBy"] = item.ModifiedBy;
                        row["AllowVideo"] = item.AllowVideo;
                        row["MinimumVideos"] = item.MinimumVideos;
                        row["MaximumVideos"] = item.MaximumVideos;
                        row["MandateVideo"] = item.MandateVideo;
                        row["AllowDocument"] = item.AllowDocument;
                        row["MinimumDocs"] = item.MinimumDocument;
                        row["MaximumDocs"] = item.MaximumDocument;
                        row["MandateDocument"] = item.MandateDocument;
                        row["MandateSOSegment"] = item.MandateSOSegment;
                        // A null ParamVal is sent as an empty string rather than DBNull.
                        row["ParamVal"] = item.ParamVal == null ? "" : item.ParamVal;
                        tblAnswer.Rows.Add(row);
                    }

                    // ParentQuestion takes the computed parQueId rather than the question's own
                    // value; every other value comes from lstQuestion[i]. A null CtrlHrefLink is
                    // sent as an empty string.
                    List<DbParameter> parameters = new List<DbParameter>
                    {
                        dbhelper.GetParameter(DBParameterLocal.TemplateId, lstQuestion[i].TemplateId),
                        dbhelper.GetParameter(DBParameterLocal.QuestionText, lstQuestion[i].QuestionText),
                        dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, lstQuestion[i].QuestionCategoryId),
                        dbhelper.GetParameter(DBParameterLocal.AllowComment, lstQuestion[i].AllowComment),
                        dbhelper.GetParameter(DBParameterLocal.AllowPhoto, lstQuestion[i].AllowPhoto),
                        dbhelper.GetParameter(DBParameterLocal.MandateComment, lstQuestion[i].MandateComment),
                        dbhelper.GetParameter(DBParameterLocal.MandatePhoto, lstQuestion[i].MandatePhoto),
                        dbhelper.GetParameter(DBParameterLocal.MandateAnswer, lstQuestion[i].MandateAnswer),
                        dbhelper.GetParameter(DBParameterLocal.Sequence, lstQuestion[i].Sequence),
                        dbhelper.GetParameter(DBParameterLocal.IsPrint, lstQuestion[i].IsPrint),
                        dbhelper.GetParameter(DBParameterLocal.IsReadOnly, lstQuestion[i].IsReadOnly),
                        dbhelper.GetParameter(DBParameterLocal.ParentQuestion, parQueId),
                        dbhelper.GetParameter(DBParameterLocal.ParentAnswer, lstQuestion[i].ParentAnswer),
                        dbhelper.GetParameter(DBParameterLocal.CreatedOn, lstQuestion[i].CreatedOn),
                        dbhelper.GetParameter(DBParameterLocal.CreatedBy, lstQuestion[i].CreatedBy),
                        dbhelper.GetParameter(DBParameterLocal.ModifiedOn, lstQuestion[i].ModifiedOn),
                        dbhelper.GetParameter(DBParameterLocal.ModifiedBy, lstQuestion[i].ModifiedBy),
                        dbhelper.GetParameter(DBParameterLocal.AnsFormatting, lstQuestion[i].AnsFormatting),
                        dbhelper.GetParameter(DBParameterLocal.AllowVideo, lstQuestion[i].AllowVideo),
                        dbhelper.GetParameter(DBParameterLocal.AllowDocument, lstQuestion[i].AllowDocument),
                        dbhelper.GetParameter(DBParameterLocal.MandateVideo, lstQuestion[i].MandateVideo),
                        dbhelper.GetParameter(DBParameterLocal.MandateDocument, lstQuestion[i].MandateDocument),
                        dbhelper.GetParameter(DBParameterLocal.MinimumImages, lstQuestion[i].MinimumImages),
                        dbhelper.GetParameter(DBParameterLocal.MaximumImages, lstQuestion[i].MaximumImages),
                        dbhelper.GetParameter(DBParameterLocal.MinimumVideos, lstQuestion[i].MinimumVideos),
                        dbhelper.GetParameter(DBParameterLocal.MaximumVideos, lstQuestion[i].MaximumVideos),
                        dbhelper.GetParameter(DBParameterLocal.MinimumDocs, lstQuestion[i].MinimumDocs),
                        dbhelper.GetParameter(DBParameterLocal.MaximumDocs, lstQuestion[i].MaximumDocs),
                        dbhelper.GetParameter(DBParameterLocal.IsRepeater, lstQuestion[i].IsRepeater),
                        dbhelper.GetParameter(DBParameterLocal.tblAnswer, tblAnswer),
                        dbhelper.GetParameter(DBParameterLocal.MaxCharAnsTextBox, lstQuestion[i].MaxCharAnsTextBox),
                        dbhelper.GetParameter(DBParameterLocal.SearchId, lstQuestion[i].SearchId),
                        dbhelper.GetParameter(DBParameterLocal.IsSignLayoutVisible, lstQuestion[i].IsSignLayoutVisible),
                        dbhelper.GetParameter(DBParameterLocal.Hyperlink, lstQuestion[i].CtrlHrefLink == null ? "" : lstQuestion[i].CtrlHrefLink)
                    };

                    // The procedure returns up to four result sets, read in order through
                    // NextResult: the saved question, its answers, property mappings and file
                    // types. The later sets are read only when the first set has rows.
                    using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.InsertQuestionAnswer, parameters, CommandType.StoredProcedure))
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // Each row replaces lstQuestion[i] with a fresh Question. Values
                                // the row does not supply, such as TemplateId, ParentAnswer and
                                // SearchId, no longer hold what the caller sent; they hold a new
                                // Question's defaults.
                                addQuestion = new Question();
                                addQuestion.QuestionId = Convert.ToInt32(dr["QuestionId"]);
                                addQuestion.QuestionText = dr["QuestionText"].ToString();
                                addQuestion.QuestionCategoryId = Convert.ToInt32(dr["QuestionCategoryId"]);
                                addQuestion.AllowComment = Convert.ToBoolean(dr["AllowComment"]);
                                addQuestion.AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]);
                                addQuestion.MandateComment = Convert.ToBoolean(dr["MandateComment"]);
                                addQuestion.MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]);
                                addQuestion.MandateAnswer = Convert.ToBoolean(dr["MandateAnswer"]);
                                addQuestion.Sequence = Convert.ToInt32(dr["Sequence"]);
                                addQuestion.IsPrint = Convert.ToBoolean(dr["IsPrint"]);
                                addQuestion.IsReadOnly = Convert.ToBoolean(dr["IsReadOnly"]);
                                // Read back from the database, so for rows stored under
                                // matrixQuestionId this holds that id. The nesting pass below
                                // depends on it.
                                addQuestion.ParentQuestion = Convert.ToInt32(dr["ParentQuestion"]);
                                addQuestion.AnsFormatting = Convert.ToInt32(dr["AnsFormatting"]);
                                addQuestion.MaxSizeDuration = Convert.ToString(dr["MaxSizeDuration"]);
                                addQuestion.FileTypes = Convert.ToString(dr["FileTypes"]);
                                addQuestion.AllowVideo = Convert.ToBoolean(dr["AllowVideo"]);
                                addQuestion.AllowDocument = Convert.ToBoolean(dr["AllowDocument"]);
                                addQuestion.MandateVideo = Convert.ToBoolean(dr["MandateVideo"]);
                                addQuestion.MandateDocument = Convert.ToBoolean(dr["MandateDocument"]);
                                addQuestion.MinimumImages = Convert.ToInt32(dr["MinimumImages"]);
                                addQuestion.MaximumImages = Convert.ToInt32(dr["MaximumImages"]);
                                addQuestion.MinimumVideos = Convert.ToInt32(dr["MinimumVideos"]);
                                addQuestion.MaximumVideos = Convert.ToInt32(dr["MaximumVideos"]);
                                addQuestion.MinimumDocs = Convert.ToInt32(dr["MinimumDocs"]);
                                addQuestion.MaximumDocs = Convert.ToInt32(dr["MaximumDocs"]);
                                addQuestion.IsRepeater = Convert.ToBoolean(dr["IsRepeater"]);
                                addQuestion.MaxCharAnsTextBox = dr["MaxCharAnsTextBox"].ToString();
                                addQuestion.CtrlHrefLink = dr["Hyperlink"].ToString();
                                // If the set has several rows, the last row's id and question win.
                                addQuestionID = addQuestion.QuestionId;
                                addQuestion.IsSignLayoutVisible = Convert.ToBoolean(dr["IsSignLayoutVisible"]);
                                // After this replacement, the listAnswers and AnswerTypeId writes
                                // below land on the saved question, not on the caller's object.
                                lstQuestion[i] = addQuestion;
                            }

                            // Answer rows for the question just saved.
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    addAnswer = new Answer();
                                    addAnswer.AnswerId = Convert.ToInt32(dr["AnswerId"]);
                                    addAnswer.QuestionId = Convert.ToInt32(dr["QuestionId"]);
                                    addAnswer.AnswerTypeId = Convert.ToInt32(dr["AnswerTypeId"]);
                                    // AnswerCode must be non-null in the row; Convert.ToInt32
                                    // throws InvalidCastException on DBNull.
                                    addAnswer.AnswerCode = Convert.ToInt32(dr["AnswerCode"]);
                                    addAnswer.AnswerText = Convert.ToString(dr["AnswerText"]);
                                    addAnswer.AllowComment = Convert.ToBoolean(dr["AllowComment"]);
                                    addAnswer.AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]);
                                    addAnswer.MandateComment = Convert.ToBoolean(dr["MandateComment"]);
                                    addAnswer.MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]);
                                    addAnswer.DynamicDataSourceId = Convert.ToInt32(dr["DynamicDataSourceID"]);
                                    addAnswer.StaticDataSourceName = Convert.ToString(dr["StaticDataSourceName"]);
                                    addAnswer.AutoPopulateFieldName = Convert.ToString(dr["AutopopulateFiledName"]);
                                    addAnswer.ParamVal = dr["ParamVal"].ToString();
                                    // Every answer row of the question is checked, so one type-15
                                    // answer among several is enough to set the parent for the
                                    // questions that follow.
                                    if (addAnswer.AnswerTypeId == 15)
                                    {
                                        matrixQuestionId = addQuestionID;
                                    }
                                    lstAnswer.Add(addAnswer);
                                    // The same lstAnswer is reassigned on every row, and
                                    // AnswerTypeId ends as the type of the last answer row. A
                                    // question with no answer rows keeps a new Question's
                                    // listAnswers and AnswerTypeId.
                                    lstQuestion[i].listAnswers = lstAnswer;
                                    lstQuestion[i].AnswerTypeId = addAnswer.AnswerTypeId;
                                }
                            }

                            // Property mappings replace tempDesign.listPropertyMappings on each
                            // iteration, so the result carries the mappings returned with the last
                            // question.
                            if (dr.NextResult())
                            {
                                List<PropertyMappings> lstPropetyMappings = new List<PropertyMappings>();
                                while (dr.Read())
                                {
                                    PropertyMappings addPropetyMappings = new PropertyMappings();
                                    addPropetyMappings.PropId = Convert.ToInt32(dr["PropId"]);
                                    addPropetyMappings.PropertyName = Convert.ToString(dr["PropertyName"]);
                                    addPropetyMappings.ControlId = Convert.ToInt32(dr["ControlId"]);
                                    addPropetyMappings.IsQuestionProp = Convert.ToBoolean(dr["IsQuestionProp"]);
                                    addPropetyMappings.VisibilityStatus = Convert.ToBoolean(dr["VisibilityStatus"]);
                                    lstPropetyMappings.Add(addPropetyMappings);
                                }
                                tempDesign.listPropertyMappings = lstPropetyMappings;
                            }

                            // File types are replaced the same way, so the result keeps the list
                            // returned with the last question saved.
                            if (dr.NextResult())
                            {
                                List<FileTypes> lstFileType = new List<FileTypes>();
                                while (dr.Read())
                                {
                                    FileTypes addFileType = new FileTypes();
                                    addFileType.FileTypeId = Convert.ToInt32(dr["FileTypeId"]);
                                    addFileType.FileTypeName = Convert.ToString(dr["FileTypeName"]);
                                    addFileType.FileTypeDesc = Convert.ToString(dr["FileTypeDesc"]);
                                    addFileType.FileTypeCategory = Convert.ToString(dr["FileTypeCategory"]);
                                    lstFileType.Add(addFileType);
                                }
                                tempDesign.listFileType = lstFileType;
                            }
                        }
                    }
                }

                // Nesting pass, also used by UpdateQuestionAnswer, GetQueAnsByQueId and
                // GetTemplateData. Questions whose AnswerTypeId is 15 collect their children. A
                // question can land in both lists when it has type 15 and also has a parent.
                List<Question> matrixQuestion = new List<Question>();
                List<Question> childQuestions = new List<Question>();

                // A question goes into childQuestions whenever ParentQuestion is not 0, even if no
                // type-15 question in the list has that id; such a question stays at the top
                // level.
                for (int i = 0; i < lstQuestion.Count(); i++)
                {
                    if (lstQuestion[i].AnswerTypeId == 15)
                    {
                        matrixQuestion.Add(lstQuestion[i]);
                    }
                    if (lstQuestion[i].ParentQuestion != 0)
                    {
                        childQuestions.Add(lstQuestion[i]);
                    }
                }

                // Example: [A id 40 type 15, B id 41 parent 40, C id 42 parent 40, D id 43]
                // becomes [D, A] with A.listChildQuestion = [B, C]. The children leave the top
                // level, and A moves to the end. Children keep their order from childQuestions.
                for (int j = 0; j < matrixQuestion.Count(); j++)
                {
                    List<Question> childqs = new List<Question>();
                    for (int k = 0; k < childQuestions.Count(); k++)
                    {
                        if (matrixQuestion[j].QuestionId == childQuestions[k].ParentQuestion)
                        {
                            childqs.Add(childQuestions[k]);
                            // FindIndex returns -1 when no entry has that id, and RemoveAt(-1)
                            // throws ArgumentOutOfRangeException. Each child must therefore still
                            // be in lstQuestion when it is reached, with ids unique in the list.
                            lstQuestion.RemoveAt(lstQuestion.FindIndex(x => x.QuestionId == childQuestions[k].QuestionId));
                        }
                        // This assignment sits inside the inner loop. When childQuestions is empty
                        // it never runs, and a type-15 question keeps the listChildQuestion it
                        // already had. Otherwise the question gets its matches, which may be an
                        // empty list.
                        matrixQuestion[j].listChildQuestion = childqs;
                    }
                    // Removing and re-adding moves each type-15 question to the end, after every
                    // question without that type, in matrixQuestion order.
                    lstQuestion.RemoveAt(lstQuestion.FindIndex(x => x.QuestionId == matrixQuestion[j].QuestionId));
                    lstQuestion.Add(matrixQuestion[j]);
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }

                // Unlike UpdateQuestionAnswer and GetTemplateData, there is no sort by Sequence
                // here. The order is the input order after the moves above.
                tempDesign.listQuestion = lstQuestion;
                return tempDesign;
            }
            catch (Exception ex)
            {
                // Same exception path as the other methods; the whole templateDesign is serialized
                // when methodInput is still empty.
                if (NLogger.CheckExceptionNLog(templateDesign.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), templateDesign);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        ///Update Question, answers save to db and fill the object with question and answers
        /// </summary>
        /// <param name="FormEngineModel.Answer,FormEngineModel.Question,TenantCode"></param>
        /// <returns>returns FormEngineModel.QuestionCategory.TemplateDesign</returns>
        public TemplateDesign UpdateQuestionAnswer(string tenantCode, Question queIn, IEnumerable<Answer> listAnsIn, IEnumerable<Question> listQuestions, string currentUser)
        {
            try
            {
                // currentUser goes to the trace check as given, without the null-to-empty mapping
                // used elsewhere in this class.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // Only listAnsIn and listQuestions are serialized; queIn does not appear in
                    // the logged input.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), listAnsIn, listQuestions);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                // Output object. question, listQuestion, listPropertyMappings and listFileType are
                // set below.
                TemplateDesign tempDesign = new TemplateDesign();
                List<Question> lstQuestion = new List<Question>();

                //Remove child group and answer
                if (listQuestions != null && listQuestions.Count() > 0)
                {
                    // Only the first element's listToDelete and listToDeleteAns are acted on; the
                    // delete lists of later elements are not read. Each DeleteQuestionAnswer call
                    // uses module id 0, and its boolean result is not checked.
                    foreach (var grpId in listQuestions.ToList()[0].listToDelete)
                    {
                        DeleteQuestionAnswer(grpId, tenantCode, 0, currentUser);
                    }
                    foreach (var ansId in listQuestions.ToList()[0].listToDeleteAns)
                    {
                        // DeleteAnswer writes no log entries of its own.
                        DeleteAnswer(ansId, tenantCode);
                    }
                    // Every element of listQuestions is saved, in list order, before queIn.
                    foreach (var item in listQuestions)
                    {
                        lstQuestion.Add(item);
                    }
                }

                // queIn joins the save list only when its QuestionCategoryId is not 0. It is still
                // read below for its delete lists, its children and its MandateSign values, so
                // callers must pass a non-null queIn.
                if (queIn != null && queIn.QuestionCategoryId != 0)
                {
                    lstQuestion.Add(queIn);
                }

                List<Answer> lstAnswers = new List<Answer>();
                if (listAnsIn != null)
                {
                    // A null listAnsIn becomes an empty list, which skips the type-15 branch.
                    lstAnswers = listAnsIn.ToList();
                }
                // Only the first answer decides. When its AnswerTypeId is 15, the ids in
                // queIn.listToDelete are deleted and queIn's child questions are added to the save
                // list after queIn.
                if (lstAnswers != null && lstAnswers.Count > 0 && lstAnswers[0].AnswerTypeId == 15)
                {
                    for (int i = 0; i < queIn.listToDelete.Count(); i++)
                    {
                        // Entries pass through Convert.ToInt32, so they may be numbers or numeric
                        // strings; anything else throws and goes to the catch block.
                        DeleteQuestionAnswer(Convert.ToInt32(queIn.listToDelete[i]), tenantCode, 0, currentUser);
                    }
                    // queIn.listChildQuestion must be non-null here. Each child is added as the
                    // same object, so the answer numbering below is seen when that child is saved.
                    for (int i = 0; i < queIn.listChildQuestion.Count(); i++)
                    {
                        lstQuestion.Add(queIn.listChildQuestion.ToList()[i]);

                        // New children (QuestionId 0) get their answers numbered by position.
                        // Example: three answers get AnswerCode 1, 2 and 3. Existing children keep
                        // the codes they came with.
                        if (queIn.listChildQuestion.ToList()[i].QuestionId == 0)
                        {
                            for (int j = 0; j < queIn.listChildQuestion.ToList()[i].listAnswers.Count(); j++)
                            {
                                // ToList makes a new list but holds the same Answer objects, so
                                // the assignment reaches the answers that are later written into
                                // tblAnswer.
                                queIn.listChildQuestion.ToList()[i].listAnswers.ToList()[j].AnswerCode = j + 1;
                            }
                        }
                    }
                }

                // Deletes the answers listed on queIn, in addition to those on the first element
                // of listQuestions; the step is skipped when the list is null.
                if (queIn.listToDeleteAns != null)
                {
                    for (int i = 0; i < queIn.listToDeleteAns.Count(); i++)
                    {
                        DeleteAnswer(Convert.ToInt32(queIn.listToDeleteAns[i]), tenantCode);
                    }
                }

                // Collects one Question per save call, in call order, before nesting and sorting.
                List<Question> lstCoreQuestion = new List<Question>();
                for (int i = 0; i < lstQuestion.Count(); i++)
                {
                    // As in InsertQuestionAnswer, tenant data and DBHelper are resolved again for
                    // every question.
                    this.tenantHelper = new TenantHelper();
                    DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);
                    Question outputQue = new Question();
                    Answer outputAns;
                    List<Answer> lstOutputAnswers = new List<Answer>();

                    // Same table layout as in InsertQuestionAnswer except that AnswerId is filled,
                    // so existing answers are sent with their ids.
                    DataTable tblAnswer = new DataTable();
                    tblAnswer.Columns.Add("AnswerId");
                    tblAnswer.Columns.Add("AnswerTypeId");
                    tblAnswer.Columns.Add("AnswerCode");
                    tblAnswer.Columns.Add("AnswerText");
                    tblAnswer.Columns.Add("AllowComment");
                    tblAnswer.Columns.Add("AllowPhoto");
                    tblAnswer.Columns.Add("MinimumImages");
                    tblAnswer.Columns.Add("MaximumImages");
                    tblAnswer.Columns.Add("MandateComment");
                    tblAnswer.Columns.Add("MandatePhoto");
                    tblAnswer.Columns.Add("DynamicDataSourceId");
                    tblAnswer.Columns.Add("StaticDataSourceName");
                    tblAnswer.Columns.Add("AutopopulateFieldName");
                    tblAnswer.Columns.Add("AnswersChildQuestion");
                    tblAnswer.Columns.Add("CreatedOn");
                    tblAnswer.Columns.Add("CreatedBy");
                    tblAnswer.Columns.Add("ModifiedOn");
                    tblAnswer.Columns.Add("ModifiedBy");
                    tblAnswer.Columns.Add("AllowVideo");
                    tblAnswer.Columns.Add("MinimumVideos");
                    tblAnswer.Columns.Add("MaximumVideos");
                    tblAnswer.Columns.Add("MandateVideo");
                    tblAnswer.Columns.Add("AllowDocument");
                    tblAnswer.Columns.Add("MinimumDocs");
                    tblAnswer.Columns.Add("MaximumDocs");
                    tblAnswer.Columns.Add("MandateDocument");
                    tblAnswer.Columns.Add("MandateSOSegment");
                    tblAnswer.Columns.Add("ParamVal");

                    // The listAnswers of every question in the save list must be non-null; an
                    // empty list sends an empty table.
                    foreach (var item in lstQuestion[i].listAnswers)
                    {
                        DataRow row = tblAnswer.NewRow();
                        // The AnswerId value here lets the procedure tell existing answers from
                        // new ones by id.
                        row["AnswerId"] = item.AnswerId;
                        row["AnswerTypeId"] = item.AnswerTypeId;
                        row["AnswerCode"] = item.AnswerCode != null ? item.AnswerCode : 0;
                        row["AnswerText"] = item.AnswerText;
                        row["AllowComment"] = item.AllowComment;
                        row["AllowPhoto"] = item.AllowPhoto;
                        row["MinimumImages"] = item.MinimumImages;
                        row["MaximumImages"] = item.MaximumImages;
                        row["MandateComment"] = item.MandateComment;
                        row["MandatePhoto"] = item.MandatePhoto;
                        row["DynamicDataSourceId"] = item.DynamicDataSourceId;
                        row["StaticDataSourceName"] = item.StaticDataSourceName;
                        row["AutopopulateFieldName"] = item.AutoPopulateFieldName;
                        row["AnswersChildQuestion"] = item.AnswersChildQuestion;
                        // CreatedBy and ModifiedBy of every answer row come from the first
                        // question's ModifiedBy, not from the answer.
                        row["CreatedBy"] = lstQuestion[0].ModifiedBy;
                        row["ModifiedBy"] = lstQuestion[0].ModifiedBy;
                        row["AllowVideo"] = item.AllowVideo;
                        row["MinimumVideos"] = item.MinimumVideos;
                        row["MaximumVideos"] = item.MaximumVideos;
                        row["MandateVideo"] = item.MandateVideo;
                        row["AllowDocument"] = item.AllowDocument;
                        row["MinimumDocs"] = item.MinimumDocument;
                        row["MaximumDocs"] = item.MaximumDocument;
                        row["MandateDocument"] = item.MandateDocument;
                        row["MandateSOSegment"] = item.MandateSOSegment;
                        row["ParamVal"] = item.ParamVal == null ? "" : item.ParamVal;
                        tblAnswer.Rows.Add(row);
                    }

                    // For every call, TemplateId, CreatedOn and ModifiedOn come from
                    // lstQuestion[0], and MandateSign and MandateSignName come from queIn; every
                    // other value is per question. ParentQuestion is sent as the question holds
                    // it, with no computed parent as in the insert path. An empty save list skips
                    // this loop.
                    List<DbParameter> parameters = new List<DbParameter>
                    {
                        dbhelper.GetParameter(DBParameterLocal.TemplateId, lstQuestion[0].TemplateId),
                        dbhelper.GetParameter(DBParameterLocal.QuestionId, lstQuestion[i].QuestionId),
                        dbhelper.GetParameter(DBParameterLocal.QuestionText, lstQuestion[i].QuestionText),
                        dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, lstQuestion[i].QuestionCategoryId),
                        dbhelper.GetParameter(DBParameterLocal.AllowComment, lstQuestion[i].AllowComment),
                        dbhelper.GetParameter(DBParameterLocal.AllowPhoto, lstQuestion[i].AllowPhoto),
                        dbhelper.GetParameter(DBParameterLocal.MandateComment, lstQuestion[i].MandateComment),
                        dbhelper.GetParameter(DBParameterLocal.MandatePhoto, lstQuestion[i].MandatePhoto),
                        dbhelper.GetParameter(DBParameterLocal.MandateAnswer, lstQuestion[i].MandateAnswer),
                        dbhelper.GetParameter(DBParameterLocal.AllowVideo, lstQuestion[i].AllowVideo),
                        dbhelper.GetParameter(DBParameterLocal.AllowDocument, lstQuestion[i].AllowDocument),
                        dbhelper.GetParameter(DBParameterLocal.MandateVideo, lstQuestion[i].MandateVideo),
                        dbhelper.GetParameter(DBParameterLocal.MandateDocument, lstQuestion[i].MandateDocument),
                        dbhelper.GetParameter(DBParameterLocal.MinimumImages, lstQuestion[i].MinimumImages),
                        dbhelper.GetParameter(DBParameterLocal.MaximumImages, lstQuestion[i].MaximumImages),
                        dbhelper.GetParameter(DBParameterLocal.MinimumVideos, lstQuestion[i].MinimumVideos),
                        dbhelper.GetParameter(DBParameterLocal.MaximumVideos, lstQuestion[i].MaximumVideos),
                        dbhelper.GetParameter(DBParameterLocal.MinimumDocs, lstQuestion[i].MinimumDocs),
                        dbhelper.GetParameter(DBParameterLocal.MaximumDocs, lstQuestion[i].MaximumDocs),
                        dbhelper.GetParameter(DBParameterLocal.MandateSign, queIn.MandateSign),
                        dbhelper.GetParameter(DBParameterLocal.MandateSignName, queIn.MandateSignName),
                        dbhelper.GetParameter(DBParameterLocal.Sequence, lstQuestion[i].Sequence),
                        dbhelper.GetParameter(DBParameterLocal.IsPrint, lstQuestion[i].IsPrint),
                        dbhelper.GetParameter(DBParameterLocal.IsReadOnly, lstQuestion[i].IsReadOnly),
                        dbhelper.GetParameter(DBParameterLocal.HiddenOnForm, lstQuestion[i].HiddenOnForm),
                        dbhelper.GetParameter(DBParameterLocal.HiddenOnReport, lstQuestion[i].HiddenOnReport),
                        dbhelper.GetParameter(DBParameterLocal.ChildQuestion, lstQuestion[i].ChildQuestion),
                        dbhelper.GetParameter(DBParameterLocal.AllChildQuestion, lstQuestion[i].AllChildQuestion),
                        dbhelper.GetParameter(DBParameterLocal.ParentQuestion, lstQuestion[i].ParentQuestion),
                        dbhelper.GetParameter(DBParameterLocal.ParentAnswer, lstQuestion[i].ParentAnswer),
                        dbhelper.GetParameter(DBParameterLocal.CreatedOn, lstQuestion[0].CreatedOn),
                        dbhelper.GetParameter(DBParameterLocal.ModifiedOn, lstQuestion[0].ModifiedOn),
                        dbhelper.GetParameter(DBParameterLocal.CreatedBy, lstQuestion[i].CreatedBy),
                        dbhelper.GetParameter(DBParameterLocal.ModifiedBy, lstQuestion[i].ModifiedBy),
                        dbhelper.GetParameter(DBParameterLocal.MaxSizeDuration, lstQuestion[i].MaxSizeDuration),
                        dbhelper.GetParameter(DBParameterLocal.FileType, lstQuestion[i].FileTypes),
                        dbhelper.GetParameter(DBParameterLocal.AnsFormatting, lstQuestion[i].AnsFormatting),
                        dbhelper.GetParameter(DBParameterLocal.IsRepeater, lstQuestion[i].IsRepeater),
                        dbhelper.GetParameter(DBParameterLocal.RepeaterParent, lstQuestion[i].RepeaterParent),
                        dbhelper.GetParameter(DBParameterLocal.tblAnswer, tblAnswer),
                        dbhelper.GetParameter(DBParameterLocal.MaxCharAnsTextBox, lstQuestion[i].MaxCharAnsTextBox),
                        dbhelper.GetParameter(DBParameterLocal.SearchId, lstQuestion[i].SearchId),
                        dbhelper.GetParameter(DBParameterLocal.IsSignLayoutVisible, lstQuestion[i].IsSignLayoutVisible),
                        dbhelper.GetParameter(DBParameterLocal.Hyperlink, lstQuestion[i].CtrlHrefLink == null ? "" : lstQuestion[i].CtrlHrefLink)
                    };

                    // The result sets match InsertQuestionAnswer's: question, answers, property
                    // mappings and file types. The later sets are read only when the first has
                    // rows.
                    using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.UpdateQuestionAnswer, parameters, CommandType.StoredProcedure))
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // Each question row builds outputQue and sets it as
                                // tempDesign.question, so after the loop tempDesign.question is
                                // the question from the last call.
                                outputQue = new Question
                                {
                                    QuestionId = Convert.ToInt32(dr["QuestionId"]),
                                    QuestionText = dr["QuestionText"].ToString(),
                                    QuestionCategoryId = Convert.ToInt32(dr["QuestionCategoryId"]),
                                    AllowComment = Convert.ToBoolean(dr["AllowComment"]),
                                    AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]),
                                    MandateComment = Convert.ToBoolean(dr["MandateComment"]),
                                    MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]),
                                    MandateAnswer = Convert.ToBoolean(dr["MandateAnswer"]),
                                    MinimumImages = Convert.ToInt32(dr["MinimumImages"]),
                                    MaximumImages = Convert.ToInt32(dr["MaximumImages"]),
                                    MinimumVideos = Convert.ToInt32(dr["MinimumVideos"]),
                                    MaximumVideos = Convert.ToInt32(dr["MaximumVideos"]),
                                    MinimumDocs = Convert.ToInt32(dr["MinimumDocs"]),
                                    MaximumDocs = Convert.ToInt32(dr["MaximumDocs"]),
                                    MandateSign = Convert.ToBoolean(dr["MandateSignature"]),
                                    MandateSignName = Convert.ToBoolean(dr["MandateSignatureName"]),
                                    Sequence = Convert.ToInt32(dr["Sequence"]),
                                    IsPrint = Convert.ToBoolean(dr["IsPrint"]),
                                    IsReadOnly = Convert.ToBoolean(dr["IsReadOnly"]),
                                    HiddenOnForm = Convert.ToBoolean(dr["HiddenOnForm"]),
                                    HiddenOnReport = Convert.ToBoolean(dr["HiddenOnReport"]),
                                    ParentQuestion = Convert.ToInt32(dr["ParentQuestion"]),
                                    AnsFormatting = Convert.ToInt32(dr["AnsFormatting"]),
                                    MaxSizeDuration = Convert.ToString(dr["MaxSizeDuration"]),
                                    FileTypes = Convert.ToString(dr["FileTypes"]),
                                    AllowVideo = Convert.ToBoolean(dr["AllowVideo"]),
                                    AllowDocument = Convert.ToBoolean(dr["AllowDocument"]),
                                    MandateVideo = Convert.ToBoolean(dr["MandateVideo"]),
                                    MandateDocument = Convert.ToBoolean(dr["MandateDocument"]),
                                    IsRepeater = Convert.ToBoolean(dr["IsRepeater"]),
                                    RepeaterParent = Convert.ToInt32(dr["RepeaterParent"]),
                                    SearchId = Convert.ToInt32(dr["SearchId"]),
                                    IsSignLayoutVisible = Convert.ToBoolean(dr["IsSignLayoutVisible"]),
                                    CtrlHrefLink = dr["Hyperlink"].ToString()
                                };
                                tempDesign.question = outputQue;
                            }
                            if (dr.NextResult())
                            {
                                // Answers attach to tempDesign.question, which at this point is
                                // this call's outputQue, so outputQue collects them too.
                                while (dr.Read())
                                {
                                    outputAns = new Answer();
                                    outputAns.AnswerId = Convert.ToInt32(dr["AnswerId"]);
                                    outputAns.QuestionId = Convert.ToInt32(dr["QuestionId"]);
                                    outputAns.AnswerTypeId = Convert.ToInt32(dr["AnswerTypeId"]);
                                    outputAns.AnswerCode = Convert.ToInt32(dr["AnswerCode"]);
                                    outputAns.AnswerText = Convert.ToString(dr["AnswerText"]);
                                    outputAns.AllowComment = Convert.ToBoolean(dr["AllowComment"]);
                                    outputAns.AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]);
                                    outputAns.MandateComment = Convert.ToBoolean(dr["MandateComment"]);
                                    outputAns.MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]);
                                    outputAns.MinimumImages = Convert.ToInt32(dr["MinimumImages"]);
                                    outputAns.MaximumImages = Convert.ToInt32(dr["MaximumImages"]);
                                    outputAns.DynamicDataSourceId = Convert.ToInt32(dr["DynamicDataSourceID"]);
                                    outputAns.StaticDataSourceName = dr["StaticDataSourceName"] == null ? "" : Convert.ToString(dr["StaticDataSourceName"]);
                                    outputAns.AutoPopulateFieldName = dr["AutopopulateFiledName"] == null ? "" : Convert.ToString(dr["AutopopulateFiledName"]);
                                    outputAns.AllowVideo = Convert.ToBoolean(dr["AllowVideo"]);
                                    outputAns.MinimumVideos = Convert.ToInt32(dr["MinimumVideos"]);
                                    outputAns.MaximumVideos = Convert.ToInt32(dr["MaximumVideos"]);
                                    outputAns.MandateVideo = Convert.ToBoolean(dr["MandateVideo"]);
                                    outputAns.AllowDocument = Convert.ToBoolean(dr["AllowDocument"]);
                                    outputAns.MinimumDocument = Convert.ToInt32(dr["MinimumDocs"]);
                                    outputAns.MaximumDocument = Convert.ToInt32(dr["MaximumDocs"]);
                                    outputAns.MandateDocument = Convert.ToBoolean(dr["MandateDocument"]);
                                    // DBNull becomes an empty string through ToString, so a null
                                    // or empty MandateSOSegment gives false; any other value goes
                                    // through Convert.ToBoolean.
                                    outputAns.MandateSOSegment = dr["MandateSOSegment"] == null || dr["MandateSOSegment"].ToString() == "" ? false : Convert.ToBoolean(dr["MandateSOSegment"]);
                                    outputAns.ParamVal = dr["ParamVal"].ToString();

                                    lstOutputAnswers.Add(outputAns);
                                    tempDesign.question.listAnswers = lstOutputAnswers;
                                    // AnswerTypeId ends as the last answer row's type, and the
                                    // nesting pass tests that value against 15.
                                    tempDesign.question.AnswerTypeId = outputAns.AnswerTypeId;
                                }
                            }

                            if (dr.NextResult())
                            {
                                List<PropertyMappings> lstPropetyMappings = new List<PropertyMappings>();
                                while (dr.Read())
                                {
                                    PropertyMappings addPropetyMappings = new PropertyMappings();
                                    addPropetyMappings.PropId = Convert.ToInt32(dr["PropId"]);
                                    addPropetyMappings.PropertyName = Convert.ToString(dr["PropertyName"]);
                                    addPropetyMappings.ControlId = Convert.ToInt32(dr["ControlId"]);
                                    addPropetyMappings.IsQuestionProp = Convert.ToBoolean(dr["IsQuestionProp"]);
                                    addPropetyMappings.VisibilityStatus = Convert.ToBoolean(dr["VisibilityStatus"]);
                                    lstPropetyMappings.Add(addPropetyMappings);
                                }
                                // Replaced on each iteration, so the result keeps the mappings
                                // from the last call, as with file types below.
                                tempDesign.listPropertyMappings = lstPropetyMappings;
                            }

                            if (dr.NextResult())
                            {
                                List<FileTypes> lstFileType = new List<FileTypes>();
                                while (dr.Read())
                                {
                                    FileTypes addFileType = new FileTypes();
                                    addFileType.FileTypeId = Convert.ToInt32(dr["FileTypeId"]);
                                    addFileType.FileTypeName = Convert.ToString(dr["FileTypeName"]);
                                    addFileType.FileTypeDesc = Convert.ToString(dr["FileTypeDesc"]);
                                    addFileType.FileTypeCategory = Convert.ToString(dr["FileTypeCategory"]);
                                    lstFileType.Add(addFileType);
                                }
                                tempDesign.listFileType = lstFileType;
                            }
                        }
                    }
                    // Added even when the reader returned nothing. In that case it is the new
                    // Question made at the start of the iteration, with default fields.
                    lstCoreQuestion.Add(outputQue);
                }

                List<Question> matrixQuestion = new List<Question>();
                List<Question> childQuestions = new List<Question>();

                // Same nesting pass as InsertQuestionAnswer, run over the questions read back.
                for (int i = 0; i < lstCoreQuestion.Count(); i++)
                {
                    if (lstCoreQuestion[i].AnswerTypeId == 15)
                    {
                        matrixQuestion.Add(lstCoreQuestion[i]);
                    }
                    if (lstCoreQuestion[i].ParentQuestion != 0)
                    {
                        childQuestions.Add(lstCoreQuestion[i]);
                    }
                }

                for (int j = 0; j < matrixQuestion.Count(); j++)
                {
                    List<Question> childqs = new List<Question>();
                    for (int k = 0; k < childQuestions.Count(); k++)
                    {
                        if (matrixQuestion[j].QuestionId == childQuestions[k].ParentQuestion)
                        {
                            childqs.Add(childQuestions[k]);
                            lstCoreQuestion.RemoveAt(lstCoreQuestion.FindIndex(x => x.QuestionId == childQuestions[k].QuestionId));
                        }
                        // Children are sorted by QuestionId. The sort runs on every inner
                        // iteration, but only the final result is kept. Example: matches found as
                        // 52 and then 50 give [50, 52].
                        childqs = childqs.OrderBy(o => o.QuestionId).ToList();
                        matrixQuestion[j].listChildQuestion = childqs;
                    }
                    // FindIndex must find the question; RemoveAt(-1) would throw
                    // ArgumentOutOfRangeException.
                    lstCoreQuestion.RemoveAt(lstCoreQuestion.FindIndex(x => x.QuestionId == matrixQuestion[j].QuestionId));
                    lstCoreQuestion.Add(matrixQuestion[j]);
                }
                // The final order is by Sequence, and OrderBy is stable, so equal Sequence values
                // keep the order left by the moves above. Example: sequences 3, 1, 2 become 1, 2,
                // 3, with a type-15 question placed by its own Sequence and its children inside
                // it.
                lstCoreQuestion = lstCoreQuestion.OrderBy(o => o.Sequence).ToList();
                tempDesign.listQuestion = lstCoreQuestion;
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return tempDesign;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), listAnsIn, listQuestions);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Delete to Group by question id
        /// </summary>
        /// <param name="QuestionId"></param>
        /// <returns cref="Boolean"></returns>
        public bool DeleteQuestionAnswer(int QuestionId, string TenantCode, int moduleId, string currentUser)
        {
            // Runs DeleteQuestionAnswer for QuestionId. Returns true only when
            // DBHelper.ExecuteNonQuery reports a count above 0; a count of 0 or a negative count
            // gives false. The start entry carries moduleId, while the end and exception entries
            // use 0.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(TenantCode, "api") && NLogger.CheckUserTraceNLog(TenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // Only QuestionId is serialized; TenantCode, moduleId and currentUser are left
                    // out.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), QuestionId);
                    NLogger.AddLogDetails(moduleId, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }

                bool delete = false;
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.QuestionId, QuestionId)
                };


                // The decision rests on the returned count alone; no rows are read.
                if (dbhelper.ExecuteNonQuery(DBPropertyLocal.DeleteQuestionAnswer, parameters, CommandType.StoredProcedure) > 0)
                {
                    delete = true;
                }
                else
                {
                    delete = false;
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return delete;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Here the parameters are serialized without the QuestionId value, unlike
                        // in the start entry.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Update Template Description by template id
        /// </summary>
        /// <param name="TemplateId, Template Description"></param>
        /// <returns cref="string"></returns>

        public string UpdateTemplateDesc(int TempId, string TempDesc, string TenantCode, string ModifiedBy)
        {
            // Saves TempDesc for TempId through UpdateTemplateDesc and returns the description
            // read back. With no rows or a null reader it returns the TempDesc it was given; with
            // several rows the last one wins.
            try
            {
                // ModifiedBy serves as the user for tracing and logging, with null mapped to an
                // empty string.
                bool addNLog = NLogger.CheckEnableNLog(TenantCode, "api") && NLogger.CheckUserTraceNLog(TenantCode, ModifiedBy != null ? ModifiedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), TempId, TempDesc);
                    NLogger.AddLogDetails(0, TenantCode, ModifiedBy != null ? ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }

                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, TempId),
                    dbhelper.GetParameter(DBParameterLocal.TemplateDesc, TempDesc),
                    dbhelper.GetParameter(DBParameterLocal.ModifiedBy, ModifiedBy)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.UpdateTemplateDesc, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Reassigning the parameter makes the value read back the return
                            // value.
                            TempDesc = dr["TemplateDesc"].ToString();
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, TenantCode, ModifiedBy != null ? ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return TempDesc;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), TempId, TempDesc);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, TenantCode, ModifiedBy != null ? ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Gets all answer categories.
        /// </summary>
        /// <returns>List of answer categories types.</returns>
        public List<AnswerCategory> GetAnswerCategories(AnswerType answerType)
        {
            // Lists answer categories for answerType.AnswerTypeId through GetAnswerCategories. An
            // empty result or a null reader gives an empty list.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(answerType.TenantCode, "api") && NLogger.CheckUserTraceNLog(answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), answerType);
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                List<AnswerCategory> lstAnswerCategory = new List<AnswerCategory>();
                AnswerCategory addAnswerCategory;
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(answerType.TenantCode), DBHelper.DatabaseType.SQLSERVER);

                // Only AnswerTypeId is sent; TemplateId and the other fields of answerType are not
                // used.
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.AnswerTypeId, answerType.AnswerTypeId)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetAnswerCategories, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            addAnswerCategory = new AnswerCategory();
                            addAnswerCategory.AnswerCategoryId = Convert.ToInt32(dr["AnswerCategoryID"]);
                            addAnswerCategory.AnswerCategoryName = dr["AnswerCategoryName"].ToString();
                            lstAnswerCategory.Add(addAnswerCategory);
                        }
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }

                return lstAnswerCategory;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(answerType.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), answerType);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Update Template Name by template id
        /// </summary>
        /// <param name="TemplateId, Template Name"></param>
        /// <returns cref="TemplateDesign"></returns>
        public TemplateDesign UpdateTemplateName(TemplateDesign tempDesign)
        {
            // Saves tempDesign.TemplateName through UpdateTemplateName and returns the same
            // tempDesign instance. TemplateName is replaced by the last value read back; every
            // other field comes back as passed in.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tempDesign.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempDesign.TenantCode, tempDesign.currentUser != null ? tempDesign.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempDesign);
                    NLogger.AddLogDetails(0, tempDesign.TenantCode, tempDesign.currentUser != null ? tempDesign.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tempDesign.TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, tempDesign.TemplateId),
                    dbhelper.GetParameter(DBParameterLocal.TemplateName, tempDesign.TemplateName),
                    dbhelper.GetParameter(DBParameterLocal.ModifiedBy, tempDesign.ModifiedBy)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.UpdateTemplateName, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // With no rows the caller's TemplateName stays as sent.
                            tempDesign.TemplateName = dr["TemplateName"].ToString();
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tempDesign.TenantCode, tempDesign.currentUser != null ? tempDesign.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return tempDesign;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tempDesign.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempDesign);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tempDesign.TenantCode, tempDesign.currentUser != null ? tempDesign.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Update Section Name by question category id
        /// </summary>
        /// <param name="questioncategoryId, questionCategoryName"></param>
        /// <returns cref="QuestionCategory"></returns>
        public QuestionCategory UpdateSectionName(QuestionCategory queCat)
        {
            // Sends the name and description of queCat and writes both values read back from the
            // last row onto the same object, which is returned. With no rows queCat comes back
            // unchanged.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(queCat.TenantCode, "api") && NLogger.CheckUserTraceNLog(queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), queCat);
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(queCat.TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, queCat.QuestionCategoryId),
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryName, queCat.QuestionCategoryName),
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryDesc, queCat.QuestionCategoryDesc),
                    dbhelper.GetParameter(DBParameterLocal.ModifiedBy, queCat.ModifiedBy)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.UpdateSectionName, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Both fields are overwritten together from one row, so name and
                            // description always come from the same row.
                            queCat.QuestionCategoryName = dr["QuestionCategoryName"].ToString();
                            queCat.QuestionCategoryDesc = dr["QuestionCategoryDesc"].ToString();
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return queCat;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(queCat.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), queCat);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Question Category save to db and fill the object with Question Category
        /// </summary>
        /// <param name="FormEngineModel.QuestionCategory.QuestionCategory"></param>
        /// <returns>returns FormEngineModel.QuestionCategory.QuestionCategory</returns>
        public QuestionCategory InsertQuestionCategory(QuestionCategory QueCategory)
        {
            // Inserts a section through InsertQuestionCategory and returns a new QuestionCategory
            // holding only the id, name, Sequence and Parent read back. TenantCode and the other
            // input fields are not carried over. With no rows the returned object holds a new
            // QuestionCategory's defaults.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(QueCategory.TenantCode, "api") && NLogger.CheckUserTraceNLog(QueCategory.TenantCode, QueCategory.currentUser != null ? QueCategory.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), QueCategory);
                    NLogger.AddLogDetails(0, QueCategory.TenantCode, QueCategory.currentUser != null ? QueCategory.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                QuestionCategory outputQueCategory = new QuestionCategory();
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(QueCategory.TenantCode), DBHelper.DatabaseType.SQLSERVER);
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryName, QueCategory.QuestionCategoryName),
                    dbhelper.GetParameter(DBParameterLocal.Sequence, QueCategory.Sequence),
                    dbhelper.GetParameter(DBParameterLocal.Parent, QueCategory.Parent),
                    dbhelper.GetParameter(DBParameterLocal.CreatedBy, QueCategory.CreatedBy),
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, QueCategory.TemplateId)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.InsertQuestionCategory, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // The new section id comes only from this row, so callers must read it
                            // from the returned object, not from the input.
                            outputQueCategory.QuestionCategoryId = Convert.ToInt32(dr["QuestionCategoryID"]);
                            outputQueCategory.QuestionCategoryName = dr["QuestionCategoryName"].ToString();
                            outputQueCategory.Sequence = Convert.ToInt32(dr["Sequence"]);
                            outputQueCategory.Parent = Convert.ToInt32(dr["Parent"]);
                        }
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, QueCategory.TenantCode, QueCategory.currentUser != null ? QueCategory.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }

                return outputQueCategory;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(QueCategory.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), QueCategory);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, QueCategory.TenantCode, QueCategory.currentUser != null ? QueCategory.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Delete ti del question category by question category id
        /// </summary>
        /// <param name="QuestionCategoryId"></param>
        /// <returns cref="Boolean"></returns

        public bool DeleteQuestionCategory(int QuestionCategoryId, string TenantCode, string currentUser)
        {
            // Deletes section QuestionCategoryId through DeleteQuestionCategory. As in
            // DeleteQuestionAnswer, the result is true only when the reported count is above 0.
            bool delete = false;
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(TenantCode, "api") && NLogger.CheckUserTraceNLog(TenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), QuestionCategoryId);
                    NLogger.AddLogDetails(0, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, QuestionCategoryId)
                };

                if (dbhelper.ExecuteNonQuery(DBPropertyLocal.DeleteQuestionCategory, parameters, CommandType.StoredProcedure) > 0)
                {
                    delete = true;
                }
                else
                {
                    delete = false;
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return delete;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), QuestionCategoryId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Used to Retrieve Search Options from table
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns>List<SelectListItem> list of search fields from table</returns>
        public List<SelectListItem> GetSearchOptions(string tenantCode)
        {
            // Builds select-list items from the search fields in the tenant's local repository.
            // Text is FieldName and Value is SearchId as a string. It writes no log entries, and
            // the catch block only rethrows.
            try
            {
                // cs.SetContext(tenantCode) supplies the context for LocalRepository; this is the
                // only method here that bypasses DBHelper.
                LocalRepository localRepo = new LocalRepository(cs.SetContext(tenantCode));
                List<SelectListItem> lstSearchFields = new List<SelectListItem>();
                var searchOptions = localRepo.GetSearchFields();
                // A null or empty set of search fields gives an empty list.
                if (searchOptions != null && searchOptions.Count() > 0)
                {
                    foreach (var searchField in searchOptions)
                    {
                        lstSearchFields.Add(new SelectListItem() { Text = searchField.FieldName, Value = searchField.SearchId.ToString() });
                    }
                }
                return lstSearchFields;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update question category by question category id
        /// </summary>
        /// <param name="QuestionCategoryId"></param>
        /// <returns cref="Boolean"></returns

        public QuestionCategory UpdateQuestionCategory(QuestionCategory queCategory)
        {
            // Updates a section's name, Sequence and Parent through UpdateQuestionCategory and
            // copies the values read back onto queCategory, which is returned. It writes no log
            // entries; errors are only rethrown.
            try
            {
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(queCategory.TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, queCategory.QuestionCategoryId),
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryName, queCategory.QuestionCategoryName),
                    dbhelper.GetParameter(DBParameterLocal.Sequence, queCategory.Sequence),
                    dbhelper.GetParameter(DBParameterLocal.Parent, queCategory.Parent),
                    dbhelper.GetParameter(DBParameterLocal.ModifiedBy, queCategory.ModifiedBy)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.UpdateQuestionCategory, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            queCategory.QuestionCategoryName = dr["QuestionCategoryName"].ToString();
                            queCategory.Sequence = Convert.ToInt32(dr["Sequence"]);
                            // Parent must be non-null in the row; Convert.ToInt32 throws
                            // InvalidCastException on DBNull.
                            queCategory.Parent = Convert.ToInt32(dr["Parent"]);
                        }
                    }
                }
                return queCategory;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get Question and answers details
        /// </summary>
        /// <param name="queId">Question Id</param>
        /// <returns cref="TemplateDesign">return question and answers details, properties and file types</returns>
        public TemplateDesign GetQueAnsByQueId(int queId, string tenantCode, string currentUser, int moduleId)
        {
            // Loads question queId and every question that GetChildQueByParQueId returns for it,
            // each with its answers, then nests children under type-15 questions. The property
            // mappings and file types in the result are those returned for the last question
            // loaded.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), queId);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                TemplateDesign fillTemplate = new TemplateDesign();
                Question addQuestion = new Question();
                this.tenantHelper = new TenantHelper();
                // Tenant data is fetched once, and a single DBHelper serves the child lookup and
                // every per-question call.
                TenantData tenantData = this.tenantHelper.GetTenantData(tenantCode);
                Answer addAnswer;
                List<Question> lstQuestion = new List<Question>();
                DBHelper dbhelper = new DBHelper(tenantData, DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> param = new List<DbParameter>
                    {
                        dbhelper.GetParameter(DBParameterLocal.QuestionId, queId)
                    };
                // The requested question comes first, followed by the child ids in procedure
                // order. Example: queId 10 with children 11 and 12 gives [10, 11, 12], with one
                // GetQueAnsByQueId call for each.
                List<int> lstChildQue = new List<int>();
                lstChildQue.Add(queId);
                // drg is disposed before the per-question loop starts, so the readers from this
                // DBHelper are open one at a time.
                using (DbDataReader drg = dbhelper.GetDataReader(DBPropertyLocal.GetChildQueByParQueId, param, CommandType.StoredProcedure))
                {
                    if (drg != null && drg.HasRows)
                    {
                        while (drg.Read())
                        {
                            lstChildQue.Add(Convert.ToInt32(drg["QuestionId"]));
                        }
                    }
                }
                for (int qst = 0; qst < lstChildQue.Count(); qst++)
                {
                    List<Answer> lstAnswer = new List<Answer>();
                    List<DbParameter> parameters = new List<DbParameter>
                    {
                        dbhelper.GetParameter(DBParameterLocal.QuestionId, lstChildQue[qst])
                    };
                    using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetQueAnsByQueId, parameters, CommandType.StoredProcedure))
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // Index qst matches lstChildQue only when every call returns exactly
                            // one question row. lstQuestion grows by one per row, and the answers
                            // below are attached by position through lstQuestion[qst].
                            while (dr.Read())
                            {
                                addQuestion = new Question();
                                addQuestion.QuestionId = Convert.ToInt32(dr["QuestionId"]);
                                addQuestion.QuestionText = dr["QuestionText"].ToString();
                                addQuestion.QuestionCategoryId = Convert.ToInt32(dr["QuestionCategoryId"]);
                                addQuestion.AllowComment = Convert.ToBoolean(dr["AllowComment"]);
                                addQuestion.AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]);
                                addQuestion.MandateComment = Convert.ToBoolean(dr["MandateComment"]);
                                addQuestion.MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]);
                                addQuestion.MandateAnswer = Convert.ToBoolean(dr["MandateAnswer"]);
                                addQuestion.MinimumImages = Convert.ToInt32(dr["MinimumImages"]);
                                addQuestion.MaximumImages = Convert.ToInt32(dr["MaximumImages"]);
                                addQuestion.MinimumVideos = Convert.ToInt32(dr["MinimumVideos"]);
                                addQuestion.MaximumVideos = Convert.ToInt32(dr["MaximumVideos"]);
                                addQuestion.MinimumDocs = Convert.ToInt32(dr["MinimumDocs"]);
                                addQuestion.MaximumDocs = Convert.ToInt32(dr["MaximumDocs"]);
                                addQuestion.MandateSign = Convert.ToBoolean(dr["MandateSignature"]);
                                addQuestion.MandateSignName = Convert.ToBoolean(dr["MandateSignatureName"]);
                                addQuestion.Sequence = Convert.ToInt32(dr["Sequence"]);
                                addQuestion.IsPrint = Convert.ToBoolean(dr["IsPrint"]);
                                addQuestion.IsReadOnly = Convert.ToBoolean(dr["IsReadOnly"]);
                                addQuestion.HiddenOnForm = Convert.ToBoolean(dr["HiddenOnForm"]);
                                addQuestion.HiddenOnReport = Convert.ToBoolean(dr["HiddenOnReport"]);
                                addQuestion.IsRepeater = Convert.ToBoolean(dr["IsRepeater"]);
                                // A DBNull RepeaterParent becomes 0. The other integer and boolean
                                // columns must be non-null.
                                addQuestion.RepeaterParent = dr["RepeaterParent"] == DBNull.Value ? 0 : Convert.ToInt32(dr["RepeaterParent"]);
                                addQuestion.ParentQuestion = Convert.ToInt32(dr["ParentQuestion"]);
                                addQuestion.ParentAnswer = Convert.ToInt32(dr["ParentAnswer"]);
                                addQuestion.AnsFormatting = Convert.ToInt32(dr["AnsFormatting"]);
                                addQuestion.MaxSizeDuration = Convert.ToString(dr["MaxSizeDuration"]);
                                addQuestion.FileTypes = Convert.ToString(dr["FileTypes"]);
                                addQuestion.AllowVideo = Convert.ToBoolean(dr["AllowVideo"]);
                                addQuestion.AllowDocument = Convert.ToBoolean(dr["AllowDocument"]);
                                addQuestion.MandateVideo = Convert.ToBoolean(dr["MandateVideo"]);
                                addQuestion.MandateDocument = Convert.ToBoolean(dr["MandateDocument"]);
                                addQuestion.SearchId = Convert.ToInt32(dr["SearchId"]);
                                addQuestion.MaxCharAnsTextBox = dr["MaxCharAnsTextBox"].ToString();
                                addQuestion.IsSignLayoutVisible = Convert.ToBoolean(dr["IsSignLayoutVisible"]);
                                addQuestion.CtrlHrefLink = dr["Hyperlink"].ToString();
                                lstQuestion.Add(addQuestion);
                            }
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    addAnswer = new Answer();
                                    addAnswer.AnswerId = Convert.ToInt32(dr["AnswerId"]);
                                    addAnswer.QuestionId = Convert.ToInt32(dr["QuestionId"]);
                                    addAnswer.AnswerTypeId = Convert.ToInt32(dr["AnswerTypeId"]);
                                    addAnswer.AnswerCode = Convert.ToInt32(dr["AnswerCode"]);
                                    addAnswer.AnswerText = Convert.ToString(dr["AnswerText"]);
                                    addAnswer.AllowComment = Convert.ToBoolean(dr["AllowComment"]);
                                    addAnswer.AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]);
                                    addAnswer.MandateComment = Convert.ToBoolean(dr["MandateComment"]);
                                    addAnswer.MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]);
                                    addAnswer.MinimumImages = Convert.ToInt32(dr["MinimumImages"]);
                                    addAnswer.MaximumImages = Convert.ToInt32(dr["MaximumImages"]);
                                    addAnswer.DynamicDataSourceId = Convert.ToInt32(dr["DynamicDataSourceID"]);
                                    addAnswer.StaticDataSourceName = dr["StaticDataSourceName"] == null ? "" : Convert.ToString(dr["StaticDataSourceName"]);
                                    addAnswer.AutoPopulateFieldName = dr["AutopopulateFiledName"] == null ? "" : Convert.ToString(dr["AutopopulateFiledName"]);
                                    addAnswer.AllowVideo = Convert.ToBoolean(dr["AllowVideo"]);
                                    addAnswer.MinimumVideos = Convert.ToInt32(dr["MinimumVideos"]);
                                    addAnswer.MaximumVideos = Convert.ToInt32(dr["MaximumVideos"]);
                                    addAnswer.MandateVideo = Convert.ToBoolean(dr["MandateVideo"]);
                                    addAnswer.AllowDocument = Convert.ToBoolean(dr["AllowDocument"]);
                                    addAnswer.MinimumDocument = Convert.ToInt32(dr["MinimumDocs"]);
                                    addAnswer.MaximumDocument = Convert.ToInt32(dr["MaximumDocs"]);
                                    addAnswer.MandateDocument = Convert.ToBoolean(dr["MandateDocument"]);
                                    // DBNull.ToString gives an empty string, so a null or empty
                                    // MandateSOSegment becomes false.
                                    if (dr["MandateSOSegment"] == null || dr["MandateSOSegment"].ToString() == "")
                                    {
                                        addAnswer.MandateSOSegment = false;
                                    }
                                    else
                                    {
                                        addAnswer.MandateSOSegment = Convert.ToBoolean(dr["MandateSOSegment"]);
                                    }
                                    addAnswer.ParamVal = dr["ParamVal"].ToString();
                                    lstAnswer.Add(addAnswer);
                                    // AnswerTypeId ends as the last answer's type, and the nesting
                                    // pass below tests that value.
                                    lstQuestion[qst].AnswerTypeId = addAnswer.AnswerTypeId;
                                    lstQuestion[qst].listAnswers = lstAnswer;
                                }
                            }

                            if (dr.NextResult())
                            {
                                List<PropertyMappings> lstPropetyMappings = new List<PropertyMappings>();
                                while (dr.Read())
                                {
                                    PropertyMappings addPropetyMappings = new PropertyMappings();
                                    addPropetyMappings.PropId = Convert.ToInt32(dr["PropId"]);
                                    addPropetyMappings.PropertyName = Convert.ToString(dr["PropertyName"]);
                                    addPropetyMappings.ControlId = Convert.ToInt32(dr["ControlId"]);
                                    addPropetyMappings.IsQuestionProp = Convert.ToBoolean(dr["IsQuestionProp"]);
                                    addPropetyMappings.VisibilityStatus = Convert.ToBoolean(dr["VisibilityStatus"]);
                                    lstPropetyMappings.Add(addPropetyMappings);
                                }
                                // Replaced for each question, so the mappings and file types
                                // returned come from the last id in lstChildQue.
                                fillTemplate.listPropertyMappings = lstPropetyMappings;
                            }

                            if (dr.NextResult())
                            {
                                List<FileTypes> lstFileType = new List<FileTypes>();
                                while (dr.Read())
                                {
                                    FileTypes addFileType = new FileTypes();
                                    addFileType.FileTypeId = Convert.ToInt32(dr["FileTypeId"]);
                                    addFileType.FileTypeName = Convert.ToString(dr["FileTypeName"]);
                                    addFileType.FileTypeDesc = Convert.ToString(dr["FileTypeDesc"]);
                                    addFileType.FileTypeCategory = Convert.ToString(dr["FileTypeCategory"]);
                                    lstFileType.Add(addFileType);
                                }
                                fillTemplate.listFileType = lstFileType;
                            }
                        }
                    }
                }
                // Same nesting pass as InsertQuestionAnswer. Example: 10 of type 15, with 11 and
                // 12 having ParentQuestion 10, ends as a single top-level question 10 with
                // listChildQuestion [11, 12].
                List<Question> matrixQuestion = new List<Question>();
                List<Question> childQuestions = new List<Question>();

                for (int i = 0; i < lstQuestion.Count(); i++)
                {
                    if (lstQuestion[i].AnswerTypeId == 15)
                    {
                        matrixQuestion.Add(lstQuestion[i]);
                    }
                    if (lstQuestion[i].ParentQuestion != 0)
                    {
                        childQuestions.Add(lstQuestion[i]);
                    }
                }

                for (int j = 0; j < matrixQuestion.Count(); j++)
                {
                    List<Question> childqs = new List<Question>();
                    for (int k = 0; k < childQuestions.Count(); k++)
                    {
                        if (matrixQuestion[j].QuestionId == childQuestions[k].ParentQuestion)
                        {
                            childqs.Add(childQuestions[k]);
                            lstQuestion.RemoveAt(lstQuestion.FindIndex(x => x.QuestionId == childQuestions[k].QuestionId));
                        }
                        matrixQuestion[j].listChildQuestion = childqs;
                    }
                    // The type-15 question moves to the end of lstQuestion.
                    lstQuestion.RemoveAt(lstQuestion.FindIndex(x => x.QuestionId == matrixQuestion[j].QuestionId));
                    lstQuestion.Add(matrixQuestion[j]);
                }

                // There is no Sequence sort here; questions keep load order, with type-15
                // questions moved to the end.
                fillTemplate.listQuestion = lstQuestion;
                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return fillTemplate;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), queId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }                
                throw;
            }
        }

        /// <summary>
        /// Gets the template content
        /// </summary>
        /// <param name="tempId">Template id</param>
        /// <param name="sectionId">Section/Question Category Id</param>
        /// <returns cref="TemplateContent" />Returns template name, description and list of question</returns>
        public TemplateContent GetTemplateData(int tempId, int sectionId, string tenantCode, int moduleId, string currentUser)
        {
            // Loads one section of a template. GetQueIdByTempId supplies the section name, the
            // template description and the question ids, and each id is then loaded through
            // GetQueAnsByQueId. The questions are nested under type-15 parents and sorted by
            // Sequence into a new TemplateContent.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempId, sectionId);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }

                TemplateContent output = new TemplateContent();
                List<Question> lstQuestion = new List<Question>();
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);
                // Question ids from the third result set, in procedure order.
                List<int> lstQueId = new List<int>();

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, tempId),
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, sectionId)
                };
                
                // Three result sets: section name, template description and question ids. All
                // three are read only when the first has rows, so a call with no name row returns
                // an output with no description and no questions.
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetQueIdByTempId, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // With several rows the last name wins; the same holds for
                            // TemplateDesc below.
                            output.QuestionCategoryName = Convert.ToString(dr["QuestionCategoryName"]);

                        }
                        if (dr.NextResult())
                        {
                            while (dr.Read())
                            {
                                output.TemplateDesc = Convert.ToString(dr["TemplateDesc"]);
                            }
                        }
                        if (dr.NextResult())
                        {
                            while (dr.Read())
                            {
                                // Each id is loaded separately below, so n ids mean n more
                                // procedure calls.
                                lstQueId.Add(Convert.ToInt32(dr["QuestionId"]));
                            }
                        }
                    }
                }
                // One empty list, created once and assigned to listChildQuestion of every question
                // that has answers. Those questions share the same list instance until the nesting
                // pass gives type-15 parents their own lists.
                List<Question> lstChildQue = new List<Question>();
                for (int i = 0; i < lstQueId.Count; i++)
                {
                    Question queOutput = new Question();
                    List<Answer> lstOutputAnswers = new List<Answer>();
                    List<DbParameter> param = new List<DbParameter>
                    {
                        dbhelper.GetParameter(DBParameterLocal.QuestionId, lstQueId[i])
                    };
                    // Only the question and answer sets are read here; the property mapping and
                    // file type sets that GetQueAnsByQueId reads from this procedure are not read.
                    using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetQueAnsByQueId, param, CommandType.StoredProcedure))
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // Unlike GetQueAnsByQueId, this mapping reads IsParent and leaves
                                // out ParentAnswer, SearchId, HiddenOnForm, HiddenOnReport,
                                // MaxCharAnsTextBox and IsSignLayoutVisible.
                                queOutput = new Question
                                {
                                    QuestionId = Convert.ToInt32(dr["QuestionId"]),
                                    QuestionText = dr["QuestionText"].ToString(),
                                    QuestionCategoryId = Convert.ToInt32(dr["QuestionCategoryId"]),
                                    AllowComment = Convert.ToBoolean(dr["AllowComment"]),
                                    AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]),
                                    MandateComment = Convert.ToBoolean(dr["MandateComment"]),
                                    MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]),
                                    MandateAnswer = Convert.ToBoolean(dr["MandateAnswer"]),
                                    MinimumImages = Convert.ToInt32(dr["MinimumImages"]),
                                    MaximumImages = Convert.ToInt32(dr["MaximumImages"]),
                                    MinimumVideos = Convert.ToInt32(dr["MinimumVideos"]),
                                    MaximumVideos = Convert.ToInt32(dr["MaximumVideos"]),
                                    MinimumDocs = Convert.ToInt32(dr["MinimumDocs"]),
                                    MaximumDocs = Convert.ToInt32(dr["MaximumDocs"]),
                                    Sequence = Convert.ToInt32(dr["Sequence"]),
                                    IsPrint = Convert.ToBoolean(dr["IsPrint"]),
                                    IsReadOnly = Convert.ToBoolean(dr["IsReadOnly"]),
                                    MandateSign = Convert.ToBoolean(dr["MandateSignature"]),
                                    MandateSignName = Convert.ToBoolean(dr["MandateSignatureName"]),
                                    ParentQuestion = Convert.ToInt32(dr["ParentQuestion"]),
                                    AnsFormatting = Convert.ToInt32(dr["AnsFormatting"]),
                                    MaxSizeDuration = Convert.ToString(dr["MaxSizeDuration"]),
                                    FileTypes = Convert.ToString(dr["FileTypes"]),
                                    IsParent = Convert.ToBoolean(dr["IsParent"]),
                                    AllowVideo = Convert.ToBoolean(dr["AllowVideo"]),
                                    AllowDocument = Convert.ToBoolean(dr["AllowDocument"]),
                                    MandateVideo = Convert.ToBoolean(dr["MandateVideo"]),
                                    MandateDocument = Convert.ToBoolean(dr["MandateDocument"]),
                                    IsRepeater = Convert.ToBoolean(dr["IsRepeater"]),
                                    RepeaterParent = dr["RepeaterParent"] == DBNull.Value ? 0 : Convert.ToInt32(dr["RepeaterParent"]),
                                    CtrlHrefLink = dr["Hyperlink"].ToString()
                                };                             
                            }
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    // Answers here carry no AnswerCode, ParamVal, MandateSOSegment
                                    // or document settings; those keep a new Answer's defaults.
                                    Answer ansOutput = new Answer()
                                    {
                                        AnswerId = Convert.ToInt32(dr["AnswerId"]),
                                        QuestionId = Convert.ToInt32(dr["QuestionId"]),
                                        AnswerTypeId = Convert.ToInt32(dr["AnswerTypeId"]),
                                        AnswerText = Convert.ToString(dr["AnswerText"]),
                                        AllowComment = Convert.ToBoolean(dr["AllowComment"]),
                                        AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]),
                                        AllowVideo = Convert.ToBoolean(dr["AllowVideo"]),                                        
                                        MandateComment = Convert.ToBoolean(dr["MandateComment"]),
                                        MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]),
                                        MandateVideo = Convert.ToBoolean(dr["MandateVideo"]),
                                        MinimumImages = Convert.ToInt32(dr["MinimumImages"]),
                                        MaximumImages = Convert.ToInt32(dr["MaximumImages"]),
                                        MinimumVideos = Convert.ToInt32(dr["MinimumVideos"]),
                                        MaximumVideos = Convert.ToInt32(dr["MaximumVideos"]),
                                        DynamicDataSourceId = Convert.ToInt32(dr["DynamicDataSourceID"]),
                                        StaticDataSourceName = Convert.ToString(dr["StaticDataSourceName"]),
                                        AutoPopulateFieldName = Convert.ToString(dr["AutopopulateFiledName"])
                                    };
                                    lstOutputAnswers.Add(ansOutput);
                                    // Runs only when the question has at least one answer row; a
                                    // question without answers keeps a new Question's
                                    // listChildQuestion.
                                    queOutput.listChildQuestion = lstChildQue;
                                    queOutput.listAnswers = lstOutputAnswers;
                                    queOutput.AnswerTypeId = ansOutput.AnswerTypeId;
                                }
                            }
                          
                            // Added once per id when the reader had rows. An id that returns
                            // nothing is skipped, so ids and questions need not line up here.
                            lstQuestion.Add(queOutput);
                        }
                    }
                }
                List<Question> matrixQuestion = new List<Question>();
                List<Question> childQuestions = new List<Question>();

                for (int i = 0; i < lstQuestion.Count(); i++)
                {
                    if (lstQuestion[i].AnswerTypeId == 15)
                    {
                        matrixQuestion.Add(lstQuestion[i]);
                    }
                    if (lstQuestion[i].ParentQuestion != 0)
                    {
                        childQuestions.Add(lstQuestion[i]);
                    }
                }

                for (int j = 0; j < matrixQuestion.Count(); j++)
                {
                    List<Question> childqs = new List<Question>();
                    for (int k = 0; k < childQuestions.Count(); k++)
                    {
                        if (matrixQuestion[j].QuestionId == childQuestions[k].ParentQuestion)
                        {
                            childqs.Add(childQuestions[k]);
                            lstQuestion.RemoveAt(lstQuestion.FindIndex(x => x.QuestionId == childQuestions[k].QuestionId));
                        }
                        matrixQuestion[j].listChildQuestion = childqs;
                    }
                    lstQuestion.RemoveAt(lstQuestion.FindIndex(x => x.QuestionId == matrixQuestion[j].QuestionId));
                    lstQuestion.Add(matrixQuestion[j]);
                }
                // Sorted by Sequence after nesting. The sort is stable for equal values, and
                // children stay inside their parent.
                lstQuestion = lstQuestion.OrderBy(o => o.Sequence).ToList();
                output.lstQuestion = lstQuestion;
                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }

                return output;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempId, sectionId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }                
                throw;
            }
        }

        /// <summary>
        /// Gets the Question categories by template Id
        /// </summary>
        /// <param name="tempId">Template id</param>
        /// <returns cref="QuestionCategory" />Returns question categories('S1','S2','S3'...)</returns>

        public List<QuestionCategory> GetQuestionCategoryByTemplateId(int tempId, string tenantCode, int moduleId, string currentUser)
        {
            // Lists the sections of template tempId in procedure order, each with IsSignature
            // false, then flags the section named by the second result set. The list is declared
            // before the try and returned after it; the catch rethrows, so a failed call never
            // reaches that return.
            List<QuestionCategory> lstQuestionCategory = new List<QuestionCategory>();
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempId);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);
                int signatureSectionId = 0;

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, tempId)
                };
              
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetQuestionCategoryByTemplateId, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // IsSignature starts false for every section and is set true
                            // afterwards, only by the SignatureSectionId match below.
                            QuestionCategory QueCat = new QuestionCategory
                            {
                                QuestionCategoryId = Convert.ToInt32(dr["QuestionCategoryId"]),
                                QuestionCategoryName = Convert.ToString(dr["QuestionCategoryName"]),
                                Sequence = Convert.ToInt32(dr["Sequence"]),
                                IsSignature = false
                            };
                            lstQuestionCategory.Add(QueCat);
                        }
                    }

                    // Read even when the first set had no rows. With several rows the last
                    // SignatureSectionId wins.
                    if (dr.NextResult())
                    {
                        while (dr.Read())
                        {
                            signatureSectionId = Convert.ToInt32(dr["SignatureSectionId"]);
                        }
                    }
                }
                // Example: sections 5, 6 and 7 with SignatureSectionId 7 mark only section 7. A
                // value of 0, or an id that matches no section, marks none.
                if (signatureSectionId > 0)
                {
                    foreach (QuestionCategory questionCategory in lstQuestionCategory.Where(x => x.QuestionCategoryId == signatureSectionId))
                    {
                        questionCategory.IsSignature = true;
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return lstQuestionCategory;
        }

        /// <summary>
        /// Update Question Sequence
        /// </summary>
        /// <param name="FormEngineModel.QuestionCategory.Question"></param>
        public void UpdateQuestionSequence(Question que)
        {
            // Moves question que.QuestionId from SourcePos to TargetPos through
            // UpdateQuestionSequence; the count returned is discarded. It writes no log entries,
            // and exceptions are rethrown unchanged.
            try
            {
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(que.TenantCode), DBHelper.DatabaseType.SQLSERVER);
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.QuestionId, que.QuestionId),
                    dbhelper.GetParameter(DBParameterLocal.SourcePos, que.SourcePos),
                    dbhelper.GetParameter(DBParameterLocal.TargetPos, que.TargetPos),
                    dbhelper.GetParameter(DBParameterLocal.ModifiedBy, que.ModifiedBy)
                };

                dbhelper.ExecuteNonQuery(DBPropertyLocal.UpdateQuestionSequence, parameters, CommandType.StoredProcedure);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the Static Data Source
        /// </summary>
        /// <returns cref="StaticDataSource" />Returns the static data source list</returns>
        public List<StaticDataSource> GetStaticDataSource(string tenantCode, int moduleId, string currentUser)
        {
            // Lists static data source names through GetStaticDataSourceName, which is called with
            // a null parameter list. Only DataSourceName is read from each row; an empty result
            // gives an empty list.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                List<StaticDataSource> lstStaticDataSource = new List<StaticDataSource>();
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetStaticDataSourceName, null, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            StaticDataSource staticDataSourceList = new StaticDataSource();
                            staticDataSourceList.StaticDataSourceName = Convert.ToString(dr["DataSourceName"]);
                            lstStaticDataSource.Add(staticDataSourceList);
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return lstStaticDataSource;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Gets the Dynamic Data Source
        /// </summary>
        /// <param name="answerTypeId">answer type id</param>
        /// <returns cref="DynamicDataSource" />Returns the Dynamic data source list</returns>
        public List<DynamicDataSource> GetDynamicDataSource(string answerTypeId, string tenantCode, int moduleId, string currentUser)
        {
            // Lists the dynamic data sources for an answer type and a module through
            // GetDynamicDataSourceName, as pairs of master id and name.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // No argument values are passed in, so the logged input holds only what
                    // GetMethodParameters derives from the method itself.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                List<DynamicDataSource> lstDynamicDataSource = new List<DynamicDataSource>();
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);
              
                // answerTypeId arrives as a string and is passed on as given. moduleId is both a
                // procedure parameter and the module on the log entries.
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.AnswerTypeId, answerTypeId),
                    dbhelper.GetParameter(DBParameterLocal.ModuleId, moduleId)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetDynamicDataSourceName, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            DynamicDataSource dynamicDataSourceList = new DynamicDataSource();
                            dynamicDataSourceList.DynamicDataSourceMasterId = Convert.ToInt32(dr["DynamicDataSourceMasterID"]);
                            dynamicDataSourceList.DynamicDataSourceMasterName = Convert.ToString(dr["DynamicDataSourceMasterName"]);
                            lstDynamicDataSource.Add(dynamicDataSourceList);
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }

                return lstDynamicDataSource;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }                
                throw;
            }
        }

        /// <summary>
        /// Gets the AutoPopulateFieldName Data Source
        /// </summary>
        /// <param name="DynamicDataSourceId">dynamic data source id</param>
        /// <param name="answerTypeId">answer type id</param>
        /// <returns cref="DynamicDataSourceFieldMap" />Returns the AutoPopulateFieldName data source list</returns>
        public List<DynamicDataSourceFieldMap> GetAutoPopulateField(int dynamicDataSourceId, int answerTypeId, string tenantCode, int moduleId, string currentUser)
        {
            // Lists the auto-populate fields for a dynamic data source, an answer type and a
            // module through GetAutoPopulateFieldName. Each row becomes a mapping id, a field name
            // and its AnswerTypeIds text.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                List<DynamicDataSourceFieldMap> lstDynamicDataSourceFieldMapingList = new List<DynamicDataSourceFieldMap>();
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.DynamicDataSourceId, dynamicDataSourceId),
                    dbhelper.GetParameter(DBParameterLocal.AnswerTypeId, answerTypeId),
                    dbhelper.GetParameter(DBParameterLocal.ModuleId, moduleId)
                };
                
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetAutoPopulateFieldName, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            DynamicDataSourceFieldMap dynamicDataSourceFieldMapingList = new DynamicDataSourceFieldMap();
                            dynamicDataSourceFieldMapingList.DynamicSourceFiledMappingId = Convert.ToInt32(dr["DynamicSourceFiledMappingID"]);
                            dynamicDataSourceFieldMapingList.AutopopulateFiledName = Convert.ToString(dr["AutopopulateFiledName"]);
                            // AnswerTypeIds is kept as text; Convert.ToString turns DBNull into an
                            // empty string.
                            dynamicDataSourceFieldMapingList.AnswerTypeIds = dr["AnswerTypeIds"] == null ? "" : Convert.ToString(dr["AnswerTypeIds"]);
                            lstDynamicDataSourceFieldMapingList.Add(dynamicDataSourceFieldMapingList);
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return lstDynamicDataSourceFieldMapingList;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }                
                throw;
            }
        }

        /// <summary>
        /// Deletes one answer by id through DeleteAnswer and returns true when the reported count
        /// is above 0. It writes no log entries; UpdateQuestionAnswer calls it for each id in its
        /// answer delete lists.
        /// </summary>
        public bool DeleteAnswer(int AnswerId, string TenantCode)
        {
            try
            {
                bool delete = false;
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.AnswerId, AnswerId)
                };

                if (dbhelper.ExecuteNonQuery(DBPropertyLocal.DeleteAnswer, parameters, CommandType.StoredProcedure) > 0)
                {
                    delete = true;
                }
                else
                {
                    delete = false;
                }
                return delete;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Check SO segment is available in template using activity name like “VAN_SO” or “Ambient_SO” etc
        /// </summary>
        /// <param name="tempId">Template id</param>
        /// <returns cref="bool" /></returns
        public bool CheckSOConfiguration(int TempId, string TenantCode, int moduleId, string currentUser)
        {
            // Returns true when any activity of template TempId, in the Activity module, matches a
            // key of the service orders' configuration. It returns false otherwise, including when
            // the template has no activity rows.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(TenantCode, "api") && NLogger.CheckUserTraceNLog(TenantCode, currentUser ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), TempId);
                    NLogger.AddLogDetails(moduleId, TenantCode, currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                bool IsSOActivity = false;
                this.tenantHelper = new TenantHelper();
                TenantData tenantData = this.tenantHelper.GetTenantData(TenantCode);
                DBHelper dbhelper = new DBHelper(tenantData, DBHelper.DatabaseType.SQLSERVER);

                // TempId is passed as a string here, unlike the integer TemplateId used elsewhere
                // in this class.
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, TempId.ToString())
                };
               
                int moduleID = 0;
                // One entry per activity row, built from company and activity type.
                List<string> lstSOActivity = new List<string>();
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetTemplateActivityDetails, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Each row yields Company, an underscore and the lower-cased
                            // ActivityTypeName. Example: Company "Depot" and ActivityTypeName
                            // "Van" give "Depot_van"; only the activity part is lower-cased.
                            lstSOActivity.Add(Convert.ToString(dr["Company"]) + "_" + Convert.ToString(dr["ActivityTypeName"]).ToLower());
                            // Taken from every row, so the last row decides which module is
                            // checked below. Convert.ToInt16 throws OverflowException for values
                            // above 32767.
                            moduleID = Convert.ToInt16(dr["ModuleId"]);
                        }
                    }
                }

                // The service orders' configuration is looked up (in the eInspectionPlus database, below) only
                // for templates in the Activity module. Any other module returns false without a second query.
                if (lstSOActivity != null && lstSOActivity.Count > 0 && moduleID == Convert.ToInt16(AppEnums.Module.Activity))
                {
                    // All names go as one string parameter, each quoted and separated by commas.
                    // Example: ["Depot_van", "Depot_ambient"] becomes 'Depot_van','Depot_ambient'.
                    string commaseporatedSO = "'" + string.Join("','", lstSOActivity) + "'";
                    List<DbParameter> param = new List<DbParameter>
                    {                        
                        dbhelper.GetParameter(DBParameterLocal.SOActivity, commaseporatedSO)
                    };                    
                    // The second lookup goes to the eInspectionPlus database, not the tenant database,
                    // through the same tenant data.
                    dbhelper = new DBHelper(tenantData, DBHelper.DatabaseType.eInspectionPlus);
                    // Only the first table of the returned data set is read.
                    DataTable dt = dbhelper.GetDataSet(DBPropertyLocal.getSOConfigDetail, param, 
                        CommandType.StoredProcedure).Tables[0];
                    foreach (string activity in lstSOActivity)
                    {
                        // A match needs a Key that contains the activity string. Contains is
                        // ordinal and case-sensitive, so the activity part of a Key must be lower
                        // case to match. The first match ends the loop, and every Key examined
                        // must be non-null or Contains throws.
                        if (dt.AsEnumerable().Where(dr => dr.Field<string>("Key").Contains(activity)).ToList().Count > 0)
                        {
                            IsSOActivity = true;
                            break;
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, TenantCode, currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                // Also false when the last activity row's module is not Activity.
                return IsSOActivity;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), TempId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(moduleId, TenantCode, currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }                
                throw;
            }
        }

        /// <summary>
        /// Update Form Name by template id
        /// </summary>
        /// <param name="TemplateId, Form Name"></param>
        /// <returns cref="string"></returns>

        public string UpdateFormName(int TempId, string FormName, string TenantCode, string ModifiedBy)
        {
            // Same flow as UpdateTemplateDesc, but FormName is sent as the TemplateName parameter
            // of UpdateFormName and the TemplateName read back is returned. With no rows the input
            // FormName comes back.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(TenantCode, "api") && NLogger.CheckUserTraceNLog(TenantCode, ModifiedBy != null ? ModifiedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), TempId);
                    NLogger.AddLogDetails(0, TenantCode, ModifiedBy != null ? ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }

                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, TempId),
                    dbhelper.GetParameter(DBParameterLocal.TemplateName, FormName),
                    dbhelper.GetParameter(DBParameterLocal.ModifiedBy, ModifiedBy)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.UpdateFormName, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // With several rows the last TemplateName wins.
                            FormName = dr["TemplateName"].ToString();
                        }
                    }
                }
                if (addNLog)
                {
                    // The end entry passes ModifiedBy as it is, while the start and exception
                    // entries map null to an empty string.
                    NLogger.AddLogDetails(0, TenantCode, ModifiedBy, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return FormName;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), TempId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, TenantCode, ModifiedBy != null ? ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Reads the id, name and description of section secId through GetSectionPropBySecId into a
        /// new QuestionCategory. With no rows the object keeps its defaults; with several rows the
        /// last one wins.
        /// </summary>
        public QuestionCategory GetSectionPropBySecId(int secId, string tenantCode, int moduleId, string currentUser)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), secId);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                QuestionCategory queCat = new QuestionCategory();
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, secId)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetSectionPropBySecId, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            queCat.QuestionCategoryId = Convert.ToInt32(dr["QuestionCategoryId"]);
                            queCat.QuestionCategoryName = Convert.ToString(dr["QuestionCategoryName"]);
                            queCat.QuestionCategoryDesc = Convert.ToString(dr["QuestionCategoryDesc"]);
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return queCat;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), secId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Update Description by Question Category(Section) Id
        /// </summary>
        /// <param name="QuestionCategory"></param>
        /// <returns cref="QuestionCategory"></returns>
        public QuestionCategory UpdateSectionDesc(QuestionCategory queCat)
        {
            // Saves queCat.QuestionCategoryDesc through UpdateSectionDesc and writes the
            // description read back onto the same object, which is returned.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(queCat.TenantCode, "api") && NLogger.CheckUserTraceNLog(queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), queCat);
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }

                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(queCat.TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, queCat.QuestionCategoryId),
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryDesc, queCat.QuestionCategoryDesc),
                    dbhelper.GetParameter(DBParameterLocal.ModifiedBy, queCat.ModifiedBy)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.UpdateSectionDesc, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // With no rows the caller's description stays as sent.
                            queCat.QuestionCategoryDesc = dr["QuestionCategoryDesc"].ToString();
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return queCat;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(queCat.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), queCat);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        /// <summary>
        /// Returns the questions that GetQuestionToSetChildQuestion gives for a template, a section
        /// and a parent question id, each with id, text, ParentQuestion and ParentAnswer only.
        /// moduleId goes into the start entry and the logged input but is not sent to the
        /// procedure.
        /// </summary>
        public List<Question> getQuestionsToSetChild(string tenantCode, int templateId, int sectionId, int parentQueId, int moduleId, string currentUser)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), templateId, sectionId, parentQueId, moduleId);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                List<Question> lstQuestions = new List<Question>();
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, templateId),
                    dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, sectionId),
                    dbhelper.GetParameter(DBParameterLocal.ParentQuestion, parentQueId)
                };
                
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetQuestionToSetChildQuestion, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            Question qst = new Question();
                            qst.QuestionId = Convert.ToInt32(dr["questionId"]);
                            qst.QuestionText = Convert.ToString(dr["questionText"]);
                            qst.ParentQuestion = Convert.ToInt32(dr["ParentQuestion"]);
                            qst.ParentAnswer = Convert.ToInt32(dr["ParentAnswer"]);
                            lstQuestions.Add(qst);
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return lstQuestions;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), templateId, sectionId, parentQueId, moduleId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        /// <summary>
        /// Returns the id and text of the questions that GetChildQueByParQueId gives for
        /// parentQueId. GetQueAnsByQueId uses the same procedure to find children, but here
        /// parentQueId itself is not included in the list.
        /// </summary>
        public List<Question> displayChildQuesions(string tenantCode, int parentQueId, int moduleId, string currentUser)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), parentQueId, moduleId);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                List<Question> lstQuestions = new List<Question>();
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.QuestionId, parentQueId)
                };
                
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetChildQueByParQueId, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            Question qst = new Question();
                            qst.QuestionId = Convert.ToInt32(dr["QuestionId"]);
                            qst.QuestionText = Convert.ToString(dr["QuestionText"]);
                            lstQuestions.Add(qst);
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return lstQuestions;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), parentQueId, moduleId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        /// <summary>
        /// Check control exist with questions.
        /// </summary>
        /// <param name="tempId">Template id</param>
        /// <returns cref="bool" /></returns
        public bool CheckControlExist(int AnswerTypeId, int TemplateId, string TenantCode, int ModuleId, string currentUser)
        {
            // Returns true when CheckControlExist yields at least one row for the answer type and
            // template. Every row is read only to count it; the row values are ignored.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(TenantCode, "api") && NLogger.CheckUserTraceNLog(TenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), AnswerTypeId, ModuleId, TemplateId);
                    NLogger.AddLogDetails(ModuleId, TenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }

                bool IsControlExist = false;
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(TenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.AnswerTypeId, AnswerTypeId),
                    dbhelper.GetParameter(DBParameterLocal.TemplateId, TemplateId)
                };
             
                int queRows = 0;
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.CheckControlExist, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Example: three rows give queRows 3 and true; no rows, or a null
                            // reader, give false.
                            queRows = queRows + 1;
                        }
                    }
                }
                if (queRows > 0)
                {
                    IsControlExist = true;
                }
                else
                {
                    IsControlExist = false;
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return IsControlExist;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), AnswerTypeId, ModuleId, TemplateId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, TenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Update Section Sequenece
        /// </summary>
        /// <param name="lstQuestionCategory"></param>
        public void UpdateSectionSequence(List<QuestionCategory> lstQuestionCategory, int moduleId, string currentUser)
        {
            // Writes a Sequence for each section in lstQuestionCategory, with one
            // UpdateSectionSequence call per section on a shared DBHelper. The list must be
            // non-empty, and every section is taken to belong to the tenant of the first element.
            // An empty list throws ArgumentOutOfRangeException, and the catch block, which reads
            // element 0 again, throws another.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(lstQuestionCategory[0].TenantCode, "api") && NLogger.CheckUserTraceNLog(lstQuestionCategory[0].TenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), lstQuestionCategory);
                    NLogger.AddLogDetails(moduleId, lstQuestionCategory[0].TenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                this.tenantHelper = new TenantHelper();
                // One DBHelper, built for the tenant of element 0, serves every call in the loop.
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(lstQuestionCategory[0].TenantCode), DBHelper.DatabaseType.SQLSERVER);

                foreach (QuestionCategory queCat in lstQuestionCategory)
                {
                    List<DbParameter> parameters = new List<DbParameter>
                    {
                        dbhelper.GetParameter(DBParameterLocal.QuestionCategoryId, queCat.QuestionCategoryId),
                        dbhelper.GetParameter(DBParameterLocal.Sequence, queCat.Sequence),
                        dbhelper.GetParameter(DBParameterLocal.ModifiedBy, queCat.ModifiedBy)
                    };

                    // Sections are sent in list order, each with its own Sequence and ModifiedBy.
                    using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.UpdateSectionSequence, parameters, CommandType.StoredProcedure))
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // The empty do-while only advances through every row of the first
                            // result set before the reader is disposed; no values are read. With
                            // three rows, Read returns true three times and then false.
                            do { }
                            while (dr.Read());
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, lstQuestionCategory[0].TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(lstQuestionCategory[0].TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), lstQuestionCategory);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, lstQuestionCategory[0].TenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Runs CopyQuestion for sourceQueId on behalf of userId and returns the question row,
        /// answers, property mappings and file types it yields. tempDesign.listQuestion always
        /// holds exactly one question: the one read back, or an empty new Question when nothing
        /// came back. No nesting pass runs here.
        /// </summary>
        public TemplateDesign CopyQuestion(int userId, int sourceQueId, string tenantCode, int moduleId, string currentUser)
        {
            // Declared before the try and returned after it; the catch rethrows, so a failed call
            // never reaches that return.
            TemplateDesign tempDesign = new TemplateDesign();
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), sourceQueId);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<Question> lstQuestion = new List<Question>();
                Question addQuestion = new Question();
                Answer addAnswer;
                List<Answer> lstAnswer = new List<Answer>();
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.UserId, userId),
                    dbhelper.GetParameter(DBParameterLocal.QuestionId, sourceQueId)
                };

                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.CopyQuestion, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            addQuestion = new Question();
                            addQuestion.QuestionId = Convert.ToInt32(dr["QuestionId"]);
                            addQuestion.QuestionText = dr["QuestionText"].ToString();
                            addQuestion.QuestionCategoryId = Convert.ToInt32(dr["QuestionCategoryId"]);
                            addQuestion.AllowComment = Convert.ToBoolean(dr["AllowComment"]);
                            addQuestion.AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]);
                            addQuestion.MandateComment = Convert.ToBoolean(dr["MandateComment"]);
                            addQuestion.MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]);
                            addQuestion.MandateAnswer = Convert.ToBoolean(dr["MandateAnswer"]);
                            addQuestion.MinimumImages = Convert.ToInt32(dr["MinimumImages"]);
                            addQuestion.MaximumImages = Convert.ToInt32(dr["MaximumImages"]);
                            addQuestion.MinimumVideos = Convert.ToInt32(dr["MinimumVideos"]);
                            addQuestion.MaximumVideos = Convert.ToInt32(dr["MaximumVideos"]);
                            addQuestion.MinimumDocs = Convert.ToInt32(dr["MinimumDocs"]);
                            addQuestion.MaximumDocs = Convert.ToInt32(dr["MaximumDocs"]);
                            addQuestion.MandateSign = Convert.ToBoolean(dr["MandateSignature"]);
                            addQuestion.MandateSignName = Convert.ToBoolean(dr["MandateSignatureName"]);
                            addQuestion.Sequence = Convert.ToInt32(dr["Sequence"]);
                            addQuestion.IsPrint = Convert.ToBoolean(dr["IsPrint"]);
                            addQuestion.IsReadOnly = Convert.ToBoolean(dr["IsReadOnly"]);
                            addQuestion.ParentQuestion = Convert.ToInt32(dr["ParentQuestion"]);
                            addQuestion.AnsFormatting = Convert.ToInt32(dr["AnsFormatting"]);
                            addQuestion.MaxSizeDuration = Convert.ToString(dr["MaxSizeDuration"]);
                            addQuestion.FileTypes = Convert.ToString(dr["FileTypes"]);
                            addQuestion.AllowVideo = Convert.ToBoolean(dr["AllowVideo"]);
                            addQuestion.AllowDocument = Convert.ToBoolean(dr["AllowDocument"]);
                            addQuestion.MandateVideo = Convert.ToBoolean(dr["MandateVideo"]);
                            addQuestion.MandateDocument = Convert.ToBoolean(dr["MandateDocument"]);
                            addQuestion.IsRepeater = Convert.ToBoolean(dr["IsRepeater"]);
                            // A DBNull RepeaterParent becomes 0.
                            addQuestion.RepeaterParent = dr["RepeaterParent"] is DBNull ? 0 : Convert.ToInt32(dr["RepeaterParent"]);
                            addQuestion.MaxCharAnsTextBox = dr["MaxCharAnsTextBox"].ToString();
                            addQuestion.HiddenOnForm = Convert.ToBoolean(dr["HiddenOnForm"]);
                            addQuestion.HiddenOnReport = Convert.ToBoolean(dr["HiddenOnReport"]);
                            addQuestion.SearchId = Convert.ToInt32(dr["SearchId"]);
                            addQuestion.IsSignLayoutVisible = Convert.ToBoolean(dr["IsSignLayoutVisible"]);
                            addQuestion.CtrlHrefLink = Convert.ToString(dr["Hyperlink"]);
                            // With several rows the last one wins, and the answers below attach to
                            // that question.
                            tempDesign.question = addQuestion;
                        }
                        if (dr.NextResult())
                        {
                            while (dr.Read())
                            {
                                addAnswer = new Answer();
                                addAnswer.AnswerId = Convert.ToInt32(dr["AnswerId"]);
                                addAnswer.QuestionId = Convert.ToInt32(dr["QuestionId"]);
                                addAnswer.AnswerTypeId = Convert.ToInt32(dr["AnswerTypeId"]);
                                addAnswer.AnswerCode = Convert.ToInt32(dr["AnswerCode"]);
                                addAnswer.AnswerText = Convert.ToString(dr["AnswerText"]);
                                addAnswer.AllowComment = Convert.ToBoolean(dr["AllowComment"]);
                                addAnswer.AllowPhoto = Convert.ToBoolean(dr["AllowPhoto"]);
                                addAnswer.MandateComment = Convert.ToBoolean(dr["MandateComment"]);
                                addAnswer.MandatePhoto = Convert.ToBoolean(dr["MandatePhoto"]);
                                addAnswer.MinimumImages = Convert.ToInt32(dr["MinimumImages"]);
                                addAnswer.MaximumImages = Convert.ToInt32(dr["MaximumImages"]);
                                addAnswer.DynamicDataSourceId = Convert.ToInt32(dr["DynamicDataSourceID"]);
                                addAnswer.StaticDataSourceName = Convert.ToString(dr["StaticDataSourceName"]);
                                addAnswer.AutoPopulateFieldName = Convert.ToString(dr["AutopopulateFiledName"]);
                                addAnswer.AllowVideo = Convert.ToBoolean(dr["AllowVideo"]);
                                addAnswer.AllowDocument = Convert.ToBoolean(dr["AllowDocument"]);
                                addAnswer.MinimumVideos = Convert.ToInt32(dr["MinimumVideos"]);
                                addAnswer.MaximumVideos = Convert.ToInt32(dr["MaximumVideos"]);
                                addAnswer.MinimumDocument = Convert.ToInt32(dr["MinimumDocs"]);
                                addAnswer.MaximumDocument = Convert.ToInt32(dr["MaximumDocs"]);
                                addAnswer.MandateVideo = Convert.ToBoolean(dr["MandateVideo"]);
                                addAnswer.MandateDocument = Convert.ToBoolean(dr["MandateDocument"]);
                                // DBNull or empty text gives false; any other value goes through
                                // Convert.ToBoolean.
                                addAnswer.MandateSOSegment = dr["MandateSOSegment"] == null || dr["MandateSOSegment"].ToString() == "" ? false : Convert.ToBoolean(dr["MandateSOSegment"]);
                                addAnswer.ParamVal = Convert.ToString(dr["ParamVal"]);
                                lstAnswer.Add(addAnswer);
                                // tempDesign.question is addQuestion at this point, so the answers
                                // also reach listQuestion below through the same object.
                                tempDesign.question.listAnswers = lstAnswer;
                                tempDesign.question.AnswerTypeId = addAnswer.AnswerTypeId;
                            }
                        }
                        // Proeprties                        
                        if (dr.NextResult())
                        {
                            List<PropertyMappings> lstPropertyMapping = new List<PropertyMappings>();
                            while (dr.Read())
                            {
                                PropertyMappings addPropertyMapping = new PropertyMappings();
                                addPropertyMapping.PropId = Convert.ToInt32(dr["PropId"]);
                                addPropertyMapping.PropertyName = Convert.ToString(dr["PropertyName"]);
                                addPropertyMapping.ControlId = Convert.ToInt32(dr["ControlId"]);
                                addPropertyMapping.IsQuestionProp = Convert.ToBoolean(dr["IsQuestionProp"]);
                                addPropertyMapping.VisibilityStatus = Convert.ToBoolean(dr["VisibilityStatus"]);
                                lstPropertyMapping.Add(addPropertyMapping);
                            }
                            tempDesign.listPropertyMappings = lstPropertyMapping;
                        }
                        // File Types
                        if (dr.NextResult())
                        {
                            List<FileTypes> lstFileType = new List<FileTypes>();
                            while (dr.Read())
                            {
                                FileTypes addFileType = new FileTypes();
                                addFileType.FileTypeId = Convert.ToInt32(dr["FileTypeId"]);
                                addFileType.FileTypeName = Convert.ToString(dr["FileTypeName"]);
                                addFileType.FileTypeDesc = Convert.ToString(dr["FileTypeDesc"]);
                                addFileType.FileTypeCategory = Convert.ToString(dr["FileTypeCategory"]);
                                lstFileType.Add(addFileType);
                            }
                            tempDesign.listFileType = lstFileType;
                        }
                    }
                }
                // Added whether or not any rows were read.
                lstQuestion.Add(addQuestion);
                tempDesign.listQuestion = lstQuestion;
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), sourceQueId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return tempDesign;
        }

        /// <summary>
        /// Returns the id and text of the questions that GetDependentQueByParAnsId gives for answer
        /// parentAnsId, which is sent as the AnswerId parameter.
        /// </summary>
        public List<Question> GetDependentQueByParAnsId(string tenantCode, int parentAnsId, int moduleId, string currentUser)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), parentAnsId);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput,
                        string.Empty, string.Empty, string.Empty, string.Empty);
                }
                List<Question> lstQuestions = new List<Question>();
                this.tenantHelper = new TenantHelper();
                DBHelper dbhelper = new DBHelper(this.tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.AnswerId, parentAnsId)
                };

              
                using (DbDataReader dr = dbhelper.GetDataReader(DBPropertyLocal.GetDependentQueByParAnsId, parameters, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            Question qst = new Question();
                            qst.QuestionId = Convert.ToInt32(dr["QuestionId"]);
                            qst.QuestionText = Convert.ToString(dr["QuestionText"]);
                            lstQuestions.Add(qst);
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END, source,
                        string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty);
                }
                return lstQuestions;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), parentAnsId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source,
                        methodInput, string.Empty, Convert.ToString(ex.Message), 
                        Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
    }
}
