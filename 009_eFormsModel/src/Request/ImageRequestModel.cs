/*
 * Sends a list of employee images together with the requesting user and the tenant code.
 */
using System.Collections.Generic;
using eForms.Model.Master;
using eForms.Model.Common;

namespace eForms.Model.Request
{
    public class ImageRequestModel
    {
        public List<EmployeeImageView> EmployeeImages { get; set; }
        public string User { get; set; }
        public string TenantCode { get; set; }
    }
}
