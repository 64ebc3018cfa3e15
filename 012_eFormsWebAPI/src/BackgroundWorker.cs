/*
 * Flattens stored form submissions for one tenant into per-question records. The constructor keeps
 * the injected hosting environment and configuration, which SaveJsonDataToSQLRecords then uses.
 * That method reads the tenant code from configuration and asks TransactionManager for the
 * transaction ids. For each id it loads the transaction's details, takes the template and header
 * fields from them, and walks each category's questions. For each question it builds a string
 * dictionary of question, answer and header values and passes it to SaveTransactionRecords, so
 * every row of a transaction carries the same header values.
 */
namespace eForms.WebAPI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using eForms.FormTransaction;
    using eForms.Model.Common;
    using eForms.Master;
    using eForms.Data.Common;
    using eForms.Model.FormEngine;

    public class BackgroundWorker
    {
        private readonly ILogger<BackgroundWorker> _logger;
        private AppConfigManager _configManager;
        private int _counter;
        private readonly IHostingEnvironment _hostingEnvironment;
        private TransactionManager _objTransactionManager;
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Apart from building a DefaultConfig from defaultSetting, the constructor only stores its
        /// arguments. SaveJsonDataToSQLRecords reads the hosting environment and Configuration.
        /// </summary>
        public BackgroundWorker(ILogger<BackgroundWorker> logger, AppConfigManager configManager, 
                                Microsoft.Extensions.Options.IOptions<DefaultSetting> defaultSetting, 
                                IHostingEnvironment hostingEnvironment, IConfiguration iConfigManager)
        {
                DefaultConfig _defaultConfig = new DefaultConfig(defaultSetting);
                _counter = 0;
                _logger = logger;
                _configManager = configManager;
                Configuration = iConfigManager;
                _hostingEnvironment = hostingEnvironment;
        }

        /// <summary>
        /// Returns nothing: its work is the SaveTransactionRecords calls. It runs once per call,
        /// and records saved before an exception stay saved.
        /// </summary>
        public void SaveJsonDataToSQLRecords()
        {           
               try
               {
                    TemplateInfo templateInfo;
                    int _serialNo = 0;
                    // Read from the DefaultSettings section. The same value selects the
                    // transaction ids and is stamped into each saved row's TenantCode.
                    string tenantCode = Configuration.GetSection("DefaultSettings")["TenantCode"];
                    List<int> transactionIdList = new List<int>();
                    _objTransactionManager = new TransactionManager(_hostingEnvironment);
                    transactionIdList = _objTransactionManager.GetTransactionIds(tenantCode);
                    for (int i = 0; i < transactionIdList.Count; i++)
                    {
                        templateInfo = new TemplateInfo();
                        _objTransactionManager = new TransactionManager(_hostingEnvironment);
                        // A null result leaves the header fields as empty strings and keeps the
                        // fresh TemplateInfo created just above.
                        Dictionary<string,object> transactionDetails = _objTransactionManager.GetTransactionDataByTrnId(transactionIdList[i],tenantCode);

                        // The id from the list is a fallback. When details exist,
                        // templateInfo.TransactionId replaces it.
                        int _TransactionId = transactionIdList[i];
                        string _Company = string.Empty;
                        string _ServiceCenterCode = string.Empty;
                        string _ActivityTypeId = string.Empty;
                        string _UserId = string.Empty;
                        string _ReportName = string.Empty;
                        string _ModuleId = string.Empty;
                        if (transactionDetails != null)
                        {
                            // The dictionary indexer throws KeyNotFoundException for a missing
                            // key, and ToString on a null value throws NullReferenceException.
                            // Either ends the whole run.
                            templateInfo = (TemplateInfo)transactionDetails["templateInfo"];
                            _TransactionId = templateInfo.TransactionId;
                            _Company = transactionDetails["Company"].ToString();
                            _ServiceCenterCode = transactionDetails["ServiceCenterCode"].ToString();
                            _ActivityTypeId = transactionDetails["ActivityTypeId"].ToString();
                            _UserId = transactionDetails["UserId"].ToString();
                            _ReportName = transactionDetails["ReportName"].ToString();
                            _ModuleId = transactionDetails["ModuleId"].ToString();
                        }
                        // A null template or category list means this transaction adds no rows.
                        if (templateInfo != null && templateInfo.questionCategoryInfo != null)
                        {
                            for (int j = 0; j < templateInfo.questionCategoryInfo.Count; j++)
                            {
                                for (int z = 0; z < templateInfo.questionCategoryInfo[j].questionInfo.Count(); z++)
                                {
                                    // questionId goes through Convert.ToString, but questionText
                                    // needs a non-null value because ToString is called on it
                                    // directly.
                                    string _QuestionId = Convert.ToString(templateInfo.questionCategoryInfo[j].questionInfo[z].questionId);
                                    string _QuestionText = templateInfo.questionCategoryInfo[j].questionInfo[z].questionText.ToString();
                                    string _AnswerText = "";
                                    string _AnswerId = "";

                                    // Only the first selected option is recorded; with no selection
                                    // or an empty selection list the answer id and text are saved
                                    // as empty strings.
                                    if (templateInfo.questionCategoryInfo[j].questionInfo[z].selectedOption != null && templateInfo.questionCategoryInfo[j].questionInfo[z].selectedOption.Any())
                                    {
                                        _AnswerId = Convert.ToString(templateInfo.questionCategoryInfo[j].questionInfo[z].selectedOption[0].key);
                                        _AnswerText = Convert.ToString(templateInfo.questionCategoryInfo[j].questionInfo[z].selectedOption[0].value);
                                    }

                                    // A new dictionary per question keeps the rows independent.
                                    // Note that ActivityTypeId is saved under the key ActivityId.
                                    // Example: two categories with 3 and 2 questions give 5
                                    // SaveTransactionRecords calls, all with the same Company,
                                    // UserId, ReportName and other header values.
                                    Dictionary<string, string> _dicEntity = new Dictionary<string, string>();
                                    _dicEntity.Add("QuestionId", _QuestionId);
                                    _dicEntity.Add("AnswerId", _AnswerId);
                                    _dicEntity.Add("QuestionText", _QuestionText);
                                    _dicEntity.Add("AnswerText", _AnswerText);
                                    _dicEntity.Add("TransactionId", _TransactionId.ToString());
                                    _dicEntity.Add("TenantCode", tenantCode);
                                    _dicEntity.Add("Company", _Company);
                                    _dicEntity.Add("ServiceCenterCode", _ServiceCenterCode);
                                    _dicEntity.Add("ActivityId", _ActivityTypeId);
                                    _dicEntity.Add("UserId", _UserId);
                                    _dicEntity.Add("ReportName", _ReportName);
                                    _dicEntity.Add("ModuleId", _ModuleId);

                                    _objTransactionManager = new TransactionManager(_hostingEnvironment);
                                    _objTransactionManager.SaveTransactionRecords(_dicEntity);
                                    _serialNo++;                               
                                }
                            }
                        }
                    }
               }
               catch(Exception)
               {
                    // A bare throw keeps the original stack trace. In Program the exception
                    // reaches RunBackgroundWorker, which logs it, and the transactions not yet
                    // processed are skipped.
                    throw;
               }          
        }
    }
}
