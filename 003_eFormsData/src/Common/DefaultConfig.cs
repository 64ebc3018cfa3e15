/*
 * Exposes the default database connection string, provider and owner from the injected
 * DefaultSetting options through static members.
 */
using eForms.Data.Local;
using eForms.Model.Common;
using System.Data.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace eForms.Data.Common
{
    public class DefaultConfig
    {
        private const string DEFAULT_CONNECTION_KEY = "defaultConnection";

        /// <summary>
        /// Static but set only by the constructor, so each static member throws a
        /// NullReferenceException until an instance has been created. A later instance replaces the
        /// setting for all callers.
        /// </summary>
        protected static IOptions<DefaultSetting> defaultSetting;

        public DefaultConfig(IOptions<DefaultSetting> setting)
        {
            defaultSetting = setting;
        }

        public static string DefaultConnection
        {
            get { return defaultSetting.Value.DefaultConnectionString; }
        }

        public static string ProviderName
        {
            get { return defaultSetting.Value.DBProvider; }
        }
        public static string OwnerName
        {
            get { return defaultSetting.Value.DBOwner; }
        }

        public static string GetConnectionString()
        {
            return defaultSetting.Value.DefaultConnectionString;
        }

        public static string GetProviderName()
        {
            return defaultSetting.Value.DBProvider;
        }
    }
}
