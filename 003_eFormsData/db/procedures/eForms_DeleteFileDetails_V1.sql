-- Deletes one file of a transaction (TransactionManager.DeleteFile, DeleteUploadedFile): the row is kept, marked
-- deleted, with who deleted it, when and why.
CREATE PROCEDURE dbo.eForms_DeleteFileDetails_V1
    @TransactionId INT,
    @FileId INT,
    @UserId NVARCHAR(256) = NULL,
    @Comments NVARCHAR(MAX) = NULL
AS
BEGIN
    UPDATE dbo.TrnFileUploadDetails
    SET IsDelete = 1, DeletedBy = @UserId, DeletedOn = GETUTCDATE(), DeleteComments = @Comments
    WHERE TransactionId = @TransactionId AND FileId = @FileId AND IsDelete = 0;
END
