-- eForms database schema (T-SQL): the tables of a tenant's eForms database behind LocalDbContext.

CREATE TABLE dbo.MstActivityTypes (
    ActivityTypeId INT NOT NULL,
    ActivityTypeName NVARCHAR(256) NULL,
    ActivityNo INT NOT NULL,
    ModuleId INT NOT NULL,
    IsEnable BIT NOT NULL DEFAULT 0,
    DRASAVELPath NVARCHAR(MAX) NULL,
    CONSTRAINT PK_MstActivityTypes PRIMARY KEY (ActivityTypeId)
);

CREATE TABLE dbo.MstApplicationConfiguration (
    ApplicationConfigurationId INT IDENTITY(1,1) NOT NULL,
    Module TINYINT NOT NULL,
    Company NVARCHAR(256) NULL,
    [Key] NVARCHAR(256) NULL,
    Value NVARCHAR(MAX) NULL,
    ControlType NVARCHAR(256) NULL,
    Description NVARCHAR(MAX) NULL,
    GroupType NVARCHAR(256) NULL,
    OrderSequence INT NOT NULL,
    IsEETSettings BIT NOT NULL DEFAULT 0,
    IsVisible BIT NOT NULL DEFAULT 0,
    IsEditable BIT NOT NULL DEFAULT 0,
    DefaultValue NVARCHAR(MAX) NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstApplicationConfiguration PRIMARY KEY (ApplicationConfigurationId)
);

CREATE TABLE dbo.MstAuthorizedApps (
    Id INT IDENTITY(1,1) NOT NULL,
    ClientName NVARCHAR(256) NULL,
    ModuleId INT NOT NULL,
    Description NVARCHAR(MAX) NULL,
    ClientId NVARCHAR(256) NULL,
    ClientSecretKey NVARCHAR(MAX) NULL,
    UserId INT NOT NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstAuthorizedApps PRIMARY KEY (Id)
);

CREATE TABLE dbo.MstAzureConfiguration (
    AzureId INT IDENTITY(1,1) NOT NULL,
    ServiceId INT NOT NULL,
    ApplicationName NVARCHAR(256) NULL,
    InstanceUrl NVARCHAR(MAX) NULL,
    DomainName NVARCHAR(256) NULL,
    ClientId NVARCHAR(256) NULL,
    ClientSecretId NVARCHAR(256) NULL,
    ClientSecreatValue NVARCHAR(MAX) NULL,
    CallbackPath NVARCHAR(MAX) NULL,
    SignedOutCallbackPath NVARCHAR(MAX) NULL,
    iOSRedirectURI NVARCHAR(MAX) NULL,
    AndroidRequest NVARCHAR(MAX) NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstAzureConfiguration PRIMARY KEY (AzureId)
);

CREATE TABLE dbo.MstAzureServiceConfiguration (
    ServiceId INT IDENTITY(1,1) NOT NULL,
    ServiceName NVARCHAR(256) NULL,
    TenantName NVARCHAR(256) NULL,
    TenantId NVARCHAR(256) NULL,
    PrimaryDomain NVARCHAR(256) NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstAzureServiceConfiguration PRIMARY KEY (ServiceId)
);

CREATE TABLE dbo.MstCSSIxberiaDistributor (
    IxberiaDistributorId INT NOT NULL,
    Distributor NVARCHAR(256) NULL,
    CONSTRAINT PK_MstCSSIxberiaDistributor PRIMARY KEY (IxberiaDistributorId)
);

CREATE TABLE dbo.MstCompanyAndServiceCenterDetail (
    CompanyAndServiceCenterDetailId INT IDENTITY(1,1) NOT NULL,
    UserId INT NOT NULL,
    Company NVARCHAR(256) NULL,
    ServiceCenter NVARCHAR(256) NULL,
    DefaultCompany NVARCHAR(256) NULL,
    DefaultServiceCenter NVARCHAR(256) NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstCompanyAndServiceCenterDetail PRIMARY KEY (CompanyAndServiceCenterDetailId)
);

CREATE TABLE dbo.MstCompanyConfiguration (
    CompanyId INT IDENTITY(1,1) NOT NULL,
    Company NVARCHAR(256) NULL,
    EmployeeShiftType NVARCHAR(256) NULL,
    EmployeeShiftHrs INT NOT NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstCompanyConfiguration PRIMARY KEY (CompanyId)
);

CREATE TABLE dbo.MstCountry (
    CountryId INT NOT NULL,
    CountryName NVARCHAR(256) NULL,
    DialingCode NVARCHAR(256) NULL,
    CONSTRAINT PK_MstCountry PRIMARY KEY (CountryId)
);

CREATE TABLE dbo.MstCulture (
    CultureId INT NOT NULL,
    CultureCode NVARCHAR(256) NULL,
    CultureDesc NVARCHAR(256) NULL,
    ERPLanguageCode NVARCHAR(50) NULL,
    GMAPLanguageCode NVARCHAR(50) NULL,
    CONSTRAINT PK_MstCulture PRIMARY KEY (CultureId)
);

CREATE TABLE dbo.MstCustomError (
    ErrorId INT NOT NULL,
    ErrorCode INT NOT NULL,
    ErrorDescription NVARCHAR(256) NULL,
    SystemErrorCode NVARCHAR(256) NULL,
    CONSTRAINT PK_MstCustomError PRIMARY KEY (ErrorId)
);

CREATE TABLE dbo.MstDRASAVELDetails (
    DRASAVELDetailId INT NOT NULL,
    Company NVARCHAR(256) NULL,
    ModuleId INT NOT NULL,
    ActivityTypeId INT NOT NULL,
    FileType NVARCHAR(256) NULL,
    DRASAVELPath NVARCHAR(MAX) NULL,
    CONSTRAINT PK_MstDRASAVELDetails PRIMARY KEY (DRASAVELDetailId)
);

