// Jobs of filling in forms (api/FormTransaction): opening a form with its data, saving and signing it,
// browsing the submissions, unit and service-order details, the ERP task sign-off look-up, and the web client
// (Client/ClientAuth, Client/Forms/Template, Templates, EquipmentHistory). Forms are designed with FormDesignJobTests.
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using eForms.Stubs.Partners;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

/// <summary>
/// The class joins the shared web API collection, so every test here runs against one running
/// service and one database. Rows saved by one test stay visible to the others, which is why names
/// and users are made unique below.
/// </summary>
[Collection(WebApiCollection.Name)]
public class FormFillingJobTests(WebApiFixture api)
{
    const string Tenant = WebApiFixture.Tenant;
    /// <summary>
    /// Captured once, when the class is first used, in the sortable "s" format (for example
    /// 2025-01-31T08:15:00). It serves as the created, modified and publish time of everything
    /// these tests insert.
    /// </summary>
    static readonly string Now = DateTime.UtcNow.ToString("s");
    // A 2 x 2 PNG: what a signature pad sends.
    const string SignatureImage = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAC0lEQVR4nGNgQAYAAA4AAamRc7EAAAAASUVORK5CYII=";
    /// <summary>
    /// xUnit creates a new instance for each test, so this cached token lives for one test only.
    /// The admin sign-in therefore happens at most once per test, on the first Post or Status call.
    /// </summary>
    string token;

