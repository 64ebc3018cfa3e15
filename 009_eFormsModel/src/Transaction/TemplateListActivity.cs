using eForms.Model.FormEngine;
using System.Collections.Generic;

namespace eForms.Model.Transaction
{
    /// <summary>
    /// Checklist templates grouped under one activity type.
    /// </summary>
    public class TemplateListActivity
    {
        /// <summary>
        /// Activity Name
        /// </summary>
        public string activityTypeName { get; set; }

        /// <summary>
        /// Activity Id
        /// </summary>
        public int activityTypeId { get; set; }

        /// <summary>
        /// List of checklist templates
        /// </summary>
        public List<TemplateInfo> checklistTemplates { get; set; }
    }
}