CREATE TABLE dbo.MstEmployeeImage (
    EmpImageId INT IDENTITY(1,1) NOT NULL,
    Company NVARCHAR(256) NULL,
    ServiceCenter NVARCHAR(256) NULL,
    EmployeeCode NVARCHAR(256) NULL,
    ImageData VARBINARY(MAX) NULL,
    ImagePath NVARCHAR(MAX) NULL,
    IsActive BIT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstEmployeeImage PRIMARY KEY (EmpImageId)
);

CREATE TABLE dbo.MstEnumData (
    EnumDataId INT NOT NULL,
    [Key] NVARCHAR(256) NULL,
    Value NVARCHAR(MAX) NULL,
    DisplayValue NVARCHAR(256) NULL,
    StepValue INT NULL,
    StartRange INT NULL,
    EndRange INT NULL,
    DisplayOrder INT NOT NULL,
    IsActive BIT NOT NULL DEFAULT 0,
    IsMultiple BIT NOT NULL DEFAULT 0,
    CONSTRAINT PK_MstEnumData PRIMARY KEY (EnumDataId)
);

CREATE TABLE dbo.MstFunctionalPointMapping (
    FunctionalPointMappingId INT NOT NULL,
    FunctionalPointId INT NOT NULL,
    SendToId SMALLINT NOT NULL,
    CONSTRAINT PK_MstFunctionalPointMapping PRIMARY KEY (FunctionalPointMappingId)
);

CREATE TABLE dbo.MstMenu (
    MenuId INT NOT NULL,
    MenuCode NVARCHAR(256) NULL,
    MenuDescription NVARCHAR(256) NULL,
    ParentId INT NULL,
    SortOrder INT NOT NULL,
    Url NVARCHAR(MAX) NULL,
    ImageUrl NVARCHAR(MAX) NULL,
    ModuleId INT NULL,
    IsActive BIT NOT NULL DEFAULT 0,
    IsDefaultPage BIT NOT NULL DEFAULT 0,
    IsDefaultSelected BIT NOT NULL DEFAULT 0,
    CONSTRAINT PK_MstMenu PRIMARY KEY (MenuId)
);

CREATE TABLE dbo.MstModule (
    ModuleId INT NOT NULL,
    ModuleName NVARCHAR(256) NULL,
    IsActive BIT NOT NULL DEFAULT 0,
    CONSTRAINT PK_MstModule PRIMARY KEY (ModuleId)
);

CREATE TABLE dbo.MstNotifFunctionalPoint (
    FunctionalPointId INT NOT NULL,
    FunctionalPointDescription NVARCHAR(256) NULL,
    ModuleId INT NOT NULL,
    CONSTRAINT PK_MstNotifFunctionalPoint PRIMARY KEY (FunctionalPointId)
);

CREATE TABLE dbo.MstNotifSendTo (
    SendToId SMALLINT NOT NULL,
    SendToName NVARCHAR(256) NULL,
    CONSTRAINT PK_MstNotifSendTo PRIMARY KEY (SendToId)
);

CREATE TABLE dbo.MstNotifTemplateAttribute (
    TemplateAttributeId INT NOT NULL,
    FunctionalPointId INT NOT NULL,
    Type NVARCHAR(256) NULL,
    IsSummarized BIT NOT NULL DEFAULT 0,
    AttributeValue NVARCHAR(256) NULL,
    AttributeText NVARCHAR(256) NULL,
    CONSTRAINT PK_MstNotifTemplateAttribute PRIMARY KEY (TemplateAttributeId)
);

CREATE TABLE dbo.MstNotificationTemplate (
    NotificationTemplateId INT IDENTITY(1,1) NOT NULL,
    NotificationTemplateScope NVARCHAR(256) NULL,
    NotificationTypeId INT NOT NULL,
    FunctionalPointId INT NOT NULL,
    Culture NVARCHAR(256) NULL,
    Company NVARCHAR(256) NULL,
    ServiceCenter NVARCHAR(256) NULL,
    Cc NVARCHAR(MAX) NULL,
    Subject NVARCHAR(MAX) NULL,
    Body NVARCHAR(MAX) NULL,
    Send BIT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstNotificationTemplate PRIMARY KEY (NotificationTemplateId)
);

CREATE TABLE dbo.MstOTPUserDetails (
    OTPUserDetailId INT IDENTITY(1,1) NOT NULL,
    UserName NVARCHAR(256) NULL,
    Email NVARCHAR(MAX) NULL,
    Phone NVARCHAR(MAX) NULL,
    IsActive BIT NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstOTPUserDetails PRIMARY KEY (OTPUserDetailId)
);

CREATE TABLE dbo.MstQuestion (
    QuestionId INT IDENTITY(1,1) NOT NULL,
    TemplateId INT NOT NULL,
    QuestionCategoryId INT NOT NULL,
    QuestionText NVARCHAR(MAX) NULL,
    Sequence INT NOT NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    AnsFormatting INT NULL,
    IsRepeater BIT NULL,
    RepeaterParent INT NULL,
    ParentQuestion INT NULL,
    ParentAnswer INT NULL,
    AllowComment BIT NOT NULL DEFAULT 0,
    AllowPhoto BIT NOT NULL DEFAULT 0,
    AllowVideo BIT NOT NULL DEFAULT 0,
    AllowDocument BIT NOT NULL DEFAULT 0,
    MandateComment BIT NOT NULL DEFAULT 0,
    MandatePhoto BIT NOT NULL DEFAULT 0,
    MandateVideo BIT NOT NULL DEFAULT 0,
    MandateDocument BIT NOT NULL DEFAULT 0,
    MandateAnswer BIT NOT NULL DEFAULT 0,
    MinimumImages INT NOT NULL DEFAULT 0,
    MaximumImages INT NOT NULL DEFAULT 0,
    MinimumVideos INT NOT NULL DEFAULT 0,
    MaximumVideos INT NOT NULL DEFAULT 0,
    MinimumDocs INT NOT NULL DEFAULT 0,
    MaximumDocs INT NOT NULL DEFAULT 0,
    MandateSignature BIT NOT NULL DEFAULT 0,
    MandateSignatureName BIT NOT NULL DEFAULT 0,
    IsPrint BIT NOT NULL DEFAULT 0,
    IsReadOnly BIT NOT NULL DEFAULT 0,
    HiddenOnForm BIT NOT NULL DEFAULT 0,
    HiddenOnReport BIT NOT NULL DEFAULT 0,
    MaxSizeDuration NVARCHAR(256) NULL,
    FileTypes NVARCHAR(MAX) NULL,
    MaxCharAnsTextBox NVARCHAR(256) NULL,
    SearchId INT NOT NULL DEFAULT 0,
    IsSignLayoutVisible BIT NOT NULL DEFAULT 0,
    Hyperlink NVARCHAR(MAX) NULL,
    SourceId INT NULL,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstQuestion PRIMARY KEY (QuestionId)
);

