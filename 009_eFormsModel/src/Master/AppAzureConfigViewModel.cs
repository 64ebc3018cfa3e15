using eForms.Model.Common;
using System.Collections.Generic;

namespace eForms.Model.Master
{
    /// <summary>
    /// Application settings bundled with Azure AD sign-in configuration for one view.
    /// </summary>
    public class AppAzureConfigViewModel
    {
        /// <summary>
        /// application config list
        /// </summary>
        public List<ApplicationConfiguration> listAppConfig { get; set; }

        /// <summary>
        /// Azure ad config
        /// </summary>
        public AzureConfiguration AzureConfig { get; set; }
    }
}
