using System.Collections.Generic;

namespace eForms.Model.Master
{
    /// <summary>
    /// Wrapper holding the application configuration entries for an activity.
    /// </summary>
    public class ActivityAppConfList
    {
        /// <summary>
        /// List of activity applications config
        /// </summary>
        public List<ApplicationConfiguration> ApplicationConfigurations { get; set; }
    }
}