    /// <summary>
    /// Posts a body under "api/" with the admin token and fails the test, showing the path, status
    /// code and body, unless the status is a success. It returns the parsed JSON, or null when the
    /// body is empty, so callers that index into the result need a body.
    /// </summary>
    internal async Task<JToken> Post(string path, object body)
    {
        token ??= await api.SignInAsAdminAsync();
        var response = await api.PostAsync("api/" + path, body, token);
        Assert.True(response.IsSuccessStatusCode, $"{path}: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
        string text = await response.Content.ReadAsStringAsync();
        return text.Length == 0 ? null : JToken.Parse(text);
    }

    /// <summary>
    /// Unlike Post, this returns the status code without asserting it, so tests can check refusals.
    /// With signedIn false no token is sent, although the admin sign-in still happens first.
    /// </summary>
    async Task<HttpStatusCode> Status(string path, object body, bool signedIn = true)
    {
        token ??= await api.SignInAsAdminAsync();
        return (await api.PostAsync("api/" + path, body, signedIn ? token : null)).StatusCode;
    }

    /// <summary>
    /// Appends the first 8 hex digits of a new GUID after a space, for example "Daily check"
    /// becomes "Daily check 3f2a9c1b". Forms, orders and users made by different tests or runs then
    /// never clash in the shared database.
    /// </summary>
    static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// Reuses the design tests on the same fixture to create a form under a unique name. The form's
    /// template, section, question and answer ids come back for the filling tests to use.
    /// </summary>
    internal Task<FormDesignJobTests.Form> BuildFormAsync(string name) => new FormDesignJobTests(api).BuildFormAsync(Unique(name));

    /// <summary>
    /// Runs one statement on the fixture's database over its own connection, which is closed when
    /// the method returns. Each name/value pair becomes a parameter through AddWithValue. Tests use
    /// this to change settings and rows that the API offers no call for.
    /// </summary>
    internal void Sql(string text, params (string Name, object Value)[] parameters)
    {
        using var connection = new SqlConnection(api.ConnectionString("eForms"));
        using var command = new SqlCommand(text, connection);
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
        connection.Open();
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Only updates an existing configuration row; a key with no row changes nothing, because the
    /// UPDATE then matches zero rows.
    /// </summary>
    internal void Setting(string key, string value) =>
        Sql("UPDATE dbo.MstApplicationConfiguration SET Value = @Value WHERE [Key] = @Key", ("@Value", value), ("@Key", key));

    /// <summary>Names the fixture's eInspectionPlus and BDE integrator stand-ins (stubs/Partners) in the tenant's settings.</summary>
    void UsePartners()
    {
        // These settings are read from the database, so the service sends its partner calls to the
        // fixture's partner server from now on. Every test in the collection sees the change, not
        // just the caller.
        Setting("eInspectionPlusBaseApi", api.PartnersAddress + "/einspection/");
        Setting("IntegratorUrl", api.PartnersAddress + "/bde/");
    }

    /// <summary>A second section with questions answered from the static and dynamic data sources, a purpose and a search field.</summary>
    async Task<Dictionary<string, int>> AddDataSourceQuestionsAsync(int templateId)
    {
        // The section must exist first, because every question below is posted under its id.
        int section = (int)(await Post("FormCreation/InsertQuestionCategory", new Dictionary<string, string>
        {
            ["QuestionCategory"] = JsonConvert.SerializeObject(new { QuestionCategoryName = "Unit", TemplateId = templateId, CreatedBy = "admin", TenantCode = Tenant }),
        }))["questionCategoryId"];
        // Builds one question with a single answer. That answer names the answer type and, where
        // given, the dynamic source id with the field it fills, or the static source name. A
        // non-zero searchId is sent on the question itself rather than on its answer.
        object Question(string text, int answerType, int searchId = 0, int source = 0, string field = null, string staticSource = null) => new
        {
            TemplateId = templateId, QuestionCategoryId = section, QuestionText = text, SearchId = searchId, CreatedBy = "admin", ModifiedBy = "admin", CreatedOn = Now, ModifiedOn = Now,
            listAnswers = new[] { new { AnswerTypeId = answerType, AnswerText = "", DynamicDataSourceId = source, AutoPopulateFieldName = field, StaticDataSourceName = staticSource, CreatedBy = "admin", ModifiedBy = "admin" } },
        };
        // All five questions go in one request, and the response echoes them back with their new
        // ids under listQuestion.
        var saved = (JArray)(await Post("FormCreation/InsertQuestionAnswer", new Dictionary<string, string>
        {
            ["TemplateDesign"] = JsonConvert.SerializeObject(new
            {
                TenantCode = Tenant,
                listQuestion = new[]
                {
                    Question("Condition", 3, staticSource: "Condition"), Question("Serial number", 2, source: 4001, field: "SerialNo"),
                    Question("Technician", 3, source: 4002, field: "Employee"), Question("Purpose", 27, source: 4005, field: "Purpose"),
                    Question("Customer", 2, searchId: 4002),
                },
            }),
        }))["listQuestion"];
        // Keys the new ids by question text, such as ids["Purpose"]. The texts must differ,
        // because ToDictionary throws on a duplicate key.
        return saved.ToDictionary(q => (string)q["questionText"], q => (int)q["questionId"]);
    }

    /// <summary>
    /// Asks the service for the form as it is opened for a unit: sections, questions, data-source
    /// values and look-ups. Every value is sent as a string. Module 1 is the default, and callers
    /// pass 2 for the inspection case.
    /// </summary>
    internal Task<JToken> OpenAsync(int templateId, string unitNo, int moduleId = 1) => Post("FormTransaction/GetTemplate", new Dictionary<string, string>
    {
        ["templateId"] = templateId.ToString(), ["tenantCode"] = Tenant, ["currentUser"] = "admin", ["company"] = "100", ["moduleId"] = moduleId.ToString(),
        ["unitNo"] = unitNo, ["ServiceCenter"] = "WH1",
    });

    /// <summary>
    /// Flattens the sections into their top-level questions. Dependant questions hang under
    /// options, so they are not included.
    /// </summary>
    static IEnumerable<JToken> Questions(JToken template) => template["questionCategoryInfo"].SelectMany(c => c["questionInfo"]);

    /// <summary>api/FormTransaction/SaveTemplate of the opened form with the answers set, as the web client sends it.</summary>
    async Task<int> SaveAsync(JToken template, int transactionId, string unitNo, string serviceOrder, string segment, int submitted, int moduleId = 1, string user = "admin")
    {
        // A transactionId of 0 creates a transaction, and an existing id updates it.
        // ActivityTypeId follows the module: 1 sends "4001" and any other value sends "4002". The
        // unit, service order and segment travel in additionalInfo, and the service keys the
        // transaction's look-ups on them.
        var saved = await Post("FormTransaction/SaveTemplate", new
        {
            transactionId, company = 100, serviceCenter = "WH1", serviceCenterCode = "WH1", ActivityTypeId = moduleId == 1 ? "4001" : "4002", userId = user,
            isSubmitted = submitted, moduleId, transactionChecksum = "", reportName = "", templateInfo = template, tenantCode = Tenant, currentUser = user,
            additionalInfo = new Dictionary<string, string>
            {
                ["unitNo"] = unitNo, ["SONumber"] = serviceOrder, ["SOSNumber"] = segment, ["rentalContractNo"] = "", ["PositionNo"] = "", ["UserName"] = user,
            },
        });
        // The new or updated id. The tests show it is 0 when the given id names no transaction.
        return (int)saved["TransactionId"];
    }

    /// <summary>Answers a question as the web client does: the chosen option's id and text, or the text typed in (under
    /// the id of the question's one answer when key is null).</summary>
    internal static void Answer(JToken template, int questionId, string key, string value)
    {
        // Searches top-level and dependant questions alike, so an answer nested under an option
        // can be set too. First throws if no question has this id.
        var question = template.SelectTokens("$..questionInfo[*]").Concat(template.SelectTokens("$..dependantQuestion[*]")).First(q => (int)q["questionId"] == questionId);
        // Replaces any earlier selection with a one-element array. With key null, the question's
        // first option's answerId is used, which is the question's one answer for a typed-in text.
        question["selectedOption"] = new JArray(new JObject { ["key"] = key ?? (string)question["options"][0]["answerId"], ["value"] = value });
    }

    [Fact]
    public async Task A_form_opens_with_its_questions_its_static_and_dynamic_data_and_its_look_ups()
    {
        var form = await BuildFormAsync("Forklift service");
        // The extra section supplies the static, dynamic, purpose and search questions that the
        // assertions below look up by text.
        var ids = await AddDataSourceQuestionsAsync(form.TemplateId);
        var template = await OpenAsync(form.TemplateId, "FL-1001");

        // The design tests' first question; its number is returned as the string "1".
        var tyres = Questions(template).Single(q => (int)q["questionId"] == form.Tyres);
        Assert.Equal("1", (string)tyres["questionNumber"]);
        // The dependant question sits under the option it belongs to, not among the section's
        // questions.
        Assert.Equal(form.Wrong, (int)tyres["options"].Single(o => (int)o["answerId"] == form.TyresNo)["dependantQuestion"].Single()["questionId"]);
        // The extra answers of the lights question keep the order in which they were designed.
        Assert.Equal(new[] { "Head lights", "Brake lights" }, Questions(template).Single(q => (int)q["questionId"] == form.Lights)["additionalAnswers"].Select(q => (string)q["questionText"]));
        Assert.Equal(("Driver", "Signature"), ((string)template["signatureInfo"].Single()["signatureType"], (string)template["signatureInfo"].Single()["displayName"]));
        // Static values are grouped by their source name and keep their stored order.
        Assert.Equal(new[] { "Good", "Fair", "Poor" }, template["staticFieldData"]["Condition"].Select(v => (string)v["value"]));
        // Dynamic values are looked up for the unit the form was opened for, under the field name
        // each answer fills.
        Assert.Equal("SN220-0451", (string)template["dynamicFieldData"]["SerialNo"].Single()["value"]);
        // Only some employees are offered, so one known name must appear and another must be left
        // out.
        Assert.Contains("Luc Janssens", template["dynamicFieldData"]["Employee"].Select(e => (string)e["value"]));
        Assert.DoesNotContain("Emma Claes", template["dynamicFieldData"]["Employee"].Select(e => (string)e["value"]));
        Assert.Equal(new[] { "Check-out", "Check-in", "Service" }, Questions(template).Single(q => (int)q["questionId"] == ids["Purpose"])["options"].Select(o => (string)o["value"]));
        // A question's search id comes back among its properties, as a string.
        Assert.Equal("4002", (string)Questions(template).Single(q => (int)q["questionId"] == ids["Customer"])["properties"]["SearchId"]);
        // Another unit, another serial number; an unknown unit has none.
        Assert.Equal("SN60-1190", (string)(await OpenAsync(form.TemplateId, "GEN-2001"))["dynamicFieldData"]["SerialNo"].Single()["value"]);
        // For a unit without data the field is absent from dynamicFieldData, not given as an empty
        // list.
        Assert.Null((await OpenAsync(form.TemplateId, "XX-0000"))["dynamicFieldData"]["SerialNo"]);

        // Activity names come translated into the language requested here.
        var activities = (JArray)await Post("FormTransaction/GetActivities", new { tenantCode = Tenant, moduleId = "1", LanguageCode = "de-DE" });
        Assert.Equal("Serviceauftrag", (string)activities.Single(a => (int)a["activityTypeId"] == 4001)["activityTypeName"]);

        // Asks a look-up for entries matching a key, with at most 5 per page. Each entry comes
        // back as a single "key - description" string.
        async Task<string[]> Search(int searchId, string key) => ((JArray)await Post("FormTransaction/GetAutoFieldData", new Dictionary<string, string>
        {
            ["key"] = key, ["company"] = "100", ["searchId"] = searchId.ToString(), ["pageSize"] = "5", ["tenantCode"] = Tenant,
        })).Select(v => (string)v).ToArray();
        // The matching units come back in this order, two of them for the key "FL".
        Assert.Equal(new[] { "FL-1001 - Electric counterbalance forklift, 2.0 t", "FL-1002 - Reach truck, 1.6 t, triplex mast" }, await Search(4001, "FL"));
        Assert.Equal(new[] { "C-2002 - Contoso Warehousing" }, await Search(4002, "Contoso"));
        Assert.Contains("admin - Administrator", await Search(6001, "adm"));
        // A search id that the service does not know gives an empty list, not an error.
        Assert.Empty(await Search(9999, "FL"));

        var unit = (JArray)await Post("FormTransaction/GetUnitConfigurationData", new { tenantCode = Tenant, company = "100", unitNo = "FL-1002" });
        // The unit's configuration comes back as key/value pairs, with the serial number under
        // "serialno".
        Assert.Equal("SN216-0783", (string)unit.Single()["value"].Single(v => (string)v["key"] == "serialno")["value"]);
        // Without a token the service refuses the call before reading the body.
        Assert.Equal(HttpStatusCode.Unauthorized, await Status("FormTransaction/GetTemplate", new { templateId = form.TemplateId.ToString(), tenantCode = Tenant }, signedIn: false));
    }

    // The purpose a unit's last ERP equipment transaction stands for (BDE integrator and eInspectionPlus mappings)
    [Fact]
    public async Task The_purpose_comes_from_the_units_last_equipment_transaction_when_the_erp_decides_it()
    {
        var form = await BuildFormAsync("Check-out inspection");
        await AddDataSourceQuestionsAsync(form.TemplateId);
        UsePartners();
        // Module 2 is sent here, and the purpose is the first value the service offers for the
        // Purpose field.
        async Task<string> Purpose(string unit) => (string)(await Post("FormTransaction/GetDynamicTemplateData", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["templateId"] = form.TemplateId.ToString(), ["company"] = "100", ["unitNo"] = unit, ["moduleId"] = "2",
        }))["Purpose"].Single()["value"];
        // This setting is shared by all tests, so the finally block below turns it off again even
        // when an assertion fails.
        Setting("IsPurposeFromERP", "true");
        try
        {
            // FL-1002 and FL-1001 get different purposes from their last equipment transactions,
            // so the units are told apart.
            Assert.Equal("Check-out", await Purpose("FL-1002"));
            Assert.Equal("Service", await Purpose("FL-1001"));
            // No equipment transaction, or a unit the integrator does not know: "NoTransaction".
            Assert.Equal("Check-in", await Purpose("GEN-2001"));
            // An unknown unit falls back to the same purpose as a unit without transactions.
            Assert.Equal("Check-in", await Purpose("XX-0000"));
        }
        finally
        {
            Setting("IsPurposeFromERP", "false");
        }
        // With the setting off, the same unit that gave "Check-out" above gets the default
        // purpose. This shows the ERP was used only while the setting was on.
        Assert.Equal("Check-in", await Purpose("FL-1002"));
    }

    // The previous transaction of the same form, unit and service order
    [Fact]
    public async Task The_previous_transaction_is_found_for_the_same_unit_and_service_order_only()
    {
        var form = await BuildFormAsync("Daily check");
        // An order number unique to this run, such as "SO-3f2a9c1b". Otherwise earlier runs'
        // transactions could be found as "previous".
        string order = Unique("SO").Replace(" ", "-");
        var template = await OpenAsync(form.TemplateId, "FL-1001");
        Answer(template, form.Tyres, form.TyresNo.ToString(), "No");
        // Saved as a draft (isSubmitted 0), so the look-up below should return it with that
        // status.
        int first = await SaveAsync(template, 0, "FL-1001", order, "10", 0);

        async Task<JToken> Previous(string unit, string segment) => await Post("FormTransaction/GetPreviousTransaction", new
        {
            tenantCode = Tenant, currentUser = "admin", templateId = form.TemplateId, moduleId = 1, ActivityTypeId = 4001, company = 100,
            serviceOrder = order, serviceSegment = segment, unitNo = unit, userId = "admin", IsUserMeterAuthorized = true,
        });
        var previous = await Previous("FL-1001", "10");
        // isSubmitted comes back as a string, which is why it is compared with "0".
        Assert.Equal((first, "0"), ((int)previous["transactionId"], (string)previous["isSubmitted"]));
        // The earlier answer is returned inside the template, so the form can be filled in again
        // from it.
        Assert.Equal(form.TyresNo.ToString(), (string)Questions(previous["templateInfo"]).Single(q => (int)q["questionId"] == form.Tyres)["selectedOption"][0]["key"]);
        // A transactionId of 0 means nothing was found: the same order with another segment does
        // not match.
        Assert.Equal(0, (int)(await Previous("FL-1001", "20"))["transactionId"]);
        // Another unit with the same order and segment does not match either.
        Assert.Equal(0, (int)(await Previous("GEN-2001", "10"))["transactionId"]);
    }

    [Fact]
    public async Task A_filled_form_is_saved_updated_submitted_and_signed()
    {
        var form = await BuildFormAsync("Delivery check");
        var template = await OpenAsync(form.TemplateId, "FL-1001");
        Answer(template, form.Tyres, form.TyresNo.ToString(), "No");
        // Null key: the typed text is stored under the dependant question's one answer.
        Answer(template, form.Wrong, null, "Left front tyre worn");
        // Two drafts on different units and orders, so the in-progress count below starts at 2.
        int first = await SaveAsync(template, 0, "FL-1001", "SO-6001", "10", 0);
        int second = await SaveAsync(await OpenAsync(form.TemplateId, "GEN-2001"), 0, "GEN-2001", "SO-6002", "10", 0);
        // New transaction ids grow, so the second draft's id is larger than the first.
        Assert.True(first > 0 && second > first);
        // Counts the form's unsubmitted transactions on the home list. The search filter "FRM"
        // plus the template id keeps the list to this one form.
        async Task<int> InProgress() => (int)(await Post("Home/GetTemplateList", new { TenantCode = Tenant, currentUser = "admin", CurrentPageIndex = 1, PageSize = 0, TimeZone = "UTC", SearchFilter = "FRM" + form.TemplateId }))
            ["listTemplateInfo"].Single(t => (int)t["templateId"] == form.TemplateId)["activeTransactionCount"];
        Assert.Equal(2, await InProgress());
        // Saving with the existing id and isSubmitted 1 updates that transaction and returns the
        // same id. The count then drops by one.
        Assert.Equal(first, await SaveAsync(template, first, "FL-1001", "SO-6001", "10", 1));
        Assert.Equal(1, await InProgress());
        // A transaction that does not exist is not saved.
        Assert.Equal(0, await SaveAsync(template, 999999, "FL-1001", "SO-6001", "10", 1));

        // Reads the stored transaction back to check that the dependant answer was kept under its
        // option.
        var saved = await Post("FormTransaction/GetTransactionData", new { tenantCode = Tenant, currentUser = "admin", moduleId = "1", transactionId = first.ToString() });
        var wrong = Questions(saved).Single(q => (int)q["questionId"] == form.Tyres)["options"].Single(o => (int)o["answerId"] == form.TyresNo)["dependantQuestion"].Single();
        Assert.Equal("Left front tyre worn", (string)wrong["selectedOption"][0]["value"]);
        // The unit's ERP details are kept with the transaction.
        var listed = (await Post("FormTransaction/GetTransactionsByUserOrEquip", new
        {
            tenantCode = Tenant, currentUser = "admin", moduleId = "1", company = "100", serviceOrder = "", listUnitNo = new[] { "FL-1001" }, pageIndex = "1",
            userId = "admin", transactionStatus = "", transactionId = first,
        }))["transactionHistory"].Single();
        // The listing carries the submitted flag and the equipment type, serial number and
        // customer. The unit's ERP data added these when it was saved.
        Assert.Equal((1, "Forklift", "SN220-0451", "C-2001"), ((int)listed["isSubmitted"], (string)listed["additionalInfo"]["EquipmentType"],
            (string)listed["additionalInfo"]["SerialNumber"], (string)listed["additionalInfo"]["Customer"]));

        // A null data argument sends no signature list at all, as opposed to an empty one.
        object Signatures(int transactionId, string data) => new
        {
            transactionId, company = 100, userId = "admin", tenantCode = Tenant, currentUser = "admin", ModuleId = 1,
            signatures = data == null ? null : new[] { new { signerName = "Jan Peeters", signatureData = data, signatureType = "Driver", signatureDate = "2025-03-04T10:00:00" } },
        };
        Assert.True((bool)(await Post("FormTransaction/SaveSignatures", Signatures(first, SignatureImage)))["signaturesSaved"]);
        // The image is written to disk under the signatures folder, with a name that starts with
        // the transaction id.
        Assert.True(File.Exists(Path.Combine(api.FilesRoot, "signatures", first + "_Jan Peeter_1.jpg")));
        // With no signatures in the request, nothing is saved and the flag comes back false.
        Assert.False((bool)(await Post("FormTransaction/SaveSignatures", Signatures(first, null)))["signaturesSaved"]);
        // Data that is not Base64 makes the call fail, with the decoder's message in the response.
        await api.AssertFailsAsync("api/FormTransaction/SaveSignatures", Signatures(first, "not an image"), token, "The input is not a valid Base-64 string");
    }

    [Fact]
    public async Task The_report_of_a_submission_is_generated_and_regenerated_as_a_pdf()
    {
        var form = await BuildFormAsync("Reported check");
        // Shadows the static Questions helper inside this test. It returns a section's question
        // ids joined by commas, such as "12,13,14", which is the form the report layout expects.
        async Task<string> Questions(int section) => string.Join(",", ((JArray)await Post("ReportLayout/GetQuestionInfoBySection",
            new { tenantCode = Tenant, templateId = form.TemplateId.ToString(), queCatId = section.ToString() })).Select(q => (int)q["questionId"]));
        // A report of the form in the one-column layout (1: header panel 5002, body panel 5003) and its HTML page.
        int report = (int)(await Post("ReportLayout/InsertReportLayout", new
        {
            TenantCode = Tenant, TemplateReportName = "Check report", CreatedBy = "1", CreatedOn = Now, Orientation = "portrait", currentUser = "admin",
            lstRptActList = new[]
            {
                new { TemplateId = form.TemplateId, ReportLayoutId = 1, ReportPanelId = 5002, QuestionCategoryId = form.FirstSection, QuestionCategorySequence = 1, QuestionIdList = await Questions(form.FirstSection), ReportNumbering = true },
                new { TemplateId = form.TemplateId, ReportLayoutId = 1, ReportPanelId = 5003, QuestionCategoryId = form.SecondSection, QuestionCategorySequence = 2, QuestionIdList = await Questions(form.SecondSection), ReportNumbering = true },
            },
        }))["templateReportId"];
        // The report's HTML page is generated before the transaction is saved and before any PDF
        // is asked for.
        await Post("ReportLayout/GenerateTemplateHtml", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["templateId"] = form.TemplateId.ToString(), ["templateReportId"] = report.ToString(), ["userId"] = "1", ["currentUser"] = "admin", ["Culture"] = "en-US", ["reportNumbering"] = "true",
        });

        var template = await OpenAsync(form.TemplateId, "FL-1001");
        Answer(template, form.Tyres, form.TyresNo.ToString(), "No");
        Answer(template, form.Wrong, null, "Cut in the sidewall");
        // Submitted at once (isSubmitted 1), so the listing below shows it as finally submitted.
        int transaction = await SaveAsync(template, 0, "FL-1001", "SO-6001", "10", 1);
        // For example "SO-6001_10 ab12cd34" becomes "SO-6001_10_ab12cd34.pdf", so each run writes
        // a new file.
        string name = Unique("SO-6001_10").Replace(" ", "_") + ".pdf";
        // The PDF request names the transaction, the unit and order details shown on the report,
        // and the file name to write.
        object Request(int transactionId, int moduleId, string file) => new
        {
            TransactionId = transactionId, UnitNo = "FL-1001", SerialNo = "SN220-0451", ServiceOrderNo = "SO-6001", SegmentNo = "10", RentalContractNo = "", moduleId, FileName = file,
            tenantCode = Tenant, positionNo = "", sequenceNo = "", IDMSession = "", currentUser = "admin", ServiceCenter = "WH1",
        };
        // One entry comes back, with a URL through the public-link endpoint that points at the
        // file in the pdf folder.
        var made = (JArray)await Post("FormTransaction/GenerateReport", Request(transaction, 1, name));
        Assert.EndsWith("/api/FormTransaction/GetPublicLink?filePath=" + api.FilesRoot + "/pdf/" + name, (string)made.Single()["fileurl"]);
        // Every PDF file starts with the bytes "%PDF", so the first four characters prove that a
        // PDF was written.
        Assert.Equal("%PDF", File.ReadAllText(api.FilesRoot + "/pdf/" + name)[..4]);
        async Task<JToken> Listed(int moduleId, int transactionId) => (await Post("FormTransaction/GetTransactionsByUserOrEquip", new
        {
            tenantCode = Tenant, moduleId = moduleId.ToString(), company = "100", pageIndex = "1", userId = "admin", transactionStatus = "", transactionId,
        }))["transactionHistory"].Single();
        // The listing marks the transaction as finally submitted and names its one report file.
        var listed = await Listed(1, transaction);
        Assert.True((bool)listed["isFinalSubmitted"]);
        Assert.Equal(name, (string)listed["reportList"].Single()["filename"]);
        // No transaction, or a form without a report: no report.
        Assert.Empty((JArray)await Post("FormTransaction/GenerateReport", Request(999999, 1, "none.pdf")));
        var plain = await BuildFormAsync("Unreported check");
        // The saved transaction belongs to a form without a report layout, so nothing is generated
        // for it.
        Assert.Empty((JArray)await Post("FormTransaction/GenerateReport", Request(await SaveAsync(await OpenAsync(plain.TemplateId, "FL-1001"), 0, "FL-1001", "SO-6001", "10", 1), 1, "none.pdf")));

        // An inspection's report is made again when a service order is given to it, under the new name.
        int inspection = await SaveAsync(await OpenAsync(form.TemplateId, "FL-1002", 2), 0, "FL-1002", "", "", 1, moduleId: 2);
        // Its additional information also names an ERP order, under a key that holds "SONumber"; that one stays.
        Sql("UPDATE dbo.TrnTemplateTransaction SET AdditionalInfo = @Info WHERE TransactionId = @Id", ("@Id", inspection),
            ("@Info", JsonConvert.SerializeObject(new { unitNo = "FL-1002", ERPSONumber = "SO-5999", SONumber = "", SOSNumber = "", rentalContractNo = "", PositionNo = "", UserName = "admin" })));
        // The first report of the inspection, under its own "_I" name.
        await Post("FormTransaction/GenerateReport", Request(inspection, 2, name.Replace(".pdf", "_I.pdf")));
        // For example "SO-6001_10_ab12cd34_SO-6002.pdf".
        string renamed = name.Replace(".pdf", "_SO-6002.pdf");
        // Sets the SONumber property to the new order and writes the report again under
        // NewFileName.
        var remade = (JArray)await Post("FormTransaction/ReGenerateReport", new Dictionary<string, string>
        {
            ["TransactionId"] = inspection.ToString(), ["TenantCode"] = Tenant, ["ModuleId"] = "2", ["TemplateProperty"] = "SONumber", ["SONumber"] = "SO-6002", ["NewFileName"] = renamed,
            ["rentalContractNo"] = "RC-5001", ["PositionNo"] = "10", ["SequenceNo"] = "1", ["SegmentNumber"] = "10", ["UnitNo"] = "FL-1002", ["UserId"] = "1",
        });
        Assert.EndsWith(api.FilesRoot + "/pdf/" + renamed, (string)remade.Single()["fileurl"]);
        var regenerated = await Listed(2, inspection);
        // SONumber now holds the new order, ERPSONumber keeps its value, and the listed report is
        // the renamed file.
        Assert.Equal(("SO-6002", "SO-5999", renamed), ((string)regenerated["additionalInfo"]["SONumber"], (string)regenerated["additionalInfo"]["ERPSONumber"], (string)regenerated["reportList"].Single()["filename"]));
        Assert.Equal("%PDF", File.ReadAllText(api.FilesRoot + "/pdf/" + renamed)[..4]);
    }

