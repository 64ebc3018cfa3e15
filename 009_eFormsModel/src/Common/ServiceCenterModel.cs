/*
 * Wraps a nullable list of ServiceCenter rows with a CallFrom string and the default service
 * center value.
 */
using System.Collections.Generic;

#nullable enable

namespace eForms.Model.Common
{
    public class ServiceCenterModel
    {
        public List<ServiceCenter>? ServiceCenterList { get; set; }
        public string? CallFrom { get; set; }
        public string? DefaultServiceCenter { get; set; }

    }
}
