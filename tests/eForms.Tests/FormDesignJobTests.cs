// Web API jobs of form design (api/Home, api/FormCreation): the form catalogue and life cycle, module/activity
// mappings, ERP pick lists, export/import, the designer catalogues, the form header, sections, questions and answers,
// and question dependencies. BuildFormAsync designs one whole form through these jobs.
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

/// <summary>
/// Every test here shares one WebApiFixture through the named xUnit collection, so they all sign in
/// to and post to the same running API. xUnit builds a new instance of this class for each test, so
/// the token field starts empty in every test.
/// </summary>
[Collection(WebApiCollection.Name)]
public class FormDesignJobTests(WebApiFixture api)
{
    const string Tenant = WebApiFixture.Tenant;
    /// <summary>
    /// Static, so it is set once when the class is first used and every request in every test sends
    /// the same timestamp. The "s" format writes a sortable local-style time with no offset.
    /// </summary>
    static readonly string Now = DateTime.UtcNow.ToString("s");
    /// <summary>
    /// Filled by the first Post of a test and reused for the rest of that test.
    /// </summary>
    string token;

    /// <summary>
    /// Signs in on first use, posts the body to "api/" + path and parses the reply. The reply can
    /// be a bare number, a bool, a string, an object or an array, so callers cast the token to what
    /// each job returns. An empty body gives null.
    /// </summary>
    async Task<JToken> Post(string path, object body)
    {
        token ??= await api.SignInAsAdminAsync();
        var response = await api.PostAsync("api/" + path, body, token);
        // Throws on any non-2xx status, so a failing job fails the test here. Checks that a job
        // refused its input therefore read a 0 or false from a successful reply. The 401 check in
        // the first test goes around Post for this reason.
        response.EnsureSuccessStatusCode();
        string text = await response.Content.ReadAsStringAsync();
        return text.Length == 0 ? null : JToken.Parse(text);
    }

    /// <summary>
    /// Appends the first eight hex characters of a new Guid. The "N" format has no hyphens.
    /// FormList searches by name, so the suffix keeps forms from other tests and earlier runs out
    /// of the results.
    /// </summary>
    static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// BuildFormAsync passes 4 for the radio answers, 2 for the text answer, 15 for the row-column
    /// question and 16 for the signature, matching the kinds named in its summary.
    /// </summary>
    static object Answer(int answerTypeId, string text) =>
        new { AnswerTypeId = answerTypeId, AnswerText = text, CreatedBy = "admin", ModifiedBy = "admin", CreatedOn = Now, ModifiedOn = Now };

    /// <summary>
    /// A dictionary rather than an anonymous object, so callers can add ParentQuestion and
    /// ParentAnswer after building it. QuestionCategoryId carries the section id. The params
    /// answers become listAnswers.
    /// </summary>
    static Dictionary<string, object> Question(int templateId, int sectionId, string text, params object[] answers) => new()
    {
        ["TemplateId"] = templateId, ["QuestionCategoryId"] = sectionId, ["QuestionText"] = text, ["CreatedOn"] = Now, ["ModifiedOn"] = Now,
        ["CreatedBy"] = "admin", ["ModifiedBy"] = "admin", ["listAnswers"] = answers,
    };

    /// <summary>api/FormCreation/InsertQuestionAnswer with the questions of one call; returns the saved questions.</summary>
    async Task<JArray> InsertQuestions(params Dictionary<string, object>[] questions) =>
        (JArray)(await Post("FormCreation/InsertQuestionAnswer", new Dictionary<string, string>
        {
            ["TemplateDesign"] = JsonConvert.SerializeObject(new { TenantCode = Tenant, listQuestion = questions }),
        }))["listQuestion"];

    /// <summary>
    /// InsertNewTemplate replies with the bare new template id. The first test shows such a form
    /// starts at version 1, with code "FRM" + id and a first section already in place.
    /// </summary>
    async Task<int> NewForm(string name) =>
        (int)await Post("Home/InsertNewTemplate", new { templateName = name, TenantCode = Tenant, createdBy = "admin", CreatedOn = Now, currentUser = "admin" });

    /// <summary>
    /// The section goes as JSON text inside the QuestionCategory field, not as a nested object. The
    /// reply's questionCategoryId is the new section id; the section test shows it is 0 for
    /// template -1.
    /// </summary>
    async Task<int> AddSection(int templateId, string name) =>
        (int)(await Post("FormCreation/InsertQuestionCategory", new Dictionary<string, string>
        {
            ["QuestionCategory"] = JsonConvert.SerializeObject(new { QuestionCategoryName = name, TemplateId = templateId, CreatedBy = "admin", TenantCode = Tenant }),
        }))["questionCategoryId"];