    [Fact]
    public async Task Submissions_are_listed_by_unit_service_order_status_and_page()
    {
        var form = await BuildFormAsync("Weekly check");
        // The form is published, so the form list at the end of this test can show it.
        await Post("Home/UpdateMstTemplate", new { TenantCode = Tenant, templateId = form.TemplateId, isPublish = true, publishDate = Now, modifiedBy = "admin" });
        // A user name with no spaces, such as "techab12cd34". Listing by this user sees only this
        // test's three transactions.
        string user = Unique("tech").Replace(" ", "");
        var template = await OpenAsync(form.TemplateId, "FL-1001");
        int segment10 = await SaveAsync(template, 0, "FL-1001", "SO-6001", "10", 1, user: user);
        // The same template object is saved three times with id 0, so three separate transactions
        // are created.
        int segment20 = await SaveAsync(template, 0, "FL-1001", "SO-6001", "20", 0, user: user);
        int generator = await SaveAsync(template, 0, "GEN-2001", "SO-6002", "10", 1, user: user);

        async Task<int[]> ByUserOrEquip(object filter) =>
            (await Post("FormTransaction/GetTransactionsByUserOrEquip", filter))["transactionHistory"].Select(t => (int)t["transactionId"]).ToArray();
        // With no status filter, all three come back newest first.
        Assert.Equal(new[] { generator, segment20, segment10 }, await ByUserOrEquip(new { tenantCode = Tenant, moduleId = "1", company = "100", pageIndex = "1", userId = user, transactionStatus = "" }));
        // With order SO-6001, both segments and status "1", only the submitted segment-10
        // transaction is left.
        Assert.Equal(new[] { segment10 }, await ByUserOrEquip(new { tenantCode = Tenant, moduleId = "1", company = "100", serviceOrder = "SO-6001", listServiceSegment = new[] { "10", "20" }, pageIndex = "1", userId = user, transactionStatus = "1" }));
        // The transactions were saved under company 100, so asking for company 200 finds none.
        Assert.Empty(await ByUserOrEquip(new { tenantCode = Tenant, moduleId = "1", company = "200", pageIndex = "1", userId = user, transactionStatus = "" }));
        // With several segments or units, one page of each is listed and the total counts them all.
        async Task<(int, int)> Counted(object filter)
        {
            var listed = await Post("FormTransaction/GetTransactionsByUserOrEquip", filter);
            // Pairs the number of rows on the page with the total the service reports.
            return (listed["transactionHistory"].Count(), (int)listed["totalTransaction"]);
        }
        // Both SO-6001 segments: 2 rows and a total of 2.
        Assert.Equal((2, 2), await Counted(new { tenantCode = Tenant, moduleId = "1", company = "100", serviceOrder = "SO-6001", listServiceSegment = new[] { "10", "20" }, pageIndex = "1", userId = user, transactionStatus = "" }));
        // Both units: all 3 rows and a total of 3.
        Assert.Equal((3, 3), await Counted(new { tenantCode = Tenant, moduleId = "1", company = "100", listUnitNo = new[] { "FL-1001", "GEN-2001" }, pageIndex = "1", userId = user, transactionStatus = "" }));
        // By unit, with the service order's date and status from the ERP.
        var byUnit = (await Post("FormTransaction/GetTransactionsByUserOrEquip", new { tenantCode = Tenant, moduleId = "1", company = "100", listUnitNo = new[] { "GEN-2001" }, pageIndex = "1", userId = user, transactionStatus = "" }))["transactionHistory"].Single();
        // The order's status comes from the ERP, and the activity name comes from the activity
        // type saved with the transaction.
        Assert.Equal((generator, "Released", "Service Order"), ((int)byUnit["transactionId"], (string)byUnit["additionalInfo"]["SOStatus"], (string)byUnit["activityName"]));

        // The history variant takes a list of orders with their segments. Status "0" keeps only
        // the draft on segment 20.
        var history = await Post("FormTransaction/GetTransactionsHistoryByUserOrEquip", new
        {
            TenantCode = Tenant, ModuleId = "1", Company = "100", PageIndex = "1", UserId = user, TransactionStatus = "0",
            ListTransactions = new[] { new { ServiceOrder = "SO-6001", ListServiceSegment = new[] { "10", "20" } } },
        });
        Assert.Equal(new[] { segment20 }, history["transactionHistory"].Select(t => (int)t["transactionId"]));

        // Page size 1 of a shared order and segment: other tests in this class also save on
        // SO-6002 segment 10, so the total may be more than one.
        var page = await Post("FormTransaction/GetTransactionHistory", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["currentUser"] = "admin", ["moduleId"] = "1", ["company"] = "100", ["serviceOrder"] = "SO-6002", ["serviceSegment"] = "10", ["unitNo"] = "", ["pageSize"] = "1", ["pageIndex"] = "1",
        });
        Assert.Single(page["transactionHistory"]);
        Assert.True((int)page["totalTransaction"] >= 1);

