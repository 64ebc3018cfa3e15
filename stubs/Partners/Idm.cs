// Stands in for the IDM document server that eForms' IdmManager calls (tenant setting IDMBaseApi = http://127.0.0.1:5090/idm/):
// documents with their attributes, kept in memory; search by attributes, download, replace, delete, and HTML to PDF.
using System.Security.Cryptography;
using DinkToPdf;
using Microsoft.AspNetCore.StaticFiles;

namespace eForms.Stubs.Partners;

public static class Idm
{
    public record Attr(string name, string value);
    public record Attrs(List<Attr> attr);
    public record Res(string filename, string base64);
    public record Resrs(List<Res> res);
    public record Acl(string name);
    public record UploadItem(Acl acl, string entityName, Attrs attrs, Resrs resrs);
    public record Upload(UploadItem item);

    public record Argument(string key, string @operator, string value, string logicalType);
    public record Arguments(List<Argument> argument);
    public record Query(string entities, bool useTextSearch, Arguments arguments);
    public record Queries(List<Query> query);
    public record Search(Queries queries);

    private class Document
    {
        public string Pid;
        public int Version;
        public string EntityName;
        public string Acl;
        public List<Attr> Attributes;
        public string FileName;
        public byte[] Content;
        public DateTime Created;
        public DateTime Changed;
    }

    private static readonly Dictionary<string, Document> Documents = new();
    private static int _lastId;

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/idm");

        // Upload: one item with its attributes and one resource (base64); the reply is the stored item with its pid
        // and the resource's download URL.
        api.MapPost("/items", (Upload upload, HttpRequest request) =>
        {
            string error = Check(upload);
            if (error != null) return Results.BadRequest(error);
            Document document;
            lock (Documents)
            {
                document = new Document { Pid = $"{upload.item.entityName}-{++_lastId}-LATEST", Created = DateTime.UtcNow };
                Fill(document, upload.item);
                Documents[document.Pid] = document;
            }
            return Results.Json(new { item = ToItem(document, request) }, statusCode: StatusCodes.Status201Created);
        });

        // Replace the resource and attributes of a stored document (a regenerated report); the pid stays.
        api.MapPut("/items/{pid}", (string pid, Upload upload, HttpRequest request) =>
        {
            string error = Check(upload);
            if (error != null) return Results.BadRequest(error);
            lock (Documents)
            {
                if (!Documents.TryGetValue(pid, out Document document)) return Results.NotFound($"No document {pid}.");
                Fill(document, upload.item);
                return Results.Json(new { item = ToItem(document, request) });
            }
        });

        api.MapGet("/items/{pid}/resource", (string pid) =>
        {
            Document document;
            lock (Documents) Documents.TryGetValue(pid, out document);
            if (document == null) return Results.NotFound($"No document {pid}.");
            return Results.File(document.Content, MimeType(document.FileName), document.FileName);
        });

        api.MapDelete("/items/{pid}", (string pid) =>
        {
            lock (Documents) return Documents.Remove(pid) ? Results.Ok($"Document {pid} deleted.") : Results.NotFound($"No document {pid}.");
        });

        // Search: the documents of the query's entity whose attributes meet the arguments. Operators =, !=, like
        // (% as wildcard) and in (comma-separated values); each argument joins the ones before it by its
        // logicalType (AND binds before OR).
        api.MapPost("/items/search", (Search search, HttpRequest request) =>
        {
            Query query = search?.queries?.query?.FirstOrDefault();
            if (query == null) return Results.BadRequest("A search needs queries.query[0].");
            List<Argument> arguments = query.arguments?.argument ?? new List<Argument>();
            string unknown = arguments.Select(a => (a.@operator ?? "=").Trim().ToLower()).FirstOrDefault(o => o is not ("=" or "!=" or "like" or "in"));
            if (unknown != null) return Results.BadRequest($"Unknown operator '{unknown}'.");
            List<object> items;
            lock (Documents)
            {
                items = Documents.Values
                    .Where(d => string.IsNullOrEmpty(query.entities) || d.EntityName == query.entities)
                    .Where(d => Matches(d, arguments))
                    .OrderBy(d => d.Created)
                    .Select(d => ToItem(d, request))
                    .ToList();
            }
            string xquery = "/" + query.entities + (arguments.Count == 0 ? "" : "[" + string.Join(" ", arguments.Select((a, i) =>
                (i == 0 ? "" : (a.logicalType ?? "AND").ToUpper() + " ") + $"@{a.key} {a.@operator ?? "="} \"{a.value}\"")) + "]");
            return Results.Json(new { items = new { searchXQuery = xquery, searchCount = items.Count.ToString(), item = items } });
        });