CREATE TABLE dbo.MstQuestionAnswerMapping (
    AnswerId INT IDENTITY(1,1) NOT NULL,
    QuestionId INT NOT NULL,
    AnswerText NVARCHAR(MAX) NULL,
    AnswerTypeId INT NOT NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    AnswerCode INT NOT NULL DEFAULT 0,
    AllowComment BIT NOT NULL DEFAULT 0,
    AllowPhoto BIT NOT NULL DEFAULT 0,
    AllowVideo BIT NOT NULL DEFAULT 0,
    AllowDocument BIT NOT NULL DEFAULT 0,
    MandateComment BIT NOT NULL DEFAULT 0,
    MandatePhoto BIT NOT NULL DEFAULT 0,
    MandateVideo BIT NOT NULL DEFAULT 0,
    MandateDocument BIT NOT NULL DEFAULT 0,
    MinimumImages INT NOT NULL DEFAULT 0,
    MaximumImages INT NOT NULL DEFAULT 0,
    MinimumVideos INT NOT NULL DEFAULT 0,
    MaximumVideos INT NOT NULL DEFAULT 0,
    MinimumDocs INT NOT NULL DEFAULT 0,
    MaximumDocs INT NOT NULL DEFAULT 0,
    DynamicDataSourceId INT NOT NULL DEFAULT 0,
    StaticDataSourceName NVARCHAR(256) NULL,
    AutopopulateFiledName NVARCHAR(MAX) NULL,
    MandateSOSegment BIT NOT NULL DEFAULT 0,
    ParamVal NVARCHAR(MAX) NULL,
    SourceId INT NULL,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstQuestionAnswerMapping PRIMARY KEY (AnswerId)
);

CREATE TABLE dbo.MstQuestionCategory (
    QuestionCategoryId INT IDENTITY(1,1) NOT NULL,
    TemplateId INT NOT NULL,
    QuestionCategoryName NVARCHAR(256) NULL,
    Sequence INT NOT NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    QuestionCategoryDesc NVARCHAR(MAX) NULL,
    Parent INT NOT NULL DEFAULT 0,
    SourceId INT NULL,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstQuestionCategory PRIMARY KEY (QuestionCategoryId)
);

CREATE TABLE dbo.MstReportBannerConfiguration (
    ReportBannerConfigId INT IDENTITY(1,1) NOT NULL,
    Company NVARCHAR(256) NULL,
    ServiceCenter NVARCHAR(256) NULL,
    Banner VARBINARY(MAX) NULL,
    BannerPath NVARCHAR(MAX) NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    CONSTRAINT PK_MstReportBannerConfiguration PRIMARY KEY (ReportBannerConfigId)
);

CREATE TABLE dbo.MstReportLayout (
    ReportLayoutId INT NOT NULL,
    ReportLayoutName NVARCHAR(256) NULL,
    ReportIconPath NVARCHAR(MAX) NULL,
    CONSTRAINT PK_MstReportLayout PRIMARY KEY (ReportLayoutId)
);

CREATE TABLE dbo.MstReportLayoutConfiguration (
    ReportConfigurationId INT IDENTITY(1,1) NOT NULL,
    TemplateId INT NOT NULL,
    TemplateReportId INT NOT NULL,
    ReportLayoutId INT NOT NULL,
    ReportPanelId INT NOT NULL,
    QuestionCategoryId INT NOT NULL,
    QuestionCategorySequence INT NOT NULL,
    QuestionIdList NVARCHAR(MAX) NULL,
    IsAnsSame BIT NOT NULL DEFAULT 0,
    IsDelete BIT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstReportLayoutConfiguration PRIMARY KEY (ReportConfigurationId)
);

CREATE TABLE dbo.MstReportPanels (
    ReportPanelId INT NOT NULL,
    ReportPanelName NVARCHAR(256) NULL,
    ReportLayoutId INT NULL,
    CONSTRAINT PK_MstReportPanels PRIMARY KEY (ReportPanelId)
);

CREATE TABLE dbo.MstRole (
    RoleId INT IDENTITY(1,1) NOT NULL,
    RoleName NVARCHAR(256) NULL,
    RoleDescription NVARCHAR(256) NULL,
    IsActive BIT NOT NULL DEFAULT 0,
    IsDelete BIT NOT NULL DEFAULT 0,
    IsSysRole BIT NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstRole PRIMARY KEY (RoleId)
);

CREATE TABLE dbo.MstRoleAuthorization (
    RoleAuthorizationId INT IDENTITY(1,1) NOT NULL,
    RoleId INT NOT NULL,
    RoleMenuId INT NOT NULL,
    [View] BIT NOT NULL DEFAULT 0,
    New BIT NOT NULL DEFAULT 0,
    Edit BIT NOT NULL DEFAULT 0,
    [Delete] BIT NOT NULL DEFAULT 0,
    Authorize BIT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstRoleAuthorization PRIMARY KEY (RoleAuthorizationId)
);

CREATE TABLE dbo.MstRoleDependentValues (
    RoleDependentValueId INT IDENTITY(1,1) NOT NULL,
    RoleAuthorizationId NVARCHAR(256) NULL,
    RoleMenuId NVARCHAR(256) NULL,
    ActionId NVARCHAR(256) NULL,
    DependentEnable BIT NOT NULL DEFAULT 0,
    DependentSetValue NVARCHAR(256) NULL,
    ActionName NVARCHAR(256) NULL,
    DependentRoleMenuId NVARCHAR(256) NULL,
    DependentActionId NVARCHAR(256) NULL,
    DependentRoleActionName NVARCHAR(256) NULL,
    CONSTRAINT PK_MstRoleDependentValues PRIMARY KEY (RoleDependentValueId)
);

