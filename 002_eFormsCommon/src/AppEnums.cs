namespace eForms.Common
{
    /// <summary>
    /// Groups the module, notification-recipient and functional-point enums with the default
    /// service names shared across the forms system.
    /// </summary>
    public class AppEnums
    {
        #region Enum

        public enum Module
        {
            eForms = 0,
            eServiceTech = 1,
            eInspection = 2,
            eScheduler = 3,
            CRM = 4,
            eLogistics = 5,
            // Names the form transaction and form creation code uses for the same modules: the
            // field service (service order) and activity module is eServiceTech, claims go to eLogistics.
            Field_Service = eServiceTech,
            Activity = eServiceTech,
            Inspection = eInspection,
            Claims = eLogistics
        }

        public enum RenderReport
        {
            pdf
        }

        /// <summary>
        /// Application configuration keys, used by name.
        /// </summary>
        public enum AppConfigKey
        {
            TinyUrl,
            UseShrinkURL,
            WebsiteBaseAddress,
            eServiceTechBaseApi,
            eLogisticsBaseApi
        }

        public enum NotifSendTo
        {
            User = 1,
            Technician = 2,
            Foreman = 3,
            Customer = 4,
            GeneralTo = 5,
            GeneralCc = 6
        }

        /// <summary>
        /// Values are explicit and not in declaration order, so match by value, not position.
        /// </summary>
        public enum FunctionalPoints
        {
            UserRegistration = 2,
            PasswordReset = 3,
            ADUserRegistration = 1,
            AzureADUserRegistration= 4
        }
        #endregion

        #region Properties
        /// <summary>
        /// These are mutable static fields, so a change here affects every caller in the process.
        /// </summary>
        public static string DefaultSMTPService = "SMTPService";
        public static string DefaultADService = "ADService";  
        #endregion
    }
}
