using System.Collections.Generic;

namespace eForms.Model.Transaction
{
    /// <summary>
    /// One activity within a checklist, holding the templates filled for it.
    /// </summary>
    public  class CheckListInfo
    {
        /// <summary>
        /// activity type id
        /// </summary>
        public int activityTypeId { get; set; }

        /// <summary>
        /// activity type name
        /// </summary>
        public string activityTypeName { get; set; }

        /// <summary>
        /// activity no
        /// </summary>
        public string activityNo { get; set; }

        /// <summary>
        /// list of templates
        /// </summary>
        public List<StaticDynamicData> lstStaticDynamicData { get; set; }
    }
}