CREATE TABLE dbo.MstRoleMenu (
    RoleMenuId INT NOT NULL,
    RoleMenuCode NVARCHAR(256) NULL,
    RoleMenuDescription NVARCHAR(256) NULL,
    ParentId INT NOT NULL,
    CONSTRAINT PK_MstRoleMenu PRIMARY KEY (RoleMenuId)
);

CREATE TABLE dbo.MstSearchField (
    SearchId INT NOT NULL,
    FieldName NVARCHAR(256) NULL,
    TableCode NVARCHAR(256) NULL,
    ColumnCodes NVARCHAR(MAX) NULL,
    IsERPData BIT NOT NULL DEFAULT 0,
    IsVisible BIT NOT NULL DEFAULT 0,
    IsDelete BIT NOT NULL DEFAULT 0,
    CONSTRAINT PK_MstSearchField PRIMARY KEY (SearchId)
);

CREATE TABLE dbo.MstTemplateActivityMappings (
    MappingId INT IDENTITY(1,1) NOT NULL,
    TemplateId INT NOT NULL,
    ModuleID INT NOT NULL,
    Company NVARCHAR(256) NULL,
    ServiceCenter NVARCHAR(256) NULL,
    ActivityId INT NOT NULL,
    LanguageCode NVARCHAR(256) NULL,
    MappingValue NVARCHAR(MAX) NULL,
    TemplateFilterName NVARCHAR(256) NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstTemplateActivityMappings PRIMARY KEY (MappingId)
);

CREATE TABLE dbo.MstTemplateMaster (
    TemplateId INT IDENTITY(1,1) NOT NULL,
    TemplateName NVARCHAR(256) NULL,
    IsPublish BIT NOT NULL DEFAULT 0,
    TemplateCode NVARCHAR(256) NULL,
    TemplateDesc NVARCHAR(MAX) NULL,
    Version INT NOT NULL DEFAULT 1,
    IsActive BIT NOT NULL DEFAULT 1,
    PublishDate DATETIME2 NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstTemplateMaster PRIMARY KEY (TemplateId)
);

CREATE TABLE dbo.MstTemplateReport (
    TemplateReportId INT IDENTITY(1,1) NOT NULL,
    TemplateId INT NOT NULL,
    ReportLayoutId INT NOT NULL,
    ReportNumbering BIT NOT NULL DEFAULT 0,
    TemplateReportName NVARCHAR(256) NULL,
    Orientation NVARCHAR(256) NULL,
    Banner VARBINARY(MAX) NULL,
    BannerPath NVARCHAR(MAX) NULL,
    ReportPath NVARCHAR(MAX) NULL,
    RestrictEdit BIT NOT NULL DEFAULT 0,
    IsDelete BIT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstTemplateReport PRIMARY KEY (TemplateReportId)
);

CREATE TABLE dbo.MstUser (
    UserId INT IDENTITY(1,1) NOT NULL,
    UserName NVARCHAR(256) NULL,
    Password NVARCHAR(MAX) NULL,
    PrincipalName NVARCHAR(256) NULL,
    EmployeeCode NVARCHAR(256) NULL,
    EmployeeName NVARCHAR(256) NULL,
    EmpCompany NVARCHAR(256) NULL,
    Email NVARCHAR(MAX) NULL,
    RoleId INT NOT NULL,
    Culture NVARCHAR(256) NULL,
    TimeZone NVARCHAR(256) NULL,
    TechnicianType NVARCHAR(256) NULL,
    Shift NVARCHAR(256) NULL,
    DefaultMenu NVARCHAR(256) NULL,
    IsActive BIT NOT NULL DEFAULT 0,
    IsDelete BIT NOT NULL DEFAULT 0,
    DeletedDate DATETIME2 NULL,
    InActiveDate DATETIME2 NULL,
    IsADUser BIT NULL,
    IsAzureADUser BIT NULL,
    IsSuperAdmin BIT NOT NULL DEFAULT 0,
    IxberiaDistributerId NVARCHAR(256) NULL,
    IxberiaUserId NVARCHAR(256) NULL,
    MobileView BIT NULL,
    MobileDeviceToken NVARCHAR(MAX) NULL,
    MobileDeviceType NVARCHAR(256) NULL,
    LastActivityDate DATETIME2 NULL,
    ForgotPwdLinkDate DATETIME2 NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstUser PRIMARY KEY (UserId)
);

CREATE TABLE dbo.MstVendorMapping (
    VendorMappingId INT NOT NULL,
    DeviceType NVARCHAR(256) NULL,
    Vendor NVARCHAR(256) NULL,
    CONSTRAINT PK_MstVendorMapping PRIMARY KEY (VendorMappingId)
);

CREATE TABLE dbo.NLog (
    NLogID INT IDENTITY(1,1) NOT NULL,
    MethodEntryTime DATETIME2 NOT NULL,
    ModuleId INT NOT NULL DEFAULT 0,
    TenantCode NVARCHAR(256) NULL,
    UserId NVARCHAR(256) NULL,
    Callsite NVARCHAR(512) NULL,
    Message NVARCHAR(256) NULL,
    Source NVARCHAR(256) NULL,
    MethodInputInformation NVARCHAR(MAX) NULL,
    [Output] NVARCHAR(MAX) NULL,
    ExceptionMessage NVARCHAR(MAX) NULL,
    ExceptionDetails NVARCHAR(MAX) NULL,
    SerializedData NVARCHAR(MAX) NULL,
    CONSTRAINT PK_NLog PRIMARY KEY (NLogID)
);

CREATE TABLE dbo.TrnExceptionHandling (
    ExceptionHandlingId INT IDENTITY(1,1) NOT NULL,
    ErrorId INT NOT NULL,
    Referrer NVARCHAR(MAX) NULL,
    Source NVARCHAR(256) NULL,
    Message NVARCHAR(MAX) NULL,
    StackTrace NVARCHAR(MAX) NULL,
    ExceptionType NVARCHAR(256) NULL,
    RequestData NVARCHAR(MAX) NULL,
    ProcedureName NVARCHAR(256) NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnExceptionHandling PRIMARY KEY (ExceptionHandlingId)
);