    /// <summary>
    /// Maps the form to one module and activity, always for company "100" and service center "WH1".
    /// The mapping test calls this twice on one form and then finds only the second mapping, so
    /// each call replaces the form's earlier mappings. The reply is the template id, or 0 when the
    /// list is empty.
    /// </summary>
    Task<JToken> MapForm(int templateId, int moduleId, int activityId) =>
        Post("Home/InsertTemplateActivies", new Dictionary<string, string>
        {
            ["TemplateActivityMappingList"] = JsonConvert.SerializeObject(new
            {
                TenantCode = Tenant, TemplateName = "", CreatedBy = "admin", ModifiedBy = "admin",
                lstTempActList = new[] { new { ModuleId = moduleId, Company = "100", TemplateId = templateId, ServiceCenter = "WH1", ActivityId = activityId, LanguageCode = "en-US" } },
            }),
        });

    /// <summary>
    /// Ids that BuildFormAsync creates, so tests can reach its sections, its questions and the
    /// Tyres answer "No" (TyresNo) without reading them back.
    /// </summary>
    internal sealed record Form(int TemplateId, int FirstSection, int SecondSection, int Tyres, int TyresNo, int Wrong, int Lights, int Signature);

    /// <summary>
    /// A whole form: two sections; a radio question "Tyres" whose answer No shows a text question; a row-column
    /// question with two rows; a signature; mapped to the service order activity of eServiceTech.
    /// </summary>
    internal async Task<Form> BuildFormAsync(string name)
    {
        int templateId = await NewForm(name);
        // A new form already has a first section, so its id is fetched rather than created.
        int first = (int)(await Post("Home/GetFirstSectionId", new { templateId = templateId.ToString(), tenantCode = Tenant }))["questionCategoryId"];
        int second = await AddSection(templateId, "Lights");
        // Tyres is saved alone and first, because the child question needs the answer ids that
        // only this saved reply carries. [0] is its single saved question.
        var tyres = (await InsertQuestions(Question(templateId, first, "Tyres in good order?", Answer(4, "Yes"), Answer(4, "No"))))[0];
        // Finds the saved "No" answer by its text. Single throws unless exactly one answer has
        // that text.
        int no = (int)tyres["listAnswers"].Single(a => (string)a["answerText"] == "No")["answerId"];
        var wrong = Question(templateId, first, "What is wrong?", Answer(2, ""));
        // The link to the parent question and answer is set only now, since both ids come from the
        // saved Tyres reply.
        wrong["ParentQuestion"] = (int)tyres["questionId"];
        wrong["ParentAnswer"] = no;
        int wrongId = (int)(await InsertQuestions(wrong))[0]["questionId"];
        var head = Question(templateId, second, "Head lights", Answer(4, "Working"), Answer(4, "Broken"));
        var brake = Question(templateId, second, "Brake lights", Answer(4, "Working"), Answer(4, "Broken"));
        // The row-column question is sent in the same call as Head lights and Brake lights. The
        // later tests find exactly those two as its child questions, both in the new version and
        // in a copy. [0] is the row-column question itself.
        int lights = (int)(await InsertQuestions(Question(templateId, second, "Lights", Answer(15, "Working"), Answer(15, "Broken")), head, brake))[0]["questionId"];
        int signature = (int)(await InsertQuestions(Question(templateId, second, "Signature", Answer(16, "Driver"))))[0]["questionId"];
        // Maps the form to module 1, activity 4001. The versioning test reads this activity back
        // as "Service Order".
        Assert.Equal(templateId, (int)await MapForm(templateId, 1, 4001));
        // TyresNo keeps the answer id of "No" from this build, so tests can tell it apart from the
        // ids a copied version gets.
        return new Form(templateId, first, second, (int)tyres["questionId"], no, wrongId, lights, signature);
    }

    /// <summary>
    /// Reads only the first page of ten. Unique names keep a search well below that size.
    /// </summary>
    async Task<JArray> FormList(string search) =>
        (JArray)(await Post("Home/GetTemplateList", new { TenantCode = Tenant, currentUser = "admin", CurrentPageIndex = 1, PageSize = 10, TimeZone = "UTC", SearchFilter = search }))["listTemplateInfo"];

    /// <summary>
    /// The question id goes as a string. The reply's listQuestion[0] holds the question with its
    /// answers and parent links.
    /// </summary>
    Task<JToken> QuestionById(int questionId) =>
        Post("FormCreation/GetQueAnsByQueId", new { tenantCode = Tenant, questionId = questionId.ToString() });