        // HTML to an A4 PDF, with the transaction id and page numbers in the footer as eForms' own reports have.
        api.MapPost("/pdf", async (HttpRequest request) =>
        {
            string html = await new StreamReader(request.Body).ReadToEndAsync();
            if (string.IsNullOrWhiteSpace(html)) return Results.BadRequest("Send the HTML as the request body.");
            string transactionId = request.Query["transactionId"];
            var document = new HtmlToPdfDocument
            {
                GlobalSettings = { ColorMode = ColorMode.Color, Orientation = Orientation.Portrait, PaperSize = PaperKind.A4, Margins = new MarginSettings { Top = 5, Left = 1, Right = 0.5 } },
                Objects =
                {
                    new ObjectSettings
                    {
                        PagesCount = true,
                        HtmlContent = html,
                        WebSettings = { DefaultEncoding = "utf-8" },
                        FooterSettings = { FontSize = 9, Center = string.IsNullOrEmpty(transactionId) ? null : "Transaction Id: " + transactionId, Right = "Page [page] of [toPage]", Line = true, Spacing = 2.812 },
                    },
                },
            };
            return Results.File(Converter.Convert(document), "application/pdf");
        });
    }

    private static readonly SynchronizedConverter Converter = new(new PdfTools());

    private static string Check(Upload upload)
    {
        if (upload?.item == null || string.IsNullOrEmpty(upload.item.entityName)) return "An upload needs item.entityName.";
        Res res = upload.item.resrs?.res?.FirstOrDefault();
        if (res == null || string.IsNullOrEmpty(res.filename)) return "An upload needs item.resrs.res[0] with a filename.";
        try
        {
            Convert.FromBase64String(res.base64 ?? "");
        }
        catch (FormatException)
        {
            return $"The content of {res.filename} is not base64.";
        }
        return null;
    }

    private static void Fill(Document document, UploadItem item)
    {
        Res res = item.resrs.res[0];
        document.EntityName = item.entityName;
        document.Acl = item.acl?.name ?? "Public";
        document.Attributes = item.attrs?.attr?.Where(a => !string.IsNullOrEmpty(a.name)).ToList() ?? new List<Attr>();
        document.FileName = res.filename;
        document.Content = Convert.FromBase64String(res.base64 ?? "");
        document.Version++;
        document.Changed = DateTime.UtcNow;
    }

    private static string Value(Document document, string name) => document.Attributes.FirstOrDefault(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase))?.value;

    private static bool Matches(Document document, List<Argument> arguments)
    {
        // OR-separated groups of AND-joined conditions.
        bool any = false, group = true;
        for (int i = 0; i < arguments.Count; i++)
        {
            if (i > 0 && string.Equals(arguments[i].logicalType, "OR", StringComparison.OrdinalIgnoreCase))
            {
                any |= group;
                group = true;
            }
            group &= Meets(Value(document, arguments[i].key) ?? "", arguments[i]);
        }
        return any | group;
    }

    private static bool Meets(string actual, Argument argument)
    {
        string expected = argument.value ?? "";
        switch ((argument.@operator ?? "=").Trim().ToLower())
        {
            case "!=": return !string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase);
            case "in": return expected.Split(',').Any(v => string.Equals(actual, v.Trim(), StringComparison.OrdinalIgnoreCase));
            case "like":
                string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(expected).Replace("%", ".*") + "$";
                return System.Text.RegularExpressions.Regex.IsMatch(actual, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            default: return string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase);
        }
    }

    private static string MimeType(string fileName) =>
        new FileExtensionContentTypeProvider().TryGetContentType(fileName, out string type) ? type : "application/octet-stream";

    private static object ToItem(Document document, HttpRequest request)
    {
        string url = $"{request.Scheme}://{request.Host}/idm/items/{Uri.EscapeDataString(document.Pid)}/resource";
        return new
        {
            createdBy = Value(document, "CreatedBy") ?? "",
            createdTS = document.Created.ToString("o"),
            lastChangedTS = document.Changed.ToString("o"),
            filename = document.FileName,
            size = document.Content.Length.ToString(),
            pid = document.Pid,
            id = document.Pid.Split('-')[1],
            version = document.Version.ToString(),
            displayName = document.FileName,
            entityName = document.EntityName,
            attrs = new { attr = document.Attributes.Select(a => new { a.name, type = "1", qual = a.name, a.value }) },
            resrs = new
            {
                res = new[]
                {
                    new { name = "", size = document.Content.Length.ToString(), mimetype = MimeType(document.FileName), filename = document.FileName, url, sha256 = Convert.ToHexString(SHA256.HashData(document.Content)).ToLower() },
                },
            },
            acl = new { name = document.Acl },
        };
    }
}