CREATE TABLE dbo.TrnFileUploadDetails (
    FileId INT IDENTITY(1,1) NOT NULL,
    TransactionId INT NOT NULL,
    FileName NVARCHAR(256) NULL,
    FileStagingPath NVARCHAR(MAX) NULL,
    FileType NVARCHAR(256) NULL,
    QuestionId INT NOT NULL,
    AnswerId INT NOT NULL,
    Caption NVARCHAR(MAX) NULL,
    Latitude NVARCHAR(256) NULL,
    Longitude NVARCHAR(256) NULL,
    CapturedDate DATETIME2 NULL,
    IDMUploadStatus BIT NOT NULL DEFAULT 0,
    ThumbnailUrl NVARCHAR(MAX) NULL,
    CreatedBy NVARCHAR(256) NULL,
    CreatedOn DATETIME2 NOT NULL,
    ModifiedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    SignerName NVARCHAR(256) NULL,
    SignatureType NVARCHAR(256) NULL,
    eToolsId INT NOT NULL,
    IDM_PID NVARCHAR(256) NULL,
    PIDDate DATETIME2 NULL,
    DeletedBy NVARCHAR(256) NULL,
    DeletedOn DATETIME2 NULL,
    DeletedbyJob DATETIME2 NULL,
    DeleteComments NVARCHAR(MAX) NULL,
    Height INT NOT NULL,
    Width INT NOT NULL,
    FileSize FLOAT NULL,
    DRASAVELPath NVARCHAR(MAX) NULL,
    CONSTRAINT PK_TrnFileUploadDetails PRIMARY KEY (FileId)
);

CREATE TABLE dbo.TrnNotifSetup (
    NotifSetupId INT IDENTITY(1,1) NOT NULL,
    ModuleId SMALLINT NOT NULL,
    FunctionalPointId INT NOT NULL,
    IsDefault BIT NOT NULL DEFAULT 0,
    Company NVARCHAR(256) NULL,
    ServiceCenter NVARCHAR(256) NULL,
    EmailGenTo NVARCHAR(MAX) NULL,
    EmailGenCc NVARCHAR(MAX) NULL,
    SmsgenTo NVARCHAR(MAX) NULL,
    SmsgenCc NVARCHAR(MAX) NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    DeletedDate DATETIME2 NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnNotifSetup PRIMARY KEY (NotifSetupId)
);

CREATE TABLE dbo.TrnNotifSetupAdvanced (
    NotifSetupAdvId INT IDENTITY(1,1) NOT NULL,
    NotifSetupId INT NOT NULL,
    SendToId SMALLINT NOT NULL,
    Email NVARCHAR(MAX) NULL,
    EmailTime NVARCHAR(256) NULL,
    EmailIsSum BIT NOT NULL DEFAULT 0,
    Sms NVARCHAR(256) NULL,
    Smstime NVARCHAR(256) NULL,
    SmsisSum BIT NOT NULL DEFAULT 0,
    Push NVARCHAR(256) NULL,
    PushTime NVARCHAR(256) NULL,
    PushIsSum BIT NOT NULL DEFAULT 0,
    IsDelete BIT NOT NULL DEFAULT 0,
    DeletedDate DATETIME2 NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnNotifSetupAdvanced PRIMARY KEY (NotifSetupAdvId)
);

CREATE TABLE dbo.TrnNotifTemplateSetup (
    TemplateSetupId INT IDENTITY(1,1) NOT NULL,
    ModuleId SMALLINT NOT NULL,
    FunctionalPointId INT NOT NULL,
    IsDefault BIT NOT NULL DEFAULT 0,
    Culture NVARCHAR(256) NULL,
    Company NVARCHAR(256) NULL,
    ServiceCenter NVARCHAR(256) NULL,
    Type NVARCHAR(256) NULL,
    SendToId SMALLINT NOT NULL,
    IsSummarized BIT NOT NULL DEFAULT 0,
    Subject NVARCHAR(MAX) NULL,
    Body NVARCHAR(MAX) NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    IsActive BIT NOT NULL DEFAULT 0,
    DeletedDate DATETIME2 NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnNotifTemplateSetup PRIMARY KEY (TemplateSetupId)
);

CREATE TABLE dbo.TrnOTPHistory (
    TrnOTPHistoryId INT IDENTITY(1,1) NOT NULL,
    OTPUserDetailId INT NOT NULL,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    OTP NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnOTPHistory PRIMARY KEY (TrnOTPHistoryId)
);

CREATE TABLE dbo.TrnSessionLog (
    LogId INT IDENTITY(1,1) NOT NULL,
    LoginIpaddress NVARCHAR(256) NULL,
    LoginStartTime DATETIME2 NOT NULL,
    LoginEndTime DATETIME2 NULL,
    CookieHash INT NOT NULL,
    Reason NVARCHAR(256) NULL,
    LoginHostName NVARCHAR(256) NULL,
    BrowserDetails NVARCHAR(MAX) NULL,
    UserName NVARCHAR(256) NULL,
    LogoutIpaddress NVARCHAR(256) NULL,
    LogoutHostName NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnSessionLog PRIMARY KEY (LogId)
);

CREATE TABLE dbo.TrnUserToken (
    UserTokenId INT IDENTITY(1,1) NOT NULL,
    JwtToken NVARCHAR(MAX) NULL,
    UserId INT NOT NULL,
    CreatedDate DATETIME2 NOT NULL,
    CONSTRAINT PK_TrnUserToken PRIMARY KEY (UserTokenId)
);

