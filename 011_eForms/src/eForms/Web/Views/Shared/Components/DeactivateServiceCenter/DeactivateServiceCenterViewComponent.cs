/*
 * Renders a view of the employees mapped to a chosen company and service center. The list comes
 * from a backend API called with the tenant code of the user stored as JSON in the session. With
 * no session user, the view gets an empty list and no ViewBag values. Otherwise the code counts
 * the employees' default company and service-center mappings that match the selection, and reads
 * the default pair of the entry whose UserId is 0. The list goes to the view as its model, and the
 * count and pairs go through ViewBag.
 */
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eForms.Web.Views.Shared.Components.DeactivateServiceCenter
{
    /// <summary>
    /// The filter is resolved through dependency injection, so SessionTimeoutAttribute must be
    /// registered as a service for this component to run.
    /// </summary>
    [ServiceFilter(typeof(SessionTimeoutAttribute))]
    public class DeactivateServiceCenterViewComponent : ViewComponent
    {
        /// <summary>
        /// Because the field is static, every new instance's constructor overwrites the accessor
        /// that all instances share for session access.
        /// </summary>
        private static IHttpContextAccessor httpContextAccessor;
        private readonly GlobalLocalization glob;
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// Current http session
        /// </summary>
        private static ISession _sessionContext => httpContextAccessor.HttpContext.Session;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_httpContextAccessor"></param>
        public DeactivateServiceCenterViewComponent(IHttpContextAccessor _httpContextAccessor, IDistributedCache distributedCache)
        {
            httpContextAccessor = _httpContextAccessor;
            _distributedCache = distributedCache;
            glob = new GlobalLocalization(httpContextAccessor, _distributedCache);
        }

        /// <summary>
        /// The method the returns the view for the particular view component
        /// </summary>
        /// <returns></returns>
        public IViewComponentResult Invoke(string company, string serviceCenter)
        {
            try
            {
                var user = HttpContext.Session.GetString("eFormsUser");
                // A missing or empty session value gives a null user, which skips the API call
                // entirely.
                User user1 = string.IsNullOrEmpty(user) ? null : JsonConvert.DeserializeObject<User>(user);
                var lstEmployees = new List<EmployeeSCDetails>();
                if (user1 != null)
                {
                    var dictRequestData = new Dictionary<string, string>();
                    string sRequestData = string.Empty;
                    // The request body is a flat JSON object, e.g.
                    // {"TenantCode":"T1","Company":"C1","ServiceCenter":"S1"}.
                    dictRequestData.Add("TenantCode", user1.TenantCode);
                    dictRequestData.Add("Company", company);
                    dictRequestData.Add("ServiceCenter", serviceCenter);
                    sRequestData = JsonConvert.SerializeObject(dictRequestData);
                    var client = new RestClient(httpContextAccessor);
                    string responseBody = client.MakeRequestPost(sRequestData, "api/DeactivateServiceCenter/GetMappedEmployees", 100);
                    // The response body is expected to be a JSON array of EmployeeSCDetails, each
                    // carrying its MappedDetails.
                    lstEmployees = JsonConvert.DeserializeObject<List<EmployeeSCDetails>>(responseBody);
                    int count = 0;
                    foreach (var employeeDetails in lstEmployees)
                    {
                        // A mapping is a default one only when its own Company and ServCntr equal
                        // its DefaultCompany and DefaultServiceCenter.
                        var defaultDetails = employeeDetails.MappedDetails.Where(a => a.DefaultCompany == a.Company && a.DefaultServiceCenter == a.ServCntr).ToList();
                        if (defaultDetails != null && defaultDetails.Count() > 0)
                        {
                            foreach (var defaultDetail in defaultDetails)
                            {
                                if (defaultDetail.DefaultCompany == company)
                                {
                                    // The count goes up once per matching default mapping, not
                                    // once per employee; "selectallsc" in any letter case matches
                                    // every service center. For company "C1" with "SelectAllSC",
                                    // defaults (C1,S1) and (C1,S2) add 2, while (C2,S1) adds
                                    // nothing.
                                    if (defaultDetail.ServCntr == serviceCenter || serviceCenter.ToLower()== "selectallsc")
                                    {
                                        count += 1;
                                    }
                                }
                            }
                        }
                    }

                    // Only the first default mapping of the first UserId 0 entry is tested; if
                    // there is none, both ViewBag defaults become empty strings.
                    var defCompSCByCustomer = lstEmployees.Where(a => a.UserId == 0).Select(a => a.MappedDetails.Where(b => b.DefaultCompany == b.Company && b.DefaultServiceCenter == b.ServCntr).FirstOrDefault()).FirstOrDefault();
                    if (defCompSCByCustomer !=null)
                    {
                        // The same query is run again here to read the company and, on the next
                        // line, the service center.
                        ViewBag.defaultComp = lstEmployees.Where(a => a.UserId == 0).Select(a => a.MappedDetails.Where(b => b.DefaultCompany == b.Company && b.DefaultServiceCenter == b.ServCntr).FirstOrDefault()).SingleOrDefault().DefaultCompany;
                        ViewBag.defaultSC= lstEmployees.Where(a => a.UserId == 0).Select(a => a.MappedDetails.Where(b => b.DefaultCompany == b.Company && b.DefaultServiceCenter == b.ServCntr).FirstOrDefault()).SingleOrDefault().ServCntr;
                    }
                    else
                    {
                        ViewBag.defaultComp = string.Empty;
                        ViewBag.defaultSC = string.Empty;
                    }
                    ViewBag.defCompSCUserCount = count;
                    ViewBag.Company = company;
                    ViewBag.ServiceCenter = serviceCenter;
                }
                // Without a session user, the model is the empty list created before the check.
                return View(lstEmployees);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
