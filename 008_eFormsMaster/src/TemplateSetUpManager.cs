/*
 * Manages a tenant's notification template setups. It lists stored setups with filters, sorting
 * and paging, builds form models with dropdown options for creating or editing a setup, refuses
 * duplicates before inserting, and passes updates and deletes to the repository. Each public
 * method opens a LocalRepository bound to the tenant through ConnectionSetting.SetContext, next to
 * the generic repositories injected in the constructor. Apart from the constructor, each public
 * method writes NLogger start and end entries and logs exceptions; every one except
 * GetTemplatesList rethrows them. The methodInput field holds logged parameters and is shared by
 * all calls on one instance.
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
    using LocalModel = eForms.Data.Local.Models;
    using Microsoft.Extensions.Caching.Distributed;
    using Newtonsoft.Json;

    ///<summary>
    /// TemplateSetUp
    /// </summary>
    public class TemplateSetUpManager
    {
        /// <summary>
        /// The _repo template
        /// </summary>
        private GenericRepository<LocalModel.TrnNotifTemplateSetup> _repoTemplate;

        /// <summary>
        /// The _repo action mapping
        /// </summary>
        private GenericRepository<LocalModel.MstFunctionalPointMapping> _repoActionMapping;

        /// <summary>
        /// The _repo enum data
        /// </summary>
        private GenericRepository<LocalModel.MstEnumData> _repoEnumData;

        /// <summary>
        /// The _distributed cache
        /// </summary>
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// The cs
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

        /// <summary>
        /// The add n log
        /// </summary>
        private bool addNLog;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateSetUpManager" /> class.
        /// </summary>
        /// <param name="repoTemplate">The repo template.</param>
        /// <param name="repoActionMapping">The repo action mapping.</param>
        /// <param name="repoEnumData">The repo enum data.</param>
        /// <param name="distributedCache">The distributed cache.</param>
        public TemplateSetUpManager(GenericRepository<LocalModel.TrnNotifTemplateSetup> repoTemplate, 
            GenericRepository<LocalModel.MstFunctionalPointMapping> repoActionMapping,
            GenericRepository<LocalModel.MstEnumData> repoEnumData,
            IDistributedCache distributedCache)
        {
            // Only stores the injected dependencies. Any exception is caught and thrown again from
            // this catch, so construction either completes with all four references stored or
            // fails.
            try
            {
                // The three generic repositories each take the tenant code on every call (Get,
                // GetbyId, Insert, GetWithFilter). Tenant-specific lookups that are not generic go
                // through a LocalRepository created per call.
                _repoTemplate = repoTemplate;
                _repoActionMapping = repoActionMapping;
                _repoEnumData = repoEnumData;
                _distributedCache = distributedCache;
                // Builds an NLogger from the distributed cache. The instance is held only in this
                // local, and the methods below call NLogger's static members.
                var log = new NLogger(_distributedCache);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets the templates list.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>Gets all the template list for the given requests</returns>
        public List<TemplateSetUp> GetTemplatesList(Dictionary<string, object> dictionary)
        {
            // Result list for the grid. On a normal return it always holds at least one item:
            // either one per stored row, or a single placeholder that carries only the option
            // lists and the total.
            List<TemplateSetUp> listTemplSetUp = new List<TemplateSetUp>();
            TemplateSetUp tempSetup = new TemplateSetUp();
            // Paging, sorting, tenant and user come from the JSON string under the "MasterRequest"
            // key. The filters are read straight from other dictionary keys. This call sits
            // outside the try, so a missing key or bad JSON reaches the caller instead of being
            // logged here.
            MasterRequest tempSetUp = JsonConvert.DeserializeObject<MasterRequest>(dictionary["MasterRequest"].ToString());

            try
            {
                // Tracing is on only when API logging is enabled for the tenant and user tracing
                // is enabled for the current user, with a null user treated as empty. The same
                // flag decides both the start entry and the end entry. The exception entry in the
                // catch is checked separately.
                bool addNLog = NLogger.CheckEnableNLog(tempSetUp.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempSetUp.TenantCode, tempSetUp.currentUser != null ? tempSetUp.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // The serialized parameters are kept in the instance field so that the catch
                    // block can reuse them. It recomputes them only when the field is still empty.
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, tempSetUp.TenantCode, tempSetUp.currentUser != null ? tempSetUp.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                var tenant = tempSetUp.TenantCode;
                var sort = tempSetUp.Sorting;
                var order = tempSetUp.SortOrder;

                // Connection context for this tenant. The module, action, company and send-to
                // lookups used to decorate each row come from this repository rather than from the
                // injected ones.
                LocalRepository localrepo = new LocalRepository(this.cs.SetContext(tempSetUp.TenantCode));

                Expression<Func<LocalModel.TrnNotifTemplateSetup, bool>> filter = x => true;
                IEnumerable <LocalModel.TrnNotifTemplateSetup> notifTempSetups = new List<LocalModel.TrnNotifTemplateSetup>();
             
                // Starts from an always-true predicate and ANDs on one condition per supplied
                // filter. Soft-deleted rows (IsDelete true) are always excluded.
                Expression<Func<LocalModel.TrnNotifTemplateSetup, bool>> predicate = PredicateBuilder.True<LocalModel.TrnNotifTemplateSetup>();
                predicate = predicate.And(d => d.IsDelete == false);
                // A ModuleId of 0 does not mean "any module". It restricts the list to rows whose
                // ModuleId is 0, so only a non-zero value selects another module.
                if (Convert.ToInt16(dictionary["ModuleId"].ToString()) != 0)
                {
                    predicate = predicate.And(d => d.ModuleId == Convert.ToInt16(dictionary["ModuleId"].ToString()));
                }
                else
                {
                    predicate = predicate.And(d => d.ModuleId == 0);
                }

                // ActionId works as an optional filter: 0 adds no condition, and any other value
                // restricts to rows with that FunctionalPointId.
                if (Convert.ToInt16(dictionary["ActionId"].ToString()) != 0)
                {
                    predicate = predicate.And(d => d.FunctionalPointId == Convert.ToInt32(dictionary["ActionId"].ToString()));
                }

                // The stored Type is lowercased before the comparison, while the requested value
                // is used as given. For example, a request of "email" matches stored "Email", but
                // a request of "Email" matches nothing.
                if (dictionary["Type"].ToString() != string.Empty && dictionary["Type"].ToString() != null)
                {
                    predicate = predicate.And(d => d.Type.ToLower() == dictionary["Type"].ToString());
                }
                
                // Company has three cases. A real value gives an exact match. An empty value
                // restricts to rows stored as "All". The literal "none" adds no company filter at
                // all, because it fails both this test and the else-if below.
                if (dictionary["Company"].ToString() != string.Empty && dictionary["Company"].ToString() != null && dictionary["Company"].ToString() != "none")
                {
                    predicate = predicate.And(d => d.Company == dictionary["Company"].ToString());
                }
                else if (dictionary["Company"].ToString() == string.Empty || dictionary["Company"] == null)
                {
                    if (dictionary["Company"].ToString() != "none")
                        predicate = predicate.And(d => d.Company == "All");
                }

                // The ServiceCenter value is kept as one string, not split into a list.
                var SCenters = (dictionary["ServiceCenter"]).ToString();

                // "NoScFilter", empty and "0" each disable the filter. Otherwise a row passes when
                // its trimmed ServiceCenter occurs anywhere inside the passed string, as a
                // substring test. For example, "SC1,SC2" lets through rows with SC1 or SC2.
                if (SCenters != "NoScFilter" && !string.IsNullOrEmpty(SCenters) && SCenters != "0")
                {
                    predicate = predicate.And(d => SCenters.Contains(d.ServiceCenter.Trim()));
                }

                filter = predicate;

                // The default order is newest id first. It also applies when Sorting names a
                // column not handled below, because no branch then replaces it.
                SortExpression<LocalModel.TrnNotifTemplateSetup> sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(p => p.TemplateSetupId, System.ComponentModel.ListSortDirection.Descending);
                if (sort == null)
                {
                    sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                        p => p.TemplateSetupId,
                        ListSortDirection.Descending);
                }
                else if (sort.Trim().ToLower() == "module")
                {
                    // Within every sort branch, only "asc" (trimmed, any case) gives ascending
                    // order. Any other SortOrder value sorts descending.
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.ModuleId,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.ModuleId,
                            ListSortDirection.Descending);
                    }
                }
                else if (sort.Trim().ToLower() == "action")
                {
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.FunctionalPointId,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.FunctionalPointId,
                            ListSortDirection.Descending);
                    }
                }
                else if (sort.Trim().ToLower() == "company")
                {
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.Company,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.Company,
                            ListSortDirection.Descending);
                    }
                }
                else if (sort.Trim().ToLower() == "servcenter")
                {
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.ServiceCenter,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.ServiceCenter,
                            ListSortDirection.Descending);
                    }
                }
                else if (sort.Trim().ToLower() == "type")
                {
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.Type,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.Type,
                            ListSortDirection.Descending);
                    }
                }
                else if (sort.Trim().ToLower() == "lang")
                {
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.Culture,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.Culture,
                            ListSortDirection.Descending);
                    }
                }
                else if (sort.Trim().ToLower() == "sendto")
                {
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.SendToId,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.SendToId,
                            ListSortDirection.Descending);
                    }
                }
                else if (sort.Trim().ToLower() == "summr")
                {
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.IsSummarized,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.IsSummarized,
                            ListSortDirection.Descending);
                    }
                }
                else if (sort.Trim().ToLower() == "createdby")
                {
                    // The "createdby" key orders by the CreatedOn timestamp, not by the creator's
                    // name.
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.CreatedOn,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.CreatedOn,
                            ListSortDirection.Descending);
                    }
                }
                else if (sort.Trim().ToLower() == "modifiedby")
                {
                    // Likewise, "modifiedby" orders by ModifiedOn.
                    if (order.Trim().ToLower() == "asc")
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.ModifiedOn,
                            ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortBy = new SortExpression<LocalModel.TrnNotifTemplateSetup>(
                            p => p.ModifiedOn,
                            ListSortDirection.Descending);
                    }
                }

                int total;

                // Returns one page (PageIndex, PageSize) of filtered, sorted rows. The out
                // parameter receives the total number of matching rows across all pages, which is
                // what the grid needs for paging.
                notifTempSetups = _repoTemplate.Get(tenant, sortBy, out total, filter, tempSetUp.PageIndex, tempSetUp.PageSize);

                // The branch depends on whether the current page has any rows. Either way, each
                // returned item gets the same option lists and the same total.
                if (notifTempSetups != null && notifTempSetups.Count() > 0)
                {
                    foreach (var item in notifTempSetups)
                    {
                        // A fresh model per row. The option lists are rebuilt for every row, so a
                        // page of n rows runs the module, action, type and company lookups n
                        // times.
                        tempSetup = new TemplateSetUp();
                        tempSetup.TemplateSetUpId = item.TemplateSetupId;
                        tempSetup.Modules = localrepo.GetModules().Where(x => x.ModuleName.ToLower() == "eforms").Select(x => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = x.ModuleId.ToString(), Text = x.ModuleName }).ToList();
                        // The action options come from the requested ModuleId, not from the row's
                        // own module, so every row on the page gets the same action list.
                        tempSetup.Actions = localrepo.GetActions(Convert.ToInt16(dictionary["ModuleId"].ToString())).Select(x => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = x.FunctionalPointId.ToString(), Text = x.FunctionalPointDescription }).ToList();
                        tempSetup.Types = _repoEnumData.GetWithFilter(tenant, a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).Select(x => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = x.Value, Text = x.DisplayValue }).ToList();
                        // Resolves display names by matching ids against the lookup lists.
                        // FirstOrDefault returns null when nothing matches, and reading
                        // .ModuleName or .FunctionalPointDescription on that null throws. The
                        // catch below then ends the whole method.
                        tempSetup.ModuleName = localrepo.GetModules().Where(x => x.ModuleId == item.ModuleId && x.ModuleName.ToLower() == "eforms").FirstOrDefault().ModuleName;
                        tempSetup.ActionName = localrepo.GetActions(item.ModuleId).Where(x => x.FunctionalPointId == item.FunctionalPointId).FirstOrDefault().FunctionalPointDescription;
                        tempSetup.Company = item.Company;
                        tempSetup.ServiceCenter = item.ServiceCenter;
                        // Type is lowercased for display, which matches how Save stores it.
                        tempSetup.Type = item.Type.ToLower();
                        tempSetup.LanguageCode = item.Culture;
                        // Send-to id is turned into its display name through the same first-match
                        // lookup.
                        tempSetup.SendToName = localrepo.GetSendToList().Where(x => x.SendToId == item.SendToId).FirstOrDefault().SendToName;
                        tempSetup.IsSummarized = item.IsSummarized;
                        tempSetup.CreatedBy = item.CreatedBy;
                        tempSetup.CreatedOn = item.CreatedOn;
                        tempSetup.ModifiedBy = item.ModifiedBy;
                        tempSetup.ModifiedOn = item.ModifiedOn;
                        tempSetup.IsDefault = item.IsDefault;
                        tempSetup.Companies = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
                        // The "All" company option comes first. It is preselected when the
                        // request's Company is empty or exactly "All".
                        tempSetup.Companies.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = "All", Text = "All", Selected = (string.IsNullOrEmpty(dictionary["Company"].ToString()) || (dictionary["Company"].ToString() == "All")) });
                        // The remaining company options are the companies linked to UserId in this
                        // tenant. An option is marked selected when its id equals the requested
                        // Company.
                        tempSetup.Companies.AddRange(localrepo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"].ToString()), tenant)
                            .Select(x => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = x.CompanyId.ToString(), Text = x.CompanyId, Selected = dictionary["Company"].ToString() == x.CompanyId.ToString() }).ToList());
                        // Every item carries the same total from the paged query, so the caller
                        // can read it from any element.
                        tempSetup.TotalCount = total;
                        listTemplSetUp.Add(tempSetup);
                    }
                }
                else
                {
                    // No rows on this page: one placeholder item holds only the option lists and
                    // the total (0 when nothing matched). The filter form can still be drawn from
                    // it.
                    tempSetup = new TemplateSetUp();
                    tempSetup.Modules = localrepo.GetModules().Where(x => x.ModuleName.ToLower() == "eforms").Select(x => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = x.ModuleId.ToString(), Text = x.ModuleName }).ToList();
                    tempSetup.Actions = localrepo.GetActions(Convert.ToInt16(dictionary["ModuleId"].ToString())).Select(x => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = x.FunctionalPointId.ToString(), Text = x.FunctionalPointDescription }).ToList();
                    tempSetup.Types = _repoEnumData.GetWithFilter(tenant, a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).Select(x => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = x.Value, Text = x.DisplayValue }).ToList();
                    tempSetup.Companies = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
                    tempSetup.Companies.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = "All", Text = "All", Selected = (string.IsNullOrEmpty(dictionary["Company"].ToString()) || (dictionary["Company"].ToString() == "All")) });
                    tempSetup.Companies.AddRange(localrepo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"].ToString()), tenant)
                            .Select(x => new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = x.CompanyId.ToString(), Text = x.CompanyId, Selected = dictionary["Company"].ToString() == x.CompanyId.ToString() }).ToList());
                    tempSetup.TotalCount = total;
                    listTemplSetUp.Add(tempSetup);
                }

                // The end entry is written only when tracing was enabled at the start, so start
                // and end entries come in pairs.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenant, tempSetUp.currentUser != null ? tempSetUp.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this catch logs (when exception logging is enabled for
                // the tenant) and does not rethrow. The caller then receives whatever items were
                // added before the failure, possibly none.
                if (NLogger.CheckExceptionNLog(tempSetUp.TenantCode, "api"))
                {
                    // If an earlier call on this same instance already filled methodInput, that
                    // value is logged here instead of this call's parameters.
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exceptionData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tempSetUp.TenantCode, tempSetUp.currentUser != null ? tempSetUp.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }
            }

            // The list is returned both on success and after a handled exception.
            return listTemplSetUp;
        }

        /// <summary>
        /// Adds the specified dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>
        /// The data to be added
        /// </returns>
        public TemplateSetUp Add(Dictionary<string, string> dictionary)
        {
            try
            {
                // Requires a "TenantCode" key. "currentUser" is optional, and a missing or null
                // value falls back to an empty string for the tracing check and the log entries.
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Builds an empty model for the "new template" form, filled only with option lists
                // and defaults. Nothing is written to the database.
                TemplateSetUp tempSetUp = new TemplateSetUp();

                List<LocalModel.MstCompanyAndServiceCenterDetail> listCompSC = new List<LocalModel.MstCompanyAndServiceCenterDetail>();
                List<ServiceCenter> lstSCNew = new List<ServiceCenter>();
                List<Company> companies = new List<Company>();
                LocalRepository localrepo = new LocalRepository(this.cs.SetContext(dictionary["TenantCode"]));
                string defaultCompany = string.Empty;
                int modId = 0;

                // The user's companies become the company options, and the user's default company
                // is preselected.
                companies = localrepo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]), Convert.ToString(dictionary["TenantCode"]));
                if (companies != null && companies.Count() > 0)
                {
                    foreach (Company item in companies)
                    {
                        tempSetUp.Companies.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = item.CompanyId, Value = item.CompanyId.ToString(), Selected = item.CompanyId == item.DefaultCompany });
                    }

                    // Picks the one company whose DefaultCompany equals its own CompanyId.
                    // SingleOrDefault gives null when none matches and throws when more than one
                    // does. The value stays an empty string when the user has no companies.
                    defaultCompany = companies.Where(a => a.DefaultCompany == a.CompanyId).Select(a => a.CompanyId).SingleOrDefault();
                }

                // Company and service-center pairs for the user. Only pairs whose company equals
                // the default company are expanded into options below.
                listCompSC = localrepo.GetServiceCenterList(Convert.ToInt32(dictionary["UserId"]));

                var by = string.Empty;

                if (listCompSC != null && listCompSC.Count() > 0)
                {
                    // One lookup per service center. The code is quoted as an SQL-style literal
                    // with single quotes doubled, so O'Hara becomes 'O''Hara'.
                    for (int i = 0; i < listCompSC.Count; i++)
                    {
                        by = "'" + listCompSC[i].ServiceCenter.Replace("'", "''") + "'";
                        // The caller's dictionary is changed in place. Both keys are removed
                        // before they are added because Dictionary.Add throws on an existing key.
                        // After the loop the dictionary keeps the last service center and the
                        // default company.
                        dictionary.Remove("ServiceCenterList");
                        dictionary.Remove("Company");
                        dictionary.Add("ServiceCenterList", by);
                        dictionary.Add("Company", defaultCompany);

                        CommonManager objMstPO = new CommonManager();
                        // Service centers belonging to other companies are skipped, so the options
                        // cover only the default company.
                        if (listCompSC[i].Company == defaultCompany)
                        {
                            // The 0 passed as the second argument is used the same way in every
                            // GetServiceCenterList call in this class.
                            List<ServiceCenter> lstSC = objMstPO.GetServiceCenterList(dictionary, 0);

                            if (lstSC != null && lstSC.Count > 0)
                            {
                                // Looks for the entry whose trimmed code and company match the
                                // current pair. If one is found, its trimmed code and description
                                // overwrite the first element of the result, which removes padding
                                // from what is shown.
                                List<ServiceCenter> lstCurrSC = lstSC.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList<ServiceCenter>();
                                if (lstCurrSC.Count() > 0)
                                {
                                    lstSC[0].ServCntr = lstCurrSC[0].ServCntr.Trim();
                                    lstSC[0].ServCntrDesc = lstCurrSC[0].ServCntrDesc.Trim();
                                }
                            }

                            // Every element returned for this service center is appended, so the
                            // options can repeat entries that appear in several lookups.
                            lstSCNew.AddRange(lstSC);
                        }
                    }

                    foreach (var item in lstSCNew)
                    {
                        // Option text reads "Description - (Code)", for example "North Depot -
                        // (N01)". The option equal to the first pair's DefaultServiceCenter is
                        // preselected, and the ternary only yields true or false.
                        tempSetUp.ServiceCenters.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                        {
                            Text = item.ServCntrDesc + " - (" + item.ServCntr.ToString() + ")",
                            Value = item.ServCntr.ToString(),
                            Selected = ((item.ServCntr.Equals(listCompSC[0].DefaultServiceCenter)) ? 1 == 1 : 1 != 1)
                        });
                    }

                    // The form's initial service center is the default taken from the first
                    // company and service-center pair.
                    tempSetUp.ServiceCenter = listCompSC[0].DefaultServiceCenter;
                }

                // Only modules named "eforms", in any letter case, are offered.
                var modules = localrepo.GetModules().Where(x => x.ModuleName.ToLower() == "eforms").ToList();
                if (modules != null && modules.Count() > 0)
                {
                    foreach (var module in modules)
                    {
                        tempSetUp.Modules.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = module.ModuleName, Value = module.ModuleId.ToString() });
                    }

                    // The actions below are loaded for the first such module.
                    modId = modules[0].ModuleId;
                }

                // If no eforms module exists, modId stays 0 and the actions for module id 0 are
                // requested.
                var actions = localrepo.GetActions(modId);
                if (actions != null && actions.Count() > 0)
                {
                    foreach (var action in actions)
                    {
                        tempSetUp.Actions.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = action.FunctionalPointDescription, Value = action.FunctionalPointId.ToString() });
                    }
                }

                // Notification types come from active enum rows with key "NotifyBy", in
                // DisplayOrder. Value is the stored code and DisplayValue the label.
                var notifTypes = _repoEnumData.GetWithFilter(dictionary["TenantCode"], a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).ToList();
                if (notifTypes != null && notifTypes.Count() > 0)
                {
                    foreach (var type in notifTypes)
                    {
                        tempSetUp.Types.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = type.DisplayValue, Value = type.Value });
                    }
                }

                // All cultures are offered as language options, with CultureCode as the value.
                var cultures = localrepo.GetCulture();
                if (cultures != null && cultures.Count() > 0)
                {
                    foreach (var culture in cultures)
                    {
                        tempSetUp.Languages.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = culture.CultureDesc, Value = culture.CultureCode.ToString() });
                    }
                }

                // The GeneralTo and GeneralCc recipients are left out of the send-to choices here,
                // and also in Edit and Save.
                var sendTos = localrepo.GetSendToList().Where(x => x.SendToId != (int)AppEnums.NotifSendTo.GeneralTo && x.SendToId != (int)AppEnums.NotifSendTo.GeneralCc).ToList();
                if (sendTos != null && sendTos.Count() > 0)
                {
                    foreach (var sendto in sendTos)
                    {
                        tempSetUp.SendToList.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = sendto.SendToName, Value = sendto.SendToId.ToString() });
                    }
                }

                // The full action-mapping table is sent to the caller as one JSON string in
                // FunctionalPointMapping, not as option lists.
                List<LocalModel.MstFunctionalPointMapping> listFunctionalPointMapping = _repoActionMapping.Get(Convert.ToString(dictionary["TenantCode"])).ToList();
                tempSetUp.FunctionalPointMapping = JsonConvert.SerializeObject(listFunctionalPointMapping);

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                return tempSetUp;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exceptionData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }

                // A bare throw keeps the original stack trace after the log entry is written.
                throw;
            }
        }

        /// <summary>
        /// Edits the specified dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns> Returns the template setup saved. </returns>
        public TemplateSetUp Edit(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                LocalRepository localrepo = new LocalRepository(this.cs.SetContext(dictionary["TenantCode"]));
                List<Company> companies = new List<Company>();
                TemplateSetUp tempSetup = new TemplateSetUp();

                // Loads the stored row by id for this tenant. The dictionary needs
                // "TemplateSetUpId", "TenantCode" and "UserId".
                LocalModel.TrnNotifTemplateSetup tempSetUp = _repoTemplate.GetbyId(Convert.ToInt32(dictionary["TemplateSetUpId"]), Convert.ToString(dictionary["TenantCode"]));

                // When no row has that id, the method returns a model with no options and no
                // values filled in, not null.
                if (tempSetUp != null)
                {
                    tempSetup.TemplateSetUpId = Convert.ToInt32(dictionary["TemplateSetUpId"]);

                    // Each option list below marks as selected the entry that matches the stored
                    // row, so the form opens with the saved choices.
                    List<LocalModel.MstModule> objModules = localrepo.GetModules().Where(x => x.ModuleName.ToLower() == "eforms").ToList();
                    if (objModules != null && objModules.Count() > 0)
                    {
                        foreach (var mod in objModules)
                        {
                            tempSetup.Modules.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                            {
                                Text = mod.ModuleName,
                                Value = mod.ModuleId.ToString(),
                                Selected = (tempSetUp.ModuleId == mod.ModuleId) ? 1 == 1 : 1 != 1
                            });
                        }
                    }

                    // Actions are loaded for the stored row's module, not for a requested one.
                    List<LocalModel.MstNotifFunctionalPoint> lstActions = localrepo.GetActions((int)tempSetUp.ModuleId);
                    if (lstActions != null && lstActions.Count() > 0)
                    {
                        foreach (var item in lstActions)
                        {
                            tempSetup.Actions.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                            {
                                Text = item.FunctionalPointDescription,
                                Value = item.FunctionalPointId.ToString(),
                                Selected = (tempSetUp.FunctionalPointId == item.FunctionalPointId) ? 1 == 1 : 1 != 1
                            });
                        }
                    }

                    tempSetup.IsDefault = tempSetUp.IsDefault;

                    // Company options first, then an "All" entry at the end that is selected when
                    // the row is stored as "All".
                    companies = localrepo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]), Convert.ToString(dictionary["TenantCode"]));
                    if (companies != null && companies.Count() > 0)
                    {
                        foreach (var item in companies)
                        {
                            tempSetup.Companies.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = item.CompanyId, Value = item.CompanyId.ToString(), Selected = (tempSetUp.Company == item.CompanyId) ? 1 == 1 : 1 != 1 });
                        }
                    }

                    tempSetup.Companies.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = "All", Text = "All", Selected = tempSetUp.Company == "All" });

                    List<LocalModel.MstCompanyAndServiceCenterDetail> listCompSC = new List<LocalModel.MstCompanyAndServiceCenterDetail>();
                    List<ServiceCenter> lstSCNew = new List<ServiceCenter>();
                    // An empty stored company falls back to the user's first company id when the
                    // service centers are looked up.
                    string tempComp = tempSetUp.Company != string.Empty ? tempSetUp.Company : companies[0].CompanyId;
                    // Service centers for the user, limited to that company.
                    listCompSC = localrepo.GetServiceCentersByUser(Convert.ToInt32(dictionary["UserId"]), tempComp);
                    var by = string.Empty;
                    if (listCompSC != null && listCompSC.Count() > 0)
                    {
                        // Same quoting and in-place dictionary rewrite as in Add, but with Company
                        // set to the resolved company.
                        for (int i = 0; i < listCompSC.Count; i++)
                        {
                            by = "'" + listCompSC[i].ServiceCenter.Replace("'", "''") + "'";
                            dictionary.Remove("ServiceCenterList");
                            dictionary.Remove("Company");
                            dictionary.Add("ServiceCenterList", by);
                            dictionary.Add("Company", tempComp);

                            CommonManager objMstPO = new CommonManager();
                            if (listCompSC[i].Company == tempComp)
                            {
                                List<ServiceCenter> lstSC = objMstPO.GetServiceCenterList(dictionary, 0);

                                if (lstSC != null && lstSC.Count > 0)
                                {
                                    List<ServiceCenter> lstCurrSC = lstSC.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList<ServiceCenter>();
                                    if (lstCurrSC.Count() > 0)
                                    {
                                        lstSC[0].ServCntr = lstCurrSC[0].ServCntr.Trim();
                                        lstSC[0].ServCntrDesc = lstCurrSC[0].ServCntrDesc.Trim();
                                        // Marks the matched service center as selected on its data
                                        // object. The dropdown's own Selected flag is worked out
                                        // separately below.
                                        if (lstSC[0].ServCntr == tempSetUp.ServiceCenter)
                                        {
                                            lstSC[0].Selected = true;
                                        }
                                    }
                                }

                                lstSCNew.AddRange(lstSC);
                            }
                        }

                        if (lstSCNew != null && lstSCNew.Count() > 0)
                        {
                            foreach (var item in lstSCNew)
                            {
                                // Selection here ignores letter case and surrounding spaces, so a
                                // stored " n01 " matches code "N01". A null stored value selects
                                // nothing because of the ?. operator.
                                tempSetup.ServiceCenters.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                                {
                                    Text = item.ServCntrDesc + " - (" + item.ServCntr.ToString() + ")",
                                    Value = item.ServCntr.ToString(),
                                    Selected = (tempSetUp.ServiceCenter?.Trim().ToLower() == item.ServCntr.ToString().Trim().ToLower()) ? 1 == 1 : 1 != 1
                                });
                            }
                        }
                    }

                    // An "All" service-center option is always appended, after the
                    // company-specific ones, whether or not any were found.
                    tempSetup.ServiceCenters.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = "All", Text = "All", Selected = tempSetUp.ServiceCenter == "All" });

                    var notifTypes = _repoEnumData.GetWithFilter(dictionary["TenantCode"], a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).ToList();
                    if (notifTypes != null && notifTypes.Count() > 0)
                    {
                        foreach (var type in notifTypes)
                        {
                            // The stored Type is lowercased before it is compared with the enum
                            // value, so a stored "Email" selects an option whose value is "email".
                            tempSetup.Types.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = type.DisplayValue, Value = type.Value, Selected = (tempSetUp.Type.ToLower() == type.Value) ? 1 == 1 : 1 != 1 });
                        }
                    }

                    var cultures = localrepo.GetCulture();
                    if (cultures != null && cultures.Count() > 0)
                    {
                        foreach (var culture in cultures)
                        {
                            tempSetup.Languages.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = culture.CultureDesc, Value = culture.CultureCode.ToString(), Selected = (tempSetUp.Culture == culture.CultureCode) ? 1 == 1 : 1 != 1 });
                        }
                    }

                    var sendTos = localrepo.GetSendToList().Where(x => x.SendToId != (int)AppEnums.NotifSendTo.GeneralTo && x.SendToId != (int)AppEnums.NotifSendTo.GeneralCc).ToList();
                    if (sendTos != null && sendTos.Count() > 0)
                    {
                        foreach (var sendto in sendTos)
                        {
                            tempSetup.SendToList.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = sendto.SendToName, Value = sendto.SendToId.ToString(), Selected = (tempSetUp.SendToId == sendto.SendToId) ? 1 == 1 : 1 != 1 });
                        }
                    }

                    // Placeholder attributes for the template body depend on the action, the
                    // lowercased type and the summarized flag. The action id is narrowed with
                    // Convert.ToInt16, which throws OverflowException for ids above 32767.
                    List<TemplateAttribute> tempAttributes = localrepo.GetTemplateAttributes((int)Convert.ToInt16(tempSetUp.FunctionalPointId), tempSetUp.Type.ToLower(), tempSetUp.IsSummarized);
                    if (tempAttributes.Count > 0 && tempAttributes != null)
                    {
                        foreach (TemplateAttribute templatesAttributeItem in tempAttributes)
                        {
                            tempSetup.TempAttrib.Add(new TemplateAttribute() { AttributeValue = templatesAttributeItem.AttributeValue, AttributeText = templatesAttributeItem.AttributeText });
                        }
                    }

                    // Copies the saved content and scope into the form model so the editor opens
                    // with the current subject and body.
                    tempSetup.IsSummarized = tempSetUp.IsSummarized;
                    tempSetup.Subject = tempSetUp.Subject;
                    tempSetup.TemplateBody = tempSetUp.Body;
                    tempSetup.Company = tempSetUp.Company;
                    tempSetup.ServiceCenter = tempSetUp.ServiceCenter;
                    tempSetup.IsActive = tempSetUp.IsActive;
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                return tempSetup;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exceptionData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }

                throw;
            }
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns> Gets the function point list for dropdown </returns>
        public TemplateSetUp GetAction(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                TemplateSetUp tempSetUp = new TemplateSetUp();
                LocalRepository localrepo = new LocalRepository(this.cs.SetContext(dictionary["TenantCode"]));
                // Cascade lookup: returns a model whose only filled list is the actions of the
                // given ModuleId, without any preselection.
                var lstActions = localrepo.GetActions(Convert.ToInt16(dictionary["ModuleId"]));
                if (lstActions != null && lstActions.Count() > 0)
                {
                    foreach (var item in lstActions)
                    {
                        tempSetUp.Actions.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                        {
                            Text = item.FunctionalPointDescription,
                            Value = item.FunctionalPointId.ToString()
                        });
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                return tempSetUp;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exceptionData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }

                throw;
            }
        }

        /// <summary>
        /// Update the Template Set-Up.
        /// </summary>
        /// <param name="tempSetUp">The template set up.</param>
        /// <returns>Template Setup</returns> 
        public TemplateSetUp Update(TemplateSetUp tempSetUp)
        {
            try
            {
                // Update and Save use a user field of the model for tracing (ModifiedBy here,
                // CreatedBy in Save) instead of a "currentUser" key.
                bool addNLog = NLogger.CheckEnableNLog(tempSetUp.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempSetUp.TenantCode, tempSetUp.ModifiedBy != null ? tempSetUp.ModifiedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempSetUp);
                    NLogger.AddLogDetails(0, tempSetUp.TenantCode, tempSetUp.ModifiedBy != null ? tempSetUp.ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                LocalRepository localRepo = new LocalRepository(this.cs.SetContext(tempSetUp.TenantCode));
                // The repository maps the view model onto the stored row. Only its null or
                // non-null result is used below.
                LocalModel.TrnNotifTemplateSetup resultTempSetUp = localRepo.UpdateTemplateSetUp(tempSetUp);

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tempSetUp.TenantCode, tempSetUp.ModifiedBy != null ? tempSetUp.ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // The input object is returned when the repository gives back a row, and null
                // otherwise. If an exception occurs, it is logged and passed on to the caller.
                return resultTempSetUp != null ? tempSetUp : null;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tempSetUp.TenantCode, "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempSetUp);
                    }

                    string exceptionData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tempSetUp.TenantCode, tempSetUp.ModifiedBy != null ? tempSetUp.ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }

                throw;
            }
        }

        /// <summary>
        /// Gets the service center.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns> Gets the service centers for dropdown </returns>
        public TemplateSetUp GetServiceCenter(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                TemplateSetUp tempSetUp = new TemplateSetUp();
                List<ServiceCenter> lstSCNew = new List<ServiceCenter>();
                List<LocalModel.MstCompanyAndServiceCenterDetail> listCompSC = new List<LocalModel.MstCompanyAndServiceCenterDetail>();
                LocalRepository localrepo = new LocalRepository(this.cs.SetContext(dictionary["TenantCode"]));

                // With no Company value, no lookup is made and the returned model has an empty
                // service-center list.
                string company = Convert.ToString(dictionary["Company"]);
                if (Convert.ToString(dictionary["Company"]) != string.Empty && Convert.ToString(dictionary["Company"]) != null)
                {
                    listCompSC = localrepo.GetServiceCentersByUser(Convert.ToInt32(dictionary["UserId"]), company);
                }

                var by = string.Empty;

                if (listCompSC != null && listCompSC.Count() > 0)
                {
                    // Unlike Add and Edit, there is no check that each pair belongs to the
                    // requested company. Every returned pair is expanded, and the caller's
                    // dictionary is rewritten on each pass.
                    for (int i = 0; i < listCompSC.Count; i++)
                    {
                        by = "'" + listCompSC[i].ServiceCenter.Replace("'", "''") + "'";
                        dictionary.Remove("ServiceCenterList");
                        dictionary.Remove("Company");
                        dictionary.Add("ServiceCenterList", by);
                        dictionary.Add("Company", company);

                        CommonManager objMstPO = new CommonManager();
                        IList<ServiceCenter> lstSC = objMstPO.GetServiceCenterList(dictionary, 0);
                        if (lstSC != null && lstSC.Count > 0)
                        {
                            var lstCurrSC = lstSC.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList<ServiceCenter>();
                            if (lstCurrSC.Count() > 0)
                            {
                                lstSC[0].ServCntr = lstCurrSC[0].ServCntr.Trim();
                                lstSC[0].ServCntrDesc = lstCurrSC[0].ServCntrDesc.Trim();
                            }
                        }

                        lstSCNew.AddRange(lstSC);
                    }

                    if (lstSCNew != null && lstSCNew.Count() > 0)
                    {
                        foreach (var item in lstSCNew)
                        {
                            // The options carry no preselection. The caller chooses after the
                            // company changes.
                            tempSetUp.ServiceCenters.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                            {
                                Text = item.ServCntrDesc + " - (" + item.ServCntr.ToString() + ")",
                                Value = item.ServCntr.ToString()
                            });
                        }
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                return tempSetUp;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exceptionData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }

                throw;
            }
        }

        /// <summary>
        /// Gets the template attributes.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns> Gets the template attributes for dropdown </returns>
        public TemplateSetUp GetTemplateAttributes(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                TemplateSetUp tempSetUp = new TemplateSetUp();
                LocalRepository localrepo = new LocalRepository(this.cs.SetContext(dictionary["TenantCode"]));
                // Needs "FunctId", "Type" and "IsSummarized". The flag must parse with
                // Convert.ToBoolean ("true" or "false", any case), otherwise a FormatException
                // goes to the catch and is rethrown.
                List<TemplateAttribute> tempAttributes = localrepo.GetTemplateAttributes((int)Convert.ToInt16(dictionary["FunctId"]), dictionary["Type"].ToLower(), Convert.ToBoolean(dictionary["IsSummarized"]));
                if (tempAttributes.Count > 0 && tempAttributes != null)
                {
                    foreach (TemplateAttribute templatesAttributeItem in tempAttributes)
                    {
                        tempSetUp.TempAttrib.Add(new TemplateAttribute() { AttributeValue = templatesAttributeItem.AttributeValue, AttributeText = templatesAttributeItem.AttributeText });
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                return tempSetUp;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exceptionData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }

                throw;
            }
        }

        /// <summary>
        /// Saves the specified template set up.
        /// </summary>
        /// <param name="tempSetUp">The template set up.</param>
        /// <returns> Template setup </returns>
        public TemplateSetUp Save(TemplateSetUp tempSetUp)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tempSetUp.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempSetUp.TenantCode, tempSetUp.CreatedBy != null ? tempSetUp.CreatedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempSetUp);
                    NLogger.AddLogDetails(0, tempSetUp.TenantCode, tempSetUp.TenantCode, tempSetUp.CreatedBy != null ? tempSetUp.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty);
                }

                LocalModel.TrnNotifTemplateSetup result = new LocalModel.TrnNotifTemplateSetup();
                LocalRepository localrepo = new LocalRepository(this.cs.SetContext(tempSetUp.TenantCode));

                // Duplicate check in two passes. The first replaces an empty company or service
                // center with "All". Only if that finds nothing does the second try the raw
                // values. For example, Company "" is checked as "All" first and then as "".
                var templateChk = localrepo.CheckNotifTempExists(tempSetUp.ModuleId, tempSetUp.ActionId, string.IsNullOrEmpty(tempSetUp.Company) ? "All" : tempSetUp.Company, string.IsNullOrEmpty(tempSetUp.ServiceCenter) ? "All" : tempSetUp.ServiceCenter, tempSetUp.IsDefault, tempSetUp.IsSummarized, tempSetUp.LanguageCode, tempSetUp.SendToId, tempSetUp.Type.ToLower())
                    ?? localrepo.CheckNotifTempExists(tempSetUp.ModuleId, tempSetUp.ActionId, tempSetUp.Company, tempSetUp.ServiceCenter, tempSetUp.IsDefault, tempSetUp.IsSummarized, tempSetUp.LanguageCode, tempSetUp.SendToId, tempSetUp.Type.ToLower());

                // A duplicate means no insert. The submitted model comes back with every option
                // list rebuilt around the submitted values and ChkDuplicateRecord set, so the form
                // can be shown again.
                if (templateChk != null)
                {
                    var modules = localrepo.GetModules().Where(x => x.ModuleName.ToLower() == "eforms").ToList();
                    if (modules != null && modules.Count() > 0)
                    {
                        foreach (var mod in modules)
                        {
                            tempSetUp.Modules.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                            {
                                Text = mod.ModuleName,
                                Value = mod.ModuleId.ToString(),
                                Selected = (tempSetUp.ModuleId == mod.ModuleId) ? 1 == 1 : 1 != 1
                            });
                        }
                    }

                    var actions = localrepo.GetActions((int)tempSetUp.ModuleId);
                    if (actions != null && actions.Count() > 0)
                    {
                        foreach (var item in actions)
                        {
                            tempSetUp.Actions.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                            {
                                Text = item.FunctionalPointDescription,
                                Value = item.FunctionalPointId.ToString(),
                                Selected = (tempSetUp.ActionId == item.FunctionalPointId) ? 1 == 1 : 1 != 1
                            });
                        }
                    }

                    List<Company> companies = new List<Company>();
                    List<ServiceCenter> lstSCNew = new List<ServiceCenter>();
                    // The submitted company decides the preselection. For "All" (any case), each
                    // company's own default flag is used; otherwise the exact company id is
                    // matched.
                    string comp = Convert.ToString(tempSetUp.Company);
                    companies = localrepo.GetCompanyByUser(tempSetUp.UserId, tempSetUp.TenantCode);
                    if (companies != null && companies.Count() > 0)
                    {
                        foreach (var item in companies)
                        {
                            if (comp.ToLower() == "all")
                            {
                                tempSetUp.Companies.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = item.CompanyId, Value = item.CompanyId.ToString(), Selected = (item.DefaultCompany == item.CompanyId) ? 1 == 1 : 1 != 1 });
                            }
                            else
                            {
                                tempSetUp.Companies.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = item.CompanyId, Value = item.CompanyId.ToString(), Selected = (tempSetUp.Company == item.CompanyId) ? 1 == 1 : 1 != 1 });
                            }
                        }
                    }

                    // For "All", the service centers are taken from the first company's default
                    // company. Any other value is used as given.
                    comp = comp.ToLower() == "all" ? companies[0].DefaultCompany : comp;
                    List<LocalModel.MstCompanyAndServiceCenterDetail> listCompSC = new List<LocalModel.MstCompanyAndServiceCenterDetail>();
                    listCompSC = localrepo.GetServiceCentersByUser(tempSetUp.UserId, comp);

                    // GetServiceCenterList and the enum lookup take a dictionary, so a local one
                    // is built with the tenant code and refilled for each service center.
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    dictionary.Add("TenantCode", tempSetUp.TenantCode);
                    var by = string.Empty;

                    if (listCompSC != null && listCompSC.Count() > 0)
                    {
                        for (int i = 0; i < listCompSC.Count; i++)
                        {
                            by = "'" + listCompSC[i].ServiceCenter.Replace("'", "''") + "'";
                            dictionary.Remove("ServiceCenterList");
                            dictionary.Remove("Company");
                            dictionary.Add("ServiceCenterList", by);
                            dictionary.Add("Company", comp);

                            CommonManager objMstPO = new CommonManager();
                            // As in Add and Edit, only pairs of the resolved company produce
                            // options.
                            if (listCompSC[i].Company == comp)
                            {
                                IList<ServiceCenter> lstSC = objMstPO.GetServiceCenterList(dictionary, 0);

                                if (lstSC != null && lstSC.Count > 0)
                                {
                                    var lstCurrSC = lstSC.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList<ServiceCenter>();
                                    if (lstCurrSC.Count() > 0)
                                    {
                                        lstSC[0].ServCntr = lstCurrSC[0].ServCntr.Trim();
                                        lstSC[0].ServCntrDesc = lstCurrSC[0].ServCntrDesc.Trim();
                                        // This sets the data object's Selected flag only. The
                                        // dropdown selection is decided in the loop below.
                                        if (lstSC[0].ServCntr == tempSetUp.Company)
                                        {
                                            lstSC[0].Selected = true;
                                        }
                                    }
                                }

                                lstSCNew.AddRange(lstSC);
                            }
                        }

                        if (lstSCNew != null && lstSCNew.Count() > 0)
                        {
                            foreach (var item in lstSCNew)
                            {
                                // For "All" or none, the user's default service centre is preselected.
                                // Otherwise the submitted one is preselected.
                                if (string.IsNullOrEmpty(tempSetUp.ServiceCenter) || tempSetUp.ServiceCenter.ToLower() == "all")
                                {
                                    tempSetUp.ServiceCenters.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                                    {
                                        Text = item.ServCntrDesc + " - (" + item.ServCntr.ToString() + ")",
                                        Value = item.ServCntr.ToString(),
                                        Selected = (listCompSC[0].DefaultServiceCenter == item.ServCntr) ? 1 == 1 : 1 != 1
                                    });
                                }
                                else
                                {
                                    tempSetUp.ServiceCenters.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                                    {
                                        Text = item.ServCntrDesc + " - (" + item.ServCntr.ToString() + ")",
                                        Value = item.ServCntr.ToString(),
                                        Selected = (tempSetUp.ServiceCenter == item.ServCntr) ? 1 == 1 : 1 != 1
                                    });
                                }
                            }
                        }
                    }

                    // The tenant code is read from the local dictionary filled above, so it
                    // matches tempSetUp.TenantCode.
                    var notifTypes = _repoEnumData.GetWithFilter(dictionary["TenantCode"], a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).ToList();
                    if (notifTypes != null && notifTypes.Count() > 0)
                    {
                        foreach (var type in notifTypes)
                        {
                            tempSetUp.Types.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = type.DisplayValue, Value = type.Value, Selected = (tempSetUp.Type.ToLower() == type.Value) ? 1 == 1 : 1 != 1 });
                        }
                    }

                    var cultures = localrepo.GetCulture();
                    if (cultures != null && cultures.Count() > 0)
                    {
                        foreach (var culture in cultures)
                        {
                            tempSetUp.Languages.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = culture.CultureDesc, Value = culture.CultureCode.ToString(), Selected = (tempSetUp.LanguageCode == culture.CultureCode) ? 1 == 1 : 1 != 1 });
                        }
                    }

                    var sendTos = localrepo.GetSendToList().Where(x => x.SendToId != (int)AppEnums.NotifSendTo.GeneralTo && x.SendToId != (int)AppEnums.NotifSendTo.GeneralCc).ToList();
                    if (sendTos != null && sendTos.Count() > 0)
                    {
                        foreach (var sendto in sendTos)
                        {
                            tempSetUp.SendToList.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Text = sendto.SendToName, Value = sendto.SendToId.ToString(), Selected = (tempSetUp.SendToId == sendto.SendToId) ? 1 == 1 : 1 != 1 });
                        }
                    }

                    // Tells the caller the save was refused as a duplicate. The returned model
                    // carries the rebuilt option lists and the mapping JSON.
                    tempSetUp.ChkDuplicateRecord = true;
                    List<LocalModel.MstFunctionalPointMapping> listFunctionalPointMapping = _repoActionMapping.Get(Convert.ToString(dictionary["TenantCode"])).ToList();
                    tempSetUp.FunctionalPointMapping = JsonConvert.SerializeObject(listFunctionalPointMapping);

                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, tempSetUp.TenantCode, tempSetUp.CreatedBy != null ? tempSetUp.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                    }

                    return tempSetUp;
                }
                else 
                {
                    // No duplicate: copy the submitted fields into a new stored row.
                    LocalModel.TrnNotifTemplateSetup lTemplateSetUp = new LocalModel.TrnNotifTemplateSetup();

                    lTemplateSetUp.ModuleId = tempSetUp.ModuleId;
                    lTemplateSetUp.FunctionalPointId = tempSetUp.ActionId;
                    lTemplateSetUp.Culture = tempSetUp.LanguageCode;
                    lTemplateSetUp.IsDefault = tempSetUp.IsDefault;
                    // A default template always applies to every company and service center, so
                    // both are stored as "All" whatever was submitted.
                    if (tempSetUp.IsDefault)
                    {
                        lTemplateSetUp.Company = "All";
                        lTemplateSetUp.ServiceCenter = "All";
                    }
                    else
                    {
                        lTemplateSetUp.Company = tempSetUp.Company;
                        lTemplateSetUp.ServiceCenter = tempSetUp.ServiceCenter;
                    }

                    // Type is stored in lowercase, which the list filter and the duplicate check
                    // depend on.
                    lTemplateSetUp.Type = tempSetUp.Type.ToLower();
                    lTemplateSetUp.SendToId = tempSetUp.SendToId;
                    lTemplateSetUp.IsSummarized = tempSetUp.IsSummarized;
                    lTemplateSetUp.Subject = tempSetUp.Subject;
                    // A missing body is stored as an empty string, never null.
                    lTemplateSetUp.Body = tempSetUp.TemplateBody == null ? string.Empty : tempSetUp.TemplateBody;
                    lTemplateSetUp.CreatedOn = tempSetUp.CreatedOn;
                    lTemplateSetUp.CreatedBy = tempSetUp.CreatedBy;
                    lTemplateSetUp.IsActive = tempSetUp.IsActive;

                    // Inserts through the generic repository for this tenant.
                    result = _repoTemplate.Insert(lTemplateSetUp, tempSetUp.TenantCode);

                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, tempSetUp.TenantCode, tempSetUp.CreatedBy != null ? tempSetUp.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                    }

                    // The caller gets its own model back when a row was inserted and null when the
                    // repository returned nothing.
                    return result != null ? tempSetUp : null;
                }
            }
            catch (Exception ex)
            {
                // The exception entry is written whether or not start tracing was on. The
                // exception then goes to the caller.
                if (NLogger.CheckExceptionNLog(tempSetUp.TenantCode, "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tempSetUp);
                    }

                    string exceptionData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tempSetUp.TenantCode, tempSetUp.CreatedBy != null ? tempSetUp.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }

                throw;
            }
        }

        /// <summary>
        /// Deletes the specified dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public void Delete(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                LocalRepository localrepo = new LocalRepository(this.cs.SetContext(dictionary["TenantCode"]));
                // Needs "TemplateSetUpId", "TenantCode" and "DeleteDate". The delete date is
                // passed as the raw string, and the repository call decides how the row is
                // removed.
                localrepo.DeleteTemplateSetUp(Convert.ToInt32(dictionary["TemplateSetUpId"]), dictionary["TenantCode"].ToString(), dictionary["DeleteDate"].ToString());

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exceptionData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }

                throw;
            }
        }
    }
}
