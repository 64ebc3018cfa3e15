/*
 * Holds a report banner for a company and its service centers, carrying both raw Banner bytes and
 * a BannerPath string.
 */
using System.Collections.Generic;
using eForms.Model.Master;

namespace eForms.Model.FormEngine
{
    public class ReportBannerConfiguration
    {
        public int ReportBannerConfigId { get; set; }
        public string Company { get; set; }
        /// <summary>
        /// Service centers appear both as plain strings and as CompanyServiceCentre objects.
        /// </summary>
        public List<string> ListServiceCenter { get; set; }
        public string CreatedBy { get; set; }
        public string TenantCode { get; set; }
        public byte[] Banner { get; set; }
        public string BannerPath { get; set; }
        public List<CompanyServiceCentre> CompSCList { get; set; }
        public string currentUser { get; set; }

    }
}
