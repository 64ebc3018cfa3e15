/*
 * Names of the parameters that database commands are sent with, each exposed as a static,
 * read-only string so callers share one spelling instead of repeating literals. Every value is the
 * member name with an "@" prefix, the form SQL Server expects for named parameters. The class
 * holds no state and no instance members, so nothing needs to be created or called in any order
 * before the names are read.
 */
namespace eForms.Data.ERP
{
    public class DBParameter
    {
        /// <summary>
        /// Each property is expression-bodied and has no setter, so it returns the same literal on
        /// every read and cannot be reassigned at run time.
        /// </summary>
        public static string Company => "@Company";
        public static string ServCntr => "@ServCntr";
        public static string ServCntrList => "@ServCntrList";
        public static string EquipOfficeList => "@EquipOfficeList";
        /// <summary>
        /// PageIndex through SortOrder are grouped together and name paging and sorting inputs.
        /// </summary>
        public static string PageIndex => "@PageIndex";
        public static string PageSize => "@PageSize";
        public static string SearchCriteria => "@SearchCriteria";
        public static string Sorting => "@Sorting";
        public static string SortOrder => "@SortOrder";
        public static string WorkProgress => "@WorkProgress";
        public static string WarrantyExpDays => "@WarrantyExpDays";
        public static string View => "@View";
        public static string FromDate => "@FromDate";
        public static string Days => "@Days";
        public static string SONo => "@SONo";
        public static string SOSNo => "@SOSNo";
        public static string LineNo => "@LineNo";
        public static string EmpCode => "@EmpCode";
        public static string SDate => "@SDate";
        public static string EDate => "@EDate";
        public static string AssigDuration => "@AssigDuration";
        public static string UtcTime => "@UtcTime";
        public static string StaticField => "@StaticField";
        public static string AutoPopulateFields => "@AutoPopulateFields";
        public static string ServiceOrder => "@ServiceOrder";
        public static string ServiceSegment => "@ServiceSegment";
        public static string UnitNo => "@UnitNo";
        public static string AddressCode => "@AddressCode";
        public static string CompanyName => "@CompanyName";
        /// <summary>
        /// The names from here to ReportLayoutConfigurationTable end in "Table", unlike the scalar
        /// names around them.
        /// </summary>
        public static string TemplateMasterTable => "@TemplateMasterTable";
        public static string TemplateActivityMappingTable => "@TemplateActivityMappingTable";
        public static string QuestionCategoryTable => "@QuestionCategoryTable";
        public static string QuestionTable => "@QuestionTable";
        public static string QuestionAnswerMappingTable => "@QuestionAnswerMappingTable";
        public static string TemplateReportTable => "@TemplateReportTable";
        public static string ReportLayoutConfigurationTable => "@ReportLayoutConfigurationTable";
        public static string CreatedBy => "@CreatedBy";
        public static string RentalContractNo => "@RentalContractNo";
        public static string RentalPositionNo => "@RentalPositionNo";
        public static string ActivityMasterID => "@ActivityMasterID";
        public static string Prefix => "@Prefix";
        public static string TableCode => "@TableCode";
        public static string Columns => "@Columns";
        public static string IsHaulingOnly => "@IsHaulingOnly";
        /// <summary>
        /// Renaming a value here changes the name sent for every command that uses this member, so
        /// it must still match the parameter the database side declares.
        /// </summary>
        public static string ModuleId => "@ModuleId";
    }
}
