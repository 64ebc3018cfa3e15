-- Sample rows of the ERP database: company 100 and its service centres (the demo administrator's defaults are
-- company 100, service centre WH1).
INSERT INTO dbo.ErpServiceCenter (Company, ServCntr, ServCntrDesc)
VALUES (N'100', N'WH1', N'Main warehouse'),
       (N'100', N'WH2', N'North workshop');

-- A second company with one service centre
INSERT INTO dbo.ErpServiceCenter (Company, ServCntr, ServCntrDesc)
VALUES (N'200', N'RS1', N'South rental depot');

INSERT INTO dbo.ErpCompany (Company, CompanyName)
VALUES (100, N'Demo Equipment Services'),
       (200, N'Demo Rental South');

INSERT INTO dbo.ErpEquipmentOffice (Company, EquipmentOffice, EquipmentOfficeDesc, ServCntr)
VALUES (N'100', N'EO1', N'Main warehouse yard', N'WH1'),
       (N'100', N'EO2', N'North workshop yard', N'WH2'),
       (N'200', N'EO9', N'South depot yard', N'RS1');

INSERT INTO dbo.ErpEmployee (Company, EmpCode, EmpName, EmpEmailId, ServCntr, NonSerEmp, EmpCulture, ForemanCode, EmpMobile1, EmpMobile2)
VALUES (N'100', N'E1001', N'Jan Peeters', N'jan.peeters@eforms.local', N'WH1', 0, N'en-US', N'E1003', N'+32 470 10 01 01', NULL),
       (N'100', N'E1002', N'Sofie Maes', N'sofie.maes@eforms.local', N'WH1', 0, N'de-DE', N'E1003', N'+32 470 10 02 02', NULL),
       (N'100', N'E1003', N'Luc Janssens', N'luc.janssens@eforms.local', N'WH2', 0, N'en-US', NULL, N'+32 470 10 03 03', N'+32 3 555 10 03'),
       (N'100', N'E1004', N'Emma Claes', N'emma.claes@eforms.local', N'WH2', 1, N'en-US', N'E1003', NULL, NULL),
       (N'200', N'E2001', N'Marc Dubois', N'marc.dubois@eforms.local', N'RS1', 0, N'en-US', NULL, N'+32 470 20 01 01', NULL);

INSERT INTO dbo.ErpEmployeeShift (Company, EmpCode, ShiftID, ServCntr, ShiftDesc)
VALUES (N'100', N'E1001', 1, N'WH1', N'Day shift'),
       (N'100', N'E1002', 1, N'WH1', N'Day shift'),
       (N'100', N'E1002', 2, N'WH1', N'Night shift'),
       (N'100', N'E1003', 1, N'WH2', N'Day shift'),
       (N'200', N'E2001', 1, N'RS1', N'Day shift');

INSERT INTO dbo.ErpEmployeeSkill (Company, EmpCode, Skill, SkillDesc, SkillFactor)
VALUES (N'100', N'E1001', N'FLT', N'Forklift maintenance', 1),
       (N'100', N'E1001', N'ELEC', N'Electrical systems', 0.8),
       (N'100', N'E1002', N'FLT', N'Forklift maintenance', 0.9),
       (N'100', N'E1003', N'GEN', N'Generator service', 1),
       (N'200', N'E2001', N'GEN', N'Generator service', 0.7);

INSERT INTO dbo.ErpLanguage (Company, LanguageCode, LanguageName)
VALUES (N'100', N'2', N'English'),
       (N'100', N'3', N'German'),
       (N'100', N'4', N'French'),
       (N'200', N'2', N'English');

INSERT INTO dbo.ErpAddress (Company, AddressCode, AddressName, Address, City, State, ZipCode)
VALUES (N'100', N'ADR-100-WH1', N'Demo Equipment Services - Main warehouse', N'Industrieweg 1', N'Antwerp', N'Antwerp', N'2030'),
       (N'100', N'ADR-C2001-01', N'Northwind Logistics', N'Harbour Road 12', N'Antwerp', N'Antwerp', N'2000'),
       (N'100', N'ADR-C2002-01', N'Contoso Warehousing', N'Dock Street 4', N'Ghent', N'East Flanders', N'9000');

INSERT INTO dbo.ErpCustomer (Company, CustomerCode, CustomerName, AddressCode, Phone)
VALUES (N'100', N'C-2001', N'Northwind Logistics', N'ADR-C2001-01', N'+32 3 555 01 01'),
       (N'100', N'C-2002', N'Contoso Warehousing', N'ADR-C2002-01', N'+32 9 555 02 02');

