using eForms.Model.FormEngine;
using System.Collections.Generic;
using eForms.Model.Master;

namespace eForms.Model.Transaction
{
    /// <summary>
    /// Top-level checklist payload for one service order segment and unit, grouping checklists per
    /// activity.
    /// </summary>
    public  class ChecklistBasicData
    {
        /// <summary>
        /// serviceOrder
        /// </summary>
        public string serviceOrder { get; set; }

        /// <summary>
        /// serviceSegment
        /// </summary>
        public string serviceSegment { get; set; }

        /// <summary>
        /// module
        /// </summary>
        public string moduleId { get; set; }

        /// <summary>
        /// unit no
        /// </summary>
        public string unitNo { get; set; }

        /// <summary>
        /// Language
        /// </summary>
        public string languauge { get; set; }

        /// <summary>
        /// Checklist Info
        /// </summary>
        public List<CheckListInfo> lstChecklistInfo { get; set; }
    }
}