-- The central tenant table behind eForms_GetTenantData (TenantHelper): one row per tenant, with the connection
-- strings of the tenant's databases.
CREATE TABLE dbo.MstTenant (
    TenantId INT IDENTITY(1,1) NOT NULL,
    TenantCode NVARCHAR(256) NOT NULL,
    TenantDesc NVARCHAR(256) NULL,
    eServicePlusConnString NVARCHAR(MAX) NULL,
    ERPConnString NVARCHAR(MAX) NULL,
    eSchedulerConnString NVARCHAR(MAX) NULL,
    eServiceTechConnString NVARCHAR(MAX) NULL,
    eServiceJobConnString NVARCHAR(MAX) NULL,
    HangFireConnString NVARCHAR(MAX) NULL,
    BramevanAuditConnString NVARCHAR(MAX) NULL,
    eFormsConnString NVARCHAR(MAX) NULL,
    eInspectionConnString NVARCHAR(MAX) NULL,
    ExtendDbOwner NVARCHAR(256) NULL,
    LocalDbOwner NVARCHAR(256) NULL,
    LocalDbProvider NVARCHAR(256) NULL,
    ExtendDbProvider NVARCHAR(256) NULL,
    LicenseKey NVARCHAR(MAX) NULL,
    eInspectionPlusConnString NVARCHAR(MAX) NULL,
    eFormsNLogConnString NVARCHAR(MAX) NULL,
    CONSTRAINT PK_MstTenant PRIMARY KEY (TenantId),
    CONSTRAINT UQ_MstTenant_TenantCode UNIQUE (TenantCode)
);

-- Interface texts: one row per resource key and culture (MstCulture.CultureCode).
CREATE TABLE dbo.MstLocalization (
    LocalizationId INT IDENTITY(1,1) NOT NULL,
    ResourceKey NVARCHAR(256) NOT NULL,
    CultureCode NVARCHAR(256) NOT NULL,
    ResourceValue NVARCHAR(MAX) NULL,
    IsForMobileWeb INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_MstLocalization PRIMARY KEY (LocalizationId),
    CONSTRAINT UQ_MstLocalization_Key_Culture UNIQUE (ResourceKey, CultureCode)
);

-- Form designer reference data: the answer types (controls) a question can have, the validations an answer type
-- offers (ValidationTypeId: comma-separated MstValidationType ids), answer categories, data sources, the designer
-- properties shown per control, and the file types a question may take.
CREATE TABLE dbo.MstAnswerType (
    AnswerTypeId INT NOT NULL,
    AnswerType NVARCHAR(256) NULL,
    AnswerTypeDesc NVARCHAR(MAX) NULL,
    ValidationTypeId NVARCHAR(256) NULL,
    IconPath NVARCHAR(MAX) NULL,
    IsRepeaterType BIT NOT NULL DEFAULT 0,
    IsBusinessCtrl BIT NOT NULL DEFAULT 0,
    ModuleId INT NOT NULL DEFAULT 0,
    Sequence INT NOT NULL DEFAULT 0,
    IsActive BIT NOT NULL DEFAULT 1,
    CONSTRAINT PK_MstAnswerType PRIMARY KEY (AnswerTypeId)
);

CREATE TABLE dbo.MstValidationType (
    ValidationTypeId INT NOT NULL,
    ValidationName NVARCHAR(256) NULL,
    CONSTRAINT PK_MstValidationType PRIMARY KEY (ValidationTypeId)
);

CREATE TABLE dbo.MstAnswerCategory (
    AnswerCategoryId INT NOT NULL,
    AnswerCategoryName NVARCHAR(256) NULL,
    AnswerTypeId INT NOT NULL,
    CONSTRAINT PK_MstAnswerCategory PRIMARY KEY (AnswerCategoryId)
);

-- Static data sources: fixed key/value lists an answer can offer (by DataSourceName).
CREATE TABLE dbo.MstStaticDataSource (
    StaticDataSourceId INT NOT NULL,
    DataSourceName NVARCHAR(256) NOT NULL,
    IsActive BIT NOT NULL DEFAULT 1,
    CONSTRAINT PK_MstStaticDataSource PRIMARY KEY (StaticDataSourceId)
);

CREATE TABLE dbo.MstStaticDataSourceValue (
    StaticDataSourceValueId INT NOT NULL,
    StaticDataSourceId INT NOT NULL,
    [Key] NVARCHAR(256) NULL,
    Value NVARCHAR(256) NULL,
    Sequence INT NOT NULL DEFAULT 0,
    CONSTRAINT PK_MstStaticDataSourceValue PRIMARY KEY (StaticDataSourceValueId)
);

-- Dynamic data sources: where an answer is filled from when the form is opened (unit, user, customer, ...), for
-- the answer types in AnswerTypeIds (comma-separated) and a module (0: every module), with their fields.
CREATE TABLE dbo.MstDynamicDataSourceMaster (
    DynamicDataSourceMasterId INT NOT NULL,
    DynamicDataSourceMasterName NVARCHAR(256) NOT NULL,
    AnswerTypeIds NVARCHAR(256) NULL,
    ModuleId INT NOT NULL DEFAULT 0,
    CONSTRAINT PK_MstDynamicDataSourceMaster PRIMARY KEY (DynamicDataSourceMasterId)
);

CREATE TABLE dbo.MstDynamicSourceFieldMapping (
    DynamicSourceFiledMappingId INT NOT NULL,
    DynamicDataSourceMasterId INT NOT NULL,
    AutopopulateFiledName NVARCHAR(256) NOT NULL,
    AnswerTypeIds NVARCHAR(256) NULL,
    ModuleId INT NOT NULL DEFAULT 0,
    CONSTRAINT PK_MstDynamicSourceFieldMapping PRIMARY KEY (DynamicSourceFiledMappingId)
);

-- The designer properties shown for a control (ControlId: MstAnswerType id).
CREATE TABLE dbo.MstPropertyMapping (
    PropMappingId INT NOT NULL,
    PropId INT NOT NULL,
    PropertyName NVARCHAR(256) NULL,
    ControlId INT NOT NULL,
    IsQuestionProp BIT NOT NULL DEFAULT 0,
    VisibilityStatus BIT NOT NULL DEFAULT 0,
    CONSTRAINT PK_MstPropertyMapping PRIMARY KEY (PropMappingId)
);