    [Fact]
    public async Task Forms_are_created_listed_and_deleted()
    {
        string name = Unique("Vehicle check");
        // Creates the second form after the first; the search for name also matches name + " B".
        int first = await NewForm(name), second = await NewForm(name + " B");
        var list = await FormList(name);
        // The list comes back newest first, so second comes before first.
        Assert.Equal(new[] { second, first }, list.Select(t => (int)t["templateId"]));
        Assert.All(list, t => Assert.Equal(1, (int)t["version"]));
        // list[1] is the first form, whose code is "FRM" followed by its own id.
        Assert.Equal("FRM" + first, (string)list[1]["templateCode"]);
        Assert.NotEqual(0, (int)(await Post("Home/GetFirstSectionId", new { templateId = first.ToString(), tenantCode = Tenant }))["questionCategoryId"]);

        // Deleting the same form twice gives true and then false, so the reply reports whether a
        // form was removed.
        Assert.True((bool)await Post("Home/DeleteTemplate", new { tenantCode = Tenant, templateId = second.ToString() }));
        Assert.False((bool)await Post("Home/DeleteTemplate", new { tenantCode = Tenant, templateId = second.ToString() }));
        Assert.Equal(new[] { first }, (await FormList(name)).Select(t => (int)t["templateId"]));
        // Sent without a token through the fixture directly, because Post would add the token and
        // throw on the 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/Home/InsertNewTemplate", new { templateName = name, TenantCode = Tenant })).StatusCode);
    }

    // New version, publish, save as a new form
    [Fact]
    public async Task A_new_version_copies_the_form_with_its_dependencies_and_publishing_it_retires_the_old_one()
    {
        string name = Unique("Forklift check");
        var form = await BuildFormAsync(name);
        // Publishes version 1 first; the reply is the template id.
        Assert.Equal(form.TemplateId, (int)await Post("Home/UpdateMstTemplate", new { TenantCode = Tenant, templateId = form.TemplateId, isPublish = true, publishDate = Now, modifiedBy = "admin" }));
        // Keeps the same code and name, so the new id is version 2 of the same form rather than a
        // new form.
        int version2 = (int)await Post("Home/AddNewVerSameTemplate", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["tempId"] = form.TemplateId.ToString(), ["tempName"] = name, ["tempCode"] = "FRM" + form.TemplateId, ["userName"] = "admin", ["Culture"] = "en-US",
        });
        // Publishing version 2 retires version 1, as the isActive checks below show.
        await Post("Home/UpdateMstTemplate", new { TenantCode = Tenant, templateId = version2, isPublish = true, publishDate = Now, modifiedBy = "admin" });
        // Both versions keep the name, so one search finds both, keyed here by id.
        var versions = (await FormList(name)).ToDictionary(t => (int)t["templateId"]);
        Assert.Equal(2, (int)versions[version2]["version"]);
        Assert.Equal("FRM" + form.TemplateId, (string)versions[version2]["templateCode"]);
        Assert.True((bool)versions[version2]["isActive"]);
        Assert.False((bool)versions[form.TemplateId]["isActive"]);
        // The activity mapping of version 1 comes along with the copy.
        Assert.Equal("Service Order", (string)versions[version2]["activityTypeName"]);

        // The copied child question depends on the copied parent and answer, not on the old version's.
        var sections = (JArray)await Post("FormCreation/GetQuestionCategoryByTemplateId", new { templateId = version2.ToString(), tenantCode = Tenant });
        // sections[0] is the first section of version 2. The list follows the section sequence, as
        // the section test shows.
        var firstSection = await Post("FormCreation/GetTemplateData", new { tenantCode = Tenant, templateId = version2.ToString(), sectionId = (string)sections[0]["questionCategoryId"] });
        var tyres = firstSection["lstQuestion"].Single(q => (string)q["questionText"] == "Tyres in good order?");
        int no = (int)tyres["listAnswers"].Single(a => (string)a["answerText"] == "No")["answerId"];
        int wrong = (int)firstSection["lstQuestion"].Single(q => (string)q["questionText"] == "What is wrong?")["questionId"];
        var child = (await QuestionById(wrong))["listQuestion"][0];
        Assert.Equal((int)tyres["questionId"], (int)child["parentQuestion"]);
        Assert.Equal(no, (int)child["parentAnswer"]);
        // The copied "No" answer has a new id, so the child is linked to the copy and not to
        // version 1's answer.
        Assert.NotEqual(form.TyresNo, no);
        var secondSection = await Post("FormCreation/GetTemplateData", new { tenantCode = Tenant, templateId = version2.ToString(), sectionId = (string)sections[1]["questionCategoryId"] });
        // Lights in the copied second section still has its two child rows.
        Assert.Equal(2, secondSection["lstQuestion"].Single(q => (string)q["questionText"] == "Lights")["listChildQuestion"].Count());

