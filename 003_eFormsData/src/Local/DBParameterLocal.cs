/*
 * Supplies database parameter names as fixed strings, so that code building commands can refer to
 * a property instead of repeating the literal. Each getter just returns its literal and holds no
 * state, so order of access never matters. Every literal returned here is distinct, and all but
 * four start with "@".
 */
namespace eForms.Data.Local
{
    /// <summary>
    /// The class is not marked static, so it can be instantiated, but it declares only static
    /// members and an instance carries nothing useful. Because the names are properties rather than
    /// const fields, they cannot be used where C# requires a constant, such as a switch case label
    /// or an attribute argument.
    /// </summary>
    public class DBParameterLocal
    {
        public static string TenantCode { get { return "@TenantCode"; } }

        /// <summary>
        /// Template-level names are grouped here; Customer shares the group but follows the same
        /// "@" plus property name rule.
        /// </summary>
        public static string TemplateId { get { return "@TemplateId"; } }
        public static string Customer { get { return "@Customer"; } }
        public static string TemplateCode { get { return "@TemplateCode"; } }
        public static string TemplateDesc { get { return "@TemplateDesc"; } }
        public static string TemplateName { get { return "@TemplateName"; } }

        /// <summary>
        /// Renaming a property does not change the string it returns. The literal is the value that
        /// has to match the name on the database side, so any edit must change both together.
        /// </summary>
        public static string AnswerTypeId { get { return "@AnswerTypeId"; } }

        /// <summary>
        /// Question-level names: QuestionCategoryId and QuestionCategoryDesc keep the full property
        /// name in the string, as does QuestionCategoryName further down.
        /// </summary>
        public static string QuestionId { get { return "@QuestionId"; } }
        public static string QuestionText { get { return "@QuestionText"; } }
        public static string QuestionCategoryId { get { return "@QuestionCategoryId"; } }
        public static string QuestionCategoryDesc { get { return "@QuestionCategoryDesc"; } }
        /// <summary>
        /// The Allow and Mandate groups are split. AllowVideo, AllowDocument, MandateVideo and
        /// MandateDocument sit lower in the class, so a search by prefix is more reliable than
        /// reading this block alone.
        /// </summary>
        public static string AllowComment { get { return "@AllowComment"; } }

        public static string AllowPhoto { get { return "@AllowPhoto"; } }

        public static string MandateComment { get { return "@MandateComment"; } }

        /// <summary>
        /// MandateSign and MandateSignName are separate strings. The second is not derived from the
        /// first at run time; both are literals.
        /// </summary>
        public static string MandateSign { get { return "@MandateSign"; } }
        public static string MandateSignName { get { return "@MandateSignName"; } }

        public static string MandatePhoto { get { return "@MandatePhoto"; } }

        public static string MandateAnswer { get { return "@MandateAnswer"; } }

        /// <summary>
        /// Sequence is distinct from SectionSequence lower down, so each has its own literal.
        /// </summary>
        public static string Sequence { get { return "@Sequence"; } }

        public static string IsPrint { get { return "@IsPrint"; } }

        public static string IsPublish { get { return "@IsPublish"; } }

        /// <summary>
        /// PublishDate, CreatedOn, ModifiedOn, CreatedDate, SignatureDate, CapturedDate, StartDate,
        /// EndDate, PIDDate and LastSyncDate are each separate names. Nothing here converts or
        /// validates any date value; only the names are held.
        /// </summary>
        public static string PublishDate { get { return "@PublishDate"; } }

        public static string IsReadOnly { get { return "@IsReadOnly"; } }

        public static string HiddenOnForm { get { return "@HiddenOnForm"; } }

        public static string HiddenOnReport { get { return "@HiddenOnReport"; } }

        /// <summary>
        /// ChildQuestion and AllChildQuestion are two different names, and one must not be used in
        /// place of the other.
        /// </summary>
        public static string ChildQuestion { get { return "@ChildQuestion"; } }
        public static string AllChildQuestion { get { return "@AllChildQuestion"; } }