CREATE TABLE dbo.MstFileType (
    FileTypeId INT NOT NULL,
    FileTypeName NVARCHAR(256) NULL,
    FileTypeDesc NVARCHAR(256) NULL,
    FileTypeCategory NVARCHAR(256) NULL,
    CONSTRAINT PK_MstFileType PRIMARY KEY (FileTypeId)
);

-- Table-valued parameters of the form designer procedures, in the column order the callers fill them:
-- HomeManager.InsertTemplateActivies/InsertTemplateAndTemplateActivities, FormCreationManager.InsertQuestionAnswer/
-- UpdateQuestionAnswer (@tblAnswer), and HomeManager.ImportExcel (the result sets of eForms_GetTemplateDataToExport).
CREATE TYPE dbo.TemplateActivityMappingType AS TABLE (
    ModuleId INT NULL,
    Company NVARCHAR(256) NULL,
    TemplateId INT NULL,
    ServiceCenter NVARCHAR(256) NULL,
    ActivityId INT NULL,
    TemplateFilterName NVARCHAR(256) NULL,
    MappingValue NVARCHAR(MAX) NULL,
    LanguageCode NVARCHAR(256) NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedBy NVARCHAR(256) NULL
);

CREATE TYPE dbo.AnswerTableType AS TABLE (
    AnswerId INT NULL,
    AnswerTypeId INT NULL,
    AnswerCode INT NULL,
    AnswerText NVARCHAR(MAX) NULL,
    AllowComment BIT NULL,
    AllowPhoto BIT NULL,
    MinimumImages INT NULL,
    MaximumImages INT NULL,
    MandateComment BIT NULL,
    MandatePhoto BIT NULL,
    DynamicDataSourceId INT NULL,
    StaticDataSourceName NVARCHAR(256) NULL,
    AutopopulateFiledName NVARCHAR(MAX) NULL,
    AnswersChildQuestion NVARCHAR(MAX) NULL,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    AllowVideo BIT NULL,
    MinimumVideos INT NULL,
    MaximumVideos INT NULL,
    MandateVideo BIT NULL,
    AllowDocument BIT NULL,
    MinimumDocs INT NULL,
    MaximumDocs INT NULL,
    MandateDocument BIT NULL,
    MandateSOSegment BIT NULL,
    ParamVal NVARCHAR(MAX) NULL
);

CREATE TYPE dbo.TemplateMasterTableType AS TABLE (
    TemplateId INT NULL,
    TemplateCode NVARCHAR(256) NULL,
    TemplateName NVARCHAR(256) NULL,
    TemplateDesc NVARCHAR(MAX) NULL,
    Version INT NULL
);

CREATE TYPE dbo.TemplateActivityMappingTableType AS TABLE (
    MappingId INT NULL,
    TemplateId INT NULL,
    ModuleID INT NULL,
    Company NVARCHAR(256) NULL,
    ServiceCenter NVARCHAR(256) NULL,
    ActivityId INT NULL,
    LanguageCode NVARCHAR(256) NULL,
    MappingValue NVARCHAR(MAX) NULL,
    TemplateFilterName NVARCHAR(256) NULL
);

CREATE TYPE dbo.QuestionCategoryTableType AS TABLE (
    QuestionCategoryId INT NULL,
    TemplateId INT NULL,
    QuestionCategoryName NVARCHAR(256) NULL,
    QuestionCategoryDesc NVARCHAR(MAX) NULL,
    Sequence INT NULL,
    Parent INT NULL
);

CREATE TYPE dbo.QuestionTableType AS TABLE (
    QuestionId INT NULL,
    TemplateId INT NULL,
    QuestionCategoryId INT NULL,
    QuestionText NVARCHAR(MAX) NULL,
    Sequence INT NULL,
    AnsFormatting INT NULL,
    IsRepeater BIT NULL,
    RepeaterParent INT NULL,
    ParentQuestion INT NULL,
    ParentAnswer INT NULL,
    AllowComment BIT NULL,
    AllowPhoto BIT NULL,
    AllowVideo BIT NULL,
    AllowDocument BIT NULL,
    MandateComment BIT NULL,
    MandatePhoto BIT NULL,
    MandateVideo BIT NULL,
    MandateDocument BIT NULL,
    MandateAnswer BIT NULL,
    MinimumImages INT NULL,
    MaximumImages INT NULL,
    MinimumVideos INT NULL,
    MaximumVideos INT NULL,
    MinimumDocs INT NULL,
    MaximumDocs INT NULL,
    MandateSignature BIT NULL,
    MandateSignatureName BIT NULL,
    IsPrint BIT NULL,
    IsReadOnly BIT NULL,
    HiddenOnForm BIT NULL,
    HiddenOnReport BIT NULL,
    MaxSizeDuration NVARCHAR(256) NULL,
    FileTypes NVARCHAR(MAX) NULL,
    MaxCharAnsTextBox NVARCHAR(256) NULL,
    SearchId INT NULL,
    IsSignLayoutVisible BIT NULL,
    Hyperlink NVARCHAR(MAX) NULL
);

CREATE TYPE dbo.QuestionAnswerMappingTableType AS TABLE (
    AnswerId INT NULL,
    QuestionId INT NULL,
    AnswerText NVARCHAR(MAX) NULL,
    AnswerTypeId INT NULL,
    AnswerCode INT NULL,
    AllowComment BIT NULL,
    AllowPhoto BIT NULL,
    AllowVideo BIT NULL,
    AllowDocument BIT NULL,
    MandateComment BIT NULL,
    MandatePhoto BIT NULL,
    MandateVideo BIT NULL,
    MandateDocument BIT NULL,
    MinimumImages INT NULL,
    MaximumImages INT NULL,
    MinimumVideos INT NULL,
    MaximumVideos INT NULL,
    MinimumDocs INT NULL,
    MaximumDocs INT NULL,
    DynamicDataSourceId INT NULL,
    StaticDataSourceName NVARCHAR(256) NULL,
    AutopopulateFiledName NVARCHAR(MAX) NULL,
    MandateSOSegment BIT NULL,
    ParamVal NVARCHAR(MAX) NULL
);

