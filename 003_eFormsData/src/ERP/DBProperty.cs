/*
 * Maps each logical data request to the fully qualified name of a stored procedure, as text ready
 * to be used as a command. A DBProperty instance is built with an owner, a provider name and a
 * suffix, and the constructor writes them into static state that every static getter reads later.
 * Each getter wraps the owner, and a procedure name plus the suffix, in square brackets. The whole
 * string is uppercased when the provider is "IBM.Data.DB2". One getter uses neither the provider
 * nor the suffix. The constructor must run before any getter that reads the provider.
 */
namespace eForms.Data.ERP
{
    using System;

    /// <summary>
    /// Instances hold no state of their own. Everything the constructor receives goes into static
    /// members, so the names are read through the type rather than through an instance.
    /// </summary>
    public class DBProperty
    {
        /// <summary>
        /// Schema or owner placed inside the first bracket pair of every name. It is static, so all
        /// instances and threads share it, and the latest constructor call wins. Until a
        /// constructor has run it is null, and the concatenation then contributes nothing, giving
        /// for example "[].[eForms_GetNLogRecords]".
        /// </summary>
        private static string dBOwner { get; set; }

        /// <summary>
        /// Provider name, compared in every getter except eForms_GetNLogRecords with string.Equals,
        /// which is ordinal and case-sensitive. Only the exact values "System.Data.SqlClient" and
        /// "IBM.Data.DB2" are told apart. Any other value, including a differently cased spelling,
        /// takes the default branch. If it is null, those getters throw NullReferenceException
        /// because Equals is called on it.
        /// </summary>
        private static string dBProvider { get; set; }

        /// <summary>
        /// Appended after an underscore to every procedure name except the NLog one. For example,
        /// suffix "V2" turns eForms_GetJobCodes into eForms_GetJobCodes_V2. It has the same shared
        /// static lifetime as the owner.
        /// </summary>
        private static string sPSuffix { get; set; } 

        /// <summary>
        /// Overwrites all three shared values together. A later construction with other arguments
        /// changes the names every caller gets from then on, including callers holding an older
        /// instance. Nothing is validated, so the arguments are stored exactly as given.
        /// </summary>
        public DBProperty(string owner, string provider, string suffix)
        {
            dBOwner = owner;
            dBProvider = provider;
            sPSuffix = suffix;
        }

