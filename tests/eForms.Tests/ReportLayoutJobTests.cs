// Web API jobs of report layouts (api/ReportLayout): the layouts of a form's reports, designing a report layout, report
// and service-centre banners, the report HTML and its PDF, restricting a report. The forms are built as the form-design
// tests build them (FormDesignJobTests.BuildFormAsync).
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

/// <summary>
/// Tests that drive the report-layout endpoints of the Web API and the report screens of the web
/// front end; each test builds a fresh form through the form-design tests and usually a report on
/// it. Post and Send sign in once per test instance, post under api/ReportLayout/ and, in Post,
/// parse the JSON reply, giving null for an empty body. NewReport puts the form's first section in
/// a layout's header panel and its second in the body panel, and ReportKey supplies the fields the
/// generation and preview endpoints read. Generated PDFs and the HTML files beside them are read
/// from disk, and the web tests post multipart forms with PNG and JPG images built in memory.
/// </summary>
[Collection(WebApiCollection.Name)]
public class ReportLayoutJobTests(WebApiFixture api)
{
    const string Tenant = WebApiFixture.Tenant;
    /// <summary>
    /// Static, so every test in the class sends the same timestamp in the sortable "s" format,
    /// which carries no time-zone suffix.
    /// </summary>
    static readonly string Now = DateTime.UtcNow.ToString("s");
    // Seeded layout 1 (one column) and its panels.
    const int OneColumn = 1, HeaderPanel = 5002, BodyPanel = 5003;
    /// <summary>
    /// Null until the first Send, then reused for every later call in the same test.
    /// </summary>
    string token;

    /// <summary>
    /// Posts and fails the test on any non-success status; an empty reply becomes null, which lets
    /// callers assert a missing value, as for the WH2 banner after deletion.
    /// </summary>
    async Task<JToken> Post(string path, object body)
    {
        var response = await Send(path, body);
        response.EnsureSuccessStatusCode();
        string text = await response.Content.ReadAsStringAsync();
        return text.Length == 0 ? null : JToken.Parse(text);
    }

    async Task<HttpResponseMessage> Send(string path, object body)
    {
        // ??= signs in only when no token is held yet.
        token ??= await api.SignInAsAdminAsync();
        return await api.PostAsync("api/ReportLayout/" + path, body, token);
    }

    /// <summary>
    /// Appends a space and eight hex characters; callers that need no space strip it, as the banner
    /// tests do for company names.
    /// </summary>
    static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// Reuses the form-design tests' builder, which supplies the template, section and question ids
    /// used throughout.
    /// </summary>
    Task<FormDesignJobTests.Form> BuildFormAsync(string name) => new FormDesignJobTests(api).BuildFormAsync(name);

    /// <summary>The ids of the questions the designer offers for a section (child questions included).</summary>
    async Task<int[]> SectionQuestions(int templateId, int sectionId) =>
        ((JArray)await Post("GetQuestionInfoBySection", new { tenantCode = Tenant, templateId = templateId.ToString(), queCatId = sectionId.ToString() }))
        .Select(q => (int)q["questionId"]).ToArray();

    /// <summary>A report of the form in the one-column layout (or the one given with its header and body panels): the first section
    /// in the header, the second in the body.</summary>
    async Task<int> NewReport(FormDesignJobTests.Form form, string name, bool numbering = true, int layout = OneColumn, int header = HeaderPanel, int body = BodyPanel)
    {
        // Two section entries, sequences 1 and 2, each listing every question the designer offers
        // for its section as a comma-joined id string; the numbering flag is set on both.
        var report = await Post("InsertReportLayout", new
        {
            TenantCode = Tenant, TemplateReportName = name, CreatedBy = "1", CreatedOn = Now, Orientation = "portrait", currentUser = "admin",
            lstRptActList = new[]
            {
                new { TemplateId = form.TemplateId, ReportLayoutId = layout, ReportPanelId = header, QuestionCategoryId = form.FirstSection, QuestionCategorySequence = 1,
                      QuestionIdList = string.Join(",", await SectionQuestions(form.TemplateId, form.FirstSection)), ReportNumbering = numbering },
                new { TemplateId = form.TemplateId, ReportLayoutId = layout, ReportPanelId = body, QuestionCategoryId = form.SecondSection, QuestionCategorySequence = 2,
                      QuestionIdList = string.Join(",", await SectionQuestions(form.TemplateId, form.SecondSection)), ReportNumbering = numbering },
            },
        });
        // The reply echoes the template id and carries the new report's id.
        Assert.Equal(form.TemplateId, (int)report["templateId"]);
        return (int)report["templateReportId"];
    }

