namespace eForms.Common
{
    public class Constants
    {
        /// <summary>
        /// Module ids (MstModule), as in AppEnums.Module: Service is eServiceTech.
        /// </summary>
        public enum Modules
        {
            Service = 1
        }

        /// <summary>
        /// Activity type ids (MstActivityTypes): technical sales is an activity of the service module; its
        /// transactions may name a serial number instead of a unit.
        /// </summary>
        public enum ActivityTypes
        {
            TechnicalSales = 3
        }
    }
}
