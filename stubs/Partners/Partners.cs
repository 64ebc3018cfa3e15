// Stands in for the LMS licence server, the eHappiness exception audit, the eServiceTech and eLogistics report-data services and the TinyUrl shortener.
using System.Text.Json.Nodes;

namespace eForms.Stubs.Partners;

public static class Partners
{
    private static readonly List<JsonObject> LicenceChecks = new();
    private static readonly List<JsonObject> Audits = new();
    private static readonly Dictionary<string, string> LongUrls = new();
    private static readonly Dictionary<string, string> ShortCodes = new();

    public static void Map(WebApplication app)
    {
        // LMS licence server (UserManager.ValidateLic posts customerCode, environmentCode, productCode and
        // currentUserCount to the LMSApi setting and reads ErrorCode.ValidateLicenseResult). It holds no
        // licences, so every check is refused.
        app.MapPost("/lms/{**path}", (JsonObject check) =>
        {
            check["ReceivedOn"] = DateTime.UtcNow;
            lock (LicenceChecks) LicenceChecks.Add(check);
            return Results.Json(new
            {
                ErrorCode = new
                {
                    ValidateLicenseResult = false,
                    Message = $"No licence is held for customer '{check["customerCode"]}', environment '{check["environmentCode"]}', product '{check["productCode"]}' ({check["currentUserCount"]} users).",
                },
            });
        });
        app.MapGet("/lms", () => { lock (LicenceChecks) return LicenceChecks.ToList(); });

        // eHappiness exception audit (Web API Startup posts an ExceptionAudit to
        // {eHappinessServiceUrl}/api/Exceptionlog/Add/eServiceXappsAudit and reads a CustomError back). The
        // Web API's path starts with '/', so it lands on the root whatever path the setting has: both are served.
        foreach (string prefix in new[] { "", "/ehappiness" })
        {
            app.MapPost(prefix + "/api/Exceptionlog/Add/{auditLog}", (string auditLog, JsonObject audit) =>
            {
                int logId;
                lock (Audits)
                {
                    logId = Audits.Count + 1;
                    audit["LogID"] = logId;
                    audit["AuditLog"] = auditLog;
                    Audits.Add(audit);
                }
                string application = audit["ApplicationName"]?.ToString();
                return Results.Json(new
                {
                    ErrorId = logId,
                    SystemErrorCode = audit["SystemErrorCode"]?.ToString(),
                    ErrorCode = int.TryParse(audit["ErrorCode"]?.ToString(), out int code) ? code : 0,
                    ErrorDescription = $"Something went wrong in {(string.IsNullOrEmpty(application) ? "the application" : application)}. The error has been logged with reference {logId}.",
                    CreatedOn = DateTime.UtcNow,
                    CreatedBy = audit["ApplicationUserName"]?.ToString(),
                    ModifiedOn = (DateTime?)null,
                    ModifiedBy = (string)null,
                });
            });
            app.MapGet(prefix + "/api/Exceptionlog", () => { lock (Audits) return Audits.ToList(); });
        }

        // eServiceTech and eLogistics (TransactionManager.SendPushNotificationIDMFileUploadStatus posts EmpNo,
        // Company, ServiceOrder, SegmentNo, TransactionId, TemplateName, ActivityName and ReportURL to
        // {base}GetEFromsReportData).
        foreach (var (prefix, service) in new[] { ("/eservicetech", "eServiceTech"), ("/elogistics", "eLogistics") })
        {
            app.MapPost(prefix + "/GetEFromsReportData", (JsonObject report) =>
            {
                if (report["TransactionId"] == null || report["ReportURL"] is not JsonArray urls)
                {
                    return Results.BadRequest($"{service}: TransactionId and ReportURL are required.");
                }
                return Results.Json($"{service} received {urls.Count} report URL(s) for transaction {report["TransactionId"]}, service order {report["ServiceOrder"]} segment {report["SegmentNo"]}.");
            });
        }

        // TinyUrl (TransactionManager.ShrinkURL does GET {TinyUrl}{long url}, with the long URL not encoded, and
        // takes the body as the short URL). The setting ends in "?url=", so everything after it is the long URL.
        app.MapGet("/tinyurl/{**path}", (HttpRequest request) =>
        {
            string query = request.QueryString.Value ?? "";
            int at = query.IndexOf("url=", StringComparison.OrdinalIgnoreCase);
            string longUrl = at < 0 ? "" : query[(at + 4)..];
            if (!longUrl.Contains("://")) longUrl = Uri.UnescapeDataString(longUrl);
            if (!Uri.TryCreate(longUrl, UriKind.Absolute, out _))
            {
                return Results.BadRequest("Error: give the URL to shorten after ?url=");
            }
            string code;
            lock (ShortCodes)
            {
                if (!ShortCodes.TryGetValue(longUrl, out code))
                {
                    code = (ShortCodes.Count + 1).ToString("x6");
                    ShortCodes[longUrl] = code;
                    LongUrls[code] = longUrl;
                }
            }
            return Results.Text($"{request.Scheme}://{request.Host}/s/{code}");
        });
        app.MapGet("/s/{code}", (string code) =>
        {
            lock (ShortCodes) return LongUrls.TryGetValue(code, out string longUrl) ? Results.Redirect(longUrl) : Results.NotFound();
        });
    }
}