    /// <summary>
    /// Fixed to user 1, culture en-US and numbering on, so generated reports number their
    /// questions.
    /// </summary>
    Dictionary<string, string> ReportKey(int templateId, int reportId) => new()
    {
        ["tenantCode"] = Tenant, ["templateId"] = templateId.ToString(), ["templateReportId"] = reportId.ToString(), ["userId"] = "1",
        ["currentUser"] = "admin", ["Culture"] = "en-US", ["reportNumbering"] = "true",
    };

    /// <summary>
    /// A blank bitmap of the given size, saved as PNG bytes.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        using var bitmap = new System.Drawing.Bitmap(width, height);
        using var stream = new MemoryStream();
        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        return stream.ToArray();
    }

    /// <summary>A JPG whose JFIF header gives a density of 1 x 1 with no unit, as libjpeg and Chromium write it.</summary>
    static byte[] Jpg(int width, int height)
    {
        using var bitmap = new System.Drawing.Bitmap(width, height);
        using var stream = new MemoryStream();
        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
        byte[] jpg = stream.ToArray();
        // Checks that the JFIF identifier sits at offset 6 before the fixed offsets below are
        // patched.
        Assert.Equal("JFIF", System.Text.Encoding.ASCII.GetString(jpg, 6, 4));
        // In the JFIF APP0 header, byte 13 is the density unit, set here to none.
        jpg[13] = 0;
        // Bytes 14–15 and 16–17 are the big-endian horizontal and vertical densities: high bytes 0
        // here and low bytes 1 below give 1 x 1.
        jpg[14] = jpg[16] = 0;
        jpg[15] = jpg[17] = 1;
        return jpg;
    }

    [Fact]
    public async Task Report_layouts_are_offered_and_mapped_to_the_reports_of_a_form()
    {
        // Only seeded layouts 1, 2, 4 and 5 are offered.
        Assert.Equal(new[] { 1, 2, 4, 5 }, ((JArray)await Post("GetAllReportLayout", new { tenantCode = Tenant, currentUser = "admin" })).Select(l => (int)l["reportLayoutId"]));
        var form = await BuildFormAsync(Unique("Mapping check"));
        int report = await NewReport(form, "Mapped report");

        // The existing report is remapped to layout 2, and a second entry with report id 0 asks
        // for layout 4; both come back tied to the form.
        var saved = (JArray)await Post("SaveTemplateReportLayoutMapping", new
        {
            TenantCode = Tenant, TemplateId = form.TemplateId,
            lstTemplateReport = new[] { new { TemplateReportId = report, TemplateId = form.TemplateId, ReportLayoutId = 2 }, new { TemplateReportId = 0, TemplateId = form.TemplateId, ReportLayoutId = 4 } },
        });
        Assert.Equal(2, saved.Count);
        Assert.All(saved, r => Assert.Equal(form.TemplateId, (int)r["templateId"]));
        Assert.Equal(2, (int)saved.Single(r => (int)r["templateReportId"] == report)["reportLayoutId"]);
        var mapped = (JArray)await Post("GetTemplateReportLayoutMapping", new { TenantCode = Tenant, TemplateId = form.TemplateId });
        // The mapping lists the names of layouts 2 and 4 in that order.
        Assert.Equal(new[] { "LayoutTwoColumns", "LayoutWideHeader" }, mapped.Select(l => (string)l["reportLayoutName"]));
    }

    [Fact]
    public async Task A_report_layout_is_designed_changed_renamed_and_deleted()
    {
        var form = await BuildFormAsync(Unique("Design check"));
        // Sections come back in form order, first then second.
        Assert.Equal(new[] { form.FirstSection, form.SecondSection }, ((JArray)await Post("GetSection", new { tenantCode = Tenant, templateId = form.TemplateId.ToString() })).Select(s => (int)s["questionCategoryId"]));
        // The one-column layout has two panels, its header and its body.
        Assert.Equal(new[] { "HeaderPanel", "BodyPanel" }, ((JArray)await Post("GetReportPanels", new { tenantCode = Tenant, reportId = OneColumn.ToString() })).Select(p => (string)p["reportPanelName"]));
        // The signature is printed by the transaction report, not placed by the designer.
        var offered = await SectionQuestions(form.TemplateId, form.SecondSection);
        Assert.Contains(form.Lights, offered);
        Assert.DoesNotContain(form.Signature, offered);

        int report = await NewReport(form, "Daily report");
        var listed = (await Post("GetReportLayoutList", new { tenantCode = Tenant, templateId = form.TemplateId.ToString() }))["lstTempReport"].Single();
        // Tuples compare name, layout name and id in one assertion.
        Assert.Equal(("Daily report", "LayoutOneColumn", report), ((string)listed["templateReportName"], (string)listed["reportLayoutName"], (int)listed["templateReportId"]));
        var data = await Post("GetReportData", new { TenantCode = Tenant, TemplateId = form.TemplateId.ToString(), ReportId = report.ToString() });
        // The new report uses layout 1, has numbering on and has one panel configuration for each
        // of the two sections.
        Assert.Equal((OneColumn, true, 2), ((int)data["reportLayoutId"], (bool)data["isReportNumbering"], data["listPanelConfiguration"].Count()));

        // Only the second section, in the left column of the two-column layout, landscape, not numbered.
        await Post("UpdateReportLayout", new
        {
            TenantCode = Tenant, TemplateReportId = report, ModifiedBy = "1", ModifiedOn = Now, Orientation = "landscape",
            lstRptActList = new[] { new { TemplateId = form.TemplateId, ReportLayoutId = 2, ReportPanelId = 5013, QuestionCategoryId = form.SecondSection, QuestionCategorySequence = 1, QuestionIdList = string.Join(",", offered), ReportNumbering = false } },
        });
        // The orientation and numbering flag now reflect the update.
        Assert.Equal("landscape", (string)await Post("GetOrientation", new { tenantCode = Tenant, templateReportId = report.ToString() }));
        Assert.False((bool)await Post("IsReportNumbering", new { tenantCode = Tenant, templateId = form.TemplateId.ToString(), reportLayoutId = "2" }));
        Assert.Equal(new[] { form.SecondSection }, ((JArray)await Post("GetTempReportConfig", new { tenantCode = Tenant, templateReportId = report.ToString() })).Select(c => (int)c["questionCategoryId"]));
        // After the update the report's data points at layout 2.
        Assert.Equal(2, (int)(await Post("GetReportData", new { TenantCode = Tenant, TemplateId = form.TemplateId.ToString(), ReportId = report.ToString() }))["reportLayoutId"]);
        // The reply is the PDF path; the generated HTML sits beside it with the same name and an
        // .html extension.
        string pdf = (string)await Post("GenerateTemplateHtml", ReportKey(form.TemplateId, report));
        var html = new HtmlAgilityPack.HtmlDocument();
        html.Load(Path.ChangeExtension(pdf, ".html"));
        // Panel 5013 of layout 2 is rendered as the element LeftPanel, and the Lights section's
        // question shows there.
        Assert.Contains("Brake lights", html.GetElementbyId("LeftPanel").InnerText);
        // The first section was dropped by the update, so its question no longer appears anywhere.
        Assert.DoesNotContain("Tyres", html.DocumentNode.InnerText);

        Assert.Equal("Weekly report", (string)await Post("UpdateReportName", new { TenantCode = Tenant, TemplateReportId = report, ReportLayoutName = "Weekly report", ModifiedBy = "admin" }));
        // A blank name leaves the name unchanged and returns the current one.
        Assert.Equal("Weekly report", (string)await Post("UpdateReportName", new { TenantCode = Tenant, TemplateReportId = report, ReportLayoutName = " ", ModifiedBy = "admin" }));

        // Another form's id deletes nothing of the report.
        await Post("DeleteReportLayout", new { tenantCode = Tenant, templateId = (form.TemplateId + 1).ToString(), templateReportId = report.ToString() });
        // The report's single section configuration is still there after the call with the other
        // form's id.
        Assert.Single((JArray)await Post("GetTempReportConfig", new { tenantCode = Tenant, templateReportId = report.ToString() }));
        // With the right form id the delete succeeds and returns an empty array.
        Assert.Empty((JArray)await Post("DeleteReportLayout", new { tenantCode = Tenant, templateId = form.TemplateId.ToString(), templateReportId = report.ToString() }));
        Assert.Empty((await Post("GetReportLayoutList", new { tenantCode = Tenant, templateId = form.TemplateId.ToString() }))["lstTempReport"]);
    }

    [Fact]
    public async Task Report_and_service_center_banners_are_stored_shown_and_deleted()
    {
        var form = await BuildFormAsync(Unique("Banner check"));
        int report = await NewReport(form, "Banner report");
        // A 300 x 45 PNG; the stored file and the value read back must match these bytes exactly.
        byte[] banner = Png(300, 45);
        string bannerPath = (string)((JArray)await Post("UploadBanner", new { TenantCode = Tenant, TemplateId = form.TemplateId, TemplateReportId = report, Banner = banner, CreatedBy = "admin" })).Single()["bannerPath"];
        Assert.Equal(banner, File.ReadAllBytes(bannerPath));
        // The banner travels Base64-encoded in JSON, and the cast to byte[] decodes it.
        Assert.Equal(banner, (byte[])await Post("GetReportBanner", new { tenantCode = Tenant, templateReportId = report.ToString() }));
        Assert.Equal("true", (string)await Post("DeleteCurrentBanner", new { tenantCode = Tenant, templateReportId = report.ToString() }));
        // After deletion an empty byte array comes back rather than null.
        Assert.Empty((byte[])await Post("GetReportBanner", new { tenantCode = Tenant, templateReportId = report.ToString() }));

        // A company name unique to this run, with the space Unique inserts removed.
        string company = Unique("C").Replace(" ", "");
        byte[] scBanner = Png(200, 30);
        // One upload stores the same banner for both WH1 and WH2 of the company.
        await Post("InsertReportBannerConfiguration", new { TenantCode = Tenant, Company = company, CreatedBy = "admin", Banner = scBanner, CompSCList = new[] { new { Company = company, ServiceCenter = "WH1" }, new { Company = company, ServiceCenter = "WH2" } } });
        Task<JToken> ScBanner(string sc) => Post("GetServiceCenterBanner", new { tenantCode = Tenant, company, selectedSC = sc });
        Assert.Equal(scBanner, (byte[])await ScBanner("WH1"));
        Assert.Equal(scBanner, (byte[])await ScBanner("WH2"));
        // Deletes only the WH2 banner, with the pairs passed as a JSON string.
        Assert.Equal("true", (string)await Post("DeleteCurrentBannerForSC", new { tenantCode = Tenant, userId = "1", companiesServiceCenters = JsonConvert.SerializeObject(new[] { new { Company = company, ServiceCenter = "WH2" } }) }));
        Assert.Equal(scBanner, (byte[])await ScBanner("WH1"));
        // The WH2 lookup now returns an empty body, which Post turns into null, while WH1 keeps
        // its banner.
        Assert.Null(await ScBanner("WH2"));
        // A service center name that leaves the banner folder is refused.
        await api.AssertFailsAsync("api/ReportLayout/InsertReportBannerConfiguration", new { TenantCode = Tenant, Company = company, CreatedBy = "admin", Banner = scBanner, CompSCList = new[] { new { Company = company, ServiceCenter = "../x" } } }, token, "Invalid service centre name for banner");
    }

    [Fact]
    public async Task The_report_html_is_generated_from_the_layout_and_printed_as_a_pdf()
    {
        var form = await BuildFormAsync(Unique("Print check"));
        int report = await NewReport(form, "Printed report");
        // Uploads a banner so that generation runs with a report banner present.
        await Post("UploadBanner", new { TenantCode = Tenant, TemplateId = form.TemplateId, TemplateReportId = report, Banner = Png(300, 45), CreatedBy = "admin" });

        string pdf = (string)await Post("GenerateTemplateHtml", ReportKey(form.TemplateId, report));
        // Only the first four characters are checked, which every PDF file starts with.
        Assert.StartsWith("%PDF", File.ReadAllText(pdf)[..4]);
        var html = new HtmlAgilityPack.HtmlDocument();
        html.Load(Path.ChangeExtension(pdf, ".html"));
        // The question is prefixed with 1. because ReportKey turns numbering on.
        Assert.Contains("1. Tyres in good order?", html.GetElementbyId("HeaderPanel").InnerText);
        Assert.Contains("What is wrong?", html.GetElementbyId("HeaderPanel").InnerText);
        // The first question appears exactly once in the whole page.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(html.DocumentNode.InnerText, "Tyres in good order"));
        Assert.Contains("Brake lights", html.GetElementbyId("BodyPanel").InnerText);
        // The signature table is present even though the designer does not offer the signature
        // question.
        Assert.NotNull(html.GetElementbyId("tblSignature"));
        // The path stored for the report is the generated HTML, not the PDF.
        Assert.Equal(Path.ChangeExtension(pdf, ".html"), (string)(await Post("GetReportLayoutList", new { tenantCode = Tenant, templateId = form.TemplateId.ToString() }))["lstTempReport"].Single()["reportPath"]);

        // With the PDF deleted, preview returns the same path and writes the file again.
        File.Delete(pdf);
        Assert.Equal(pdf, (string)await Post("PreviewReport", ReportKey(form.TemplateId, report)));
        Assert.True(File.Exists(pdf));
        // An unknown report id produces no file, and the reply is an empty string.
        Assert.Equal("", (string)await Post("GenerateTemplateHtml", ReportKey(form.TemplateId, report + 100000)));

        // A new version of the form gets its own copy of the report page.
        File.AppendAllText(Path.ChangeExtension(pdf, ".html"), "<!-- edited -->");
        // Asks for a new version of the same template, with empty name and code; the reply body is
        // the new template id as plain text.
        var response = await api.PostAsync("api/Home/AddNewVerSameTemplate", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["tempId"] = form.TemplateId.ToString(), ["tempName"] = "", ["tempCode"] = "", ["userName"] = "admin", ["Culture"] = "en-US",
        }, token);
        response.EnsureSuccessStatusCode();
        int version2 = int.Parse(await response.Content.ReadAsStringAsync());
        string copied = (string)(await Post("GetReportLayoutList", new { tenantCode = Tenant, templateId = version2.ToString() }))["lstTempReport"].Single()["reportPath"];
        // The new version's report file ends with the marker appended above, so it is a copy of
        // the existing file rather than a fresh render.
        Assert.EndsWith("<!-- edited -->", File.ReadAllText(copied));

        // The older route splits the header section of a two-column layout over two parts and keeps both.
        int twoColumns = await NewReport(form, "Two-column report", layout: 2, header: 5012, body: 5013);
        // The older generation route also writes a PDF with an HTML file beside it.
        string older = (string)await Post("GenerateTemplateHtmlOld", ReportKey(form.TemplateId, twoColumns));
        Assert.StartsWith("%PDF", File.ReadAllText(older)[..4]);
        html.Load(Path.ChangeExtension(older, ".html"));
        // Text from both header parts is joined, so the assertion holds whichever part each item
        // lands in.
        string headerText = html.GetElementbyId("HeaderLeftPanel").InnerText + html.GetElementbyId("HeaderPanel").InnerText;
        // The first section's title, read back from the API.
        string title = (string)((JArray)await Post("GetSection", new { tenantCode = Tenant, templateId = form.TemplateId.ToString() }))[0]["questionCategoryName"];
        Assert.All(new[] { title, "Tyres in good order?", "What is wrong?" }, text => Assert.Contains(text, headerText));
    }

    [Fact]
    public async Task A_report_is_restricted_and_released()
    {
        var form = await BuildFormAsync(Unique("Restrict check"));
        int report = await NewReport(form, "Restricted report");
        // A new report starts unrestricted; each RestrictReport call returns true when it finds
        // the report.
        Assert.False((bool)await Post("IsReportRestricted", new { tenantCode = Tenant, reportId = report.ToString() }));
        Assert.True((bool)await Post("RestrictReport", new { tenantCode = Tenant, templateReportId = report.ToString(), state = "true" }));
        Assert.True((bool)await Post("IsReportRestricted", new { tenantCode = Tenant, reportId = report.ToString() }));
        Assert.True((bool)await Post("RestrictReport", new { tenantCode = Tenant, templateReportId = report.ToString(), state = "false" }));
        Assert.False((bool)await Post("IsReportRestricted", new { tenantCode = Tenant, reportId = report.ToString() }));
        // For an unknown report id the call returns false.
        Assert.False((bool)await Post("RestrictReport", new { tenantCode = Tenant, templateReportId = (report + 100000).ToString(), state = "true" }));
    }

    // Web screens: the signed-in administrator's browser on the web front end.
    async Task<HttpClient> WebBrowser()
    {
        // A new client from the web fixture, logged in as the administrator; the caller disposes
        // it.
        var browser = api.Web.NewBrowser();
        await api.Web.LoginAsync(browser, WebApiFixture.AdminUser, WebApiFixture.AdminPassword);
        return browser;
    }

    /// <summary>
    /// String fields become plain parts; each file part is sent as image/png named after its field,
    /// even when the bytes are a JPG.
    /// </summary>
    static MultipartFormDataContent Multipart(IEnumerable<(string Name, string Value)> fields, params (string Name, byte[] Image)[] files)
    {
        var content = new MultipartFormDataContent();
        foreach (var (name, value) in fields) content.Add(new StringContent(value), name);
        foreach (var (name, image) in files) content.Add(new ByteArrayContent(image) { Headers = { ContentType = new("image/png") } }, name, name + ".png");
        return content;
    }

    static async Task<JObject> Json(HttpResponseMessage response)
    {
        // On failure the assertion message is the numeric status code.
        Assert.True(response.IsSuccessStatusCode, ((int)response.StatusCode).ToString());
        return JObject.Parse(await response.Content.ReadAsStringAsync());
    }

    // W14
    [Fact]
    public async Task The_reports_page_lists_renames_restricts_and_deletes_the_reports_of_a_form()
    {
        string name = Unique("Web list check");
        var form = await BuildFormAsync(name);
        int report = await NewReport(form, "Listed report");
        using var browser = await WebBrowser();
        // template_name only needs to be present; any value works, as here.
        string index = $"ReportLayout/Index?template_id={form.TemplateId}&template_name=x";
        string page = await browser.GetStringAsync(index);
        Assert.Contains($"data-report-id=\"{report}\"", page);
        Assert.Contains("value=\"Listed report\"", page);
        Assert.Contains($"data-name=\"{name}\"", await browser.GetStringAsync("ReportLayout/Index")); // the menu's way in asks for the form

        // The rename replies with the new name as a JSON string, quotes included.
        var renamed = await browser.PostAsync("ReportLayout/UpdateReportName", new FormUrlEncodedContent(new Dictionary<string, string> { ["reportId"] = report.ToString(), ["reportName"] = "Renamed report" }));
        Assert.Equal("\"Renamed report\"", await renamed.Content.ReadAsStringAsync());
        var restricted = await browser.PostAsync("ReportLayout/RestrictReport", new FormUrlEncodedContent(new Dictionary<string, string> { ["reportid"] = report.ToString(), ["state"] = "true" }));
        Assert.Equal("true", await restricted.Content.ReadAsStringAsync());
        // The reloaded list shows the report's restrict checkbox as checked.
        Assert.Contains("class=\"chkRestrict\" checked=\"checked\"", await browser.GetStringAsync(index));

        // Deleting is a GET that redirects; following the Location header shows the confirmation
        // message on the list.
        var deleted = await browser.GetAsync($"ReportLayout/DeleteReportLayout?tempRptId={report}&template_id={form.TemplateId}&template_name=x");
        Assert.Equal(HttpStatusCode.Redirect, deleted.StatusCode);
        page = await browser.GetStringAsync(deleted.Headers.Location.OriginalString);
        Assert.Contains("The report has been deleted.", page);
        Assert.DoesNotContain($"data-report-id=\"{report}\"", page);
    }

    // W15, W16
    [Fact]
    public async Task The_designer_places_sections_in_the_panels_of_a_layout_and_saves_the_report_with_its_banner()
    {
        var form = await BuildFormAsync(Unique("Web design check"));
        using var browser = await WebBrowser();
        string designer = await browser.GetStringAsync($"ReportLayout/Report?template_id={form.TemplateId}&template_name=x");
        // The designer offers layout 2 as a radio choice and the form's sections as options.
        Assert.Contains("value=\"2\" /> Two columns", designer);
        Assert.Contains($"<option value=\"{form.SecondSection}\">Lights</option>", designer);
        // Layout 2's markup carries panel 5013 as LeftPanel.
        Assert.Contains("data-panel-id=\"5013\" data-panel-name=\"LeftPanel\"", await browser.GetStringAsync("ReportLayout/GetLayout?layoutId=2"));
        var questions = JArray.Parse(await browser.GetStringAsync($"ReportLayout/GetQuestions?queCatId={form.SecondSection}&templateId={form.TemplateId}"));
        // The second question's JSON is posted back to render its designer view, which carries a
        // checkbox with the question id.
        var drawn = await browser.PostAsync("ReportLayout/GetQuestionViewComponent", new StringContent(questions[1].ToString(), System.Text.Encoding.UTF8, "application/json"));
        Assert.Contains($"class=\"chkQuestion\" value=\"{(int)questions[1]["questionId"]}\"", await drawn.Content.ReadAsStringAsync());

        // One entry placing every question of the second section in LeftPanel of layout 2, with
        // numbering on.
        string sections = JsonConvert.SerializeObject(new[]
        {
            new { TemplateId = form.TemplateId, ReportLayoutId = 2, ReportPanelId = 5013, QuestionCategoryId = form.SecondSection, QuestionCategorySequence = 1, ReportNumbering = true,
                  QuestionIdList = string.Join(",", questions.Select(q => (int)q["questionId"])), IsAnsSame = false },
        });
        // The serialized section list goes in the field named TenantCode; two PNG logos are sent
        // in the parts file and file3.
        var saved = await Json(await browser.PostAsync("ReportLayout/InsertReportLayout", Multipart(
            new[] { ("TemplateReportName", "Designed report"), ("Orientation", "portrait"), ("TemplateReportId", "0"), ("TenantCode", sections) }, ("file", Png(120, 60)), ("file3", Png(60, 200)))));
        Assert.Equal("success", (string)saved["status"]);
        // The reply's url leads to the list page showing the success message.
        Assert.Contains("The report has been added.", await browser.GetStringAsync((string)saved["url"]));
        var report = (await Post("GetReportLayoutList", new { tenantCode = Tenant, templateId = form.TemplateId.ToString() }))["lstTempReport"].Single();
        int reportId = (int)report["templateReportId"];
        Assert.Equal("LayoutTwoColumns", (string)report["reportLayoutName"]);
        // The stored report file already contains the placed question's text.
        Assert.Contains("Brake lights", File.ReadAllText((string)report["reportPath"]));
        // The logos are combined on the base banner (images/reportLayout/BaseBanner.png).
        using (var banner = System.Drawing.Image.FromStream(new MemoryStream((byte[])await Post("GetReportBanner", new { tenantCode = Tenant, templateReportId = reportId.ToString() }))))
            Assert.Equal((1000, 150), (banner.Width, banner.Height));

        // A JPG with 1 x 1 density and no unit is uploaded as a new banner; the reply's Base64
        // must equal what the API stores.
        var uploaded = await Json(await browser.PostAsync("ReportLayout/UploadBanner", Multipart(
            new[] { ("TemplateReportId", reportId.ToString()), ("TemplateId", form.TemplateId.ToString()), ("TemplateName", "x") }, ("file2", Jpg(300, 100)))));
        Assert.Equal(Convert.ToBase64String((byte[])await Post("GetReportBanner", new { tenantCode = Tenant, templateReportId = reportId.ToString() })), (string)uploaded["banner"]);
        // Deleting returns the JSON string "true", after which the banner reads back as an empty
        // JSON string.
        Assert.Equal("\"true\"", await (await browser.PostAsync("ReportLayout/DeleteCurrentBanner", new FormUrlEncodedContent(new Dictionary<string, string> { ["reportId"] = reportId.ToString() }))).Content.ReadAsStringAsync());
        Assert.Equal("\"\"", await browser.GetStringAsync($"ReportLayout/GetReportBanner?reportId={reportId}"));
    }

    // W17
    [Fact]
    public async Task The_report_pdf_is_generated_and_previewed_in_the_browser()
    {
        var form = await BuildFormAsync(Unique("Web print check"));
        int report = await NewReport(form, "Web printed report");
        using var browser = await WebBrowser();
        // Both the generate and preview routes must answer with a PDF body.
        foreach (string path in new[] { $"ReportLayout/GenerateHtml?templateReportId={report}&templateId={form.TemplateId}&templateName=x&reportNumbering=true",
                                        $"ReportLayout/PreviewReport?templateReportId={report}&templateId={form.TemplateId}&templateName=x" })
        {
            var pdf = await browser.GetAsync(path);
            Assert.Equal("application/pdf", pdf.Content.Headers.ContentType.MediaType);
            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(await pdf.Content.ReadAsByteArrayAsync(), 0, 4));
        }
        // A report without sections: back to the list with the message.
        var missing = await browser.GetAsync($"ReportLayout/GenerateHtml?templateReportId={report + 100000}&templateId={form.TemplateId}&templateName=x&reportNumbering=false");
        // The unknown report id makes generation redirect back to the report list.
        Assert.Equal(HttpStatusCode.Redirect, missing.StatusCode);
        Assert.Contains("ReportLayout/Index", missing.Headers.Location.OriginalString);
    }

    // W18
    [Fact]
    public async Task Service_center_banners_are_uploaded_shown_and_deleted_on_the_banner_page()
    {
        using var browser = await WebBrowser();
        Assert.Contains("id=\"ddlCompany\"", await browser.GetStringAsync("ReportBannerConfiguration/Index"));
        // Choosing company 100 offers its service centres, WH1 among them.
        Assert.Contains("<option value=\"WH1\"", await browser.GetStringAsync("ReportBannerConfiguration/ChangeComp?compName=100"));
        string company = Unique("W").Replace(" ", "");
        string selected = JsonConvert.SerializeObject(new[] { new { Company = company, ServiceCenter = "WH1" } });
        // Uploads a JPG banner for WH1 of a new company only.
        var uploaded = await Json(await browser.PostAsync("ReportBannerConfiguration/UploadBanner", Multipart(new[] { ("companiesServiceCenters", selected) }, ("file2", Jpg(200, 80)))));
        Assert.Equal("success", (string)uploaded["message"]);
        // The stored banner is returned as a JSON string equal to the Base64 in the upload reply.
        Assert.Equal($"\"{(string)uploaded["banner"]}\"", await browser.GetStringAsync($"ReportBannerConfiguration/GetServiceCenterBanner?selectedSC=WH1&company={company}"));
        // WH2 got no banner, so its lookup returns JSON null.
        Assert.Equal("null", await browser.GetStringAsync($"ReportBannerConfiguration/GetServiceCenterBanner?selectedSC=WH2&company={company}"));
        // Deleting with the same pair list clears WH1, which then also returns null.
        var deleted = await browser.PostAsync("ReportBannerConfiguration/DeleteCurrentBanner", new FormUrlEncodedContent(new Dictionary<string, string> { ["companiesServiceCenters"] = selected }));
        Assert.Equal("\"true\"", await deleted.Content.ReadAsStringAsync());
        Assert.Equal("null", await browser.GetStringAsync($"ReportBannerConfiguration/GetServiceCenterBanner?selectedSC=WH1&company={company}"));
    }
}
