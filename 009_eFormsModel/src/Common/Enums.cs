namespace eForms.Model.Common;

public class Enums
{
    /// <summary>
    /// ReportUploadStatus of a transaction: TransactionManager sets 1 once the report is generated.
    /// </summary>
    public enum ReportGenerateStatus
    {
        NOT_GENERATED = 0,
        GENERATED = 1
    }
}
