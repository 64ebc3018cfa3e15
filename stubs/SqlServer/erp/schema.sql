-- The ERP database that the tenant's ERPConnString points at (the ERP's own tables, which eForms reads through
-- the DBProperty procedures in procedures/). Plain T-SQL; the SQL Server stand-in keeps it in its one store.

-- Service centres of each company (eForms_GetServiceCenterByCompany_V1)
CREATE TABLE dbo.ErpServiceCenter (
    Company NVARCHAR(50) NOT NULL,
    ServCntr NVARCHAR(50) NOT NULL,
    ServCntrDesc NVARCHAR(256) NULL,
    CONSTRAINT PK_ErpServiceCenter PRIMARY KEY (Company, ServCntr)
);

-- Companies (eForms_GetCompanyList_V1; the callers read Company as an int)
CREATE TABLE dbo.ErpCompany (
    Company INT NOT NULL,
    CompanyName NVARCHAR(256) NULL,
    CONSTRAINT PK_ErpCompany PRIMARY KEY (Company)
);

-- Equipment offices of each company and service centre (eForms_GetEquipOfficeByCompany_V1)
CREATE TABLE dbo.ErpEquipmentOffice (
    Company NVARCHAR(50) NOT NULL,
    EquipmentOffice NVARCHAR(50) NOT NULL,
    EquipmentOfficeDesc NVARCHAR(256) NULL,
    ServCntr NVARCHAR(50) NULL,
    CONSTRAINT PK_ErpEquipmentOffice PRIMARY KEY (Company, EquipmentOffice)
);

-- Employees (eForms_Employee_GetAll_V1, eForms_GetEmpCodes_V1, eForms_GetEmployeeDetails_V1); NonSerEmp 1: not a service employee
CREATE TABLE dbo.ErpEmployee (
    Company NVARCHAR(50) NOT NULL,
    EmpCode NVARCHAR(50) NOT NULL,
    EmpName NVARCHAR(256) NULL,
    EmpEmailId NVARCHAR(256) NULL,
    ServCntr NVARCHAR(50) NULL,
    NonSerEmp INT NOT NULL DEFAULT 0,
    EmpCulture NVARCHAR(20) NULL,
    ForemanCode NVARCHAR(50) NULL,
    EmpMobile1 NVARCHAR(50) NULL,
    EmpMobile2 NVARCHAR(50) NULL,
    CONSTRAINT PK_ErpEmployee PRIMARY KEY (Company, EmpCode)
);

-- Shifts of the employees (eForms_Shift_GetAll_V1)
CREATE TABLE dbo.ErpEmployeeShift (
    Company NVARCHAR(50) NOT NULL,
    EmpCode NVARCHAR(50) NOT NULL,
    ShiftID INT NOT NULL,
    ServCntr NVARCHAR(50) NOT NULL,
    ShiftDesc NVARCHAR(256) NULL,
    CONSTRAINT PK_ErpEmployeeShift PRIMARY KEY (Company, EmpCode, ShiftID)
);

-- Skills of the employees
CREATE TABLE dbo.ErpEmployeeSkill (
    Company NVARCHAR(50) NOT NULL,
    EmpCode NVARCHAR(50) NOT NULL,
    Skill NVARCHAR(50) NOT NULL,
    SkillDesc NVARCHAR(256) NULL,
    SkillFactor REAL NOT NULL DEFAULT 1,
    CONSTRAINT PK_ErpEmployeeSkill PRIMARY KEY (Company, EmpCode, Skill)
);

-- Languages the ERP knows (eForms_GetERPCultureCodes_V1)
CREATE TABLE dbo.ErpLanguage (
    Company NVARCHAR(50) NOT NULL,
    LanguageCode NVARCHAR(20) NOT NULL,
    LanguageName NVARCHAR(256) NULL,
    CONSTRAINT PK_ErpLanguage PRIMARY KEY (Company, LanguageCode)
);

-- Addresses (of service centres and customers)
CREATE TABLE dbo.ErpAddress (
    Company NVARCHAR(50) NOT NULL,
    AddressCode NVARCHAR(50) NOT NULL,
    AddressName NVARCHAR(256) NULL,
    Address NVARCHAR(512) NULL,
    City NVARCHAR(256) NULL,
    State NVARCHAR(256) NULL,
    ZipCode NVARCHAR(20) NULL,
    CONSTRAINT PK_ErpAddress PRIMARY KEY (Company, AddressCode)
);

-- Customers
CREATE TABLE dbo.ErpCustomer (
    Company NVARCHAR(50) NOT NULL,
    CustomerCode NVARCHAR(50) NOT NULL,
    CustomerName NVARCHAR(256) NULL,
    AddressCode NVARCHAR(50) NULL,
    Phone NVARCHAR(50) NULL,
    CONSTRAINT PK_ErpCustomer PRIMARY KEY (Company, CustomerCode)
);

-- Units (equipment) of the fleet
CREATE TABLE dbo.ErpUnit (
    Company NVARCHAR(50) NOT NULL,
    UnitNo NVARCHAR(50) NOT NULL,
    SerialNo NVARCHAR(50) NULL,
    Model NVARCHAR(50) NULL,
    ModelDescription NVARCHAR(256) NULL,
    EquipmentType NVARCHAR(256) NULL,
    Description NVARCHAR(512) NULL,
    ProductCategory NVARCHAR(50) NULL,
    ProductCategoryDesc NVARCHAR(256) NULL,
    ProductLine NVARCHAR(50) NULL,
    ProductLineDesc NVARCHAR(256) NULL,
    Manufacturer NVARCHAR(50) NULL,
    ManufacturerDesc NVARCHAR(256) NULL,
    PhysicalStatus NVARCHAR(50) NULL,
    FleetStatus NVARCHAR(50) NULL,
    CustomerCode NVARCHAR(50) NULL,
    ServCntr NVARCHAR(50) NULL,
    EquipmentOffice NVARCHAR(50) NULL,
    Location NVARCHAR(256) NULL,
    CONSTRAINT PK_ErpUnit PRIMARY KEY (Company, UnitNo)
);