        // Saving as a new form gives a new id, its own "FRM" code and version 1, instead of a
        // version 2.
        int copy = (int)await Post("Home/AddNewTemplate", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["tempId"] = form.TemplateId.ToString(), ["tempName"] = name + " copy", ["userName"] = "admin", ["currentUser"] = "admin", ["Culture"] = "en-US",
        });
        var copied = (await FormList(name + " copy")).Single();
        Assert.Equal(("FRM" + copy, 1), ((string)copied["templateCode"], (int)copied["version"]));
        // With tempId "0" nothing is copied and the reply is 0.
        Assert.Equal(0, (int)await Post("Home/AddNewTemplate", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["tempId"] = "0", ["tempName"] = "none", ["userName"] = "admin", ["currentUser"] = "admin", ["Culture"] = "en-US",
        }));
    }

    [Fact]
    public async Task Forms_are_mapped_to_modules_and_activities()
    {
        // Intersect keeps the order of the module list, so the assertion also needs 1, 2 and 5 to
        // come in that order.
        var modules = ((JArray)await Post("Home/GetModule", new { tenantCode = Tenant })).Select(m => (int)m["moduleId"]).ToList();
        Assert.Equal(new[] { 1, 2, 5 }, modules.Intersect(new[] { 1, 2, 5 }));
        Assert.Contains(3, ((JArray)await Post("Home/GetActivityTypes", new { ModuleId = 1, TenantCode = Tenant })).Select(a => (int)a["activityTypeId"]));

        int templateId = await NewForm(Unique("Delivery note"));
        // Maps twice; only the second mapping, module 5 and activity 4004, remains afterwards.
        await MapForm(templateId, 1, 3);
        await MapForm(templateId, 5, 4004);
        var mappings = (JArray)await Post("Home/GetTemplateActivityDetails", new { tenantCode = Tenant, templateId = templateId.ToString() });
        Assert.Equal((5, 4004, "100", "WH1"), ((int)mappings.Single()["moduleId"], (int)mappings.Single()["activityId"], (string)mappings.Single()["company"], (string)mappings.Single()["serviceCenter"]));

        // With moduleId "5", the settings mark eLogistics and the Delivery activity as selected,
        // matching the one remaining mapping.
        var settings = await Post("Home/GetFormsSettings", new { TenantCode = Tenant, TemplateId = templateId.ToString(), UserId = "1", moduleId = "5" });
        Assert.Equal("eLogistics", (string)settings["modules"].Single(m => (bool)m["selected"])["text"]);
        Assert.Equal("Delivery", (string)settings["listActivities"].Single(a => (bool)a["selected"])["activityTypeName"]);

        // Creates the form and its mappings in one call. The rows carry no TemplateId, and the
        // reply is the new form's id.
        int withMappings = (int)await Post("Home/InsertTemplateAndTemplateActivities", new Dictionary<string, string>
        {
            ["TemplateActivityMappingList"] = JsonConvert.SerializeObject(new
            {
                TenantCode = Tenant, TemplateName = Unique("Check out"), CreatedBy = "admin", CreatedOn = Now,
                lstTempActList = new[] { new { ModuleId = 2, Company = "100", ServiceCenter = "WH1", ActivityId = 4002, LanguageCode = "en-US" } },
            }),
        });
        Assert.Equal(4002, (int)((JArray)await Post("Home/GetTemplateActivityDetails", new { tenantCode = Tenant, templateId = withMappings.ToString() })).Single()["activityId"]);

        // An empty mapping list saves nothing and replies 0.
        Assert.Equal(0, (int)await Post("Home/InsertTemplateActivies", new Dictionary<string, string>
        {
            ["TemplateActivityMappingList"] = JsonConvert.SerializeObject(new { TenantCode = Tenant, CreatedBy = "admin", lstTempActList = Array.Empty<object>() }),
        }));
    }

    [Fact]
    public async Task Erp_pick_lists_come_from_the_erp_rows()
    {
        Assert.Contains("100", ((JArray)await Post("Home/GetCompanyList", new { tenantCode = Tenant })).Select(c => (string)c["companyName"]));
        // The service centers of company "100" come back in the order WH1, WH2; an unknown company
        // gives an empty list.
        Assert.Equal(new[] { "WH1", "WH2" }, ((JArray)await Post("Home/GetServiceCenterList", new { CompanyId = "100", TenantCode = Tenant })).Select(s => (string)s["serviceCenterId"]));
        Assert.Empty((JArray)await Post("Home/GetServiceCenterList", new { CompanyId = "999", TenantCode = Tenant }));
        var company = new { CompanyName = "100", TenantCode = Tenant };
        // All three units of company "100" come back without a filter. SearchCriteria "GEN"
        // narrows the result to the single unit GEN-2001.
        Assert.Equal(new[] { "FL-1001", "FL-1002", "GEN-2001" }, ((JArray)await Post("Home/GetUnit", company)).Select(u => (string)u["unitno"]));
        Assert.Equal(new[] { "GEN-2001" }, ((JArray)await Post("Home/GetUnit", new { CompanyName = "100", SearchCriteria = "GEN", TenantCode = Tenant })).Select(u => (string)u["unitno"]));
        Assert.Equal(new[] { "C-2001", "C-2002" }, ((JArray)await Post("Home/GetCustomersList", company)).Select(c => (string)c["businessPartnerID"]));
        Assert.Equal(new[] { "MH", "PW" }, ((JArray)await Post("Home/GetProductCategory", company)).Select(c => (string)c["productCategoryId"]));
        // These lists are only checked for being non-empty.
        foreach (string list in new[] { "GetProductLine", "GetManufacturer", "GetJobCode", "GetCheckList", "GetServiceType", "GetModelList", "GetLineOfBusiness" })
            Assert.NotEmpty((JArray)await Post("Home/" + list, company));
    }

    [Fact]
    public async Task An_exported_form_imports_as_a_new_form_with_its_own_ids()
    {
        string name = Unique("Export check");
        var form = await BuildFormAsync(name);
        // A report layout is added so the export also carries report rows. QuestionIdList joins
        // the Tyres and Wrong ids with a comma.
        await Post("ReportLayout/InsertReportLayout", new
        {
            TenantCode = Tenant, TemplateReportName = "Inspection report", CreatedBy = "admin", CreatedOn = Now, Orientation = "Portrait",
            lstRptActList = new[] { new { TemplateId = form.TemplateId, ReportLayoutId = 1, ReportPanelId = 1, QuestionCategoryId = form.FirstSection, QuestionCategorySequence = 1, QuestionIdList = $"{form.Tyres},{form.Wrong}" } },
        });
        // The export's properties are its result sets, in a fixed order.
        var export = (JObject)await Post("Home/GetTemplateDataToExport", new { TenantCode = Tenant, TemplateId = form.TemplateId.ToString() });
        // The result sets come as Table, Table1, ...; the import takes them by the names of their tables.
        string[] names = { "mstTemplateMaster", "mstTemplateActivityMappings", "mstQuestionCategory", "mstQuestion", "mstQuestionAnswerMapping", "mstTemplateReport", "mstReportLayoutConfiguration" };
        // Property 5 is the report table, per the names array. Its first row's id is paired with
        // the page content that the import writes out.
        var reportHtml = new JArray(new JObject { ["TemplateReportId"] = (string)export.Properties().ElementAt(5).Value[0]["templateReportId"], ["ReportHtml"] = "<html>Imported</html>" });
        // Renames each result set by its position. An export with more sets than names would throw
        // IndexOutOfRangeException.
        var dataSet = new JObject(export.Properties().Select((p, i) => new JProperty(names[i], p.Value)).Append(new JProperty("ReportHtmlTable", reportHtml)));
        // Six questions: Tyres, What is wrong, Lights with its two rows, and Signature.
        Assert.Equal(6, dataSet["mstQuestion"].Count());

        // The whole data set goes as one JSON string field.
        int imported = (int)await Post("Home/ImportExcel", new Dictionary<string, object> { ["TenantCode"] = Tenant, ["UserId"] = "admin", ["DataSet"] = dataSet.ToString() });
        Assert.NotEqual(form.TemplateId, imported);
        var again = (JObject)await Post("Home/GetTemplateDataToExport", new { TenantCode = Tenant, TemplateId = imported.ToString() });
        // Every result set of the imported form has as many rows as the export, so the import
        // recreated each row.
        Assert.Equal(export.Properties().Select(p => p.Value.Count()), again.Properties().Select(p => p.Value.Count()));
        var questions = again.Properties().ElementAt(3).Value;
        var tyres = questions.Single(q => (string)q["questionText"] == "Tyres in good order?");
        var wrong = questions.Single(q => (string)q["questionText"] == "What is wrong?");
        // The imported child points at the imported Tyres question, not at the exported one.
        Assert.Equal((int)tyres["questionId"], (int)wrong["parentQuestion"]);
        // Property 6 is the report layout configuration. Its QuestionIdList is rewritten to the
        // new Tyres and Wrong ids, in the same order.
        Assert.Equal($"{tyres["questionId"]},{wrong["questionId"]}", (string)again.Properties().ElementAt(6).Value[0]["questionIdList"]);
        // The imported form keeps the exported form's name.
        Assert.Equal(name, (string)(await FormList(name)).Single(t => (int)t["templateId"] == imported)["templateName"]);
        // The report page comes along, written under the new form's folder.
        string reportPath = (string)(await Post("ReportLayout/GetReportLayoutList", new { tenantCode = Tenant, templateId = imported.ToString() }))["lstTempReport"].Single()["reportPath"];
        Assert.StartsWith($"{api.FilesRoot}/reports/{Tenant}/{imported}/", reportPath);
        Assert.Equal("<html>Imported</html>", File.ReadAllText(reportPath));
    }

    [Fact]
    public async Task Designer_catalogues_offer_the_controls_validations_and_data_sources()
    {
        var form = await BuildFormAsync(Unique("Catalogue check"));
        int unmapped = await NewForm(Unique("Unmapped"));
        // Answer type 27 is offered for the form that BuildFormAsync mapped but not for an
        // unmapped one. So the control list depends on the form.
        var controls = ((JArray)await Post("FormCreation/GetAllAnswerTypes", new { TenantCode = Tenant, TemplateId = form.TemplateId })).Select(c => (int)c["answerTypeId"]).ToList();
        Assert.Contains(15, controls);
        Assert.Contains(27, controls);
        Assert.DoesNotContain(27, ((JArray)await Post("FormCreation/GetAllAnswerTypes", new { TenantCode = Tenant, TemplateId = unmapped })).Select(c => (int)c["answerTypeId"]));
        Assert.Contains("Email", ((JArray)await Post("FormCreation/GetValidationTypes", new { tenantCode = Tenant, AnswerTypeId = "2" })).Select(v => (string)v["validationName"]));
        // An unknown answer type gives no validations.
        Assert.Empty((JArray)await Post("FormCreation/GetValidationTypes", new { tenantCode = Tenant, AnswerTypeId = "999" }));
        Assert.NotEmpty((JArray)await Post("FormCreation/GetAnswerCategory", new { TenantCode = Tenant, AnswerTypeId = 3 }));
        Assert.Contains("Condition", ((JArray)await Post("FormCreation/GetStaticDataSource", new { tenantCode = Tenant })).Select(s => (string)s["staticDataSourceName"]));
        var sources = (JArray)await Post("FormCreation/GetDynamicDataSource", new { tenantCode = Tenant, AnswerTypeId = "2", moduleId = "1" });
        // The UnitInformation source's id is passed on to read its fields.
        string unit = (string)sources.Single(s => (string)s["dynamicDataSourceMasterName"] == "UnitInformation")["dynamicDataSourceMasterId"];
        Assert.Contains("SerialNo", ((JArray)await Post("FormCreation/GetAutoPopulateField", new { tenantCode = Tenant, dynamicDSId = unit, answerTypeId = "2" })).Select(f => (string)f["autopopulateFiledName"]));
        Assert.Contains("Unit", ((JArray)await Post("FormCreation/GetSearchOptions", new { TenantCode = Tenant })).Select(o => (string)o["text"]));
        // True for the built form, which has a signature question (answer type 16). False for the
        // unmapped form, which has no questions.
        Assert.True((bool)await Post("FormCreation/CheckControlExist", new { tenantCode = Tenant, AnswerTypeId = "16", TemplateId = form.TemplateId.ToString() }));
        Assert.False((bool)await Post("FormCreation/CheckControlExist", new { tenantCode = Tenant, AnswerTypeId = "16", TemplateId = unmapped.ToString() }));
        // True for the form that BuildFormAsync mapped to activity 4001, false for a form with no
        // mapping.
        Assert.True((bool)await Post("FormCreation/CheckSOConfiguration", new { TenantCode = Tenant, templateId = form.TemplateId }));
        Assert.False((bool)await Post("FormCreation/CheckSOConfiguration", new { TenantCode = Tenant, templateId = unmapped }));
    }

    [Fact]
    public async Task The_form_header_is_renamed_and_described()
    {
        string name = Unique("Header check");
        int templateId = await NewForm(name);
        // UpdateTemplateName replies with an object holding the name; UpdateFormName replies with
        // the bare name.
        Assert.Equal(name + " 2", (string)(await Post("FormCreation/UpdateTemplateName", new { TenantCode = Tenant, TemplateId = templateId, TemplateName = name + " 2", ModifiedBy = "admin" }))["templateName"]);
        Assert.Equal(name + " 3", (string)await Post("FormCreation/UpdateFormName", new { TenantCode = Tenant, templateId, templateName = name + " 3", modifiedBy = "admin" }));
        // An empty name leaves the previous name in place and returns it.
        Assert.Equal(name + " 3", (string)await Post("FormCreation/UpdateFormName", new { TenantCode = Tenant, templateId, templateName = "", modifiedBy = "admin" }));
        Assert.Equal("Daily check", (string)await Post("FormCreation/UpdateTemplateDesc", new { TenantCode = Tenant, templateId, TempDesc = "Daily check", modifiedBy = "admin" }));
        var listed = (await FormList(name)).Single();
        // The list shows the last non-empty name together with the description.
        Assert.Equal((name + " 3", "Daily check"), ((string)listed["templateName"], (string)listed["tempDesc"]));
    }

    [Fact]
    public async Task Sections_are_added_renamed_described_reordered_and_deleted()
    {
        int templateId = await NewForm(Unique("Section check"));
        int first = (int)(await Post("Home/GetFirstSectionId", new { templateId = templateId.ToString(), tenantCode = Tenant }))["questionCategoryId"];
        int outside = await AddSection(templateId, "Outside"), inside = await AddSection(templateId, "Inside");
        // A template id of -1 saves no section and replies 0.
        Assert.Equal(0, await AddSection(-1, "Nowhere"));
        Assert.Equal("Exterior", (string)(await Post("FormCreation/UpdateSectionName", new { QuestionCategoryId = outside, QuestionCategoryName = "Exterior", ModifiedBy = "admin", TenantCode = Tenant }))["questionCategoryName"]);
        await Post("FormCreation/UpdateSectionDesc", new { QuestionCategoryId = outside, QuestionCategoryDesc = "Walk around", ModifiedBy = "admin", TenantCode = Tenant });
        var section = await Post("FormCreation/GetSectionPropBySecId", new { tenantCode = Tenant, sectionId = outside.ToString() });
        Assert.Equal(("Exterior", "Walk around"), ((string)section["questionCategoryName"], (string)section["questionCategoryDesc"]));

        // Sends every section with its new position. The tuples pair each id with a sequence from
        // 1 to 3.
        await Post("FormCreation/UpdateSectionSequence", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant,
            ["QuestionCategory"] = JsonConvert.SerializeObject(new[] { (inside, 1), (first, 2), (outside, 3) }.Select(s => new { QuestionCategoryId = s.Item1, Sequence = s.Item2, TenantCode = Tenant, ModifiedBy = "admin" })),
        });
        // Rereads the section order after each change.
        async Task<IEnumerable<int>> Sections() => ((JArray)await Post("FormCreation/GetQuestionCategoryByTemplateId", new { templateId = templateId.ToString(), tenantCode = Tenant })).Select(s => (int)s["questionCategoryId"]);
        Assert.Equal(new[] { inside, first, outside }, await Sections());

        var delete = new Dictionary<string, string> { ["QuestionCategory"] = JsonConvert.SerializeObject(new { QuestionCategoryId = inside, TenantCode = Tenant }) };
        Assert.True((bool)await Post("FormCreation/DeleteQuestionCategory", delete));
        // The second delete finds nothing and replies false.
        Assert.False((bool)await Post("FormCreation/DeleteQuestionCategory", delete));
        Assert.Equal(new[] { first, outside }, await Sections());
    }

    [Fact]
    public async Task Questions_and_answers_are_added_edited_copied_reordered_and_deleted()
    {
        var form = await BuildFormAsync(Unique("Question check"));
        // Edits the question as read back. The reply's keys are camelCase, so the PascalCase keys
        // set below are added next to them.
        var tyres = (JObject)(await QuestionById(form.Tyres))["listQuestion"][0];
        tyres["QuestionText"] = "Are the tyres in good order?";
        tyres["TemplateId"] = form.TemplateId;
        tyres["CreatedOn"] = tyres["ModifiedOn"] = Now;
        tyres["ModifiedBy"] = "admin";
        // Keeps Yes, drops No and appends "Not checked" with no id, so it is saved as a new
        // answer.
        tyres["listAnswers"] = new JArray(tyres["listAnswers"].Where(a => (int)a["answerId"] != form.TyresNo).Append(JObject.FromObject(Answer(4, "Not checked"))));
        // Names the "No" answer for deletion.
        tyres["listToDeleteAns"] = new JArray(form.TyresNo);
        var saved = (await Post("FormCreation/UpdateQuestionAnswer", new Dictionary<string, string>
        {
            ["TemplateDesign"] = JsonConvert.SerializeObject(new { TenantCode = Tenant, question = tyres, currentUser = "admin" }),
        }))["question"];
        Assert.Equal("Are the tyres in good order?", (string)saved["questionText"]);
        // The saved answers are Yes and then Not checked.
        Assert.Equal(new[] { "Yes", "Not checked" }, saved["listAnswers"].Select(a => (string)a["answerText"]));

        // Copies the row-column question. The copy gets its own id and its own copies of both
        // child rows.
        var copy = (await Post("FormCreation/CopyQuestion", new { tenantCode = Tenant, userId = "1", sourceQueId = form.Lights.ToString() }))["question"];
        int copyId = (int)copy["questionId"];
        Assert.Equal(new[] { "Head lights", "Brake lights" }, ((JArray)await Post("FormCreation/displayChildQuesions", new { tenantCode = Tenant, parentQueId = copyId.ToString() })).Select(q => (string)q["questionText"]));

        async Task<IEnumerable<int>> Order() => (await Post("FormCreation/GetTemplateData", new { tenantCode = Tenant, templateId = form.TemplateId.ToString(), sectionId = form.SecondSection.ToString() }))["lstQuestion"].Select(q => (int)q["questionId"]);
        // The copy is placed last in the second section.
        Assert.Equal(new[] { form.Lights, form.Signature, copyId }, await Order());
        // Moves the copy from its own sequence to position 1. The other two shift down, giving
        // copy, Lights, Signature.
        await Post("FormCreation/UpdateQuestionSequence", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["Question"] = JsonConvert.SerializeObject(new { QuestionId = copyId, SourcePos = (int)copy["sequence"], TargetPos = 1, ModifiedBy = "admin", TenantCode = Tenant }),
        });
        Assert.Equal(new[] { copyId, form.Lights, form.Signature }, await Order());

        var delete = new { tenantCode = Tenant, questionId = copyId.ToString() };
        // The first delete replies true and the second false. The copy then leaves the section
        // order.
        Assert.True((bool)await Post("FormCreation/DeleteQuestionAnswer", delete));
        Assert.False((bool)await Post("FormCreation/DeleteQuestionAnswer", delete));
        Assert.Equal(new[] { form.Lights, form.Signature }, await Order());
    }

    [Fact]
    public async Task Child_questions_follow_the_answer_of_their_parent()
    {
        var form = await BuildFormAsync(Unique("Dependency check"));
        // The "No" answer has exactly one dependent question, What is wrong.
        Assert.Equal(new[] { form.Wrong }, ((JArray)await Post("FormCreation/GetDependentQueByParAnsId", new { tenantCode = Tenant, parentAnsId = form.TyresNo.ToString() })).Select(q => (int)q["questionId"]));
        Assert.Equal(new[] { form.Wrong }, ((JArray)await Post("FormCreation/displayChildQuesions", new { tenantCode = Tenant, parentQueId = form.Tyres.ToString() })).Select(q => (int)q["questionId"]));
        // Only What is wrong is offered as a candidate child of Tyres in the first section, and it
        // already carries its link to Tyres and No.
        var candidates = (JArray)await Post("FormCreation/getQuestionsToSetChild", new { tenantCode = Tenant, templateId = form.TemplateId.ToString(), sectionId = form.FirstSection.ToString(), parentQueId = form.Tyres.ToString() });
        Assert.Equal((form.Tyres, form.TyresNo), ((int)candidates.Single()["parentQuestion"], (int)candidates.Single()["parentAnswer"]));
        // Tyres is flagged as a parent in the section data.
        Assert.True((bool)(await Post("FormCreation/GetTemplateData", new { tenantCode = Tenant, templateId = form.TemplateId.ToString(), sectionId = form.FirstSection.ToString() }))["lstQuestion"].Single(q => (int)q["questionId"] == form.Tyres)["isParent"]);

        // Deleting the parent answer leaves the child question in the form, shown always.
        var tyres = (JObject)(await QuestionById(form.Tyres))["listQuestion"][0];
        tyres["TemplateId"] = form.TemplateId;
        tyres["CreatedOn"] = tyres["ModifiedOn"] = Now;
        // Deletes "No" and leaves it out of the answer list that is sent.
        tyres["listToDeleteAns"] = new JArray(form.TyresNo);
        tyres["listAnswers"] = new JArray(tyres["listAnswers"].Where(a => (int)a["answerId"] != form.TyresNo));
        await Post("FormCreation/UpdateQuestionAnswer", new Dictionary<string, string> { ["TemplateDesign"] = JsonConvert.SerializeObject(new { TenantCode = Tenant, question = tyres }) });
        // After the delete, no question depends on the old "No" id.
        Assert.Empty((JArray)await Post("FormCreation/GetDependentQueByParAnsId", new { tenantCode = Tenant, parentAnsId = form.TyresNo.ToString() }));
        var child = (await QuestionById(form.Wrong))["listQuestion"][0];
        // Both parent links of What is wrong are reset to 0.
        Assert.Equal((0, 0), ((int)child["parentQuestion"], (int)child["parentAnswer"]));
    }
}
