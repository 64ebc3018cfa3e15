using System.Collections.Generic;
using eForms.Model.FormEngine;

namespace eForms.Model.Transaction
{
    /// <summary>
    /// Template header plus its field values, split into dynamic and static data.
    /// </summary>
    public class StaticDynamicData
    {
        /// <summary>
        /// template id
        /// </summary>
        public int templateId { get; set; }

        /// <summary>
        /// template name
        /// </summary>
        public string templateName { get; set; }

        /// <summary>
        /// template code
        /// </summary>
        public string templateCode { get; set; }

        /// <summary>
        /// template description
        /// </summary>
        public string templateDesc { get; set; }

        /// <summary>
        /// list of dynamic data
        /// </summary>
        public Dictionary<string, List<DynamicDataForForm>> dynamicFieldData { get; set; }

        /// <summary>
        /// list of static data
        /// </summary>
        public Dictionary<string, List<StaticDataForForm>> staticFieldData { get; set; }
    }
}
