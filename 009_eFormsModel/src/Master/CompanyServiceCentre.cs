/*
 * Pairs a company with a service center and an optional deletion flag.
 */
using System;

namespace eForms.Model.Master
{
    public class CompanyServiceCentre
    {
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public Boolean? IsDelete { get; set; }
        
    }
}