        public static string ParentQuestion { get { return "@ParentQuestion"; } }

        public static string ParentAnswer { get { return "@ParentAnswer"; } }

        public static string CreatedOn { get { return "@CreatedOn"; } }

        public static string ModifiedOn { get { return "@ModifiedOn"; } }

        public static string CreatedBy { get { return "@CreatedBy"; } }

        public static string ModifiedBy { get { return "@ModifiedBy"; } }

        public static string tblAnswer { get { return "@tblAnswer"; } }

        public static string QuestionCategoryName { get { return "@QuestionCategoryName"; } }

        public static string Parent { get { return "@Parent"; } }

        public static string AnsFormatting { get { return "@AnsFormatting"; } }

        public static string TransactionId { get { return "@TransactionId"; } }
        public static string Company { get { return "@Company"; } }
        public static string SOActivity { get { return "@SOActivity"; } }

        public static string ActivityTypeId { get { return "@ActivityTypeId"; } }
        public static string UserId { get { return "@UserId"; } }
        public static string TemplateJson { get { return "@TemplateJson"; } }
        public static string IsSubmitted { get { return "@IsSubmitted"; } }
        public static string ModuleId { get { return "@ModuleId"; } }
        public static string TransactionChecksum { get { return "@TransactionChecksum"; } }
        public static string AdditionalInfo { get { return "@AdditionalInfo"; } }
        public static string SignatureType { get { return "@SignatureType"; } }
        public static string SignerName { get { return "@SignerName"; } }
        public static string SignatureUrl { get { return "@SignatureUrl"; } }
        public static string SignatureDate { get { return "@SignatureDate"; } }
        /// <summary>
        /// PageSize and PageIndex are independent strings; this class enforces no range or pairing
        /// on the values later bound to them.
        /// </summary>
        public static string PageSize { get { return "@PageSize"; } }
        public static string PageIndex { get { return "@PageIndex"; } }
        public static string TransactionStatus { get { return "@TransactionStatus"; } }
        public static string ServiceOrder { get { return "@ServiceOrder"; } }
        public static string ServiceSegment { get { return "@ServiceSegment"; } }
        public static string UnitNo { get { return "@UnitNo"; } }
        public static string AnswerText { get { return "@AnswerText"; } }
        public static string QuestionComments { get { return "@QuestionComments"; } }
        public static string AnswerComments { get { return "@AnswerComments"; } }
        public static string ReportName { get { return "@ReportName"; } }
        public static string StartDate { get { return "@StartDate"; } }
        public static string EndDate { get { return "@EndDate"; } }
        public static string FilterName { get { return "@FilterName"; } }
        public static string FilterValue { get { return "@FilterValue"; } }
        public static string ServiceCenter { get { return "@ServiceCenter"; } }
        public static string ServiceCenterCode { get { return "@ServiceCenterCode"; } }
        public static string Language { get { return "@Language"; } }
        public static string TblTemplateActivityMappings { get { return "@tblTemplateActivityMappings"; } }
        public static string tblTemplateReport { get { return "@tblTemplateReport"; } }
        public static string Culture { get { return "@Culture"; } }

        public static string AnswerId { get { return "@AnswerId"; } }

        public static string Banner { get { return "@Banner"; } }

        public static string BannerPath { get { return "@BannerPath"; } }

        public static string BannerChecksum { get { return "@BannerChecksum"; } }

        public static string ReportLayoutId { get { return "@ReportLayoutId"; } }

        public static string TemplateReportId { get { return "@TemplateReportId"; } }

        public static string ReportHtmlPath { get { return "@ReportHtmlPath"; } }

        public static string SectionSequence { get { return "@SectionSequence"; } }

        public static string Session { get { return "@Session"; } }

        public static string Module { get { return "@Module"; } }

        public static string SearchByFilter { get { return "@SearchByFilter"; } }

