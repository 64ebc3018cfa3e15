/*
 * Plain settings holder with a database connection string, provider and owner, JWT key, issuer and
 * expiry, several service base URLs and a virtual path, all as nullable strings.
 */
#nullable enable

namespace eForms.Model.Common
{
    public class DefaultSetting
    {
        public string? DefaultConnectionString { get; set; }
        public string? DBProvider { get; set; }
        public string? DBOwner { get; set; }
        public string? JwtKey { get; set; }
        public string? JwtIssuer { get; set; }
        /// <summary>
        /// Expiry hours is stored as a string, so any caller must parse it before using it as a
        /// number.
        /// </summary>
        public string? JwtExpireHours { get; set; }
        public string? eToolServiceUrl { get; set; }
        public string? eHappinessServiceUrl { get; set; }
        public string? ServiceUrl { get; set; }
        public string? VdPath { get; set; }

    }
}
