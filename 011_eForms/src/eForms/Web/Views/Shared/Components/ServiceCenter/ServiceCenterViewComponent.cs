/*
 * Fills the service-centre picker from UserCacheManager. Wrapping a bare company string in a
 * RouteValueDictionary lets both invocation shapes be read through the same keys. Each centre is
 * then tagged with CallFrom and a Selected flag before rendering.
 */
using eForms.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Collections.Generic;

namespace eForms.Web.Views.Shared.Components.ServiceCenter
{
    /// <summary>
    /// The signed-in user's service centres of one company, the session's default one selected.
    /// Invoked with the company alone (report banners) or with { Company, CallFrom, userId, ModuleId }
    /// (CommonController.ChangeComp).
    /// </summary>
    public class ServiceCenterViewComponent : ViewComponent
    {
        private readonly UserCacheManager _userCacheManager;

        public ServiceCenterViewComponent(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _userCacheManager = new UserCacheManager(httpContextAccessor, distributedCache);
        }

        public IViewComponentResult Invoke(object arguments)
        {
            try
            {
                var values = arguments is string company ? new RouteValueDictionary { { "Company", company } } : new RouteValueDictionary(arguments);
                // A key the caller did not pass gives null from the indexer, and
                // Convert.ToString(null) gives an empty string. The company-only form therefore
                // yields CallFrom "" and null ViewBag values.
                string callFrom = Convert.ToString(values["CallFrom"]);
                // A null result is replaced by an empty list, so the loop and the view always get
                // a list.
                var serviceCenters = _userCacheManager.GetUserCompanyServiceCenter(Convert.ToString(values["Company"])) ?? new List<eForms.Model.Common.ServiceCenter>();
                string defaultServiceCenter = HttpContext.Session.GetString("eFormsDefaultSC");
                foreach (var serviceCenter in serviceCenters)
                {
                    serviceCenter.CallFrom = callFrom;
                    // When ServCntr and the session default are both null, null equals null and
                    // the centre is marked selected.
                    serviceCenter.Selected = serviceCenter.ServCntr?.Trim() == defaultServiceCenter?.Trim();
                }
                ViewBag.UserId = values["userId"];
                ViewBag.ModuleId = values["ModuleId"];
                return View(serviceCenters);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
