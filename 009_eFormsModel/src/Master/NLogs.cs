/*
 * Records one logged exception: type, source, message, stack trace, target site and method input
 * text. It also holds an error code, Comp and SC values, user time zone and module, and creation
 * time as a DateTime and a string.
 */
namespace eForms.Model.Master;

public class NLogs
{
    public string NLogID { get; set; }
    public string Source { get; set; }
    public string ExpType { get; set; }
    public string ExpSource { get; set; }
    public string ExceptionMessage { get; set; }
    public string StackTrace { get; set; }
    public string MethodInputInformation { get; set; }
    public string SystemErrorCode { get; set; }
    public string Comp { get; set; }
    public string SC { get; set; }
    public string UserTZ { get; set; }
    public string TargetSite { get; set; }
    public string CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedOnString { get; set; }
    public string Module { get; set; }
}