        /// <summary>
        /// SourcePos and TargetPos are declared next to each other but return independent literals.
        /// </summary>
        public static string SourcePos { get { return "@SourcePos"; } }

        public static string TargetPos { get { return "@TargetPos"; } }

        public static string DynamicDataSourceId { get { return "@DynamicDataSourceId"; } }

        public static string FileId { get { return "@FileId"; } }

        public static string TransactionList { get { return "@TransactionList"; } }

        public static string Points { get { return "@Points"; } }

        public static string Comments { get { return "@Comments"; } }

        public static string AnnotationsDetailId { get { return "@AnnotationsDetailId"; } }

        public static string FilePath { get { return "@FilePath"; } }

        public static string Caption { get { return "@Caption"; } }

        public static string AnnotationText { get { return "@AnnotationText"; } }

        public static string FileName { get { return "@FileName"; } }

        public static string FileHeight { get { return "@FileHeight"; } }

        public static string FileWidth { get { return "@FileWidth"; } }

        public static string FileType { get { return "@FileType"; } }

        public static string FileURL { get { return "@FileURL"; } }

        /// <summary>
        /// The Minimum and Maximum names for images, videos and docs each get their own literal. No
        /// relation between a minimum and its maximum is checked here.
        /// </summary>
        public static string MinimumImages { get { return "@MinimumImages"; } }

        public static string MaximumImages { get { return "@MaximumImages"; } }

        public static string MinimumVideos { get { return "@MinimumVideos"; } }

        public static string MaximumVideos { get { return "@MaximumVideos"; } }

        public static string MinimumDocs { get { return "@MinimumDocs"; } }

        public static string MaximumDocs { get { return "@MaximumDocs"; } }

        /// <summary>
        /// MaxCharAnsTextBox keeps its abbreviated form in the value, exactly as written.
        /// </summary>
        public static string MaxCharAnsTextBox { get { return "@MaxCharAnsTextBox"; } }

        public static string SearchId { get { return "@SearchId"; } }

        public static string IsRepeater { get { return "@IsRepeater"; } }

        public static string RepeaterParent { get { return "@RepeaterParent"; } }

        /// <summary>
        /// Latitude and Longitude are plain names; the numeric values bound to them are not handled
        /// in this class.
        /// </summary>
        public static string Latitude { get { return "@Latitude"; } }

        public static string Longitude { get { return "@Longitude"; } }

        public static string CapturedDate { get { return "@CapturedDate"; } }

        public static string StagingFileUrl { get { return "@StagingFileUrl"; } }

        public static string MaxSizeDuration { get { return "@MaxSizeDuration"; } }

        public static string TotalFileCount { get { return "@TotalFileCount"; } }

        public static string TotalOfflineReportCount { get { return "@TotalOfflineReportCount"; } }

        public static string LanguageCode { get { return "@LanguageCode"; } }

        public static string LastSyncDate { get { return "@LastSyncDate"; } }

        public static string IsForMobileWeb { get { return "@IsForMobileWeb"; } }

        public static string RoleId { get { return "@RoleId"; } }

        public static string ReportGenerateStatus { get { return "@ReportGenerateStatus"; } }

        public static string trnDateFormat { get { return "@trnDateFormat"; } }

        public static string trnTimeZone { get { return "@trnTimeZone"; } }

        public static string trnTimeFormat { get { return "@trnTimeFormat"; } }

        public static string AllowVideo { get { return "@AllowVideo"; } }

        public static string AllowDocument { get { return "@AllowDocument"; } }

        public static string MandateVideo { get { return "@MandateVideo"; } }

        public static string MandateDocument { get { return "@MandateDocument"; } }

        /// <summary>
        /// eToolsId starts with a lowercase letter in both the property and the value.
        /// </summary>
        public static string eToolsId { get { return "@eToolsId"; } }

        public static string FileAttributeObj { get { return "@FileAttributeObj"; } }

        public static string ApplicationName { get { return "@ApplicationName"; } }

