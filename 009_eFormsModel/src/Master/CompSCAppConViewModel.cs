using eForms.Model.Common;
using System.Collections.Generic;

namespace eForms.Model.Master
{
    /// <summary>
    /// View model combining company and service center links, app settings, localizations and
    /// display formats.
    /// </summary>
    public class CompSCAppConViewModel
    {
        /// <summary>
        /// list of comp servicecenters
        /// </summary>
        public List<ComServCentr> listCompServiceCenters { get; set; }

        /// <summary>
        /// list of app configs
        /// </summary>
        public List<ApplicationConfiguration> listAppConfig { get; set; }

        /// <summary>
        /// list of default company configs
        /// </summary>
        public List<ComServCentr> listDefaultCmpanies { get; set; }

        /// <summary>
        /// list of localizations
        /// </summary>
        public List<Localization> listlocal { get; set; }

        /// <summary>
        /// Date, time and paging formats below are text settings shared by the view.
        /// </summary>
        public string ShortDate { get; set; }

        /// <summary>
        /// long date
        /// </summary>
        public string LongDate { get; set; }

        /// <summary>
        /// time format
        /// </summary>
        public string TimeFormat { get; set; }

        /// <summary>
        /// notifyBy
        /// </summary>
        public string NotifyBy { get; set; }

        /// <summary>
        /// page size
        /// </summary>
        public string PageSize { get; set; }

        /// <summary>
        /// is sent purpose from ERP
        /// </summary>
        public string IsPurposeFromERP { get; set; }
    }
}
