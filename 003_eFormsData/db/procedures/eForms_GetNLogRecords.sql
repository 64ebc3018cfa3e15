-- One page of the log entries (ErrorLogManager.GetErrorLog). @PageIndex is 1-based; a @PageSize of 0 or less
-- gives every entry. @SearchCriteria matches any part of the source, user, call site, message, input and
-- exception text. @Sorting names a column (or the NLogs property shown for it), @SortOrder is asc or desc;
-- newest first by default. FilterTotalCount is the number of entries that match the search.
CREATE PROCEDURE dbo.eForms_GetNLogRecords
    @PageIndex INT,
    @PageSize INT,
    @SearchCriteria NVARCHAR(MAX),
    @Sorting NVARCHAR(128),
    @SortOrder NVARCHAR(16)
AS
BEGIN
    SET NOCOUNT ON;

    SELECT COUNT(*) OVER () AS FilterTotalCount, NLogID, Source, UserId, MethodEntryTime, Callsite,
           MethodInputInformation, ModuleId, ExceptionMessage, ExceptionDetails
    FROM dbo.NLog
    WHERE @SearchCriteria IS NULL OR @SearchCriteria = N''
       OR Source LIKE CONCAT(N'%', @SearchCriteria, N'%')
       OR UserId LIKE CONCAT(N'%', @SearchCriteria, N'%')
       OR Callsite LIKE CONCAT(N'%', @SearchCriteria, N'%')
       OR Message LIKE CONCAT(N'%', @SearchCriteria, N'%')
       OR MethodInputInformation LIKE CONCAT(N'%', @SearchCriteria, N'%')
       OR ExceptionMessage LIKE CONCAT(N'%', @SearchCriteria, N'%')
    ORDER BY
        CASE WHEN @SortOrder = N'asc' THEN
            CASE @Sorting WHEN N'Source' THEN Source WHEN N'UserId' THEN UserId WHEN N'CreatedBy' THEN UserId
                          WHEN N'Callsite' THEN Callsite WHEN N'TargetSite' THEN Callsite
                          WHEN N'MethodInputInformation' THEN MethodInputInformation
                          WHEN N'ExceptionMessage' THEN ExceptionMessage WHEN N'ExceptionDetails' THEN ExceptionDetails
                          WHEN N'StackTrace' THEN ExceptionDetails END
        END ASC,
        CASE WHEN @SortOrder = N'desc' THEN
            CASE @Sorting WHEN N'Source' THEN Source WHEN N'UserId' THEN UserId WHEN N'CreatedBy' THEN UserId
                          WHEN N'Callsite' THEN Callsite WHEN N'TargetSite' THEN Callsite
                          WHEN N'MethodInputInformation' THEN MethodInputInformation
                          WHEN N'ExceptionMessage' THEN ExceptionMessage WHEN N'ExceptionDetails' THEN ExceptionDetails
                          WHEN N'StackTrace' THEN ExceptionDetails END
        END DESC,
        CASE WHEN @SortOrder = N'asc' THEN
            CASE @Sorting WHEN N'NLogID' THEN NLogID WHEN N'ModuleId' THEN ModuleId WHEN N'Module' THEN ModuleId END
        END ASC,
        CASE WHEN @SortOrder = N'desc' THEN
            CASE @Sorting WHEN N'NLogID' THEN NLogID WHEN N'ModuleId' THEN ModuleId WHEN N'Module' THEN ModuleId END
        END DESC,
        CASE WHEN @SortOrder = N'asc' AND @Sorting IN (N'MethodEntryTime', N'CreatedOn') THEN MethodEntryTime END ASC,
        MethodEntryTime DESC,
        NLogID DESC
    OFFSET (CASE WHEN @PageIndex > 1 AND @PageSize > 0 THEN (@PageIndex - 1) * @PageSize ELSE 0 END) ROWS
    FETCH NEXT (CASE WHEN @PageSize > 0 THEN @PageSize ELSE 2147483647 END) ROWS ONLY;
END
