/*
 * Groups a nullable list of Company entries with a CallFrom string and a default company value.
 */
using System.Collections.Generic;

#nullable enable

namespace eForms.Model.Common
{
    public class CompanyModel
    {
        public List<Company>? CompanyList { get; set; }
        public string? CallFrom { get; set; }
        public string? DefaultCompany { get; set; }


    }
}