        /// <summary>
        /// This is the pattern the getters below repeat. A new string is built on every read from
        /// the current static values, so it always reflects the most recent constructor call. With
        /// owner "dbo" and suffix "V2", the SqlClient result here is
        /// "[dbo].[eForms_GetAllServiceOrderSegments_V2]".
        /// </summary>
        public static string GetAllServiceOrderSegments
        {
            get
            {
                // The provider is tested first. When it is null the getter throws here, before any
                // branch is chosen.
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAllServiceOrderSegments_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    // Uppercases the entire string, owner and suffix included. With owner "dbo"
                    // and suffix "V2" the result is
                    // "[DBO].[EFORMS_GETALLSERVICEORDERSEGMENTS_V2]". ToUpper applies the current
                    // culture's casing rules.
                    return ("[" + dBOwner + "].[eForms_GetAllServiceOrderSegments_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    // Default for any other provider. Its output is identical to the SqlClient
                    // branch, so in effect only the DB2 test changes the result.
                    return "[" + dBOwner + "].[eForms_GetAllServiceOrderSegments_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same three-way pattern. With owner "dbo" and suffix "V2" the DB2 form is
        /// "[DBO].[EFORMS_GETALLTECHNICIANASSIGNMENTS_V2]", and every other provider gets the
        /// mixed-case form.
        /// </summary>
        public static string GetAllTechnicianAssignments
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAllTechnicianAssignments_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetAllTechnicianAssignments_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetAllTechnicianAssignments_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// The procedure name begins with Insert rather than Get, but the string is built exactly
        /// like the read names, so the same provider and suffix rules apply.
        /// </summary>
        public static string InsertSOSAssignment
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_InsertSOSAssignment_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_InsertSOSAssignment_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_InsertSOSAssignment_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same construction for the DeallocateSOS procedure. Only the fixed middle part of the
        /// name differs from its neighbours.
        /// </summary>
        public static string DeallocateSOS
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_DeallocateSOS_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_DeallocateSOS_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_DeallocateSOS_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Name text matches the property name after the eForms_ prefix. With suffix "V2" it is
        /// "[dbo].[eForms_GetWorkorderSchedule_V2]" under SqlClient.
        /// </summary>
        public static string GetWorkorderSchedule
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetWorkorderSchedule_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetWorkorderSchedule_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetWorkorderSchedule_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same pattern. The lowercase "order" in Workorder is kept as written except on DB2, where
        /// the whole name is uppercased anyway.
        /// </summary>
        public static string GetWorkorderStatusCount
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetWorkorderStatusCount_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetWorkorderStatusCount_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetWorkorderStatusCount_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Resolves to eForms_GetUnitConfiguration. The next getter resolves to a different
        /// procedure even though its property name starts the same way.
        /// </summary>
        public static string GetUnitConfiguration
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetUnitConfiguration_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetUnitConfiguration_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetUnitConfiguration_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Property name and procedure name differ. GetUnitConfigurationAllColumns resolves to
        /// eForms_GetUnitConfigurationByUnit, not to eForms_GetUnitConfiguration, so searching for
        /// the procedure name will not find this property by name.
        /// </summary>
        public static string GetUnitConfigurationAllColumns
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetUnitConfigurationByUnit_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetUnitConfigurationByUnit_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetUnitConfigurationByUnit_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Distinct from GetMeterInfo further down, which resolves to eForms_GetMeterReading
        /// without "Details".
        /// </summary>
        public static string GetMeterReadingDetails
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetMeterReadingDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetMeterReadingDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetMeterReadingDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same pattern. With owner "dbo" and suffix "V2" the DB2 form is
        /// "[DBO].[EFORMS_GETEQUIPMENTDETAILS_V2]".
        /// </summary>
        public static string GetEquipmentDetails
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetEquipmentDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetEquipmentDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetEquipmentDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// One of two customer lookups. This one resolves to the ByWorkOrder procedure, and
        /// GetCustomerInformationByUnit below resolves to the ByUnit one.
        /// </summary>
        public static string GetCustomerInformationByWorkOrder
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetCustomerInformationByWorkOrder_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetCustomerInformationByWorkOrder_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetCustomerInformationByWorkOrder_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Work-order lookup keyed the same way as the customer lookup above. The procedure name
        /// repeats the property name exactly.
        /// </summary>
        public static string GetWorkOrderInformationByWorkOrder
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetWorkOrderInformationByWorkOrder_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetWorkOrderInformationByWorkOrder_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetWorkOrderInformationByWorkOrder_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// ByUnit counterpart of GetCustomerInformationByWorkOrder. The two differ only in the
        /// trailing part of the procedure name.
        /// </summary>
        public static string GetCustomerInformationByUnit
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetCustomerInformationByUnit_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetCustomerInformationByUnit_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetCustomerInformationByUnit_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// One of three company procedures in this class, alongside GetAllCompanies and
        /// GetAllCompaniesFromERP. Each resolves to its own procedure.
        /// </summary>
        public static string GetCompanyList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetCompanyList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetCompanyList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetCompanyList_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Property name and procedure name differ. This resolves to
        /// eForms_GetServiceCenterByCompId, which is separate from eForms_GetServiceCenterByCompany
        /// returned by GetServiceCenterByCompany.
        /// </summary>
        public static string GetServiceCenter
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetServiceCenterByCompId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetServiceCenterByCompId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetServiceCenterByCompId_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Resolves to eForms_GetRentalReturnDatebyUnit with a lowercase "by". That casing survives
        /// under SqlClient and other providers and disappears only in the uppercased DB2 form.
        /// </summary>
        public static string GetRentalReturnDate
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetRentalReturnDatebyUnit_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetRentalReturnDatebyUnit_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetRentalReturnDatebyUnit_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same pattern. With owner "dbo" and suffix "V2" the SqlClient form is
        /// "[dbo].[eForms_GetProductCategory_V2]".
        /// </summary>
        public static string GetProductCategory
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetProductCategory_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetProductCategory_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetProductCategory_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Procedure name matches the property name after the eForms_ prefix.
        /// </summary>
        public static string GetProductLines
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetProductLines_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetProductLines_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetProductLines_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same pattern for the manufacturer procedure.
        /// </summary>
        public static string GetManufacturer
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetManufacturer_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetManufacturer_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetManufacturer_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Property name and procedure name differ. GetUnit resolves to eForms_GetUnitNumber.
        /// </summary>
        public static string GetUnit
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetUnitNumber_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetUnitNumber_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetUnitNumber_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same pattern. With owner "dbo" and suffix "V2" the DB2 form is
        /// "[DBO].[EFORMS_GETJOBCODES_V2]".
        /// </summary>
        public static string GetJobCodes
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetJobCodes_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetJobCodes_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetJobCodes_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Procedure name matches the property name, including the capital L in CheckList.
        /// </summary>
        public static string GetCheckList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetCheckList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetCheckList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetCheckList_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same three-way pattern for the service type procedure.
        /// </summary>
        public static string GetServiceType
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetServiceType_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetServiceType_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetServiceType_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Resolves to eForms_GetModelsList with the same bracketing and suffix rules.
        /// </summary>
        public static string GetModelsList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetModelsList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetModelsList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetModelsList_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same pattern for the customer list procedure.
        /// </summary>
        public static string GetCustomersList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetCustomersList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetCustomersList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetCustomersList_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Distinct from GetEmployeeCode and GetAllEmployees below, which resolve to different
        /// procedures.
        /// </summary>
        public static string GetEmployeeDetails
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetEmployeeDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetEmployeeDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetEmployeeDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Resolves to eForms_GetAllCompanies, which is separate from eForms_GetAllCompaniesFromERP
        /// returned a few getters later.
        /// </summary>
        public static string GetAllCompanies
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAllCompanies_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetAllCompanies_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetAllCompanies_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Property name and procedure name differ. GetEmployeeCode resolves to eForms_GetEmpCodes.
        /// </summary>
        public static string GetEmployeeCode
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetEmpCodes_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetEmpCodes_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetEmpCodes_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Resolves to eForms_GetServiceCenterByCompany, not to the ByCompId procedure that
        /// GetServiceCenter returns.
        /// </summary>
        public static string GetServiceCenterByCompany
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetServiceCenterByCompany_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetServiceCenterByCompany_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetServiceCenterByCompany_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Separate procedure from GetAllCompanies. The FromERP part is part of the procedure name
        /// itself, so both names exist side by side.
        /// </summary>
        public static string GetAllCompaniesFromERP
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAllCompaniesFromERP_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetAllCompaniesFromERP_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetAllCompaniesFromERP_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Procedure name uses a different word order than the property. GetAllEmployees resolves
        /// to eForms_Employee_GetAll, giving "[dbo].[eForms_Employee_GetAll_V2]" with owner "dbo"
        /// and suffix "V2".
        /// </summary>
        public static string GetAllEmployees
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_Employee_GetAll_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_Employee_GetAll_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_Employee_GetAll_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same noun-first naming as the employee procedure. GetShifts resolves to
        /// eForms_Shift_GetAll.
        /// </summary>
        public static string GetShifts
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_Shift_GetAll_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_Shift_GetAll_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_Shift_GetAll_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Property name and procedure name differ. GetEmployeeSkills resolves to
        /// eForms_GetServiceEmployeeSkills.
        /// </summary>
        public static string GetEmployeeSkills
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetServiceEmployeeSkills_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetServiceEmployeeSkills_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetServiceEmployeeSkills_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Property name and procedure name differ. GetEmployeeAllSkills resolves to
        /// eForms_GetSkillList.
        /// </summary>
        public static string GetEmployeeAllSkills
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetSkillList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetSkillList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetSkillList_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Property name and procedure name differ. GetEmployeeAssignment resolves to
        /// eForms_GetEmpUnstartedAssgnByDays.
        /// </summary>
        public static string GetEmployeeAssignment
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetEmpUnstartedAssgnByDays_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetEmpUnstartedAssgnByDays_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetEmpUnstartedAssgnByDays_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// The procedure name begins with Add rather than Get. The string is still built by the
        /// same provider and suffix rules.
        /// </summary>
        public static string AddImportedForm
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_AddImportedForm_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_AddImportedForm_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_AddImportedForm_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Resolves to eForms_GetServiceOrderDetails. The next getter resolves to a different
        /// procedure despite the similar property name.
        /// </summary>
        public static string GetServiceOrderDetails
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetServiceOrderDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetServiceOrderDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetServiceOrderDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Property name and procedure name differ. GetServiceOrderDetailsBySegment resolves to
        /// eForms_GetServiceOrderBySegmentNumber.
        /// </summary>
        public static string GetServiceOrderDetailsBySegment
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetServiceOrderBySegmentNumber_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetServiceOrderBySegmentNumber_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetServiceOrderBySegmentNumber_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same pattern for the rental offices procedure.
        /// </summary>
        public static string GetRentalOffices
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetRentalOffices_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetRentalOffices_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetRentalOffices_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Procedure name matches the property name after the eForms_ prefix.
        /// </summary>
        public static string GetRentalLineInfo
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetRentalLineInfo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetRentalLineInfo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetRentalLineInfo_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same three-way pattern. With suffix "V2" the DB2 form is
        /// "[DBO].[EFORMS_GETRENTALSUBTYPEINFO_V2]" for owner "dbo".
        /// </summary>
        public static string GetRentalSubTypeInfo
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetRentalSubTypeInfo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetRentalSubTypeInfo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetRentalSubTypeInfo_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Resolves to eForms_GetEquipmentLocation under the usual rules.
        /// </summary>
        public static string GetEquipmentLocation
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetEquipmentLocation_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetEquipmentLocation_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetEquipmentLocation_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same pattern for the address procedure.
        /// </summary>
        public static string GetAddressInfo
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAddressInfo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetAddressInfo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetAddressInfo_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Property name and procedure name differ. GetMeterInfo resolves to
        /// eForms_GetMeterReading, which is separate from eForms_GetMeterReadingDetails returned by
        /// GetMeterReadingDetails.
        /// </summary>
        public static string GetMeterInfo
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetMeterReading_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetMeterReading_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetMeterReading_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Resolves to eForms_GetEquipOfficeByCompany, which is separate from
        /// eForms_GetEquipmentOffice returned by GetEquipmentOffices.
        /// </summary>
        public static string GetEquipOfficeByCompany
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetEquipOfficeByCompany_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetEquipOfficeByCompany_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetEquipOfficeByCompany_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// The only getter that ignores the provider and the suffix. It always returns
        /// "[owner].[eForms_GetNLogRecords]" in its original casing, even for DB2; with owner "dbo"
        /// that is "[dbo].[eForms_GetNLogRecords]". Because it never reads the provider, it does
        /// not throw when the provider is still null.
        /// </summary>
        public static string eForms_GetNLogRecords
        {
            get
            {
                return "[" + dBOwner + "].[eForms_GetNLogRecords]";
            }
        }

        /// <summary>
        /// Back to the usual three-way pattern. With owner "dbo" and suffix "V2" the SqlClient form
        /// is "[dbo].[eForms_SearchCustomData_V2]".
        /// </summary>
        public static string SearchCustomData
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SearchCustomData_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SearchCustomData_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SearchCustomData_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Property name and procedure name differ in number. GetEquipmentOffices resolves to
        /// eForms_GetEquipmentOffice, singular.
        /// </summary>
        public static string GetEquipmentOffices
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetEquipmentOffice_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetEquipmentOffice_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetEquipmentOffice_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Same pattern. The procedure name repeats the property name exactly, including Lob as
        /// written.
        /// </summary>
        public static string GetLobList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetLobList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetLobList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetLobList_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Last getter, built like the others. With owner "dbo" and suffix "V2" the DB2 form is
        /// "[DBO].[EFORMS_GETTIMEZONEBYCOMPANY_V2]", and any other provider gets the mixed-case
        /// form.
        /// </summary>
        public static string GetTimeZoneByCompany
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTimeZoneByCompany_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTimeZoneByCompany_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTimeZoneByCompany_" + sPSuffix + "]";
                }
            }
        }
    }
}
