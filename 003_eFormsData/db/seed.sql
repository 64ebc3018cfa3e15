-- eForms seed data (T-SQL): one demo tenant (DEMO) and what its eForms database needs to sign in and show the
-- menus: settings, cultures, interface texts, one role with every menu, the menus, and the administrator.
-- Every connection string points at the SQL Server stand-in (stubs/SqlServer) on 127.0.0.1,14330; every outside
-- service at the stand-ins of stubs/Partners (HTTP 127.0.0.1:5090, SMTP 127.0.0.1:25); files go under /tmp/eforms.
-- The administrator signs in as admin / eForms#Demo1; the password is stored as GeneratePassword.Encrypt gives it.

-- Tenants (central database)
INSERT INTO dbo.MstTenant (TenantCode, TenantDesc, eServicePlusConnString, ERPConnString, eSchedulerConnString, eServiceTechConnString,
    eServiceJobConnString, HangFireConnString, BramevanAuditConnString, eFormsConnString, eInspectionConnString, ExtendDbOwner, LocalDbOwner,
    LocalDbProvider, ExtendDbProvider, LicenseKey, eInspectionPlusConnString, eFormsNLogConnString)
VALUES (N'DEMO', N'eForms demo tenant',
    N'Server=127.0.0.1,14330;Database=eServicePlus;User Id=sa;Password=sa;Encrypt=False;',
    N'Server=127.0.0.1,14330;Database=ERP;User Id=sa;Password=sa;Encrypt=False;',
    N'Server=127.0.0.1,14330;Database=eScheduler;User Id=sa;Password=sa;Encrypt=False;',
    N'Server=127.0.0.1,14330;Database=eServiceTech;User Id=sa;Password=sa;Encrypt=False;',
    N'Server=127.0.0.1,14330;Database=eServiceJob;User Id=sa;Password=sa;Encrypt=False;',
    N'Server=127.0.0.1,14330;Database=HangFire;User Id=sa;Password=sa;Encrypt=False;',
    N'Server=127.0.0.1,14330;Database=BramevanAudit;User Id=sa;Password=sa;Encrypt=False;',
    N'Server=127.0.0.1,14330;Database=eForms;User Id=sa;Password=sa;Encrypt=False;',
    N'Server=127.0.0.1,14330;Database=eInspection;User Id=sa;Password=sa;Encrypt=False;',
    N'dbo', N'dbo', N'System.Data.SqlClient', N'System.Data.SqlClient', NULL,
    N'Server=127.0.0.1,14330;Database=eInspectionPlus;User Id=sa;Password=sa;Encrypt=False;',
    N'Server=127.0.0.1,14330;Database=eFormsNLog;User Id=sa;Password=sa;Encrypt=False;');