-- Rental contracts, one row per contract line (position)
CREATE TABLE dbo.ErpRentalContract (
    Company NVARCHAR(50) NOT NULL,
    ContractNo NVARCHAR(50) NOT NULL,
    PositionNo NVARCHAR(20) NOT NULL,
    CustomerCode NVARCHAR(50) NULL,
    UnitNo NVARCHAR(50) NULL,
    RentalSubType NVARCHAR(50) NULL,
    RentalSubTypeDesc NVARCHAR(256) NULL,
    RentalOfficeCode NVARCHAR(50) NULL,
    FromAddress NVARCHAR(50) NULL,
    ToAddress NVARCHAR(50) NULL,
    Carrier NVARCHAR(256) NULL,
    Status NVARCHAR(50) NULL,
    StartDate DATETIME2 NULL,
    EndDate DATETIME2 NULL,
    CONSTRAINT PK_ErpRentalContract PRIMARY KEY (Company, ContractNo, PositionNo)
);

-- Code lists of each company that form design picks from (eForms_GetJobCodes_V1, eForms_GetCheckList_V1,
-- eForms_GetServiceType_V1, eForms_GetLobList_V1): CodeType JOBCODE, CHECKLIST, SERVICETYPE or LOB.
CREATE TABLE dbo.ErpCodeList (
    Company NVARCHAR(50) NOT NULL,
    CodeType NVARCHAR(20) NOT NULL,
    Code NVARCHAR(50) NOT NULL,
    Description NVARCHAR(256) NULL,
    CONSTRAINT PK_ErpCodeList PRIMARY KEY (Company, CodeType, Code)
);

-- eInspectionPlus: the company/activity pairs whose forms create service orders ([Key] = <company>_<activity name in
-- lower case>), read by eInspectionPlus_GetSOConfigDetail_V1.
CREATE TABLE dbo.EipSOConfiguration (
    [Key] NVARCHAR(256) NOT NULL,
    Value NVARCHAR(256) NULL,
    CONSTRAINT PK_EipSOConfiguration PRIMARY KEY ([Key])
);

-- Service orders, one row per segment, with the unit it is for (eForms_GetServiceOrderBySegmentNumber_V1,
-- eForms_GetCustomerInformationByWorkOrder_V1, eForms_GetServiceOrderDetails_V1)
CREATE TABLE dbo.ErpServiceOrder (
    Company NVARCHAR(50) NOT NULL,
    ServiceOrder NVARCHAR(50) NOT NULL,
    SegmentNo NVARCHAR(20) NOT NULL,
    UnitNo NVARCHAR(50) NULL,
    CustomerCode NVARCHAR(50) NULL,
    Status NVARCHAR(50) NULL,
    CreatedOn DATETIME2 NULL,
    CONSTRAINT PK_ErpServiceOrder PRIMARY KEY (Company, ServiceOrder, SegmentNo)
);

-- Meters of the units (up to four, MeterNo 1-4) with their last reading (eForms_GetMeterReading_V1)
CREATE TABLE dbo.ErpUnitMeter (
    Company NVARCHAR(50) NOT NULL,
    UnitNo NVARCHAR(50) NOT NULL,
    MeterNo INT NOT NULL,
    MeterType NVARCHAR(50) NULL,
    Reading DECIMAL(18, 2) NOT NULL DEFAULT 0,
    CONSTRAINT PK_ErpUnitMeter PRIMARY KEY (Company, UnitNo, MeterNo)
);

-- eInspectionPlus: the purposes of an inspection, and per company the purpose that an ERP equipment transaction
-- (or "NoTransaction") stands for (eInspectionPlus_GetAllPurposes_V1, eInspectionPlus_GetPurposeMappings_V1)
CREATE TABLE dbo.EipPurpose (
    PurposeID INT NOT NULL,
    Purpose NVARCHAR(256) NOT NULL,
    CONSTRAINT PK_EipPurpose PRIMARY KEY (PurposeID)
);

CREATE TABLE dbo.EipPurposeMapping (
    Company NVARCHAR(50) NOT NULL,
    ERPPurpose NVARCHAR(256) NOT NULL,
    Purpose NVARCHAR(256) NOT NULL,
    CONSTRAINT PK_EipPurposeMapping PRIMARY KEY (Company, ERPPurpose)
);

-- eServiceJob: the files queued for the document jobs (eJob_SaveFile): copied to the DRASAVEL archive (DRASAVELPath)
-- or, with their attributes, uploaded to IDM.
CREATE TABLE dbo.EjFile (
    DocumentID INT IDENTITY(1,1) NOT NULL,
    FileName NVARCHAR(256) NULL,
    FilePath NVARCHAR(MAX) NULL,
    FileAttributeObj NVARCHAR(MAX) NULL,
    ApplicationName NVARCHAR(100) NULL,
    CreatedDate DATETIME2 NULL,
    TenantCode NVARCHAR(50) NULL,
    OtherId INT NOT NULL DEFAULT 0,
    TransactionNo NVARCHAR(50) NULL,
    DRASAVELPath NVARCHAR(MAX) NULL,
    CONSTRAINT PK_EjFile PRIMARY KEY (DocumentID)
);