CREATE TYPE dbo.TemplateReportTableType AS TABLE (
    TemplateReportId INT NULL,
    TemplateId INT NULL,
    ReportLayoutId INT NULL,
    ReportNumbering BIT NULL,
    TemplateReportName NVARCHAR(256) NULL,
    Orientation NVARCHAR(256) NULL,
    Banner NVARCHAR(MAX) NULL,
    BannerPath NVARCHAR(MAX) NULL,
    ReportPath NVARCHAR(MAX) NULL,
    RestrictEdit BIT NULL
);

CREATE TYPE dbo.ReportLayoutConfigurationTableType AS TABLE (
    ReportConfigurationId INT NULL,
    TemplateId INT NULL,
    TemplateReportId INT NULL,
    ReportLayoutId INT NULL,
    ReportPanelId INT NULL,
    QuestionCategoryId INT NULL,
    QuestionCategorySequence INT NULL,
    QuestionIdList NVARCHAR(MAX) NULL,
    IsAnsSame BIT NULL
);

CREATE TYPE dbo.TemplateReportLayoutTableType AS TABLE (
    TemplateReportId INT NULL,
    TemplateId INT NULL,
    ReportLayoutId INT NULL
);

-- Filled-in forms (TransactionManager.SaveTransactionData and the procedures that read them back): one row per
-- transaction with the form as filled in (TemplateJson) and its additional information (unit, service order, ...),
-- with the number of files and offline reports the device will upload for it; the additional information also as one
-- row per key (TrnTemplateAnswers), the signatures, and the annotations drawn on uploaded photos.
CREATE TABLE dbo.TrnTemplateTransaction (
    TransactionId INT IDENTITY(1,1) NOT NULL,
    TemplateId INT NOT NULL,
    ModuleId INT NOT NULL DEFAULT 0,
    ActivityTypeId INT NOT NULL DEFAULT 0,
    Company NVARCHAR(50) NULL,
    ServiceCenter NVARCHAR(256) NULL,
    ServiceCenterCode NVARCHAR(256) NULL,
    UserId NVARCHAR(256) NULL,
    UserName NVARCHAR(256) NULL,
    Customer NVARCHAR(256) NULL,
    SearchKey NVARCHAR(256) NULL,
    TemplateJson NVARCHAR(MAX) NULL,
    AdditionalInfo NVARCHAR(MAX) NULL,
    IsSubmitted BIT NOT NULL DEFAULT 0,
    IsFinalSubmitted BIT NOT NULL DEFAULT 0,
    IsMigratedData BIT NOT NULL DEFAULT 0,
    Status INT NOT NULL DEFAULT 0,
    ReportName NVARCHAR(MAX) NULL,
    TransactionChecksum NVARCHAR(256) NULL,
    trnDateFormat NVARCHAR(50) NULL,
    trnTimeZone NVARCHAR(100) NULL,
    trnTimeFormat NVARCHAR(50) NULL,
    IDMSession NVARCHAR(256) NULL,
    IDM_PID NVARCHAR(256) NULL,
    ReportUploadStatus INT NOT NULL DEFAULT 0,
    TotalFileCount INT NOT NULL DEFAULT 0,
    TotalOfflineReportCount INT NOT NULL DEFAULT 0,
    TotalMediaDetails NVARCHAR(MAX) NULL,
    IsDelete BIT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NOT NULL,
    CreatedBy NVARCHAR(256) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnTemplateTransaction PRIMARY KEY (TransactionId)
);

CREATE TABLE dbo.TrnTemplateAnswers (
    TemplateAnswerId INT IDENTITY(1,1) NOT NULL,
    TransactionId INT NOT NULL,
    QuestionText NVARCHAR(256) NOT NULL,
    AnswerText NVARCHAR(MAX) NULL,
    QuestionComments NVARCHAR(MAX) NULL,
    AnswerComments NVARCHAR(MAX) NULL,
    ModifiedOn DATETIME2 NULL,
    ModifiedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnTemplateAnswers PRIMARY KEY (TemplateAnswerId)
);

CREATE TABLE dbo.TrnTemplateSignature (
    TemplateSignatureId INT IDENTITY(1,1) NOT NULL,
    TransactionId INT NOT NULL,
    Company NVARCHAR(50) NULL,
    SignatureType NVARCHAR(256) NULL,
    SignerName NVARCHAR(256) NULL,
    SignatureUrl NVARCHAR(MAX) NULL,
    SignatureDate DATETIME2 NULL,
    QuestionId INT NOT NULL DEFAULT 0,
    AnswerId INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnTemplateSignature PRIMARY KEY (TemplateSignatureId)
);

CREATE TABLE dbo.TrnAnnotationDetails (
    AnnotationsDetailId INT IDENTITY(1,1) NOT NULL,
    FileId INT NOT NULL,
    Comments NVARCHAR(MAX) NULL,
    Points NVARCHAR(MAX) NULL,
    CreatedOn DATETIME2 NULL,
    CreatedBy NVARCHAR(256) NULL,
    CONSTRAINT PK_TrnAnnotationDetails PRIMARY KEY (AnnotationsDetailId)
);

-- The submitted transactions flattened into one record per question with its (first) answer (BackgroundWorker, started
-- with the Web API, through TransactionManager.SaveTransactionRecords).
CREATE TABLE dbo.TrnTransactionRecords (
    TransactionRecordId INT IDENTITY(1,1) NOT NULL,
    TransactionId INT NOT NULL,
    QuestionId INT NOT NULL,
    QuestionText NVARCHAR(MAX) NULL,
    AnswerId NVARCHAR(256) NULL,
    AnswerText NVARCHAR(MAX) NULL,
    Company NVARCHAR(50) NULL,
    ServiceCenterCode NVARCHAR(256) NULL,
    ActivityTypeId INT NOT NULL DEFAULT 0,
    UserId NVARCHAR(256) NULL,
    ReportName NVARCHAR(MAX) NULL,
    ModuleId INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME2 NOT NULL,
    CONSTRAINT PK_TrnTransactionRecords PRIMARY KEY (TransactionRecordId)
);