        // The property name "languauge" is sent exactly as written here.
        async Task<JArray> Forms(string language) => (JArray)await Post("FormTransaction/GetTemplateList", new
        {
            tenantCode = Tenant, currentUser = "admin", moduleId = "1", company = "100", serviceCenter = "WH1", activityId = "4001", languauge = language, pageIndex = 0,
        });
        Assert.Contains(form.TemplateId, (await Forms("en-US")).Select(t => (int)t["templateId"]));
        // With no form in French, the list holds one entry that carries a message instead of a
        // form.
        Assert.StartsWith("No form is available in fr-FR", (string)(await Forms("fr-FR")).Single()["responseMessage"]);
    }

    [Fact]
    public async Task Unit_and_service_order_details_come_from_the_erp_and_from_einspectionplus()
    {
        var form = await BuildFormAsync("Unit details");
        // A submitted service order on the generator and, next line, a submitted inspection
        // without an order on FL-1002.
        int service = await SaveAsync(await OpenAsync(form.TemplateId, "GEN-2001"), 0, "GEN-2001", "SO-6002", "10", 1);
        int inspection = await SaveAsync(await OpenAsync(form.TemplateId, "FL-1002", 2), 0, "FL-1002", "", "", 1, moduleId: 2);
        UsePartners();

        async Task<JObject> Details(int transactionId, string order, string segment)
        {
            // Sent without a token, and the status is asserted here instead of through Post.
            var response = await api.PostAsync("api/FormTransaction/GetUnitConfigurationDetails", new { TransactionId = transactionId.ToString(), TenantCode = Tenant, SONo = order, SegmentNo = segment });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }
        // The service order's details: unit, model, customer and both meters with their types and
        // reading.
        var order = (await Details(service, "SO-6002", "10"))["eServiceTechServiceOrderDetails"];
        Assert.Equal(("GEN-2001", "QAS-60", "Contoso Warehousing", "Hour", "3420", "kWh"), ((string)order["unitNo"], (string)order["modelCode"],
            (string)order["customerName"], (string)order["meterType1"], (string)order["meterReading1"], (string)order["meterType2"]));
        // The details follow the order and segment asked for, not the transaction's unit: SO-6001
        // segment 20 gives FL-1001.
        Assert.Equal("FL-1001", (string)(await Details(service, "SO-6001", "20"))["eServiceTechServiceOrderDetails"]["unitNo"]);

        // Without an order, the inspection's unit configuration and rental data are returned
        // instead.
        var unit = await Details(inspection, "", "");
        Assert.Equal("CFG-ETV216-MAST", (string)unit["equipmentConfigurationList"]["equipmentConfList"].Single()["configurationCode"]);
        Assert.Equal(("RC-5001", true), ((string)unit["rentalInfoLists"]["rentalOrderHeader"].Single()["contractNo"], (bool)unit["isRentalUnit"]));

        // eInspectionPlus refuses a client it does not know: the details stay empty.
        Setting("eInspectionPlusClientSecretKey", "wrong-secret");
        // The secret is a shared setting, so the finally block puts the working value back even if
        // the assertion fails.
        try
        {
            // The configuration list is present but JSON null, and the call itself still succeeds.
            Assert.Equal(JTokenType.Null, (await Details(inspection, "", ""))["equipmentConfigurationList"].Type);
        }
        finally
        {
            Setting("eInspectionPlusClientSecretKey", "eforms-demo-secret");
        }
    }

    [Fact]
    public async Task The_task_sign_off_list_of_a_service_order_segment_is_asked_of_the_erp()
    {
        // The ERP's sign-off service of stubs/Partners at the address in the client's code (erp-host.example, which .ci/run
        // points at 127.0.0.1). Another test run may have it open already; it answers the same.
        var builder = WebApplication.CreateBuilder();
        // Listens on the port the sign-off stub declares; the service is configured to send its
        // sign-off calls there.
        builder.Configuration["Kestrel:Endpoints:Http:Url"] = $"http://127.0.0.1:{ErpSignOff.Port}";
        // await using stops and disposes the host when the test ends, including after a failed
        // assertion.
        await using var erp = builder.Build();
        ErpSignOff.Map(erp);
        // A failure to bind the port is ignored, because a listener from another run already
        // answers the same.
        try { await erp.StartAsync(); }
        catch (IOException e) when (e.InnerException is SocketException || e.Message.Contains("address already in use", StringComparison.OrdinalIgnoreCase)) { }

        // Every request uses the same company, employee and estLang; only the order and segment
        // vary.
        object Request(string order, string segment) => new { company = "100", orderNumber = order, segmentNo = segment, employeeNo = "E1001", estLang = "2" };
        // The sign-off details come back, with the header's complaint, cause, correction and coverage texts.
        var signOff = await api.PostAsync("api/FormTransaction/CheckBDE", Request("SO-6001", "10"));
        // The call is made without a token and still succeeds.
        Assert.Equal(HttpStatusCode.OK, signOff.StatusCode);
        string details = await signOff.Content.ReadAsStringAsync();
        // Each header text is checked as a substring of the raw response, including the trailing
        // space of the first text.
        foreach (string text in new[] { "REF-6001-10", "Scheduled 1000-hour service. ", "Service interval reached.", "Oil and filters changed, brakes adjusted.", "Service contract SC-2001." })
        {
            Assert.Contains(text, details);
        }
        // A second known order also gets a successful answer.
        Assert.Equal(HttpStatusCode.OK, (await api.PostAsync("api/FormTransaction/CheckBDE", Request("SO-6002", "10"))).StatusCode);
        // The ERP answers an unknown segment with a SOAP fault, which the caller gets as an error.
        await api.AssertFailsAsync("api/FormTransaction/CheckBDE", Request("SO-6001", "99"), null, "Service order SO-6001 segment 99 was not");
    }

    // W23, W24, W25
    [Fact]
    public async Task A_client_application_fills_in_a_form_in_the_web_client()
    {
        var form = await BuildFormAsync("Web check");
        string order = Unique("SO").Replace(" ", "-");
        // A separate browser for this test, so its client sign-in does not mix with the API token
        // used elsewhere.
        using var browser = api.Web.NewBrowser();
        // The launch parameters for the web client, with a new transaction (id 0) on a unique
        // order for FL-1001.
        string launch = $"tenantCode={Tenant}&languageCode=en-US&moduleId=1&serviceCenter=WH1&serviceCenterCode=WH1&company=100&unitNo=FL-1001&userId=designer" +
            $"&userName=designer&serviceOrderNo={order}&serviceOrderSegmentNo=10&activityTypeId=4001&activityType=Service%20Order&templateId={form.TemplateId}&transactionId=0";

        // Without a signed-in client (or with a wrong secret) the form is not shown.
        Assert.EndsWith("/Client/Forms/Unauthorized", (await browser.GetAsync("Client/Forms/Template?" + launch)).Headers.Location.OriginalString);
        // Posts the client id and secret as a form, the way a client application signs in.
        Task<HttpResponseMessage> Authenticate(string secret) => browser.PostAsync("Client/ClientAuth/Authenticate",
            new FormUrlEncodedContent(new Dictionary<string, string> { ["ClientId"] = "demo-field-app", ["ClientSecretKey"] = secret, ["TenantCode"] = Tenant }));
        // A wrong secret gets 204 No Content and no sign-in, so the form page still redirects on
        // the next line.
        Assert.Equal(HttpStatusCode.NoContent, (await Authenticate("wrong")).StatusCode);
        Assert.Equal(HttpStatusCode.Redirect, (await browser.GetAsync("Client/Forms/Template?" + launch)).StatusCode);
        // The right secret returns the client's user name. From now on the browser is signed in.
        Assert.Equal("designer", (string)JObject.Parse(await (await Authenticate("field-app-secret-1")).Content.ReadAsStringAsync())["userName"]);

        string page = await browser.GetStringAsync("Client/Forms/Template?" + launch);
        // A new transaction is rendered with the page's questions and a signature pad.
        Assert.Contains("id=\"transactionType\" data-type=\"new\"", page);
        Assert.Contains($"id=\"ans_checkbox_{form.TyresNo}\"", page);
        Assert.Contains($"id=\"sign_{form.Signature}\"", page);
        // Reads the form's JSON from the hidden templateJson field and HTML-decodes it before
        // parsing. Without the field the match is empty, and parsing "" throws.
        static JToken TemplateOf(string html) => JToken.Parse(WebUtility.HtmlDecode(Regex.Match(html, "id=\"templateJson\" value=\"([^\"]*)\"").Groups[1].Value));
        var template = TemplateOf(page);
        Answer(template, form.Tyres, form.TyresNo.ToString(), "No");
        // Saves through the web client's own endpoint: the same transaction JSON as SaveAsync,
        // sent as one form field. The plain body is the transaction id.
        async Task<int> Save(int transactionId, int submitted) => int.Parse(await (await browser.PostAsync("Client/Forms/SaveTemplate", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["templateTransactionInfoStr"] = JsonConvert.SerializeObject(new
            {
                transactionId, company = 100, serviceCenter = "WH1", serviceCenterCode = "WH1", ActivityTypeId = "4001", userId = "designer", isSubmitted = submitted,
                moduleId = 1, templateInfo = template, tenantCode = Tenant, currentUser = "designer",
                additionalInfo = new Dictionary<string, string> { ["unitNo"] = "FL-1001", ["SONumber"] = order, ["SOSNumber"] = "10", ["UserName"] = "designer" },
            }),
        }))).Content.ReadAsStringAsync());
        int saved = await Save(0, 0);
        Assert.True(saved > 0);

        // Opened again for the same unit and service order: continue the saved form, or start a new one.
        var redirect = await browser.GetAsync("Client/Forms/Template?" + launch);
        Assert.StartsWith("/Client/Forms/Templates?q=", redirect.Headers.Location.OriginalString);
        // The leading slash is removed so the URL is resolved like the other relative paths this
        // browser requests.
        string choice = await browser.GetStringAsync(redirect.Headers.Location.OriginalString.TrimStart('/'));
        Assert.Contains($"not submitted yet (transaction {saved})", choice);
        // Picks a link's target from the choice page by element id, without its leading slash, and
        // HTML-decodes it.
        string Link(string id) => WebUtility.HtmlDecode(Regex.Match(choice, $"id=\"{id}\" href=\"/([^\"]*)\"").Groups[1].Value);
        string continued = await browser.GetStringAsync(Link("continue"));
        Assert.Contains($"Continuing transaction {saved}", continued);
        // The continued form comes back with the draft's answer already selected.
        Assert.Equal(form.TyresNo.ToString(), (string)Questions(TemplateOf(continued)).Single(q => (int)q["questionId"] == form.Tyres)["selectedOption"][0]["key"]);
        Assert.Contains("data-type=\"new\"", await browser.GetStringAsync(Link("new")));
        // Submitting under the draft's id updates it and returns the same id.
        Assert.Equal(saved, await Save(saved, 1));

        // The equipment history page does not list transactions itself; it embeds the API call and
        // the unit filter for the browser to run.
        string history = await browser.GetStringAsync($"Client/Forms/EquipmentHistory?tenantCode={Tenant}&moduleId=1&company=100&unitNo=FL-1001&userId=designer&userName=designer");
        Assert.Contains("api/FormTransaction/GetTransactionsByUserOrEquip", history);
        Assert.Contains("listUnitNo: [\"FL-1001\"]", history);
    }
}
