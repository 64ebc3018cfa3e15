/*
 * Builds the equipment office list for one company. It reads the signed-in user from the session's
 * eFormsUser JSON and posts the tenant, the company and the user name to
 * api/Common/getEquipOfficeList through RestClient. It then renders the deserialized offices
 * together with the caller's CallFrom tag.
 */
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace eForms.Web.Views.Shared.Components.EquipmentOffice
{
    /// <summary>
    /// The equipment offices of one company, from the ERP through the Web API.
    /// </summary>
    public class EquipmentOfficeViewComponent : ViewComponent
    {
        private readonly IHttpContextAccessor httpContextAccessor;

        public EquipmentOfficeViewComponent(IHttpContextAccessor _httpContextAccessor)
        {
            httpContextAccessor = _httpContextAccessor;
        }

        public IViewComponentResult Invoke(string Company, string CallFrom, string userId)
        {
            try
            {
                // Without an eFormsUser session entry, GetString gives null and
                // JsonConvert.DeserializeObject throws ArgumentNullException, so this component
                // needs a signed-in session, unlike MenuViewComponent, which checks first.
                User user = JsonConvert.DeserializeObject<User>(HttpContext.Session.GetString("eFormsUser"));
                var request = new Dictionary<string, string>
                {
                    { "TenantCode", user.TenantCode },
                    { "Company", Company },
                    { "EquipmentOfficeList", string.Empty },
                    { "currentUser", user.UserName }
                };
                var client = new RestClient(httpContextAccessor);
                string response = client.MakeRequestPost(JsonConvert.SerializeObject(request), "api/Common/getEquipOfficeList", 100);
                var model = new EquipmentOfficeVCModel
                {
                    EquipmentOfficeList = JsonConvert.DeserializeObject<List<eForms.Model.Common.EquipmentOffice>>(response),
                    CallFrom = CallFrom
                };
                return View(model);
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers see exactly what the try block raised.
                throw;
            }
        }
    }
}