-- Application settings. Booleans are "true"/"false"; the passwords are stored encrypted (GeneratePassword).
INSERT INTO dbo.MstApplicationConfiguration (Module, Company, [Key], Value, ControlType, Description, GroupType, OrderSequence, IsEETSettings, IsVisible, IsEditable, DefaultValue, CreatedOn, CreatedBy)
VALUES
-- Procedure name suffixes ([dbo].[eForms_X_<eFormSuffix>], ...)
(0, NULL, N'eFormSuffix', N'V1', N'TextBox', N'Suffix of the eForms and ERP procedure names', N'Database', 1, 0, 0, 0, N'V1', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eServiceTechSuffix', N'V1', N'TextBox', N'Suffix of the eServiceTech and eLogistics procedure names', N'Database', 2, 0, 0, 0, N'V1', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eInspPlusSuffix', N'V1', N'TextBox', N'Suffix of the eInspectionPlus procedure names', N'Database', 3, 0, 0, 0, N'V1', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eLogisticsSuffix', N'V1', N'TextBox', N'Suffix of the eLogistics procedure names', N'Database', 4, 0, 0, 0, N'V1', '2025-01-01T00:00:00', N'system'),
-- Sign-in
(0, NULL, N'EnableADAuthentication', N'false', N'CheckBox', N'Sign users in against Active Directory', N'Login', 1, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'EnableAzureADAuthentication', N'false', N'CheckBox', N'Sign users in with Azure AD', N'Login', 2, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ValidationType', N'username', N'DropDown', N'Directory users sign in with their user name or user principal name', N'Login', 3, 0, 1, 1, N'username', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ShowPassword', N'true', N'CheckBox', N'Let users show the password they type', N'Login', 4, 0, 1, 1, N'true', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'MessageDelay', N'5000', N'TextBox', N'How long a pop-up message stays (milliseconds)', N'Login', 5, 0, 1, 1, N'5000', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'CheckUserSessionExists', N'false', N'CheckBox', N'Refuse a second session of the same user', N'Login', 6, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'CacheTimeOut', N'30', N'TextBox', N'Cache time-out (minutes)', N'Login', 7, 0, 1, 1, N'30', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'Version', N'1.0.0', N'TextBox', N'Application version', N'Login', 8, 0, 1, 0, N'1.0.0', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'OTPLoginEnabled', N'true', N'CheckBox', N'Let OTP users sign in with a one-time passcode', N'Login', 9, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'OTPExpireMins', N'10', N'TextBox', N'Minutes a one-time passcode stays valid', N'Login', 10, 0, 1, 1, N'10', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'OTPUserDomains', N'eforms.local', N'TextBox', N'Mail domains of the OTP users', N'Login', 11, 0, 1, 1, N'eforms.local', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'OTPEmailTemplate', N'<p>Your eForms passcode is ###OTP###. It is valid for ###OTPExpireMins### minutes.</p>', N'TextArea', N'Mail body of the one-time passcode', N'Login', 12, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ForgetPasswordUrl', N'http://127.0.0.1:5070/Login/GeneratePassword', N'TextBox', N'Page the forgotten-password mail links to', N'Login', 13, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ForgotLinkExpHrs', N'24', N'TextBox', N'Hours a forgotten-password link stays valid', N'Login', 14, 0, 1, 1, N'24', '2025-01-01T00:00:00', N'system'),
-- Licence (LMS; the licence server stand-in refuses every check)
(0, NULL, N'LMSApi', N'http://127.0.0.1:5090/lms/ValidateLicense', N'TextBox', N'Licence server', N'Licence', 1, 0, 0, 0, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'LMSCustomerCode', N'DEMO', N'TextBox', N'Customer code at the licence server', N'Licence', 2, 0, 0, 0, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'EnvironmentCode', N'DEV', N'TextBox', N'Environment code at the licence server', N'Licence', 3, 0, 0, 0, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ProductCode', N'EFORMS', N'TextBox', N'Product code at the licence server', N'Licence', 4, 0, 0, 0, NULL, '2025-01-01T00:00:00', N'system'),
-- Active Directory
(0, NULL, N'ADLDAPPath', N'LDAP://localhost/DC=eforms,DC=local', N'TextBox', N'LDAP path of the directory', N'ActiveDirectory', 1, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ADUserName', N'', N'TextBox', N'Directory account', N'ActiveDirectory', 2, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ADPassword', N'GNoO67yZ0JF4bm2PLWneRw==', N'Password', N'Directory account password', N'ActiveDirectory', 3, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ADRoot', N'DC=eforms,DC=local', N'TextBox', N'Directory search root', N'ActiveDirectory', 4, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ADFilter', N'(&(objectClass=user)(objectCategory=person))', N'TextBox', N'Directory search filter', N'ActiveDirectory', 5, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ADUserlimit', N'1000', N'TextBox', N'Most directory users listed', N'ActiveDirectory', 6, 0, 1, 1, N'1000', '2025-01-01T00:00:00', N'system'),
-- Mail (the SMTP sink of stubs/Partners)
(0, NULL, N'SMTPServer', N'127.0.0.1', N'TextBox', N'SMTP server', N'Mail', 1, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'SMTPPort', N'25', N'TextBox', N'SMTP port', N'Mail', 2, 0, 1, 1, N'25', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'IsSSL', N'false', N'CheckBox', N'Use SSL for SMTP', N'Mail', 3, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'IsSMTPModernAuth', N'false', N'CheckBox', N'Send mail through Microsoft Graph instead of SMTP', N'Mail', 4, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'SMTPAuthUser', N'eforms@eforms.local', N'TextBox', N'SMTP account, also the sender', N'Mail', 5, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'SMTPAuthPwd', N'EPLdQoKx5VXLnoOBGN7W5Zn6cRZijhamPcfSLPu8L/4=', N'Password', N'SMTP account password', N'Mail', 6, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'AdminEmailId', N'admin@eforms.local', N'TextBox', N'Administrator mail address', N'Mail', 7, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'PDFErrorNotifTo', N'admin@eforms.local', N'TextBox', N'Who hears of reports that fail', N'Mail', 8, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ApplicationName', N'eForms', N'TextBox', N'Application name in notifications', N'Mail', 9, 0, 1, 1, N'eForms', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'EmailPriority', N'1', N'TextBox', N'Priority of notification mails', N'Mail', 10, 0, 1, 1, N'1', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'SMSPriority', N'1', N'TextBox', N'Priority of notification text messages', N'Mail', 11, 0, 1, 1, N'1', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'SendDataByStagging', N'false', N'CheckBox', N'Hand notifications to the staging queue instead of sending them', N'Mail', 12, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
-- Lists and formats
(0, NULL, N'PageSize', N'10', N'TextBox', N'Rows per page of the lists', N'General', 1, 0, 1, 1, N'10', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'TransactionPageSize', N'10', N'TextBox', N'Rows per page of the transaction lists', N'General', 2, 0, 1, 1, N'10', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'OfflinePageSize', N'50', N'TextBox', N'Rows per page of the offline data', N'General', 3, 0, 1, 1, N'50', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ShortDateFormat', N'dd/MM/yyyy', N'TextBox', N'Short date format', N'General', 4, 0, 1, 1, N'dd/MM/yyyy', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'LongDateFormat', N'dd MMMM yyyy', N'TextBox', N'Long date format', N'General', 5, 0, 1, 1, N'dd MMMM yyyy', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'TimeFormat', N'HH:mm', N'TextBox', N'Time format', N'General', 6, 0, 1, 1, N'HH:mm', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'AutoCharLimit', N'3', N'TextBox', N'Characters typed before the menu search starts', N'General', 7, 0, 1, 1, N'3', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'NotifyBy', N'Email', N'DropDown', N'How notifications are sent', N'General', 8, 0, 1, 1, N'Email', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'IxberiaDist', N'false', N'CheckBox', N'Users belong to Ixberia distributors', N'General', 9, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'IsAutoWorkProgress', N'false', N'CheckBox', N'Set work in progress automatically', N'General', 10, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'IsPurposeFromERP', N'false', N'CheckBox', N'Take the inspection purposes from the ERP', N'General', 11, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eToolsUtilEmpNameArg', N'EmployeeName', N'TextBox', N'Argument that carries the employee name to eTools', N'General', 12, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
-- Forms on the web
(0, NULL, N'1_AllowReuseData', N'false', N'CheckBox', N'Offer the data of the previous form again', N'Forms', 1, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ImageFileType', N'jpg,jpeg,png', N'TextBox', N'Image file types', N'Forms', 2, 0, 1, 1, N'jpg,jpeg,png', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ImageMaxSize', N'10', N'TextBox', N'Largest image (MB)', N'Forms', 3, 0, 1, 1, N'10', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'VideoFileType', N'mp4', N'TextBox', N'Video file types', N'Forms', 4, 0, 1, 1, N'mp4', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'MaxSizeOfVideo', N'50', N'TextBox', N'Largest video (MB)', N'Forms', 5, 0, 1, 1, N'50', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'MaxTimeForVideo', N'60', N'TextBox', N'Longest video (seconds)', N'Forms', 6, 0, 1, 1, N'60', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'CommentsMaxChar', N'500', N'TextBox', N'Longest comment', N'Forms', 7, 0, 1, 1, N'500', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'SignatureNameQueMaxChar', N'50', N'TextBox', N'Longest signer name', N'Forms', 8, 0, 1, 1, N'50', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ChunkSizeForWiFiNetwork', N'1048576', N'TextBox', N'Upload chunk size (bytes)', N'Forms', 9, 0, 1, 1, N'1048576', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eFormsWebClientRequestTimeout', N'100', N'TextBox', N'Time-out of the form requests (seconds)', N'Forms', 10, 0, 1, 1, N'100', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'UseThumbnail', N'true', N'CheckBox', N'Show thumbnails of the photos', N'Forms', 11, 0, 1, 1, N'true', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ThumbnailSize', N'150,100', N'TextBox', N'Thumbnail size (pixels, long side and short side)', N'Forms', 12, 0, 1, 1, N'150,100', '2025-01-01T00:00:00', N'system'),
-- Reports
(0, NULL, N'AllowMultipleReport', N'true', N'CheckBox', N'A form may have more than one report', N'Report', 1, 0, 1, 1, N'true', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'CreatePdfRemotely', N'false', N'CheckBox', N'Create the PDF on another server', N'Report', 2, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ReportImageOnNewPage', N'false', N'CheckBox', N'Start the photos of a report on a new page', N'Report', 3, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ImageResizeOnReport', N'true', N'CheckBox', N'Fit the photos to the report page', N'Report', 4, 0, 1, 1, N'true', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ReportPageHeight', N'1000', N'TextBox', N'Report page height (pixels)', N'Report', 5, 0, 1, 1, N'1000', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ReportPageWidth', N'700', N'TextBox', N'Report page width (pixels)', N'Report', 6, 0, 1, 1, N'700', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'AnnotHeightOnReport', N'100', N'TextBox', N'Height of the photo annotations (pixels)', N'Report', 7, 0, 1, 1, N'100', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'SignatureWidth', N'200', N'TextBox', N'Signature width (pixels)', N'Report', 8, 0, 1, 1, N'200', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'SignatureHeight', N'100', N'TextBox', N'Signature height (pixels)', N'Report', 9, 0, 1, 1, N'100', '2025-01-01T00:00:00', N'system'),
-- File locations (local folders under /tmp/eforms)
(0, NULL, N'TemplateLocalPDFLocation', N'/tmp/eforms/pdf/', N'TextBox', N'Folder of the report PDFs', N'Files', 1, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'TemplateReportHtmlLocation', N'/tmp/eforms/reports', N'TextBox', N'Folder of the report layouts and banners', N'Files', 2, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'TemplateSignatueLocation', N'/tmp/eforms/signatures/', N'TextBox', N'Folder of the signatures', N'Files', 3, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'SCBannerLocation', N'/tmp/eforms/banners', N'TextBox', N'Folder of the service center banners', N'Files', 4, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ChunkFilePath', N'/tmp/eforms/chunks/', N'TextBox', N'Folder of the uploaded file chunks', N'Files', 5, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ChunkLocationDomainName', N'', N'TextBox', N'Windows domain of the chunk folder account', N'Files', 6, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ChunkLocationUserName', N'', N'TextBox', N'Chunk folder account', N'Files', 7, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'ChunkLocationPassword', N'GNoO67yZ0JF4bm2PLWneRw==', N'Password', N'Chunk folder account password', N'Files', 8, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'DRASAVELDomainName', N'', N'TextBox', N'Windows domain of the document archive account', N'DRASAVEL', 1, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'DRASAVELUserName', N'', N'TextBox', N'Document archive account', N'DRASAVEL', 2, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'DRASAVELPassword', N'GNoO67yZ0JF4bm2PLWneRw==', N'Password', N'Document archive account password', N'DRASAVEL', 3, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
-- Document server (IDM) and eTools
(0, NULL, N'IDMEnabled', N'false', N'CheckBox', N'Keep the documents on the IDM document server', N'IDM', 1, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'IDMUploadSizeLimit', N'20', N'TextBox', N'Largest document for the IDM server (MB)', N'IDM', 2, 0, 1, 1, N'20', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'UploadDocViaETools', N'false', N'CheckBox', N'Upload the documents through eTools', N'IDM', 3, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eToolsNotificationWebAPI', N'http://127.0.0.1:5090/etools/notification/SendNotification', N'TextBox', N'eTools notification service', N'IDM', 4, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'IDMBaseApi', N'http://127.0.0.1:5090/idm/', N'TextBox', N'IDM document server (IdmManager)', N'IDM', 5, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
-- Outside services (stubs/Partners) and links
(0, NULL, N'WebsiteBaseAddress', N'http://127.0.0.1:5070', N'TextBox', N'Address of the web front end', N'Integration', 1, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'IntegratorUrl', N'http://127.0.0.1:5090/bde/', N'TextBox', N'BDE integrator', N'Integration', 2, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'TinyUrl', N'http://127.0.0.1:5090/tinyurl/?url=', N'TextBox', N'URL shortener', N'Integration', 3, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'UseShrinkURL', N'true', N'CheckBox', N'Shorten the report links', N'Integration', 4, 0, 1, 1, N'true', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eInspectionPlusBaseApi', N'http://127.0.0.1:5090/einspection/', N'TextBox', N'eInspectionPlus Web API', N'Integration', 5, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eInspectionPlusClientId', N'eforms-demo', N'TextBox', N'Client id at eInspectionPlus', N'Integration', 6, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eInspectionPlusClientSecretKey', N'eforms-demo-secret', N'TextBox', N'Client secret key at eInspectionPlus', N'Integration', 7, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eInspectionPlusTenantCode', N'DEMO', N'TextBox', N'Tenant code at eInspectionPlus', N'Integration', 8, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eServiceTechBaseApi', N'http://127.0.0.1:5090/eservicetech/', N'TextBox', N'eServiceTech Web API', N'Integration', 9, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
(0, NULL, N'eLogisticsBaseApi', N'http://127.0.0.1:5090/elogistics/', N'TextBox', N'eLogistics Web API', N'Integration', 10, 0, 1, 1, NULL, '2025-01-01T00:00:00', N'system'),
-- Method tracing (NLogger)
(0, NULL, N'EnableNLog', N'true', N'CheckBox', N'Log the start and end of the traced methods', N'Logging', 1, 0, 1, 1, N'false', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'EnableExceptionNLog', N'true', N'CheckBox', N'Log the exceptions', N'Logging', 2, 0, 1, 1, N'true', '2025-01-01T00:00:00', N'system'),
(0, NULL, N'NLogTraceUsers', N'*', N'TextBox', N'Users whose methods are traced (comma-separated, * for all)', N'Logging', 3, 0, 1, 1, N'*', '2025-01-01T00:00:00', N'system');

-- Cultures
INSERT INTO dbo.MstCulture (CultureId, CultureCode, CultureDesc)
VALUES (1, N'en-US', N'English (United States)'),
       (2, N'de-DE', N'Deutsch (Deutschland)');

-- Menus: roots have ParentId 0; the menu codes are the role menu codes that the screens check.
INSERT INTO dbo.MstMenu (MenuId, MenuCode, MenuDescription, ParentId, SortOrder, Url, ImageUrl, ModuleId, IsActive, IsDefaultPage, IsDefaultSelected)
VALUES (1, N'SubParentDashboard', N'Dashboard', 0, 1, N'/Dashboard/Index', N'/images/menu/dashboard.svg', NULL, 1, 1, 1),
       (2, N'ReportManagement', N'Reports', 0, 2, N'#', N'/images/menu/reports.svg', NULL, 1, 0, 0),
       (3, N'ReportLayout', N'Report Layout', 2, 1, N'/ReportLayout/Index', NULL, NULL, 1, 0, 0),
       (4, N'ReportBannerConfiguration', N'Report Banners', 2, 2, N'/ReportBannerConfiguration/Index', NULL, NULL, 1, 0, 0),
       (5, N'Administration', N'Administration', 0, 3, N'#', N'/images/menu/administration.svg', NULL, 1, 0, 0),
       (6, N'AuthorizedApps', N'Authorized Apps', 5, 1, N'/Admin/AuthorizedApps/Index', NULL, NULL, 1, 0, 0),
       (7, N'OTPUserManagement', N'OTP Users', 5, 2, N'/Admin/OTPUser/Index', NULL, NULL, 1, 0, 0),
       (8, N'RestartService', N'Restart Service', 5, 3, N'/Admin/Service/Index', NULL, NULL, 1, 0, 0);
-- The menu search box of the side menu (shown to every role; the Menu view knows it by the code "Search")
INSERT INTO dbo.MstMenu (MenuId, MenuCode, MenuDescription, ParentId, SortOrder, Url, ImageUrl, ModuleId, IsActive, IsDefaultPage, IsDefaultSelected)
VALUES (1000, N'Search', N'Search', 0, 0, N'#', N'/images/menu/search.svg', NULL, 1, 0, 0);

INSERT INTO dbo.MstRoleMenu (RoleMenuId, RoleMenuCode, RoleMenuDescription, ParentId)
VALUES (1, N'SubParentDashboard', N'Dashboard', 0),
       (2, N'ReportManagement', N'Reports', 0),
       (3, N'ReportLayout', N'Report Layout', 2),
       (4, N'ReportBannerConfiguration', N'Report Banners', 2),
       (5, N'Administration', N'Administration', 0),
       (6, N'AuthorizedApps', N'Authorized Apps', 5),
       (7, N'OTPUserManagement', N'OTP Users', 5),
       (8, N'RestartService', N'Restart Service', 5);

-- The administrator role, with every menu authorized
SET IDENTITY_INSERT dbo.MstRole ON;
INSERT INTO dbo.MstRole (RoleId, RoleName, RoleDescription, IsActive, IsDelete, IsSysRole, CreatedOn, CreatedBy)
VALUES (1, N'Administrator', N'Every menu and action', 1, 0, 1, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.MstRole OFF;

SET IDENTITY_INSERT dbo.MstRoleAuthorization ON;
INSERT INTO dbo.MstRoleAuthorization (RoleAuthorizationId, RoleId, RoleMenuId, [View], New, Edit, [Delete], Authorize, CreatedOn, CreatedBy)
VALUES (1, 1, 1, 1, 1, 1, 1, 1, '2025-01-01T00:00:00', N'system'),
       (2, 1, 2, 1, 1, 1, 1, 1, '2025-01-01T00:00:00', N'system'),
       (3, 1, 3, 1, 1, 1, 1, 1, '2025-01-01T00:00:00', N'system'),
       (4, 1, 4, 1, 1, 1, 1, 1, '2025-01-01T00:00:00', N'system'),
       (5, 1, 5, 1, 1, 1, 1, 1, '2025-01-01T00:00:00', N'system'),
       (6, 1, 6, 1, 1, 1, 1, 1, '2025-01-01T00:00:00', N'system'),
       (7, 1, 7, 1, 1, 1, 1, 1, '2025-01-01T00:00:00', N'system'),
       (8, 1, 8, 1, 1, 1, 1, 1, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.MstRoleAuthorization OFF;

-- The administrator (password eForms#Demo1), with company 100 and service center WH1
SET IDENTITY_INSERT dbo.MstUser ON;
INSERT INTO dbo.MstUser (UserId, UserName, Password, PrincipalName, EmployeeCode, EmployeeName, EmpCompany, Email, RoleId, Culture, TimeZone,
    TechnicianType, Shift, DefaultMenu, IsActive, IsDelete, IsADUser, IsAzureADUser, IsSuperAdmin, MobileView, CreatedOn, CreatedBy)
VALUES (1, N'admin', N'hqQpMKO9sy/mEQzK3ElaJonV4g9Y2L1yjUsYNBw0pL0=', N'admin@eforms.local', N'ADMIN', N'Administrator', N'100',
    N'admin@eforms.local', 1, N'en-US', N'UTC', NULL, NULL, N'SubParentDashboard', 1, 0, 0, 0, 1, 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.MstUser OFF;

INSERT INTO dbo.MstCompanyAndServiceCenterDetail (UserId, Company, ServiceCenter, DefaultCompany, DefaultServiceCenter, IsDelete, CreatedOn, CreatedBy)
VALUES (1, N'100', N'WH1', N'100', N'WH1', 0, '2025-01-01T00:00:00', N'system');

-- Interface texts (English) for the keys the web screens ask for, and for the menu codes
INSERT INTO dbo.MstLocalization (ResourceKey, CultureCode, ResourceValue, IsForMobileWeb, CreatedOn, CreatedBy)
VALUES
(N'SubParentDashboard', N'en-US', N'Dashboard', 0, '2025-01-01T00:00:00', N'system'),
(N'ReportManagement', N'en-US', N'Reports', 0, '2025-01-01T00:00:00', N'system'),
(N'ReportLayout', N'en-US', N'Report Layout', 0, '2025-01-01T00:00:00', N'system'),
(N'ReportBannerConfiguration', N'en-US', N'Report Banners', 0, '2025-01-01T00:00:00', N'system'),
(N'Administration', N'en-US', N'Administration', 0, '2025-01-01T00:00:00', N'system'),
(N'AuthorizedApps', N'en-US', N'Authorized Apps', 0, '2025-01-01T00:00:00', N'system'),
(N'OTPUserManagement', N'en-US', N'OTP Users', 0, '2025-01-01T00:00:00', N'system'),
(N'RestartService', N'en-US', N'Restart Service', 0, '2025-01-01T00:00:00', N'system'),
(N'Add', N'en-US', N'Add', 0, '2025-01-01T00:00:00', N'system'),
(N'AddOneRecordMsg', N'en-US', N'Add at least one record.', 0, '2025-01-01T00:00:00', N'system'),
(N'Areyousure?', N'en-US', N'Are you sure?', 0, '2025-01-01T00:00:00', N'system'),
(N'AuthAppsDeleteMsg', N'en-US', N'The authorized app has been deleted.', 0, '2025-01-01T00:00:00', N'system'),
(N'AuthAppsExistMsg', N'en-US', N'An authorized app with this client name already exists.', 0, '2025-01-01T00:00:00', N'system'),
(N'AuthAppsSuccessMsg', N'en-US', N'The authorized app has been saved.', 0, '2025-01-01T00:00:00', N'system'),
(N'AuthAppsUpdateMsg', N'en-US', N'The authorized app has been updated.', 0, '2025-01-01T00:00:00', N'system'),
(N'AuthSetupRedirectMessage', N'en-US', N'The authentication setup has been changed by the administrator. Please sign in again.', 0, '2025-01-01T00:00:00', N'system'),
(N'BannerDeleteSuccessMsg', N'en-US', N'The banner has been deleted.', 0, '2025-01-01T00:00:00', N'system'),
(N'BannerUploadSuccessMsg', N'en-US', N'The banner has been uploaded.', 0, '2025-01-01T00:00:00', N'system'),
(N'Cancel', N'en-US', N'Cancel', 0, '2025-01-01T00:00:00', N'system'),
(N'ChangeLayoutMsg', N'en-US', N'Changing the layout removes the sections placed on the current one. Continue?', 0, '2025-01-01T00:00:00', N'system'),
(N'ClickToLandscape', N'en-US', N'Click for landscape', 0, '2025-01-01T00:00:00', N'system'),
(N'ClickToPotrait', N'en-US', N'Click for portrait', 0, '2025-01-01T00:00:00', N'system'),
(N'Comment', N'en-US', N'Comment', 0, '2025-01-01T00:00:00', N'system'),
(N'ConfirmEditCommonMsg', N'en-US', N'Do you want to save the changes?', 0, '2025-01-01T00:00:00', N'system'),
(N'ConfirmPwrdEmtyMsg', N'en-US', N'Please confirm the password.', 0, '2025-01-01T00:00:00', N'system'),
(N'Continue', N'en-US', N'Continue', 0, '2025-01-01T00:00:00', N'system'),
(N'CustomerCodeEmptyMsg', N'en-US', N'Please enter the customer code.', 0, '2025-01-01T00:00:00', N'system'),
(N'DefaultSCNotMapped', N'en-US', N'No default service center is set for this user.', 0, '2025-01-01T00:00:00', N'system'),
(N'Delete', N'en-US', N'Delete', 0, '2025-01-01T00:00:00', N'system'),
(N'DeleteBannerFailed', N'en-US', N'The banner could not be deleted.', 0, '2025-01-01T00:00:00', N'system'),
(N'Description', N'en-US', N'Description', 0, '2025-01-01T00:00:00', N'system'),
(N'DeselectAll', N'en-US', N'Deselect all', 0, '2025-01-01T00:00:00', N'system'),
(N'Edit', N'en-US', N'Edit', 0, '2025-01-01T00:00:00', N'system'),
(N'EnableAzureADSaveMsg', N'en-US', N'The Azure AD settings have been saved. The service restarts now.', 0, '2025-01-01T00:00:00', N'system'),
(N'EnterFrmNameMsg', N'en-US', N'Please enter the report name.', 0, '2025-01-01T00:00:00', N'system'),
(N'FailDetailsMsg', N'en-US', N'The details could not be saved.', 0, '2025-01-01T00:00:00', N'system'),
(N'FailedBanner', N'en-US', N'The banner could not be uploaded.', 0, '2025-01-01T00:00:00', N'system'),
(N'FailedRestrictMsg', N'en-US', N'The report could not be restricted.', 0, '2025-01-01T00:00:00', N'system'),
(N'FileExtMsg', N'en-US', N'This file type is not allowed.', 0, '2025-01-01T00:00:00', N'system'),
(N'FileSizeExceedMsg', N'en-US', N'The file is too large.', 0, '2025-01-01T00:00:00', N'system'),
(N'FirstSelImg', N'en-US', N'Please select an image first.', 0, '2025-01-01T00:00:00', N'system'),
(N'FogotPwrdLinkMsg', N'en-US', N'A link to set a new password has been sent to your mail address.', 0, '2025-01-01T00:00:00', N'system'),
(N'HdrPanAlreadyExtMsg', N'en-US', N'The header panel already holds a section.', 0, '2025-01-01T00:00:00', N'system'),
(N'InActiveUsr', N'en-US', N'This user is inactive.', 0, '2025-01-01T00:00:00', N'system'),
(N'InvalidAzureUsrOrPwrd', N'en-US', N'Invalid Azure AD user name or password.', 0, '2025-01-01T00:00:00', N'system'),
(N'InvalidUsrName', N'en-US', N'Invalid user name.', 0, '2025-01-01T00:00:00', N'system'),
(N'InvalidUsrOrPwrd', N'en-US', N'Invalid user name or password.', 0, '2025-01-01T00:00:00', N'system'),
(N'IsMissing', N'en-US', N'is missing', 0, '2025-01-01T00:00:00', N'system'),
(N'Landscape', N'en-US', N'Landscape', 0, '2025-01-01T00:00:00', N'system'),
(N'LinkedIdInHeaderPanelMsg', N'en-US', N'A linked question cannot be placed in the header panel.', 0, '2025-01-01T00:00:00', N'system'),
(N'MenuMissingMsg', N'en-US', N'No menu found.', 0, '2025-01-01T00:00:00', N'system'),
(N'MeterInHeaderPanelMsg', N'en-US', N'A meter reading question cannot be placed in the header panel.', 0, '2025-01-01T00:00:00', N'system'),
(N'NewPwrdEmtyMsg', N'en-US', N'Please enter the new password.', 0, '2025-01-01T00:00:00', N'system'),
(N'NoLayoutFound', N'en-US', N'No layout found.', 0, '2025-01-01T00:00:00', N'system'),
(N'NoQuesToSave', N'en-US', N'There are no questions to save.', 0, '2025-01-01T00:00:00', N'system'),
(N'NoQuesToUpdate', N'en-US', N'There are no questions to update.', 0, '2025-01-01T00:00:00', N'system'),
(N'NoSectionOrQues', N'en-US', N'This form has no sections or questions.', 0, '2025-01-01T00:00:00', N'system'),
(N'OTPErrorMsg', N'en-US', N'Invalid or expired passcode.', 0, '2025-01-01T00:00:00', N'system'),
(N'OnlyImageUpload', N'en-US', N'Only images can be uploaded.', 0, '2025-01-01T00:00:00', N'system'),
(N'PasswordEmptyMsg', N'en-US', N'Please enter the password.', 0, '2025-01-01T00:00:00', N'system'),
(N'PasswordNotMatchMsg', N'en-US', N'The passwords do not match.', 0, '2025-01-01T00:00:00', N'system'),
(N'PhysicalStatus', N'en-US', N'Physical status', 0, '2025-01-01T00:00:00', N'system'),
(N'Potrait', N'en-US', N'Portrait', 0, '2025-01-01T00:00:00', N'system'),
(N'PwdRqd', N'en-US', N'Password is required.', 0, '2025-01-01T00:00:00', N'system'),
(N'PwrdGenMsg', N'en-US', N'Your password has been set.', 0, '2025-01-01T00:00:00', N'system'),
(N'RFIDNo', N'en-US', N'RFID no.', 0, '2025-01-01T00:00:00', N'system'),
(N'RememberMe', N'en-US', N'Remember me', 0, '2025-01-01T00:00:00', N'system'),
(N'Remove', N'en-US', N'Remove', 0, '2025-01-01T00:00:00', N'system'),
(N'RepeaterInHeaderPanelMsg', N'en-US', N'A repeater question cannot be placed in the header panel.', 0, '2025-01-01T00:00:00', N'system'),
(N'ResetPwdSuccessMsg', N'en-US', N'The password has been reset.', 0, '2025-01-01T00:00:00', N'system'),
(N'RptConfigMissing', N'en-US', N'The report layout is not configured.', 0, '2025-01-01T00:00:00', N'system'),
(N'RptLayoutSaveMsg', N'en-US', N'The report layout has been saved.', 0, '2025-01-01T00:00:00', N'system'),
(N'RptLayoutUpdateMsg', N'en-US', N'The report layout has been updated.', 0, '2025-01-01T00:00:00', N'system'),
(N'SearchMenu', N'en-US', N'Search menu', 0, '2025-01-01T00:00:00', N'system'),
(N'SectExistMsg', N'en-US', N'This section is already on the layout.', 0, '2025-01-01T00:00:00', N'system'),
(N'SelAtleastOneQues', N'en-US', N'Select at least one question.', 0, '2025-01-01T00:00:00', N'system'),
(N'SelCompMsg', N'en-US', N'Please select a company.', 0, '2025-01-01T00:00:00', N'system'),
(N'SelSCMsg', N'en-US', N'Please select a service center.', 0, '2025-01-01T00:00:00', N'system'),
(N'SelectActMsg', N'en-US', N'Please select an activity.', 0, '2025-01-01T00:00:00', N'system'),
(N'SelectAll', N'en-US', N'Select all', 0, '2025-01-01T00:00:00', N'system'),
(N'SelectImgMsg', N'en-US', N'Please select an image.', 0, '2025-01-01T00:00:00', N'system'),
(N'SelectSendTo', N'en-US', N'Please select the recipients.', 0, '2025-01-01T00:00:00', N'system'),
(N'SerialNo', N'en-US', N'Serial no.', 0, '2025-01-01T00:00:00', N'system'),
(N'SessionTimeOut', N'en-US', N'Your session has timed out. Please sign in again.', 0, '2025-01-01T00:00:00', N'system'),
(N'Status', N'en-US', N'Status', 0, '2025-01-01T00:00:00', N'system'),
(N'SuccessAddReportMsg', N'en-US', N'The report has been added.', 0, '2025-01-01T00:00:00', N'system'),
(N'SuccessDeleteReport', N'en-US', N'The report has been deleted.', 0, '2025-01-01T00:00:00', N'system'),
(N'SuccessUpdateReportMsg', N'en-US', N'The report has been updated.', 0, '2025-01-01T00:00:00', N'system'),
(N'TechnicalError', N'en-US', N'A technical error occurred. Please try again.', 0, '2025-01-01T00:00:00', N'system'),
(N'TemplateNameRqd', N'en-US', N'The form name is required.', 0, '2025-01-01T00:00:00', N'system'),
(N'To', N'en-US', N'to', 0, '2025-01-01T00:00:00', N'system'),
(N'UnSelectAll', N'en-US', N'Unselect all', 0, '2025-01-01T00:00:00', N'system'),
(N'UnableInsertReport', N'en-US', N'The report could not be added.', 0, '2025-01-01T00:00:00', N'system'),
(N'UnableResetPwd', N'en-US', N'The password could not be reset.', 0, '2025-01-01T00:00:00', N'system'),
(N'UnableToAddQstSectionMsg', N'en-US', N'The question or section could not be added.', 0, '2025-01-01T00:00:00', N'system'),
(N'UnableToLoadLayout', N'en-US', N'The layout could not be loaded.', 0, '2025-01-01T00:00:00', N'system'),
(N'UnableToLoadQuestion', N'en-US', N'The questions could not be loaded.', 0, '2025-01-01T00:00:00', N'system'),
(N'UnableUpdateReport', N'en-US', N'The report could not be updated.', 0, '2025-01-01T00:00:00', N'system'),
(N'UnitNo', N'en-US', N'Unit no.', 0, '2025-01-01T00:00:00', N'system'),
(N'Update', N'en-US', N'Update', 0, '2025-01-01T00:00:00', N'system'),
(N'UserNameEmpty', N'en-US', N'Please enter the user name.', 0, '2025-01-01T00:00:00', N'system'),
(N'UserNameRqd', N'en-US', N'User name is required.', 0, '2025-01-01T00:00:00', N'system'),
(N'UsrNotExistMsg', N'en-US', N'This user does not exist.', 0, '2025-01-01T00:00:00', N'system'),
(N'outOf', N'en-US', N'of', 0, '2025-01-01T00:00:00', N'system');

-- Users, roles, apps (ids 2000-2999)
-- The welcome mail of a new user (NotificationManager.SendUserNotification: module 0, functional point 2 for a user
-- who sets the password through the mailed link, 1 for a directory user), for every company and service center,
-- sent by mail to the user. Placeholders: <%EmployeeName%>, <%UserName%>, <%Link%>.
SET IDENTITY_INSERT dbo.TrnNotifSetup ON;
INSERT INTO dbo.TrnNotifSetup (NotifSetupId, ModuleId, FunctionalPointId, IsDefault, Company, ServiceCenter, IsDelete, CreatedOn, CreatedBy)
VALUES (2001, 0, 2, 1, N'All', N'All', 0, '2025-01-01T00:00:00', N'system'),
       (2002, 0, 1, 1, N'All', N'All', 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.TrnNotifSetup OFF;

SET IDENTITY_INSERT dbo.TrnNotifSetupAdvanced ON;
INSERT INTO dbo.TrnNotifSetupAdvanced (NotifSetupAdvId, NotifSetupId, SendToId, Email, EmailIsSum, SmsisSum, PushIsSum, IsDelete, CreatedOn, CreatedBy)
VALUES (2001, 2001, 1, N'true', 0, 0, 0, 0, '2025-01-01T00:00:00', N'system'),
       (2002, 2002, 1, N'true', 0, 0, 0, 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.TrnNotifSetupAdvanced OFF;

SET IDENTITY_INSERT dbo.TrnNotifTemplateSetup ON;
INSERT INTO dbo.TrnNotifTemplateSetup (TemplateSetupId, ModuleId, FunctionalPointId, IsDefault, Culture, Company, ServiceCenter, Type, SendToId,
    IsSummarized, Subject, Body, IsDelete, IsActive, CreatedOn, CreatedBy)
VALUES (2001, 0, 2, 1, N'en-US', N'All', N'All', N'email', 1, 0, N'Welcome to eForms, <%EmployeeName%>',
    N'<p>Dear <%EmployeeName%>,</p><p>an eForms account has been created for you. Your user name is <%UserName%>.</p><p>Set your password here: <a href="<%Link%>"><%Link%></a></p>',
    0, 1, '2025-01-01T00:00:00', N'system'),
       (2002, 0, 1, 1, N'en-US', N'All', N'All', N'email', 1, 0, N'Welcome to eForms, <%EmployeeName%>',
    N'<p>Dear <%EmployeeName%>,</p><p>an eForms account has been created for you. Sign in with your directory account <%UserName%>.</p>',
    0, 1, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.TrnNotifTemplateSetup OFF;

-- Ixberia distributors a user can belong to
INSERT INTO dbo.MstCSSIxberiaDistributor (IxberiaDistributorId, Distributor)
VALUES (2001, N'Ixberia North'),
       (2002, N'Ixberia South');

-- Rights that follow a right on the Authorized Apps menu (role menu 6): New, Edit or Delete checked checks View;
-- View unchecked unchecks New, Edit and Delete.
SET IDENTITY_INSERT dbo.MstRoleDependentValues ON;
INSERT INTO dbo.MstRoleDependentValues (RoleDependentValueId, RoleAuthorizationId, RoleMenuId, ActionId, DependentEnable, DependentSetValue,
    ActionName, DependentRoleMenuId, DependentActionId, DependentRoleActionName)
VALUES (2001, NULL, N'6', N'2', 1, N'true', N'New', N'6', N'1', N'View'),
       (2002, NULL, N'6', N'3', 1, N'true', N'Edit', N'6', N'1', N'View'),
       (2003, NULL, N'6', N'4', 1, N'true', N'Delete', N'6', N'1', N'View'),
       (2004, NULL, N'6', N'1', 0, N'false', N'View', N'6', N'2', N'New'),
       (2005, NULL, N'6', N'1', 0, N'false', N'View', N'6', N'3', N'Edit'),
       (2006, NULL, N'6', N'1', 0, N'false', N'View', N'6', N'4', N'Delete');
SET IDENTITY_INSERT dbo.MstRoleDependentValues OFF;

-- Sign-in, session and menus: a second role and its users, OTP users, authorized apps, the password-reset mail and
-- the tenant's error texts (ids 1000-1999)
-- The report designer role: the dashboard and the reports, no administration
SET IDENTITY_INSERT dbo.MstRole ON;
INSERT INTO dbo.MstRole (RoleId, RoleName, RoleDescription, IsActive, IsDelete, IsSysRole, CreatedOn, CreatedBy)
VALUES (1000, N'Report designer', N'Dashboard and report layouts', 1, 0, 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.MstRole OFF;

SET IDENTITY_INSERT dbo.MstRoleAuthorization ON;
INSERT INTO dbo.MstRoleAuthorization (RoleAuthorizationId, RoleId, RoleMenuId, [View], New, Edit, [Delete], Authorize, CreatedOn, CreatedBy)
VALUES (1000, 1000, 1, 1, 0, 0, 0, 1, '2025-01-01T00:00:00', N'system'),
       (1001, 1000, 2, 1, 0, 0, 0, 0, '2025-01-01T00:00:00', N'system'),
       (1002, 1000, 3, 1, 1, 1, 0, 0, '2025-01-01T00:00:00', N'system'),
       (1003, 1000, 4, 1, 0, 0, 0, 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.MstRoleAuthorization OFF;

-- designer (password Designer#1, also an OTP user) and otpuser (signs in with a one-time passcode only)
SET IDENTITY_INSERT dbo.MstUser ON;
INSERT INTO dbo.MstUser (UserId, UserName, Password, PrincipalName, EmployeeCode, EmployeeName, EmpCompany, Email, RoleId, Culture, TimeZone,
    TechnicianType, Shift, DefaultMenu, IsActive, IsDelete, IsADUser, IsAzureADUser, IsSuperAdmin, MobileView, CreatedOn, CreatedBy)
VALUES (1000, N'designer', N'H5Co4dnOGepE36UoYeOyUO9uezT4ait0LnOyZNJvOf8=', N'designer@eforms.local', N'DES1', N'Report Designer', N'100',
    N'designer@eforms.local', 1000, N'en-US', N'UTC', NULL, NULL, N'SubParentDashboard', 1, 0, 0, 0, 0, 0, '2025-01-01T00:00:00', N'system'),
       (1001, N'otpuser', NULL, N'otp.user@eforms.local', N'OTP1', N'OTP User', N'100',
    N'otp.user@eforms.local', 1000, N'en-US', N'UTC', NULL, NULL, N'SubParentDashboard', 1, 0, 0, 0, 0, 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.MstUser OFF;

SET IDENTITY_INSERT dbo.MstCompanyAndServiceCenterDetail ON;
INSERT INTO dbo.MstCompanyAndServiceCenterDetail (CompanyAndServiceCenterDetailId, UserId, Company, ServiceCenter, DefaultCompany, DefaultServiceCenter, IsDelete, CreatedOn, CreatedBy)
VALUES (1000, 1000, N'100', N'WH2', N'100', N'WH2', 0, '2025-01-01T00:00:00', N'system'),
       (1001, 1001, N'100', N'WH1', N'100', N'WH1', 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.MstCompanyAndServiceCenterDetail OFF;

-- OTP users (the mail address is stored as GeneratePassword.Encrypt gives it)
SET IDENTITY_INSERT dbo.MstOTPUserDetails ON;
INSERT INTO dbo.MstOTPUserDetails (OTPUserDetailId, UserName, Email, Phone, IsActive, CreatedOn, CreatedBy)
VALUES (1000, N'otpuser', N'Ind+ruQIeIdTCh8etKsEIqyfEdwkH0wBLFJcwkROLR4gpCcu89SyGaFuwNcxwuTA', NULL, 1, '2025-01-01T00:00:00', N'system'),
       (1001, N'designer', N'GNrUZ8X5jaIfN473z5VLqDi1XydYessrWi7n9FsEKGFNB6ZVvH+Ygs0SExVLMq2z', NULL, 1, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.MstOTPUserDetails OFF;

-- Authorized client applications (api/User/Authenticate signs them in as their user)
SET IDENTITY_INSERT dbo.MstAuthorizedApps ON;
INSERT INTO dbo.MstAuthorizedApps (Id, ClientName, ModuleId, Description, ClientId, ClientSecretKey, UserId, IsDelete, CreatedOn, CreatedBy)
VALUES (1000, N'Field app', 0, N'Fills forms in the field as the report designer', N'demo-field-app', N'field-app-secret-1', 1000, 0, '2025-01-01T00:00:00', N'system'),
       (1001, N'Reporting app', 0, N'Reads reports as the administrator', N'demo-reporting-app', N'reporting-app-secret-1', 1, 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.MstAuthorizedApps OFF;

-- The password-reset mail (functional point 3) to the user, for every company and service center
SET IDENTITY_INSERT dbo.TrnNotifSetup ON;
INSERT INTO dbo.TrnNotifSetup (NotifSetupId, ModuleId, FunctionalPointId, IsDefault, Company, ServiceCenter, IsDelete, CreatedOn, CreatedBy)
VALUES (1000, 0, 3, 1, N'all', N'all', 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.TrnNotifSetup OFF;

SET IDENTITY_INSERT dbo.TrnNotifSetupAdvanced ON;
INSERT INTO dbo.TrnNotifSetupAdvanced (NotifSetupAdvId, NotifSetupId, SendToId, Email, EmailIsSum, SmsisSum, PushIsSum, IsDelete, CreatedOn, CreatedBy)
VALUES (1000, 1000, 1, N'Immediate', 0, 0, 0, 0, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.TrnNotifSetupAdvanced OFF;

SET IDENTITY_INSERT dbo.TrnNotifTemplateSetup ON;
INSERT INTO dbo.TrnNotifTemplateSetup (TemplateSetupId, ModuleId, FunctionalPointId, IsDefault, Culture, Company, ServiceCenter, Type, SendToId, IsSummarized, Subject, Body, IsDelete, IsActive, CreatedOn, CreatedBy)
VALUES (1000, 0, 3, 1, N'en-US', N'all', N'all', N'Email', 1, 0, N'eForms: set a new password for <%UserName%>',
    N'<p>Dear <%EmployeeName%>,</p><p>open <a href="<%Link%>"><%Link%></a> to set a new password for <%UserName%>. The link is valid for <%Time%> hours.</p>',
    0, 1, '2025-01-01T00:00:00', N'system');
SET IDENTITY_INSERT dbo.TrnNotifTemplateSetup OFF;

-- The tenant's error texts, by the HResult of the exception (shown by the web's error page)
INSERT INTO dbo.MstCustomError (ErrorId, ErrorCode, ErrorDescription, SystemErrorCode)
VALUES (1000, 1000, N'A value this page needs is missing. Please go back and try again.', N'-2147467261'),
       (1001, 1001, N'eForms could not read a date or number on this page. Please check what you entered.', N'-2146233033');

INSERT INTO dbo.MstLocalization (ResourceKey, CultureCode, ResourceValue, IsForMobileWeb, CreatedOn, CreatedBy)
VALUES (N'OTPEmailSubject', N'en-US', N'Your eForms passcode', 0, '2025-01-01T00:00:00', N'system');

-- Form design reference data (ids 4000-4999; the ids the code compares keep their values: modules 1 eServiceTech,
-- 2 eInspection, 5 eLogistics; activity type 3 Technical Sales; the answer types by their AnswerTypeId).
INSERT INTO dbo.MstModule (ModuleId, ModuleName, IsActive)
VALUES (1, N'eServiceTech', 1),
       (2, N'eInspection', 1),
       (5, N'eLogistics', 1);

INSERT INTO dbo.MstActivityTypes (ActivityTypeId, ActivityTypeName, ActivityNo, ModuleId, IsEnable, DRASAVELPath)
VALUES (4001, N'Service Order', 10, 1, 1, NULL),
       (3, N'Technical Sales', 30, 1, 1, NULL),
       (4002, N'Check Out', 20, 2, 1, NULL),
       (4003, N'Check In', 21, 2, 1, NULL),
       (4004, N'Delivery', 50, 5, 1, NULL);

INSERT INTO dbo.MstValidationType (ValidationTypeId, ValidationName)
VALUES (4001, N'Alphanumeric'), (4002, N'Email'), (4003, N'Phone Number'), (4004, N'Numeric'), (4005, N'Decimal'),
       (4006, N'Past Date'), (4007, N'Future Date');

-- Controls: 15 row-column (its rows are child questions with radio button or check box cells), 16 signature,
-- business controls (IsBusinessCtrl) only on forms mapped to their module.
INSERT INTO dbo.MstAnswerType (AnswerTypeId, AnswerType, AnswerTypeDesc, ValidationTypeId, IconPath, IsRepeaterType, IsBusinessCtrl, ModuleId, Sequence, IsActive)
VALUES (1, N'Radio Button', N'One of the answers', NULL, N'/images/controls/radio.svg', 0, 0, 0, 1, 1),
       (2, N'TextBox', N'One line of text', N'4001,4002,4003,4004,4005', N'/images/controls/textbox.svg', 1, 0, 0, 2, 1),
       (3, N'DropDown', N'One of a list', NULL, N'/images/controls/dropdown.svg', 1, 0, 0, 3, 1),
       (4, N'CheckBox', N'Several of the answers', NULL, N'/images/controls/checkbox.svg', 0, 0, 0, 4, 1),
       (9, N'Text Area', N'Several lines of text', NULL, N'/images/controls/textarea.svg', 0, 0, 0, 5, 1),
       (10, N'Date', N'A date', N'4006,4007', N'/images/controls/date.svg', 1, 0, 0, 6, 1),
       (12, N'Time', N'A time of day', NULL, N'/images/controls/time.svg', 1, 0, 0, 7, 1),
       (13, N'Date and Time', N'A date and a time of day', NULL, N'/images/controls/date.svg', 1, 0, 0, 8, 1),
       (15, N'Row Column', N'A grid of rows and columns', NULL, N'/images/controls/rowcolumn.svg', 0, 0, 0, 9, 1),
       (16, N'Signature', N'A signature with the signer''s name', NULL, N'/images/controls/signature.svg', 0, 0, 0, 10, 1),
       (28, N'Repeater', N'A group of questions answered several times', NULL, N'/images/controls/repeater.svg', 0, 0, 0, 11, 1),
       (31, N'Hyperlink', N'A link built from the answers', NULL, N'/images/controls/hyperlink.svg', 0, 0, 0, 12, 1),
       (27, N'Purpose', N'The purpose of the service activity', NULL, N'/images/controls/dropdown.svg', 0, 1, 1, 13, 1),
       (18, N'Unit Configuration', N'The configuration of the rental unit', NULL, N'/images/controls/unit.svg', 0, 1, 2, 14, 1),
       (26, N'Linked Units', N'The units linked to the rental unit', NULL, N'/images/controls/unit.svg', 0, 1, 2, 15, 1);

INSERT INTO dbo.MstAnswerCategory (AnswerCategoryId, AnswerCategoryName, AnswerTypeId)
VALUES (4001, N'Custom answers', 1), (4002, N'Static data source', 1),
       (4003, N'Custom answers', 3), (4004, N'Static data source', 3), (4005, N'Dynamic data source', 3),
       (4006, N'Custom answers', 4), (4007, N'Static data source', 4),
       (4008, N'Free text', 2), (4009, N'Dynamic data source', 2);

INSERT INTO dbo.MstStaticDataSource (StaticDataSourceId, DataSourceName, IsActive)
VALUES (4001, N'Condition', 1), (4002, N'YesNo', 1);

INSERT INTO dbo.MstStaticDataSourceValue (StaticDataSourceValueId, StaticDataSourceId, [Key], Value, Sequence)
VALUES (4001, 4001, N'G', N'Good', 1), (4002, 4001, N'F', N'Fair', 2), (4003, 4001, N'P', N'Poor', 3),
       (4004, 4002, N'Y', N'Yes', 1), (4005, 4002, N'N', N'No', 2), (4006, 4002, N'NA', N'Not applicable', 3);

-- Dynamic data sources by the names the form filling reads them with (TransactionManager.GetDynamicTemplateData).
INSERT INTO dbo.MstDynamicDataSourceMaster (DynamicDataSourceMasterId, DynamicDataSourceMasterName, AnswerTypeIds, ModuleId)
VALUES (4001, N'UnitInformation', N'2,3', 0), (4002, N'UserInformation', N'2,3', 0), (4003, N'Dates', N'10', 0),
       (4004, N'ServiceCenters', N'3', 0), (4005, N'Purpose', N'27', 1);

INSERT INTO dbo.MstDynamicSourceFieldMapping (DynamicSourceFiledMappingId, DynamicDataSourceMasterId, AutopopulateFiledName, AnswerTypeIds, ModuleId)
VALUES (4001, 4001, N'UnitNo', N'2', 0), (4002, 4001, N'SerialNo', N'2', 0), (4003, 4001, N'Description', N'2', 0),
       (4004, 4001, N'EquipmentOffices', N'3', 0), (4005, 4002, N'Employee', N'2,3', 0), (4006, 4003, N'CurrentDate', N'10', 0),
       (4007, 4004, N'ServiceCenters', N'3', 0), (4008, 4004, N'HaulingServiceCenters', N'3', 0), (4009, 4005, N'Purpose', N'27', 1);

INSERT INTO dbo.MstPropertyMapping (PropMappingId, PropId, PropertyName, ControlId, IsQuestionProp, VisibilityStatus)
VALUES (4001, 1, N'MaxCharAnsTextBox', 2, 1, 1), (4002, 2, N'AllowComment', 2, 1, 1), (4003, 3, N'AllowPhoto', 2, 1, 1),
       (4004, 2, N'AllowComment', 4, 0, 1), (4005, 3, N'AllowPhoto', 4, 0, 1), (4006, 4, N'MandateComment', 4, 0, 1),
       (4007, 2, N'AllowComment', 1, 0, 1), (4008, 3, N'AllowPhoto', 1, 0, 1), (4009, 5, N'StaticDataSourceName', 3, 0, 1),
       (4010, 6, N'MandateSignatureName', 16, 1, 1);

INSERT INTO dbo.MstFileType (FileTypeId, FileTypeName, FileTypeDesc, FileTypeCategory)
VALUES (4001, N'jpg', N'JPEG image', N'Image'), (4002, N'png', N'PNG image', N'Image'), (4003, N'mp4', N'MP4 video', N'Video'),
       (4004, N'pdf', N'PDF document', N'Document'), (4005, N'docx', N'Word document', N'Document');

-- Search options of a question (MstSearchField: ColumnCodes is a <%column%> template over the rows of TableCode).
INSERT INTO dbo.MstSearchField (SearchId, FieldName, TableCode, ColumnCodes, IsERPData, IsVisible, IsDelete)
VALUES (4001, N'Unit', N'UNIT', N'<%UnitNo%> - <%Description%>', 1, 1, 0),
       (4002, N'Customer', N'CUSTOMER', N'<%BusinessPartnerId%> - <%BusinessPartner%>', 1, 1, 0);

-- Settings, notification set-up and error texts (ids 3000-3999)
-- The eForms module (AppEnums.Module.eForms = 0): the notification rules and templates are set up for it
INSERT INTO dbo.MstModule (ModuleId, ModuleName, IsActive)
VALUES (0, N'eForms', 1);

-- The choices of the drop-down settings (by the setting's key)
INSERT INTO dbo.MstEnumData (EnumDataId, [Key], Value, DisplayValue, StepValue, StartRange, EndRange, DisplayOrder, IsActive, IsMultiple)
VALUES (3001, N'ValidationType', N'username', N'User name', NULL, NULL, NULL, 1, 1, 0),
       (3002, N'ValidationType', N'UserPrincipalName', N'User principal name', NULL, NULL, NULL, 2, 1, 0),
       (3003, N'NotifyBy', N'Email', N'Email', NULL, NULL, NULL, 1, 1, 0),
       (3004, N'NotifyBy', N'SMS', N'SMS', NULL, NULL, NULL, 2, 1, 0);

-- The events that notify (AppEnums.FunctionalPoints), who can be notified (AppEnums.NotifSendTo), who each event can
-- notify, and the placeholders its message templates can hold
INSERT INTO dbo.MstNotifFunctionalPoint (FunctionalPointId, FunctionalPointDescription, ModuleId)
VALUES (1, N'Directory user registration', 0),
       (2, N'User registration', 0),
       (3, N'Password reset', 0),
       (4, N'Azure AD user registration', 0);

INSERT INTO dbo.MstNotifSendTo (SendToId, SendToName)
VALUES (1, N'User'), (2, N'Technician'), (3, N'Foreman'), (4, N'Customer'), (5, N'General To'), (6, N'General Cc');

INSERT INTO dbo.MstFunctionalPointMapping (FunctionalPointMappingId, FunctionalPointId, SendToId)
VALUES (3001, 1, 1), (3002, 1, 5), (3003, 1, 6),
       (3004, 2, 1), (3005, 2, 5), (3006, 2, 6),
       (3007, 3, 1), (3008, 3, 5), (3009, 3, 6),
       (3010, 4, 1), (3011, 4, 5), (3012, 4, 6);

INSERT INTO dbo.MstNotifTemplateAttribute (TemplateAttributeId, FunctionalPointId, Type, IsSummarized, AttributeValue, AttributeText)
VALUES (3001, 1, N'email', 0, N'<%EmployeeName%>', N'Employee name'), (3002, 1, N'email', 0, N'<%UserName%>', N'User name'),
       (3003, 2, N'email', 0, N'<%EmployeeName%>', N'Employee name'), (3004, 2, N'email', 0, N'<%UserName%>', N'User name'),
       (3005, 2, N'email', 0, N'<%Link%>', N'Link to set the password'),
       (3006, 3, N'email', 0, N'<%EmployeeName%>', N'Employee name'), (3007, 3, N'email', 0, N'<%UserName%>', N'User name'),
       (3008, 3, N'email', 0, N'<%Link%>', N'Link to set a new password'), (3009, 3, N'email', 0, N'<%Time%>', N'Hours the link stays valid'),
       (3010, 4, N'email', 0, N'<%EmployeeName%>', N'Employee name'), (3011, 4, N'email', 0, N'<%UserName%>', N'User name'),
       (3012, 2, N'sms', 0, N'<%UserName%>', N'User name'), (3013, 3, N'sms', 0, N'<%UserName%>', N'User name');

-- Error texts by the HResult of the exception (ErrorLogManager.Add); 999 is the text for an error without a code
INSERT INTO dbo.MstCustomError (ErrorId, ErrorCode, ErrorDescription, SystemErrorCode)
VALUES (3001, 999, N'Something went wrong. Please contact the system administrator.', N'999'),
       (3002, 3002, N'A value the request needs is missing.', N'-2146232969'),
       (3003, 3003, N'The database could not be reached. Please try again later.', N'-2146232060');

-- Interface texts of the Authorized Apps and OTP Users screens
INSERT INTO dbo.MstLocalization (ResourceKey, CultureCode, ResourceValue, IsForMobileWeb, CreatedOn, CreatedBy)
VALUES
(N'ClientName', N'en-US', N'Client name', 0, '2025-01-01T00:00:00', N'system'),
(N'ClientId', N'en-US', N'Client id', 0, '2025-01-01T00:00:00', N'system'),
(N'ClientSecretKey', N'en-US', N'Client secret key', 0, '2025-01-01T00:00:00', N'system'),
(N'CreatedBy', N'en-US', N'Created by', 0, '2025-01-01T00:00:00', N'system'),
(N'CreatedOn', N'en-US', N'Created on', 0, '2025-01-01T00:00:00', N'system'),
(N'ModifiedOn', N'en-US', N'Modified on', 0, '2025-01-01T00:00:00', N'system'),
(N'Save', N'en-US', N'Save', 0, '2025-01-01T00:00:00', N'system'),
(N'Download', N'en-US', N'Download', 0, '2025-01-01T00:00:00', N'system'),
(N'Email', N'en-US', N'Email', 0, '2025-01-01T00:00:00', N'system'),
(N'Phone', N'en-US', N'Phone', 0, '2025-01-01T00:00:00', N'system'),
(N'UserName', N'en-US', N'User name', 0, '2025-01-01T00:00:00', N'system'),
(N'NoRecordFound', N'en-US', N'No records found.', 0, '2025-01-01T00:00:00', N'system');

-- Interface texts of the dashboard and its company / service centre pickers
INSERT INTO dbo.MstLocalization (ResourceKey, CultureCode, ResourceValue, IsForMobileWeb, CreatedOn, CreatedBy)
VALUES
(N'Company', N'en-US', N'Company', 0, '2025-01-01T00:00:00', N'system'),
(N'ServiceCenter', N'en-US', N'Service center', 0, '2025-01-01T00:00:00', N'system'),
(N'ServiceCenters', N'en-US', N'Service centers', 0, '2025-01-01T00:00:00', N'system'),
(N'EquipmentOffice', N'en-US', N'Equipment office', 0, '2025-01-01T00:00:00', N'system'),
(N'EmployeeCode', N'en-US', N'Employee code', 0, '2025-01-01T00:00:00', N'system'),
(N'ShowUsers', N'en-US', N'Show users', 0, '2025-01-01T00:00:00', N'system'),
(N'MappedUsers', N'en-US', N'Users of the service center', 0, '2025-01-01T00:00:00', N'system'),
(N'DefaultSCUserCount', N'en-US', N'Users with it as their default service center', 0, '2025-01-01T00:00:00', N'system'),
(N'NoServiceCenterMsg', N'en-US', N'No service center found.', 0, '2025-01-01T00:00:00', N'system'),
(N'NoEquipOfficeMsg', N'en-US', N'No equipment office found.', 0, '2025-01-01T00:00:00', N'system'),
(N'NoMappedUserMsg', N'en-US', N'No user is mapped to this service center.', 0, '2025-01-01T00:00:00', N'system');

-- Report layouts: ids as the report code knows them (layouts 4 and 5 print landscape); the HTML page of a
-- layout is 012_eFormsWebAPI/wwwroot/HTMLTemplate/<ReportLayoutId>.htm, whose divs carry the names of its panels.
-- The layout names are interface text keys.
INSERT INTO dbo.MstReportLayout (ReportLayoutId, ReportLayoutName, ReportIconPath)
VALUES (1, N'LayoutOneColumn', NULL),
       (2, N'LayoutTwoColumns', NULL),
       (4, N'LayoutWideHeader', NULL),
       (5, N'LayoutWideTwoColumns', NULL);
INSERT INTO dbo.MstReportPanels (ReportPanelId, ReportPanelName, ReportLayoutId)
VALUES (5001, N'Banner', 1), (5002, N'HeaderPanel', 1), (5003, N'BodyPanel', 1),
       (5011, N'Banner', 2), (5012, N'HeaderPanel', 2), (5013, N'LeftPanel', 2), (5014, N'RightPanel', 2),
       (5041, N'Banner', 4), (5042, N'HeaderPanel', 4), (5043, N'BodyPanel', 4),
       (5051, N'Banner', 5), (5052, N'HeaderPanel', 5), (5053, N'LeftPanel', 5), (5054, N'RightPanel', 5);
INSERT INTO dbo.MstLocalization (ResourceKey, CultureCode, ResourceValue, IsForMobileWeb, CreatedOn, CreatedBy)
VALUES
(N'LayoutOneColumn', N'en-US', N'One column', 0, '2025-01-01T00:00:00', N'system'),
(N'LayoutTwoColumns', N'en-US', N'Two columns', 0, '2025-01-01T00:00:00', N'system'),
(N'LayoutWideHeader', N'en-US', N'Landscape, one column', 0, '2025-01-01T00:00:00', N'system'),
(N'LayoutWideTwoColumns', N'en-US', N'Landscape, two columns', 0, '2025-01-01T00:00:00', N'system'),
(N'ServiceOrderNo', N'en-US', N'Service order', 0, '2025-01-01T00:00:00', N'system'),
(N'QuestionComment', N'en-US', N'Comment', 0, '2025-01-01T00:00:00', N'system'),
(N'AnswerCommentFor', N'en-US', N'Comment for', 0, '2025-01-01T00:00:00', N'system'),
(N'MeterNo', N'en-US', N'Meter', 0, '2025-01-01T00:00:00', N'system'),
(N'MeterType', N'en-US', N'Meter type', 0, '2025-01-01T00:00:00', N'system'),
(N'MeterSequence', N'en-US', N'Sequence', 0, '2025-01-01T00:00:00', N'system'),
(N'MeterReplaced', N'en-US', N'Replaced', 0, '2025-01-01T00:00:00', N'system'),
(N'CurrMtrReading', N'en-US', N'Current reading', 0, '2025-01-01T00:00:00', N'system'),
(N'LastMtrReading', N'en-US', N'Last reading', 0, '2025-01-01T00:00:00', N'system'),
(N'TotalMtrReading', N'en-US', N'Total', 0, '2025-01-01T00:00:00', N'system'),
(N'SrNo', N'en-US', N'No.', 0, '2025-01-01T00:00:00', N'system'),
(N'Comments', N'en-US', N'Comments', 0, '2025-01-01T00:00:00', N'system'),
-- texts of the report layout and banner screens
(N'Form', N'en-US', N'Form', 0, '2025-01-01T00:00:00', N'system'),
(N'Show', N'en-US', N'Show', 0, '2025-01-01T00:00:00', N'system'),
(N'ReportName', N'en-US', N'Report name', 0, '2025-01-01T00:00:00', N'system'),
(N'Orientation', N'en-US', N'Orientation', 0, '2025-01-01T00:00:00', N'system'),
(N'Restrict', N'en-US', N'Restricted', 0, '2025-01-01T00:00:00', N'system'),
(N'Preview', N'en-US', N'Preview', 0, '2025-01-01T00:00:00', N'system'),
(N'ReportNumbering', N'en-US', N'Number the questions', 0, '2025-01-01T00:00:00', N'system'),
(N'Layout', N'en-US', N'Layout', 0, '2025-01-01T00:00:00', N'system'),
(N'Section', N'en-US', N'Section', 0, '2025-01-01T00:00:00', N'system'),
(N'SameAnswers', N'en-US', N'Same answers for all questions', 0, '2025-01-01T00:00:00', N'system'),
(N'Banner', N'en-US', N'Banner', 0, '2025-01-01T00:00:00', N'system'),
(N'UploadBanner', N'en-US', N'Upload banner', 0, '2025-01-01T00:00:00', N'system'),
(N'HeaderPanel', N'en-US', N'Header', 0, '2025-01-01T00:00:00', N'system'),
(N'BodyPanel', N'en-US', N'Body', 0, '2025-01-01T00:00:00', N'system'),
(N'LeftPanel', N'en-US', N'Left column', 0, '2025-01-01T00:00:00', N'system'),
(N'RightPanel', N'en-US', N'Right column', 0, '2025-01-01T00:00:00', N'system');

-- Form filling (ids 6000-6999): a search field over the eForms users (the auto-complete of a question,
-- answered by eForms_SearchCustomData from the tenant's own database).
INSERT INTO dbo.MstSearchField (SearchId, FieldName, TableCode, ColumnCodes, IsERPData, IsVisible, IsDelete)
VALUES (6001, N'User', N'USER', N'<%UserName%> - <%EmployeeName%>', 0, 1, 0);

-- The activity names, which the form filling shows localized (TransactionManager.GetActivities)
INSERT INTO dbo.MstLocalization (ResourceKey, CultureCode, ResourceValue, IsForMobileWeb, CreatedOn, CreatedBy)
VALUES (N'Service Order', N'en-US', N'Service Order', 0, '2025-01-01T00:00:00', N'system'),
       (N'Technical Sales', N'en-US', N'Technical Sales', 0, '2025-01-01T00:00:00', N'system'),
       (N'Check Out', N'en-US', N'Check Out', 0, '2025-01-01T00:00:00', N'system'),
       (N'Check In', N'en-US', N'Check In', 0, '2025-01-01T00:00:00', N'system'),
       (N'Delivery', N'en-US', N'Delivery', 0, '2025-01-01T00:00:00', N'system'),
       (N'Service Order', N'de-DE', N'Serviceauftrag', 0, '2025-01-01T00:00:00', N'system');

-- Where the reports of company 100 go in the DRASAVEL archive, per module and activity (DocumentManager.CreatePDF when
-- IDM is off; the eServiceJob stand-in keeps the queued files).
INSERT INTO dbo.MstDRASAVELDetails (DRASAVELDetailId, Company, ModuleId, ActivityTypeId, FileType, DRASAVELPath)
VALUES (6001, N'100', 1, 4001, N'Report', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}'),
       (6002, N'100', 1, 3, N'Report', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}'),
       (6003, N'100', 2, 4002, N'Report', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{serialnumber}/{transactionid}'),
       (6004, N'100', 2, 4003, N'Report', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{serialnumber}/{transactionid}'),
       (6005, N'100', 5, 4004, N'Report', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}');

-- Uploaded files (ids 7000-7999). The files of a transaction are put together from their chunks in the folder
-- of its activity (TransactionManager.SaveChunks, MergeChunks: <folder>/Files/<file type>); Technical Sales has none.
UPDATE dbo.MstActivityTypes
SET DRASAVELPath = N'/tmp/eforms/files/{company}/{servicecenter}/{unitnumber}/{transactionid}'
WHERE ActivityTypeId IN (4001, 4002, 4003, 4004);

-- Where the photos, videos and documents of company 100 go in the DRASAVEL archive (MergeChunks when IDM is off).
INSERT INTO dbo.MstDRASAVELDetails (DRASAVELDetailId, Company, ModuleId, ActivityTypeId, FileType, DRASAVELPath)
VALUES (7001, N'100', 1, 4001, N'Image', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}/Image'),
       (7002, N'100', 1, 4001, N'Video', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}/Video'),
       (7003, N'100', 1, 4001, N'Document', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}/Document'),
       (7004, N'100', 1, 3, N'Image', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}/Image'),
       (7005, N'100', 1, 3, N'Video', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}/Video'),
       (7006, N'100', 1, 3, N'Document', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}/Document'),
       (7007, N'100', 2, 4002, N'Image', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{serialnumber}/{transactionid}/Image'),
       (7008, N'100', 2, 4002, N'Video', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{serialnumber}/{transactionid}/Video'),
       (7009, N'100', 2, 4002, N'Document', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{serialnumber}/{transactionid}/Document'),
       (7010, N'100', 2, 4003, N'Image', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{serialnumber}/{transactionid}/Image'),
       (7011, N'100', 2, 4003, N'Video', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{serialnumber}/{transactionid}/Video'),
       (7012, N'100', 2, 4003, N'Document', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{serialnumber}/{transactionid}/Document'),
       (7013, N'100', 5, 4004, N'Image', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}/Image'),
       (7014, N'100', 5, 4004, N'Video', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}/Video'),
       (7015, N'100', 5, 4004, N'Document', N'/tmp/eforms/drasavel/{company}/{servicecenter}/{unitnumber}/{transactionid}/Document');

-- The texts of the page of a transaction's files (DocumentUtility/Index).
INSERT INTO dbo.MstLocalization (ResourceKey, CultureCode, ResourceValue, IsForMobileWeb, CreatedOn, CreatedBy)
VALUES (N'DocumentUtility', N'en-US', N'Files of a transaction', 0, '2025-01-01T00:00:00', N'system'),
       (N'TransactionId', N'en-US', N'Transaction', 0, '2025-01-01T00:00:00', N'system'),
       (N'UploadedFiles', N'en-US', N'Show the files', 0, '2025-01-01T00:00:00', N'system'),
       (N'UploadFiles', N'en-US', N'Upload', 0, '2025-01-01T00:00:00', N'system'),
       (N'FileName', N'en-US', N'File', 0, '2025-01-01T00:00:00', N'system'),
       (N'Open', N'en-US', N'Open', 0, '2025-01-01T00:00:00', N'system');
