/*
 * Lists, prepares, saves, updates and deletes notification setup records for one tenant, and fills
 * the dropdown lists that the setup form needs. Each public method opens a LocalRepository for the
 * tenant through cs.SetContext and reads lookups: modules named eforms, actions per module,
 * send-to targets, the user's companies and service centers. It packs these as SelectListItem
 * lists on a NotificationSetUp. Service center lists come from CommonManager.GetServiceCenterList,
 * which is fed by rewriting the ServiceCenterList and Company keys of a string dictionary once per
 * service center row. Every method wraps its work in the same NLogger start, end and exception
 * logging, and the methodInput field is instance state shared by all of them.
 */
namespace eForms.Master
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using eForms.Common;
    using eForms.Data.Common;
    using eForms.Data.Local;
    using eForms.Data.Local.Models;
    using eForms.Logging;
    using eForms.Model.Common;
    using eForms.Model.Master;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Extensions.Caching.Distributed;
    using Newtonsoft.Json;

    /// <summary>
    /// Notification setup manager
    /// </summary>
    public class NotificationSetUpManager
    {
        #region Private Variable

        /// <summary>
        /// The Notification Setup Repository
        /// </summary>
        private GenericRepository<TrnNotifSetup> _repoNotifSetUp = null;

       /// <summary>
        /// The Notification Advance Setup Repository
        /// </summary>
        private GenericRepository<TrnNotifSetupAdvanced> _repoNotifAdvSetUp;

        /// <summary>
        /// The repo action mapping
        /// </summary>
        private GenericRepository<MstFunctionalPointMapping> _repoActionMapping;

        /// <summary>
        /// The distributed cache
        /// </summary>
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// To check weather to add NLog or not
        /// </summary>
        private bool addNLog;

        /// <summary>
        /// The connection setting
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();

        /// <summary>
        /// The method input
        /// </summary>
        private string methodInput = string.Empty;

        /// <summary>
        /// The source
        /// </summary>
        private string source = "BAL";
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationSetUpManager" /> class.
        /// </summary>
        /// <param name="repoNotifSetUp">The repo notification set up.</param>
        /// <param name="repoNotifAdvSetUp">The repo notification adv set up.</param>
        /// <param name="repoActionMapping">The repo action mapping.</param>
        /// <param name="distributedCache">The distributed cache.</param>
        /// <exception cref="System.Exception">throws exception.</exception>
        public NotificationSetUpManager(GenericRepository<TrnNotifSetup> repoNotifSetUp, GenericRepository<TrnNotifSetupAdvanced> repoNotifAdvSetUp, GenericRepository<MstFunctionalPointMapping> repoActionMapping, IDistributedCache distributedCache)
        {
            // The injected repositories are kept for later calls. _repoNotifSetUp serves the paged
            // list, reads by id and inserts main rows. _repoNotifAdvSetUp inserts advanced rows,
            // and _repoActionMapping supplies the functional point mapping that is serialized into
            // each form. Most other data access goes through a new LocalRepository built inside
            // each method for the tenant named in the request.
            try
            {
                this._repoNotifSetUp = repoNotifSetUp;
                this._repoNotifAdvSetUp = repoNotifAdvSetUp;
                this._repoActionMapping = repoActionMapping;
                this._distributedCache = distributedCache;
                var nLogger = new NLogger(_distributedCache);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region Methods

        /// <summary>
        /// Gets the notif list.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>returns list of notification setup</returns>
        /// <exception cref="Exception">throws exception</exception>
        public List<NotificationSetUp> GetNotifList(Dictionary<string, object> dictionary)
        {
            // The MasterRequest key holds JSON that carries the tenant, current user, sort and
            // paging values, while the filter values are read from other keys of the same
            // dictionary. This line runs before the try, so a missing key or malformed JSON
            // propagates without the exception logging below.
            MasterRequest data = Newtonsoft.Json.JsonConvert.DeserializeObject<MasterRequest>(dictionary["MasterRequest"].ToString());
            try
            {
                // Start and end entries are written only when NLog is enabled for the tenant's api
                // and tracing is on for the current user, with a null current user passed as an
                // empty string. This local hides the class field of the same name, so the decision
                // lives only for this call.
                bool addNLog = (NLogger.CheckEnableNLog(data.TenantCode, "api") && NLogger.CheckUserTraceNLog(data.TenantCode, (data.currentUser != null ? data.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON));
                if (addNLog)
                {
                    // methodInput is an instance field, so the parameter dump stays on the object
                    // after the call. The catch block reuses it instead of rebuilding it whenever
                    // it is non-empty, and that includes a value left by an earlier call on the
                    // same instance.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(
                       0,
                       data.TenantCode,
                       data.currentUser != null ? data.currentUser : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

                string tenantCode = data.TenantCode;
                string sortBy = data.Sorting;
                string sortOrder = data.SortOrder;
                // This repository, bound to the tenant's context, serves only the lookups for
                // modules, actions and companies. The filtered, paged query itself goes through
                // the injected _repoNotifSetUp.
                LocalRepository repo = new LocalRepository(cs.SetContext(data.TenantCode));
                List<NotificationSetUp> list = new List<NotificationSetUp>();
                int totalcount;

                // Expression to filter request

                Expression<Func<TrnNotifSetup, bool>> expr = t => true;

                IEnumerable<TrnNotifSetup> tempSetUp = new List<TrnNotifSetup>();
 // The filter starts from an always-true predicate and gains one And clause per rule. A row must
 // therefore be non-deleted and satisfy every clause added below.
 var innerExpression = PredicateBuilder.True<TrnNotifSetup>();
               
                innerExpression = innerExpression.And(x => x.IsDelete == false);
                // ModuleId must be present. A non-zero value keeps only that module, and zero
                // keeps rows whose ModuleId is 0 instead of dropping the module filter.
                // Convert.ToInt16 throws on non-numeric text or on values outside -32768 to 32767,
                // and the catch logs and rethrows that.
                if (Convert.ToInt16(dictionary["ModuleId"].ToString()) != 0)
                {
                    innerExpression = innerExpression.And(x => x.ModuleId == Convert.ToInt16(dictionary["ModuleId"].ToString()));
                }
                else
                {
                    innerExpression = innerExpression.And(x => x.ModuleId == 0);
                }


                // An ActionId of 0 adds no action clause, and any other value must equal
                // FunctionalPointId. The guard parses it as Int16, so a value above 32767 fails
                // here before the Int32 comparison in the clause is ever built.
                if (Convert.ToInt16(dictionary["ActionId"].ToString()) != 0)
                {
                    innerExpression = innerExpression.And(x => x.FunctionalPointId == Convert.ToInt32(dictionary["ActionId"].ToString()));
                }

                // Company has three outcomes. Any non-empty value other than none, for example
                // C01, requires an exact match. An empty value keeps only rows stored as All. The
                // value none adds no company clause, so rows of every company pass.
                if (dictionary["Company"].ToString() != string.Empty && dictionary["Company"].ToString() != null && dictionary["Company"].ToString() != "none")
                {
                    innerExpression = innerExpression.And(x => x.Company == dictionary["Company"].ToString());
                }
                else if (dictionary["Company"].ToString() == string.Empty || (dictionary["Company"].ToString() == null && dictionary["Company"].ToString() != "none"))
                {
                    innerExpression = innerExpression.And(x => x.Company == "All"); // General Template
                }

                // The values NoScFilter, empty and 0 each turn the service center filter off. Any
                // other value is used as a list of codes.
                string SCenters = dictionary["ServiceCenter"].ToString();
                if (SCenters != "NoScFilter" && !string.IsNullOrEmpty(SCenters) && SCenters != "0")
                {
                    // This is a containment test on the request string, not an equality test. A
                    // row passes when its trimmed ServiceCenter occurs anywhere inside SCenters,
                    // so a value such as 'S1','S2' keeps rows for S1 and for S2.
                    innerExpression = innerExpression.And(x => SCenters.Contains(x.ServiceCenter.Trim()));
                }

                expr = innerExpression;

                // Descending NotifSetupId is the fallback order. Any Sorting value that matches
                // none of the names below keeps it. Names are trimmed and lower-cased before
                // comparison, so Module and module both select ModuleId.
                var sort = new SortExpression<TrnNotifSetup>(p => p.NotifSetupId, ListSortDirection.Descending); ////order by desc(By Default)

                // A null Sorting keeps the default order. For a recognised Sorting value,
                // SortOrder must be non-null because it is trimmed before comparison. Any
                // SortOrder other than asc, including desc or an empty string, sorts descending.
                if (sortBy == null)
                {
                    sort = new SortExpression<TrnNotifSetup>(p => p.NotifSetupId, ListSortDirection.Descending); ////order by desc
                }
                else if (sortBy.Trim().ToLower() == "module")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.ModuleId, ListSortDirection.Ascending); ////order by asc
                    }
                    else
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.ModuleId, ListSortDirection.Descending); ////order by desc
                    }
                }
                else if (sortBy.Trim().ToLower() == "action")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.FunctionalPointId, ListSortDirection.Ascending); ////order by asc
                    }
                    else
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.FunctionalPointId, ListSortDirection.Descending); ////order by desc
                    }
                }
                else if (sortBy.Trim().ToLower() == "company")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.Company, ListSortDirection.Ascending); ////order by asc
                    }
                    else
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.Company, ListSortDirection.Descending); ////order by desc
                    }
                }
                else if (sortBy.Trim().ToLower() == "servcenter")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.ServiceCenter, ListSortDirection.Ascending); ////order by asc
                    }
                    else
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.ServiceCenter, ListSortDirection.Descending); ////order by desc
                    }
                }
                else if (sortBy.Trim().ToLower() == "createdby")
                {
                    // The name createdby sorts on the CreatedOn timestamp, not on the CreatedBy
                    // user. Likewise, modifiedby below sorts on ModifiedOn.
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.CreatedOn, ListSortDirection.Ascending); ////order by asc
                    }
                    else
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.CreatedOn, ListSortDirection.Descending); ////order by desc
                    }
                }
                else if (sortBy.Trim().ToLower() == "modifiedby")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.ModifiedOn, ListSortDirection.Ascending); ////order by asc
                    }
                    else
                    {
                        sort = new SortExpression<TrnNotifSetup>(p => p.ModifiedOn, ListSortDirection.Descending); ////order by desc
                    }
                }

                // The filter, sort, PageIndex and PageSize go to the generic repository, which
                // returns one page of rows. The count of all matching rows comes back through
                // totalcount, not through the size of the page.
                tempSetUp = _repoNotifSetUp.Get(tenantCode, sort, out totalcount, expr, data.PageIndex, data.PageSize);

                // Each row on the page becomes one NotificationSetUp. Every one of them carries
                // its own copy of the module, action and company dropdowns and the same
                // TotalCount, so a caller can read the overall count from any element.
                if (tempSetUp != null && tempSetUp.Count() > 0)
                {
                    foreach (var item in tempSetUp)
                    {
                        // ModuleName and ActionName call FirstOrDefault and then read a property.
                        // A row whose module is not named eforms, or whose FunctionalPointId is
                        // missing from its module's actions, therefore throws
                        // NullReferenceException, which is logged and rethrown. The Actions
                        // dropdown is built from the requested ModuleId, not from the row's
                        // module.
                        var setup = new NotificationSetUp()
                        {
                            NotifSetUpId = item.NotifSetupId,
                            Modules = repo.GetModules().Where(x => x.ModuleName.ToLower() == "eforms").Select(x => new SelectListItem() { Value = x.ModuleId.ToString(), Text = x.ModuleName }).ToList(),
                            Actions = repo.GetActions((int)Convert.ToInt16(dictionary["ModuleId"].ToString())).Select(x => new SelectListItem() { Value = x.FunctionalPointId.ToString(), Text = x.FunctionalPointDescription }).ToList(),
                            ModuleName = repo.GetModules().Where(x => x.ModuleId == item.ModuleId && x.ModuleName.ToLower() == "eforms").FirstOrDefault().ModuleName,
                            ActionName = repo.GetActions((int)item.ModuleId).Where(x => x.FunctionalPointId == item.FunctionalPointId).FirstOrDefault().FunctionalPointDescription,
                            Company = item.Company,
                            ServiceCenter = item.ServiceCenter,
                            IsDefault = item.IsDefault,
                            CreatedBy = item.CreatedBy,
                            CreatedOn = item.CreatedOn,
                            ModifiedBy = item.ModifiedBy,
                            ModifiedOn = item.ModifiedOn,
                        };

                        // Fetched all copmanies && ALL(command seprated)
                        setup.Companies = new List<SelectListItem>();
                        // All goes first in the list and is selected when the requested Company is
                        // empty or All. The user's companies follow, each selected when its id
                        // equals the requested Company.
                        setup.Companies.Add(new SelectListItem() { Value = "All", Text = "All", Selected = (string.IsNullOrEmpty(dictionary["Company"].ToString()) || dictionary["Company"].ToString() == "All") });
                        // UserId must be present and parse as Int32. The user's company list is
                        // fetched again for every row on the page.
                        setup.Companies.AddRange(repo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"].ToString()), tenantCode).Select(x => new SelectListItem() { Value = x.CompanyId.ToString(), Text = x.CompanyId, Selected = dictionary["Company"].ToString() == x.CompanyId.ToString() }).ToList());

                        setup.TotalCount = totalcount;
                        list.Add(setup);
                    }
                }
                else
                {
                    // When the page is empty, a single entry without setup data is still returned,
                    // so the caller always receives at least one element with the dropdowns
                    // filled. Its TotalCount is whatever the repository reported, and NotifSetUpId
                    // is not assigned here.
                    NotificationSetUp setup = new NotificationSetUp()
                    {
                        Modules = repo.GetModules().Where(x => x.ModuleName.ToLower() == "eforms").Select(x => new SelectListItem() { Value = x.ModuleId.ToString(), Text = x.ModuleName }).ToList(),
                        Actions = repo.GetActions((int)Convert.ToInt16(dictionary["ModuleId"].ToString())).Select(x => new SelectListItem() { Value = x.FunctionalPointId.ToString(), Text = x.FunctionalPointDescription }).ToList(),
                    };

                    // Fetched all copmanies && ALL(command seprated)
                    setup.Companies = new List<SelectListItem>();
                    setup.Companies.Add(new SelectListItem() { Value = "All", Text = "All", Selected = (string.IsNullOrEmpty(dictionary["Company"].ToString()) || dictionary["Company"].ToString() == "All") });
                    setup.Companies.AddRange(repo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"].ToString()), tenantCode).Select(x => new SelectListItem() { Value = x.CompanyId.ToString(), Text = x.CompanyId, Selected = dictionary["Company"].ToString() == x.CompanyId.ToString() }).ToList());

                    setup.TotalCount = totalcount;
                    list.Add(setup);
                }

                // The end entry uses the same addNLog decision as the start entry, so a traced
                // call that completes logs both entries or neither.
                if (addNLog)
                {
                    NLogger.AddLogDetails(
                       0,
                       data.TenantCode,
                       data.currentUser != null ? data.currentUser : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_END,
                       source,
                       string.Empty);
                }

                return list;
            }
            catch (Exception ex)
            {
                // Exception logging has its own switch, CheckExceptionNLog, that does not depend
                // on user tracing, so failures can be recorded even when start and end entries are
                // not. The parameter dump is rebuilt only while methodInput is still empty.
                if (NLogger.CheckExceptionNLog(data.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string serializedException = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(
                        0,
                        data.TenantCode,
                       data.currentUser != null ? data.currentUser : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION,
                        source,
                        methodInput,
                         string.Empty,
                        Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace),
                        serializedException);
                }

                // The bare throw keeps the original stack trace, so callers see the repository or
                // conversion call that failed.
                throw;
            }
        }

        #region Notification Setup

        /// <summary>
        /// To add notifications
        /// </summary>
        /// <param name="dictionary">dictionary</param>
        /// <returns>returns object of NotificationSetUp</returns>
        public NotificationSetUp Add(Dictionary<string, string> dictionary)
        {
            // Builds a blank entry form from lookups only and writes nothing to the database. It
            // fills companies, service centers of the default company, eforms modules, the first
            // module's actions, send-to targets and the tenant's functional point mapping.
            try
            {
                // This is the same tracing gate as in GetNotifList, with the user taken from the
                // optional currentUser key. TenantCode must exist, or the indexer throws
                // KeyNotFoundException, and the catch block then fails again when it reads the
                // same key.
                bool addNLog = (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(
                       0,
                       dictionary["TenantCode"].ToString(),
                       dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

                NotificationSetUp setup = new NotificationSetUp();
                List<MstCompanyAndServiceCenterDetail> listCompSC = new List<MstCompanyAndServiceCenterDetail>();
                List<ServiceCenter> tempServiceCenterList = new List<ServiceCenter>();

                List<Company> companies = new List<Company>();
                LocalRepository repo = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                string defComp = string.Empty;
                int moduleId = 0;

                // UserId must be present and parse as Int32. It is parsed again for the service
                // center lookup below.
                companies = repo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]), Convert.ToString(dictionary["TenantCode"]));

                if (companies != null && companies.Count() > 0)
                {
                    foreach (var item in companies)
                    {
                        // A company is preselected when its id equals its own DefaultCompany
                        // value. This is the same test that picks defComp below.
                        setup.Companies.Add(new SelectListItem()
                        {
                            Selected = item.CompanyId.Equals(item.DefaultCompany) ? true : false,
                            Text = item.CompanyId,
                            Value = item.CompanyId.ToString(),
                        });
                    }

                    // defComp is the single company whose id equals its DefaultCompany. If there
                    // is none, SingleOrDefault returns null; if there is more than one, it throws
                    // InvalidOperationException, which is logged and rethrown.
                    defComp = companies.Where(a => a.DefaultCompany == a.CompanyId).Select(a => a.CompanyId).SingleOrDefault();
                }

                // This will get full list
                listCompSC = repo.GetServiceCenterList(Convert.ToInt32(dictionary["UserId"]));
                string sCenters = string.Empty;
                if (listCompSC != null && listCompSC.Count() > 0)
                {
                    for (int i = 0; i < listCompSC.Count; i++)
                    {
                        // Each of the user's service center rows is handled in turn.
                        // ServiceCenterList becomes that single code in single quotes with
                        // embedded apostrophes doubled, so A'B becomes 'A''B', and Company becomes
                        // defComp.
                        sCenters = "'" + listCompSC[i].ServiceCenter.Replace("'", "''") + "'";
                        dictionary.Remove("ServiceCenterList");
                        dictionary.Remove("Company");
                        // Each key is removed before it is added because Dictionary.Add throws
                        // ArgumentException on an existing key. The caller's dictionary is changed
                        // in place and keeps the last row's values after this method returns.
                        dictionary.Add("ServiceCenterList", sCenters);
                        dictionary.Add("Company", defComp); // Add default comapny code is as company

                        CommonManager commonManager = new CommonManager();

                        // Only rows of the default company are looked up, so service centers of
                        // the user's other companies never reach the dropdown. If defComp is null,
                        // rows that carry a company never match.
                        if (listCompSC[i].Company == defComp)
                        {
                            List<ServiceCenter> tempServiceCenter = commonManager.GetServiceCenterList(dictionary, 0);
                            if (tempServiceCenter != null && tempServiceCenter.Count > 0)
                            {
                                // The first entry of the lookup result is overwritten with the
                                // trimmed code and description of the entry that matches this
                                // row's code and company, so a padded code such as 'S1  ' is shown
                                // as S1. Other returned entries are left as they are.
                                List<ServiceCenter> currentServiceCenters = tempServiceCenter.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList();
                                if (currentServiceCenters.Count() > 0)
                                {
                                    tempServiceCenter[0].ServCntr = currentServiceCenters[0].ServCntr.Trim();
                                    tempServiceCenter[0].ServCntrDesc = currentServiceCenters[0].ServCntrDesc.Trim();
                                }
                            }

                            // AddRange throws ArgumentNullException if GetServiceCenterList
                            // returned null, and the catch logs and rethrows it.
                            tempServiceCenterList.AddRange(tempServiceCenter);
                        }
                    }

                    if (tempServiceCenterList.Count() > 0)
                    {
                        foreach (ServiceCenter item in tempServiceCenterList)
                        {
                            // Each option reads description - (code), for example Main - (S1).
                            // Preselection compares the code with DefaultServiceCenter of the
                            // first row returned for the user, exactly and without trimming.
                            setup.ServiceCenters.Add(new SelectListItem()
                            {
                                Text = item.ServCntrDesc + " - (" + item.ServCntr.ToString() + ")",
                                Value = item.ServCntr.ToString(),
                                Selected = item.ServCntr.Equals(listCompSC[0].DefaultServiceCenter) ? true : false
                            });
                        }
                    }
                }

                // Only modules whose name is eforms, in any letter case, are offered.
                List<MstModule> modules = repo.GetModules().Where(x => x.ModuleName.ToLower() == "eforms").ToList();

                if (modules != null && modules.Count() > 0)
                {
                    foreach (var item in modules)
                    {
                        setup.Modules.Add(new SelectListItem()
                        {
                            Text = item.ModuleName,
                            Value = item.ModuleId.ToString(),
                        });
                    }

                    // The first eforms module drives the action list. With no such module,
                    // moduleId stays 0 and the actions of module 0 are loaded.
                    moduleId = modules[0].ModuleId;
                }

                // Load action on base of module
                List<MstNotifFunctionalPoint> actions = repo.GetActions(moduleId);

                if (actions != null && actions.Count() > 0)
                {
                    foreach (var item in actions)
                    {
                        setup.Actions.Add(new SelectListItem()
                        {
                            Text = item.FunctionalPointDescription,
                            Value = item.FunctionalPointId.ToString(),
                        });
                    }
                }

                // SendTo
                List<MstNotifSendTo> sendTo = repo.GetSendToList();
                if (sendTo != null && sendTo.Count() > 0)
                {
                    foreach (var item in sendTo)
                    {
                        setup.SendToList.Add(new SelectListItem()
                        {
                            Text = item.SendToName,
                            Value = item.SendToId.ToString(),
                        });
                    }
                }

                // get functionalPointMapping
                List<MstFunctionalPointMapping> mappedData = _repoActionMapping.Get(Convert.ToString(dictionary["TenantCode"])).ToList();

                // The tenant's whole functional point mapping is passed to the form as a JSON
                // string rather than as a list.
                setup.FunctionalPointMapping = JsonConvert.SerializeObject(mappedData);

                if (addNLog)
                {
                    NLogger.AddLogDetails(
                   0,
                   dictionary["TenantCode"].ToString(),
                   dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                   MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END,
                   source,
                   string.Empty);
                }

                return setup;
            }
            catch (Exception ex)
            {
                // If tracing was off, the dump is built here, after the loop above, so it shows
                // the rewritten ServiceCenterList and Company keys rather than the values that
                // were sent.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string serializedException = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(
                        0,
                        dictionary["TenantCode"].ToString(),
                        dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION,
                        source,
                        methodInput,
                         string.Empty,
                        Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace),
                        serializedException);
                }

                throw;
            }
        }

        /// <summary>
        /// Edits the specified dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>returns edit response</returns>
        public NotificationSetUp Edit(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(
                       0,
                       dictionary["TenantCode"].ToString(),
                       dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

                LocalRepository repo = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                List<Company> companyListByUser = new List<Company>();
                NotificationSetUp tempSetUp = new NotificationSetUp();

                // NotifSetUpId must parse as Int32 and, with TenantCode, picks the stored setup.
                // When no setup is found, every lookup is skipped and the method returns a
                // NotificationSetUp that this method leaves unfilled.
                TrnNotifSetup notifSetUp = _repoNotifSetUp.GetbyId(Convert.ToInt32(dictionary["NotifSetUpId"]), Convert.ToString(dictionary["TenantCode"]));
                if (notifSetUp != null)
                {
                    tempSetUp.NotifSetUpId = Convert.ToInt32(dictionary["NotifSetUpId"]);
                    tempSetUp.EmailGenTo = notifSetUp.EmailGenTo;
                    tempSetUp.EmailGenCc = notifSetUp.EmailGenCc;
                    tempSetUp.SMSGenTo = notifSetUp.SmsgenTo;
                    tempSetUp.SMSGenCc = notifSetUp.SmsgenCc;

                    // Eforms modules are listed with the stored ModuleId preselected.
                    List<MstModule> modules = repo.GetModules().Where(x => x.ModuleName.ToLower() == "eforms").ToList();
                    if (modules != null && modules.Count() > 0)
                    {
                        foreach (var item in modules)
                        {
                            tempSetUp.Modules.Add(new SelectListItem()
                            {
                                Text = item.ModuleName,
                                Value = item.ModuleId.ToString(),
                                Selected = notifSetUp.ModuleId == item.ModuleId ? true : false
                            });
                        }
                    }

                    // Actions come from the stored module, not from the request, with the stored
                    // FunctionalPointId preselected.
                    List<MstNotifFunctionalPoint> actions = repo.GetActions((int)notifSetUp.ModuleId);

                    if (actions != null && actions.Count() > 0)
                    {
                        foreach (var item in actions)
                        {
                            tempSetUp.Actions.Add(new SelectListItem()
                            {
                                Text = item.FunctionalPointDescription,
                                Value = item.FunctionalPointId.ToString(),
                                Selected = notifSetUp.FunctionalPointId == item.FunctionalPointId ? true : false
                            });
                        }
                    }

                    // SendTo
                    List<MstNotifSendTo> sendTo = repo.GetSendToList();
                    // Send-to targets are listed without a selection. The choices for each target
                    // are returned in ListNotifAdv below.
                    if (sendTo != null && sendTo.Count() > 0)
                    {
                        foreach (var item in sendTo)
                        {
                            tempSetUp.SendToList.Add(new SelectListItem()
                            {
                                Text = item.SendToName,
                                Value = item.SendToId.ToString(),
                            });
                        }
                    }

                    tempSetUp.IsDefault = notifSetUp.IsDefault;
                    // The user's companies are listed with the stored Company preselected. The
                    // same list supplies the fallback company further down.
                    companyListByUser = repo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]), Convert.ToString(dictionary["TenantCode"]));

                    if (companyListByUser != null && companyListByUser.Count() > 0)
                    {
                        foreach (var item in companyListByUser)
                        {
                            tempSetUp.Companies.Add(new SelectListItem()
                            {
                                Text = item.CompanyId,
                                Value = item.CompanyId.ToString(),
                                Selected = notifSetUp.Company == item.CompanyId ? true : false,
                            });
                        }
                    }

                    // Here All is appended after the user's companies, whereas GetNotifList puts
                    // it first. It is selected when the stored Company is exactly All.
                    tempSetUp.Companies.Add(new SelectListItem()
                    {
                        Value = "All",
                        Text = "All",
                        Selected = notifSetUp.Company == "All" ? true : false,
                    });

                    List<MstCompanyAndServiceCenterDetail> listCompSC = new List<MstCompanyAndServiceCenterDetail>();

                    List<ServiceCenter> tempServiceCenterList = new List<ServiceCenter>();
                    // The stored Company decides which service centers are offered. Only an empty
                    // string falls back to the user's first company, and in that case a user with
                    // no companies makes the index throw. A null stored Company is passed on
                    // unchanged.
                    string company = notifSetUp.Company != string.Empty ? notifSetUp.Company : companyListByUser[0].CompanyId;
                    listCompSC = repo.GetServiceCentersByUser(Convert.ToInt32(dictionary["UserId"]), company);

                    string sCenters = string.Empty;
                    if (listCompSC != null && listCompSC.Count() > 0)
                    {
                        for (int i = 0; i < listCompSC.Count; i++)
                        {
                            // This is the same single-code rewrite of ServiceCenterList as in Add,
                            // with Company set to the company chosen above. The caller's
                            // dictionary is changed in place.
                            sCenters = "'" + listCompSC[i].ServiceCenter.Replace("'", "''") + "'";
                            dictionary.Remove("ServiceCenterList");
                            dictionary.Remove("Company");
                            dictionary.Add("ServiceCenterList", sCenters);
                            dictionary.Add("Company", company);

                            CommonManager commonManager = new CommonManager();

                            // Only rows of the chosen company are sent to GetServiceCenterList.
                            // Rows of other companies are skipped entirely.
                            if (listCompSC[i].Company == company)
                            {
                                List<ServiceCenter> tempServiceCenter = commonManager.GetServiceCenterList(dictionary, 0);
                                if (tempServiceCenter != null && tempServiceCenter.Count > 0)
                                {
                                    List<ServiceCenter> currentServiceCenters = tempServiceCenter.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList();
                                    if (currentServiceCenters.Count() > 0)
                                    {
                                        tempServiceCenter[0].ServCntr = currentServiceCenters[0].ServCntr.Trim();
                                        tempServiceCenter[0].ServCntrDesc = currentServiceCenters[0].ServCntrDesc.Trim();
                                        if (tempServiceCenter[0].ServCntr == notifSetUp.Company)
                                        {
                                            tempServiceCenter[0].Selected = true;
                                        }
                                    }
                                }

                                tempServiceCenterList.AddRange(tempServiceCenter);
                            }
                        }

                        if (tempServiceCenterList.Count() > 0)
                        {
                            foreach (ServiceCenter item in tempServiceCenterList)
                            {
                                // Preselection here ignores surrounding spaces and letter case and
                                // treats a null stored ServiceCenter as empty, so a stored value
                                // of 's1 ' selects S1.
                                tempSetUp.ServiceCenters.Add(new SelectListItem()
                                {
                                    Selected = item.ServCntr.ToString().Trim().ToLower() == (notifSetUp.ServiceCenter ?? string.Empty).Trim().ToLower(),
                                    Text = item.ServCntrDesc + " - (" + item.ServCntr.ToString() + ")",
                                    Value = item.ServCntr.ToString()
                                });
                            }
                        }
                    }

                    // All is added at the end of the service center list, even when the lookup
                    // found nothing. It is selected when the stored ServiceCenter is exactly All.
                    tempSetUp.ServiceCenters.Add(new SelectListItem()
                    {
                        Value = "All",
                        Text = "All",
                        Selected = notifSetUp.ServiceCenter == "All" ? true : false,
                    });

                    // Advanced rows are read for the NotifSetUpId in the request. When there are
                    // none, ListNotifAdv is not assigned here.
                    List<TrnNotifSetupAdvanced> listNotifSetupAdv = repo.GetNotifSetupAdv(Convert.ToInt32(dictionary["NotifSetUpId"]));

                    if (listNotifSetupAdv != null && listNotifSetupAdv.Count() > 0)
                    {
                        List<NotifAdvSetUp> listNotifAdvSetUp = new List<NotifAdvSetUp>();
                        foreach (var items in listNotifSetupAdv)
                        {
                            // SendToName re-reads the whole send-to list for each row. A SendToId
                            // missing from that list makes FirstOrDefault return null, and reading
                            // SendToName then throws.
                            NotifAdvSetUp notifAdvSetUp = new NotifAdvSetUp()
                            {
                                NotifSetupAdvId = items.NotifSetupAdvId,
                                SendToId = items.SendToId,
                                SendToName = repo.GetSendToList().Where(x => x.SendToId == items.SendToId).FirstOrDefault().SendToName,
                                Email = items.Email,
                                EmailIsSum = items.EmailIsSum,
                                EmailTime = items.EmailTime,
                                SMS = items.Sms,
                                SMSIsSum = items.SmsisSum,
                                SMSTime = items.Smstime,
                                Push = items.Push,
                                PushIsSum = items.PushIsSum,
                                PushTime = items.PushTime,
                            };

                            listNotifAdvSetUp.Add(notifAdvSetUp);
                        }

                        tempSetUp.ListNotifAdv = listNotifAdvSetUp;
                    }

                    tempSetUp.IsDefault = notifSetUp.IsDefault;
                    // As in Add, the tenant's full functional point mapping is attached to the
                    // form as JSON.
                    List<MstFunctionalPointMapping> mappedData = _repoActionMapping.Get(Convert.ToString(dictionary["TenantCode"])).ToList();
                    tempSetUp.FunctionalPointMapping = JsonConvert.SerializeObject(mappedData);                
                }

                // This end entry is written whether or not the setup was found.
                if (addNLog)
                {
                    NLogger.AddLogDetails(
                   0,
                   dictionary["TenantCode"].ToString(),
                   dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                   MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END,
                   source,
                   string.Empty);
                }

                return tempSetUp;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string serializedException = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(
                        0,
                        dictionary["TenantCode"].ToString(),
                         dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION,
                        source,
                        methodInput,
                         string.Empty,
                        Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace),
                        serializedException);
                }

                throw;
            }
        }

        /// <summary>
        /// Get Action based on module Id
        /// </summary>
        /// <param name="dictionary">contains data to get data</param>
        /// <returns>return list</returns>
        public NotificationSetUp GetAction(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(
                       0,
                       dictionary["TenantCode"].ToString(),
                       dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

                // Only Actions is filled by this method, from the actions of the requested
                // ModuleId. Every other list on the returned object is left as constructed.
                NotificationSetUp setup = new NotificationSetUp();
                LocalRepository repo = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));

                // ModuleId is parsed as Int16 and then widened to int, so a value such as 40000
                // throws OverflowException, which is logged and rethrown.
                var actions = repo.GetActions((int)Convert.ToInt16(dictionary["ModuleId"]));
                if (actions != null && actions.Count() > 0)
                {
                    foreach (var item in actions)
                    {
                        setup.Actions.Add(new SelectListItem()
                        {
                            Text = item.FunctionalPointDescription,
                            Value = item.FunctionalPointId.ToString()
                        });
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(
                   0,
                   dictionary["TenantCode"].ToString(),
                   dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                   MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END,
                   source,
                   string.Empty);
                }

                return setup;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string serializedException = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(
                        0,
                        dictionary["TenantCode"].ToString(),
                        dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION,
                        source,
                        methodInput,
                         string.Empty,
                        Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace),
                        serializedException);
                }

                throw;
            }
        }

        /// <summary>
        /// Save Notification Setup 
        /// </summary>
        /// <param name="tempSetUp">tempSetUp object</param>
        /// <returns>return object after saving</returns>
        public NotificationSetUp Update(NotificationSetUp tempSetUp)
        {
            try
            {
                // Tracing is keyed to ModifiedBy, because the input is a NotificationSetUp rather
                // than a dictionary with a currentUser entry.
                bool addNLog = (NLogger.CheckEnableNLog(tempSetUp.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempSetUp.TenantCode, tempSetUp.ModifiedBy != null ? tempSetUp.ModifiedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempSetUp);
                    NLogger.AddLogDetails(
                       0,
                       tempSetUp.TenantCode,
                       tempSetUp.ModifiedBy != null ? tempSetUp.ModifiedBy : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

                LocalRepository repo = new LocalRepository(cs.SetContext(tempSetUp.TenantCode));
                // The main row is updated first. A null result makes the method return null,
                // without touching the advanced rows and without an end log entry.
                var value = repo.UpdateNotifSetUp(tempSetUp);
                if (value != null)
                {
                    // One TrnNotifSetupAdvanced instance is refilled for each item and passed to
                    // UpdateNotifAdvSetUp each time. Fields not set in the loop keep the values
                    // given at construction. Each item supplies its own NotifSetupAdvId, and every
                    // row is tied to tempSetUp.NotifSetUpId.
                    TrnNotifSetupAdvanced notifSetUpAdv = new TrnNotifSetupAdvanced();
                    // ListNotifAdv must be non-null here or foreach throws after the main row has
                    // already been updated. An empty list updates only the main row.
                    foreach (var items in tempSetUp.ListNotifAdv)
                    {
                        notifSetUpAdv.NotifSetupAdvId = items.NotifSetupAdvId;
                        notifSetUpAdv.NotifSetupId = tempSetUp.NotifSetUpId;
                        notifSetUpAdv.SendToId = items.SendToId;
                        notifSetUpAdv.Email = items.Email;
                        notifSetUpAdv.EmailTime = items.EmailTime;
                        notifSetUpAdv.EmailIsSum = items.EmailIsSum;
                        notifSetUpAdv.Sms = items.SMS;
                        notifSetUpAdv.Smstime = items.SMSTime;
                        notifSetUpAdv.SmsisSum = items.SMSIsSum;
                        notifSetUpAdv.Push = items.Push;
                        notifSetUpAdv.PushTime = items.PushTime;
                        notifSetUpAdv.PushIsSum = items.PushIsSum;
                        notifSetUpAdv.ModifiedBy = tempSetUp.ModifiedBy;
                        notifSetUpAdv.ModifiedOn = tempSetUp.ModifiedOn;
           
                        repo.UpdateNotifAdvSetUp(notifSetUpAdv, tempSetUp.TenantCode);
                    }

                    if (addNLog)
                    {
                        NLogger.AddLogDetails(
                       0,
                       tempSetUp.TenantCode,
                       tempSetUp.ModifiedBy != null ? tempSetUp.ModifiedBy : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_END,
                       source,
                       string.Empty);
                    }

                  
                    // The input object itself is returned. Nothing is read back from the database
                    // into it.
                    return tempSetUp;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tempSetUp.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempSetUp);
                    }

                    string serializedException = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(
                        0,
                        tempSetUp.TenantCode,
                        tempSetUp.ModifiedBy != null ? tempSetUp.ModifiedBy : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION,
                        source,
                        methodInput,
                         string.Empty,
                        Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace),
                        serializedException);
                }

                throw;
            }
        }

        /// <summary>
        /// Gets the service center.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>returns service center</returns>
        public NotificationSetUp GetServiceCenter(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(
                       0,
                       dictionary["TenantCode"].ToString(),
                       dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

                NotificationSetUp setup = new NotificationSetUp();
                List<ServiceCenter> tempServiceCenterList = new List<ServiceCenter>();
                List<MstCompanyAndServiceCenterDetail> listCompSC = new List<MstCompanyAndServiceCenterDetail>();
                LocalRepository repo = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                // An empty or null Company skips the lookup and returns a setup with no service
                // centers. The Company key must still exist, or the indexer throws.
                string company = Convert.ToString(dictionary["Company"]);
                if (Convert.ToString(dictionary["Company"]) != string.Empty && Convert.ToString(dictionary["Company"]) != null)
                {
                    listCompSC = repo.GetServiceCentersByUser(Convert.ToInt32(dictionary["UserId"]), company);
                }

                string sCenters = string.Empty;
                if (listCompSC != null && listCompSC.Count() > 0)
                {
                    // Unlike Add, Edit and Save, every returned row is looked up with no check
                    // that its Company equals the requested one, and no option is preselected.
                    for (int i = 0; i < listCompSC.Count; i++)
                    {
                        // Each row's code is single-quoted with apostrophes doubled and written
                        // back into the caller's dictionary together with the requested company.
                        // Remove comes before Add so that Add never meets an existing key.
                        sCenters = "'" + listCompSC[i].ServiceCenter.Replace("'", "''") + "'";
                        dictionary.Remove("ServiceCenterList");
                        dictionary.Remove("Company");
                        dictionary.Add("ServiceCenterList", sCenters);
                        dictionary.Add("Company", company);

                        CommonManager commonManager = new CommonManager();
                        List<ServiceCenter> tempServiceCenter = commonManager.GetServiceCenterList(dictionary, 0);
                        if (tempServiceCenter != null && tempServiceCenter.Count > 0)
                        {
                            List<ServiceCenter> currentServiceCenters = tempServiceCenter.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList();
                            if (currentServiceCenters.Count() > 0)
                            {
                                tempServiceCenter[0].ServCntr = currentServiceCenters[0].ServCntr.Trim();
                                tempServiceCenter[0].ServCntrDesc = currentServiceCenters[0].ServCntrDesc.Trim();
                            }
                        }

                        // A null result from GetServiceCenterList makes AddRange throw, and the
                        // catch logs and rethrows it.
                        tempServiceCenterList.AddRange(tempServiceCenter);
                    }

                    if (tempServiceCenterList.Count() > 0)
                    {
                        foreach (ServiceCenter item in tempServiceCenterList)
                        {
                            // Options read description - (code). The first entry of each lookup
                            // carries the trimmed code and description of the matched row.
                            setup.ServiceCenters.Add(new SelectListItem()
                            {
                                Text = item.ServCntrDesc + " - (" + item.ServCntr.ToString() + ")",
                                Value = item.ServCntr.ToString()
                            });
                        }
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(
                   0,
                   dictionary["TenantCode"].ToString(),
                   dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                   MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END,
                   source,
                   string.Empty);
                }

                return setup;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string serializedException = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(
                        0,
                        dictionary["TenantCode"].ToString(),
                        dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION,
                        source,
                        methodInput,
                         string.Empty,
                        Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace),
                        serializedException);
                }

                throw;
            }
        }
        /// <summary>
        /// Save Notification Setup 
        /// </summary>
        /// <param name="tempSetUp">tempSetUp object</param>
        /// <returns>return object after saving</returns>
        public NotificationSetUp Save(NotificationSetUp tempSetUp)
        {
            try
            {
                // Tracing is keyed to CreatedBy, since the input is the submitted form object.
                bool addNLog = (NLogger.CheckEnableNLog(tempSetUp.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempSetUp.TenantCode, tempSetUp.CreatedBy != null ? tempSetUp.CreatedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempSetUp);
                    NLogger.AddLogDetails(
                       0,
                       tempSetUp.TenantCode,
                       tempSetUp.CreatedBy != null ? tempSetUp.CreatedBy : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

               TrnNotifSetup result = new TrnNotifSetup();
                LocalRepository repo = new LocalRepository(cs.SetContext(tempSetUp.TenantCode));
                // Before the duplicate check, an empty or null Company or ServiceCenter is treated
                // as "All". The insert further down stores the raw values, so they are checked
                // as well.
                var existingSetUp = repo.CheckNotifTempExists(tempSetUp.ModuleId, tempSetUp.ActionId, string.IsNullOrEmpty(tempSetUp.Company) ? "All" : tempSetUp.Company, string.IsNullOrEmpty(tempSetUp.ServiceCenter) ? "All" : tempSetUp.ServiceCenter, tempSetUp.IsDefault)
                    ?? repo.CheckNotifTempExists(tempSetUp.ModuleId, tempSetUp.ActionId, tempSetUp.Company, tempSetUp.ServiceCenter, tempSetUp.IsDefault);
                // A match means an equal setup already exists. Nothing is written; the dropdowns
                // are rebuilt around the submitted values and ChkDuplicateRecord is set, so the
                // caller can tell this result from a saved one. No end log entry is written on
                // this path.
                if (existingSetUp != null)
                {
                    // Here all modules are listed, not only those named eforms as in Add and Edit,
                    // with the submitted ModuleId preselected. New options are appended to any the
                    // submitted object already holds.
                    List<MstModule> modules = repo.GetModules();
                    if (modules != null && modules.Count() > 0)
                    {
                        foreach (var item in modules)
                        {
                            tempSetUp.Modules.Add(new SelectListItem()
                            {
                                Text = item.ModuleName,
                                Value = item.ModuleId.ToString(),
                                Selected = tempSetUp.ModuleId == item.ModuleId ? true : false
                            });
                        }
                    }

                    // Actions of the submitted module are listed, and the one equal to the
                    // submitted ActionId is preselected.
                    List<MstNotifFunctionalPoint> actions = repo.GetActions((int)tempSetUp.ModuleId);
                    if (actions != null && actions.Count() > 0)
                    {
                        foreach (var item in actions)
                        {
                            tempSetUp.Actions.Add(new SelectListItem()
                            {
                                Text = item.FunctionalPointDescription,
                                Value = item.FunctionalPointId.ToString(),
                                Selected = tempSetUp.ActionId == item.FunctionalPointId ? true : false
                            });
                        }
                    }

                    List<Company> companyListByUser = new List<Company>();
                    List<MstCompanyAndServiceCenterDetail> listCompSC = new List<MstCompanyAndServiceCenterDetail>();

                    List<ServiceCenter> tempServiceCenterList = new List<ServiceCenter>();
                    string company = Convert.ToString(tempSetUp.Company);

                    companyListByUser = repo.GetCompanyByUser(tempSetUp.UserId, tempSetUp.TenantCode);

                    if (companyListByUser != null && companyListByUser.Count() > 0)
                    {
                        foreach (var item in companyListByUser)
                        {
                            // When the submitted Company is All in any letter case, the user's
                            // default company is preselected. Otherwise the company equal to the
                            // submitted value is preselected.
                            if (company.ToLower() == "all")
                            {
                                tempSetUp.Companies.Add(new SelectListItem()
                                {
                                    Text = item.CompanyId,
                                    Value = item.CompanyId.ToString(),
                                    Selected = item.DefaultCompany == item.CompanyId ? true : false,
                                });
                            }
                            else
                            {
                                tempSetUp.Companies.Add(new SelectListItem()
                                {
                                    Text = item.CompanyId,
                                    Value = item.CompanyId.ToString(),
                                    Selected = tempSetUp.Company == item.CompanyId ? true : false,
                                });
                            }
                        }
                    }

                    // Service centers are requested for the submitted company string exactly as
                    // sent, including the literal value All.
                    listCompSC = repo.GetServiceCentersByUser(tempSetUp.UserId, company);

                    // Save has no request dictionary, so one is built here holding only
                    // TenantCode. It then receives the per-row ServiceCenterList and Company keys,
                    // just as the request dictionary does in Add and Edit.
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    dictionary.Add("TenantCode", tempSetUp.TenantCode);

                    string sCenters = string.Empty;
                    if (listCompSC != null && listCompSC.Count() > 0)
                    {
                        for (int i = 0; i < listCompSC.Count; i++)
                        {
                            sCenters = "'" + listCompSC[i].ServiceCenter.Replace("'", "''") + "'";
                            dictionary.Remove("ServiceCenterList");
                            dictionary.Remove("Company");
                            dictionary.Add("ServiceCenterList", sCenters);
                            dictionary.Add("Company", company);

                            CommonManager commonManager = new CommonManager();

                            // Only rows of the submitted company go to GetServiceCenterList, and
                            // the first entry returned is trimmed as in Add.
                            if (listCompSC[i].Company == company)
                            {
                                List<ServiceCenter> tempServiceCenter = commonManager.GetServiceCenterList(dictionary, 0);
                                if (tempServiceCenter != null && tempServiceCenter.Count > 0)
                                {
                                    List<ServiceCenter> currentServiceCenters = tempServiceCenter.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList();
                                    if (currentServiceCenters.Count() > 0)
                                    {
                                        tempServiceCenter[0].ServCntr = currentServiceCenters[0].ServCntr.Trim();
                                        tempServiceCenter[0].ServCntrDesc = currentServiceCenters[0].ServCntrDesc.Trim();
                                        if (tempServiceCenter[0].ServCntr == tempSetUp.Company)
                                        {
                                            tempServiceCenter[0].Selected = true;
                                        }
                                    }
                                }

                                tempServiceCenterList.AddRange(tempServiceCenter);
                            }
                        }

                        if (tempServiceCenterList.Count() > 0)
                        {
                            foreach (ServiceCenter item in tempServiceCenterList)
                            {
                                // Preselection here is an exact, case-sensitive match of the
                                // submitted ServiceCenter against the returned code. Edit, by
                                // contrast, trims and ignores case.
                                tempSetUp.ServiceCenters.Add(new SelectListItem()
                                {
                                    Text = item.ServCntrDesc + " - (" + item.ServCntr.ToString() + ")",
                                    Value = item.ServCntr.ToString(),
                                    Selected = (tempSetUp.ServiceCenter == item.ServCntr) ? true : false,
                                });
                            }
                        }
                    }

                    // get functionalPointMapping
                    List<MstFunctionalPointMapping> mappedData = _repoActionMapping.Get(tempSetUp.TenantCode).ToList();
                    // SendTo
                    List<MstNotifSendTo> sendTo = repo.GetSendToList().ToList();
                    if (sendTo != null && sendTo.Count() > 0)
                    {
                        foreach (var item in sendTo)
                        {
                            // Send-to targets are relisted with the submitted SendToId
                            // preselected.
                            tempSetUp.SendToList.Add(new SelectListItem()
                            {
                                Text = item.SendToName,
                                Value = item.SendToId.ToString(),
                                Selected = (tempSetUp.SendToId == item.SendToId) ? true : false
                            });
                        }
                    }

                    tempSetUp.FunctionalPointMapping = JsonConvert.SerializeObject(mappedData);

                    tempSetUp.ChkDuplicateRecord = true;
                    return tempSetUp;
                }
                else
                {
                    // The new row stores Company and ServiceCenter exactly as submitted, so empty
                    // or null values are kept rather than replaced with All. ModifiedBy and
                    // ModifiedOn start as null.
                    TrnNotifSetup notifSetUp = new TrnNotifSetup();
                    notifSetUp.ModuleId = tempSetUp.ModuleId;
                    notifSetUp.FunctionalPointId = tempSetUp.ActionId;
                    notifSetUp.IsDefault = tempSetUp.IsDefault;
                    notifSetUp.Company = tempSetUp.Company;
                    notifSetUp.ServiceCenter = tempSetUp.ServiceCenter;
                    notifSetUp.EmailGenTo = tempSetUp.EmailGenTo;
                    notifSetUp.EmailGenCc = tempSetUp.EmailGenCc;
                    notifSetUp.SmsgenTo = tempSetUp.SMSGenTo;
                    notifSetUp.SmsgenCc = tempSetUp.SMSGenCc;
                    notifSetUp.CreatedOn = tempSetUp.CreatedOn;
                    notifSetUp.CreatedBy = tempSetUp.CreatedBy;
                    notifSetUp.ModifiedBy = null;
                    notifSetUp.ModifiedOn = null;
                    // Insert returns the saved row, and its NotifSetupId links the advanced rows
                    // written below. A null return makes the method return null with no advanced
                    // rows written.
                    notifSetUp = _repoNotifSetUp.Insert(notifSetUp, tempSetUp.TenantCode);
                    if (notifSetUp != null)
                    {
                        // A new TrnNotifSetupAdvanced is created for each item and inserted on its
                        // own, stamped with the parent's creator and creation time. A null
                        // ListNotifAdv throws after the main row has already been inserted.
                        foreach (var items in tempSetUp.ListNotifAdv)
                        {
                            TrnNotifSetupAdvanced notifSetUpAdv = new TrnNotifSetupAdvanced();
                            notifSetUpAdv.NotifSetupId = notifSetUp.NotifSetupId;
                            notifSetUpAdv.SendToId = items.SendToId;
                            notifSetUpAdv.Email = items.Email;
                            notifSetUpAdv.EmailTime = items.EmailTime;
                            notifSetUpAdv.EmailIsSum = items.EmailIsSum;
                            notifSetUpAdv.Sms = items.SMS;
                            notifSetUpAdv.Smstime = items.SMSTime;
                            notifSetUpAdv.SmsisSum = items.SMSIsSum;
                            notifSetUpAdv.Push = items.Push;
                            notifSetUpAdv.PushTime = items.PushTime;
                            notifSetUpAdv.PushIsSum = items.PushIsSum;
                            notifSetUpAdv.CreatedBy = tempSetUp.CreatedBy;
                            notifSetUpAdv.CreatedOn = tempSetUp.CreatedOn;
                            _repoNotifAdvSetUp.Insert(notifSetUpAdv, tempSetUp.TenantCode);
                        }

                        // The refreshed mapping JSON is attached to the returned form object,
                        // which is the submitted instance rather than the inserted row.
                        List<MstFunctionalPointMapping> mappedData = _repoActionMapping.Get(tempSetUp.TenantCode).ToList();
                        tempSetUp.FunctionalPointMapping = JsonConvert.SerializeObject(mappedData);

                        if (addNLog)
                        {
                            NLogger.AddLogDetails(
                           0,
                           tempSetUp.TenantCode,
                           tempSetUp.CreatedBy != null ? tempSetUp.CreatedBy : string.Empty,
                           MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                           LoggingConstants.MSG_METHOD_END,
                           source,
                           string.Empty);
                        }

                        return tempSetUp;
                    }
                    else
                    {
                        return null;
                    }

                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tempSetUp.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempSetUp);
                    }

                    string serializedException = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(
                        0,
                        tempSetUp.TenantCode,
                       tempSetUp.CreatedBy != null ? tempSetUp.CreatedBy : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION,
                        source,
                        methodInput,
                         string.Empty,
                        Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace),
                        serializedException);
                }

                throw;
            }
        }

        /// <summary>
        /// To delete Notification
        /// </summary>
        /// <param name="dictionary">dictionary</param>
        public void Delete(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(
                       0,
                       dictionary["TenantCode"].ToString(),
                       dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

                LocalRepository repo = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                // Both calls take the same NotifSetUpId, TenantCode and DeleteDate. The main row
                // is handled before its advanced rows, and if the first call throws, the second
                // never runs. A missing key or a non-numeric NotifSetUpId throws before either
                // call.
                repo.DeleteNotifSetUp(Convert.ToInt32(dictionary["NotifSetUpId"]), dictionary["TenantCode"], dictionary["DeleteDate"].ToString());
                repo.DeleteNotifAdvSetUp(Convert.ToInt32(dictionary["NotifSetUpId"]), dictionary["TenantCode"], dictionary["DeleteDate"].ToString());

                if (addNLog)
                {
                    NLogger.AddLogDetails(
                   0,
                   dictionary["TenantCode"].ToString(),
                   dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                   MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END,
                   source,
                   string.Empty);
                }
            }
            catch (Exception ex)
            {
                // As in the other methods, a missing TenantCode key also makes this exception
                // handler throw, which hides the original exception.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string serializedException = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(
                        0,
                        dictionary["TenantCode"].ToString(),
                        dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION,
                        source,
                        methodInput,
                        string.Empty,
                        Convert.ToString(ex.Message),
                        Convert.ToString(ex.StackTrace),
                        serializedException);
                }

                throw;
            }
        }
        #endregion
        #endregion Method
    }
}