INSERT INTO dbo.ErpUnit (Company, UnitNo, SerialNo, Model, ModelDescription, EquipmentType, Description, ProductCategory, ProductCategoryDesc,
    ProductLine, ProductLineDesc, Manufacturer, ManufacturerDesc, PhysicalStatus, FleetStatus, CustomerCode, ServCntr, EquipmentOffice, Location)
VALUES (N'100', N'FL-1001', N'SN220-0451', N'EFG-220', N'Electric forklift 2.0 t', N'Forklift', N'Electric counterbalance forklift, 2.0 t', N'MH', N'Material handling',
        N'WH', N'Warehouse equipment', N'MFR01', N'Demo Lift Works', N'In yard', N'Own fleet', N'C-2001', N'WH1', N'EO1', N'Main warehouse yard, bay 3'),
       (N'100', N'FL-1002', N'SN216-0783', N'ETV-216', N'Reach truck 1.6 t', N'Reach truck', N'Reach truck, 1.6 t, triplex mast', N'MH', N'Material handling',
        N'WH', N'Warehouse equipment', N'MFR01', N'Demo Lift Works', N'At customer', N'Rental fleet', N'C-2002', N'WH1', N'EO1', N'Contoso Warehousing, Dock Street 4, Ghent'),
       (N'100', N'GEN-2001', N'SN60-1190', N'QAS-60', N'Generator 60 kVA', N'Generator', N'Mobile generator, 60 kVA', N'PW', N'Power',
        N'PG', N'Power generation', N'MFR02', N'Demo Power Systems', N'In yard', N'Own fleet', NULL, N'WH2', N'EO2', N'North workshop yard');

INSERT INTO dbo.ErpRentalContract (Company, ContractNo, PositionNo, CustomerCode, UnitNo, RentalSubType, RentalSubTypeDesc, RentalOfficeCode,
    FromAddress, ToAddress, Carrier, Status, StartDate, EndDate)
VALUES (N'100', N'RC-5001', N'10', N'C-2002', N'FL-1002', N'LT', N'Long-term rental', N'WH1', N'ADR-100-WH1', N'ADR-C2002-01', N'Demo Transport', N'Active',
        '2025-01-06T00:00:00', '2025-12-19T00:00:00');

-- Job codes, check lists, service types and lines of business of company 100 (form design pick lists)
INSERT INTO dbo.ErpCodeList (Company, CodeType, Code, Description)
VALUES (N'100', N'JOBCODE', N'JC-4001', N'Preventive maintenance'),
       (N'100', N'JOBCODE', N'JC-4002', N'Repair'),
       (N'100', N'CHECKLIST', N'CL-4001', N'Forklift safety check'),
       (N'100', N'CHECKLIST', N'CL-4002', N'Generator start-up check'),
       (N'100', N'SERVICETYPE', N'ST-4001', N'Field service'),
       (N'100', N'SERVICETYPE', N'ST-4002', N'Workshop service'),
       (N'100', N'LOB', N'LOB-4001', N'Material handling'),
       (N'100', N'LOB', N'LOB-4002', N'Power generation');

-- eInspectionPlus: service order activities of company 100
INSERT INTO dbo.EipSOConfiguration ([Key], Value)
VALUES (N'100_service order', N'true');

-- Service orders of company 100 (numbers 6000-6999): SO-6001 with two segments for FL-1001, SO-6002 for
-- GEN-2001; the meters of those units; the inspection purposes and how the ERP's equipment transactions map to them.
INSERT INTO dbo.ErpServiceOrder (Company, ServiceOrder, SegmentNo, UnitNo, CustomerCode, Status, CreatedOn)
VALUES (N'100', N'SO-6001', N'10', N'FL-1001', N'C-2001', N'Open', '2025-03-03T08:00:00'),
       (N'100', N'SO-6001', N'20', N'FL-1001', N'C-2001', N'Open', '2025-03-03T08:00:00'),
       (N'100', N'SO-6002', N'10', N'GEN-2001', N'C-2002', N'Released', '2025-03-10T09:30:00');

INSERT INTO dbo.ErpUnitMeter (Company, UnitNo, MeterNo, MeterType, Reading)
VALUES (N'100', N'FL-1001', 1, N'Hour', 1250.5),
       (N'100', N'GEN-2001', 1, N'Hour', 3420),
       (N'100', N'GEN-2001', 2, N'kWh', 88410);

INSERT INTO dbo.EipPurpose (PurposeID, Purpose)
VALUES (6001, N'Check-out'), (6002, N'Check-in'), (6003, N'Service');

INSERT INTO dbo.EipPurposeMapping (Company, ERPPurpose, Purpose)
VALUES (N'100', N'Rental Delivery', N'Check-out'),
       (N'100', N'Rental Return', N'Check-in'),
       (N'100', N'Service', N'Service'),
       (N'100', N'NoTransaction', N'Check-in');
