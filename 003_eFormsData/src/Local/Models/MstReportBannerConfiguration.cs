using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// The report banner of a company and service center.
    /// </summary>
    public class MstReportBannerConfiguration
    {
        public int ReportBannerConfigId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public byte[] Banner { get; set; }
        public string BannerPath { get; set; }
        public bool IsDelete { get; set; }
    }
}