        public static string CreatedDate { get { return "@CreatedDate"; } }

        public static string ThumbnailPath { get { return "@ThumbnailPath"; } }
        public static string OtherId { get { return "@OtherId"; } }
        public static string IDM_PID { get { return "@IDM_PID"; } }
        public static string TransactionNo { get { return "@TransactionNo"; } }
        public static string PIDDate { get { return "@PIDDate"; } }
        public static string IDMSession { get { return "@IDMSession"; } }
        public static string SearchKey { get { return "@SearchKey"; } }
        public static string UserName { get { return "@UserName"; } }
        public static string ResourceKey { get { return "@ResourceKey"; } }
        public static string ResourceKeyList { get { return "ResourceKeyList"; } }
        public static string ResourceValueList { get { return "ResourceValueList"; } }

        public static string IsForMobileWebList { get { return "IsForMobileWebList"; } }
        public static string InsertedBy { get { return "InsertedBy"; } }
        /// <summary>
        /// DeleteKeyList returns its name with the "@" prefix, unlike the other List names just
        /// above it.
        /// </summary>
        public static string DeleteKeyList { get { return "@DeleteKeyList"; } }
        public static string ERPLanguageCode { get { return "@ERPLanguageCode"; } }
        public static string GMAPLanguageCode { get { return "@GMAPLanguageCode"; } }

        public static string Description { get { return "@Description"; } }
        public static string PID { get { return "@PID"; } }
        public static string PriorDay { get { return "@PriorDay"; } }
        public static string StartDay { get { return "@StartDay"; } }

        public static string Prefix { get { return "@Prefix"; } }
        public static string TableCode { get { return "@TableCode"; } }
        public static string Columns { get { return "@Columns"; } }
        /// <summary>
        /// IsSignLayoutVisible is spelled in full and is not related to the signature names
        /// declared earlier.
        /// </summary>
        public static string IsSignLayoutVisible { get { return "@IsSignLayoutVisible"; } }

        public static string Status { get { return "@Status"; } }

        public static string TotalMediaDetails { get { return "@TotalMediaDetails"; } }

        public static string FileSize { get { return "@FileSize"; } }

        /// <summary>
        /// The notification-related names start here. Vendor is declared in the same group but is
        /// an ordinary "@" plus name value.
        /// </summary>
        public static string NotificationType { get { return "@NotificationType"; } }
        public static string Vendor { get { return "@Vendor"; } }

        public static string Subject { get { return "@Subject"; } }
        public static string Body { get { return "@Body"; } }

        /// <summary>
        /// notificationTO and notificationCC start with a lowercase letter in both property and
        /// value, while NotificationId and NotificationFrom are capitalised. The value always
        /// matches its own property's casing.
        /// </summary>
        public static string notificationTO { get { return "@notificationTO"; } }
        public static string NotificationId { get { return "@NotificationId"; } }
        public static string NotificationFrom { get { return "@NotificationFrom"; } }
        /// <summary>
        /// These three getters put the closing brace on the next line. That changes only the
        /// layout; each still returns its literal.
        /// </summary>
        public static string notificationCC { get { return "@notificationCC"; } 
        }
        public static string Attachments { get { return "@Attachments"; } 
        }
        public static string IsBodyHtml { get { return "@IsBodyHtml"; } 
        }
        /// <summary>
        /// ScheduleDateTime, Priority and OtherData follow the usual "@" plus name rule.
        /// </summary>
        public static string ScheduleDateTime { get { return "@ScheduleDateTime"; } }
        public static string Priority { get { return "@Priority"; } }
        public static string OtherData { get { return "@OtherData"; } }
        public static string DRASAVELPath { get { return "@DRASAVELPath"; } }
        public static string ShowAllTransaction { get { return "@ShowAllTransaction"; } }
        /// <summary>
        /// Hyperlink is the last name in the class and follows the "@" plus name rule.
        /// </summary>
        public static string Hyperlink { get { return "@Hyperlink"; } }
    }
}
