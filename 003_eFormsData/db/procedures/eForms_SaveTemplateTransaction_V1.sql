-- Saves a filled-in form (TransactionManager.SaveTransactionData): a @TransactionId of 0 adds a transaction, another
-- one updates that transaction. Returns the transaction id; none when the transaction to update does not exist.
CREATE PROCEDURE dbo.eForms_SaveTemplateTransaction_V1
    @TransactionId INT = 0,
    @Company NVARCHAR(50) = NULL,
    @ServiceCenter NVARCHAR(256) = NULL,
    @ServiceCenterCode NVARCHAR(256) = NULL,
    @ActivityTypeId INT = 0,
    @TemplateId INT,
    @UserId NVARCHAR(256) = NULL,
    @TemplateJson NVARCHAR(MAX) = NULL,
    @AdditionalInfo NVARCHAR(MAX) = NULL,
    @IsSubmitted BIT = 0,
    @ReportName NVARCHAR(MAX) = NULL,
    @ModuleId INT = 0,
    @TransactionChecksum NVARCHAR(256) = NULL,
    @ModifiedBy NVARCHAR(256) = NULL,
    @ModifiedOn DATETIME2 = NULL,
    @trnDateFormat NVARCHAR(50) = NULL,
    @trnTimeZone NVARCHAR(100) = NULL,
    @trnTimeFormat NVARCHAR(50) = NULL,
    @IDMSession NVARCHAR(256) = NULL,
    @SearchKey NVARCHAR(256) = NULL,
    @UserName NVARCHAR(256) = NULL,
    @Customer NVARCHAR(256) = NULL,
    @Status INT = 0
AS
BEGIN
    INSERT INTO dbo.TrnTemplateTransaction (TemplateId, ModuleId, ActivityTypeId, Company, ServiceCenter, ServiceCenterCode, UserId, UserName,
        Customer, SearchKey, TemplateJson, AdditionalInfo, IsSubmitted, Status, ReportName, TransactionChecksum, trnDateFormat, trnTimeZone,
        trnTimeFormat, IDMSession, CreatedOn, CreatedBy, ModifiedOn, ModifiedBy)
    SELECT @TemplateId, ISNULL(@ModuleId, 0), ISNULL(@ActivityTypeId, 0), @Company, @ServiceCenter, @ServiceCenterCode, @UserId, @UserName,
        @Customer, @SearchKey, @TemplateJson, @AdditionalInfo, ISNULL(@IsSubmitted, 0), ISNULL(@Status, 0), @ReportName, @TransactionChecksum,
        @trnDateFormat, @trnTimeZone, @trnTimeFormat, @IDMSession, ISNULL(@ModifiedOn, GETUTCDATE()), @ModifiedBy, ISNULL(@ModifiedOn, GETUTCDATE()), @ModifiedBy
    WHERE ISNULL(@TransactionId, 0) = 0;
    DECLARE @NewId INT = CASE WHEN ISNULL(@TransactionId, 0) = 0 THEN SCOPE_IDENTITY() ELSE @TransactionId END;
    UPDATE dbo.TrnTemplateTransaction
    SET TemplateId = @TemplateId, ModuleId = ISNULL(@ModuleId, 0), ActivityTypeId = ISNULL(@ActivityTypeId, 0), Company = @Company,
        ServiceCenter = @ServiceCenter, ServiceCenterCode = @ServiceCenterCode, UserId = @UserId, UserName = @UserName, Customer = @Customer,
        SearchKey = @SearchKey, TemplateJson = @TemplateJson, AdditionalInfo = @AdditionalInfo, IsSubmitted = ISNULL(@IsSubmitted, 0),
        Status = ISNULL(@Status, 0), ReportName = @ReportName, TransactionChecksum = @TransactionChecksum, trnDateFormat = @trnDateFormat,
        trnTimeZone = @trnTimeZone, trnTimeFormat = @trnTimeFormat, IDMSession = @IDMSession, ModifiedOn = ISNULL(@ModifiedOn, GETUTCDATE()),
        ModifiedBy = @ModifiedBy
    WHERE TransactionId = @TransactionId AND ISNULL(@TransactionId, 0) > 0 AND IsDelete = 0;
    SELECT TransactionId FROM dbo.TrnTemplateTransaction WHERE TransactionId = @NewId AND IsDelete = 0;
END
