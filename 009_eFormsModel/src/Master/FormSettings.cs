using eForms.Model.Common;
using eForms.Model.FormEngine;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;

namespace eForms.Model.Master
{
    /// <summary>
    /// View model for form settings pages, with the option lists for cultures, companies, modules
    /// and activities.
    /// </summary>
    public class FormSettings
    {
        /// <summary>
        /// Every list starts empty, so a view can loop over them before any data is loaded.
        /// </summary>
        public FormSettings()
        {
            Cultures = new List<SelectListItem>();
            // Type written with its namespace prefix, while the property below uses the short
            // name.
            ListCompany = new List<Common.Company>();
            Modules = new List<SelectListItem>();
            ListActivities = new List<ActivityType>();
            CriteriaMappings = new List<TemplateActivityMapping>();
        }

        /// <summary>
        /// list of localizations
        /// </summary>
        public List<SelectListItem> Cultures { get; set; }

        /// <summary>
        /// list of companies
        /// </summary>
        public List<Company> ListCompany { get; set; }

        /// <summary>
        /// list of serivicecenters
        /// </summary>
        public string ListServiceCenter { get; set; }

        /// <summary>
        /// selected company
        /// </summary>
        public string SelectedCompany { get; set; }

        /// <summary>
        /// modules
        /// </summary>
        public List<SelectListItem> Modules { get; set; }

        /// <summary>
        /// list of activities
        /// </summary>
        public List<ActivityType> ListActivities { get; set; }

        /// <summary>
        /// list of criteria mappings
        /// </summary>
        public List<TemplateActivityMapping > CriteriaMappings { get; set; }
    }
}
