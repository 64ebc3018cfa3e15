// Jobs of a submission's files: photos and files uploaded in chunks and put together in the activity's
// folder, kept in the DRASAVEL archive (the eServiceJob stand-in copies them) or on the IDM document server; listing,
// viewing and public links; deleting files and submissions; the mobile offline sync; the upload status report; the
// background worker; and the web page of a transaction's files (DocumentUtility). Forms come from FormDesignJobTests,
// forms are opened with FormFillingJobTests.
using System.Data.SqlClient;
using System.Net;
using eForms.Stubs.Partners;
using eForms.WebAPI;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

[Collection(WebApiCollection.Name)]
public class FileJobTests(WebApiFixture api)
{
    /// <summary>
    /// Every request in this class carries this tenant code, so all rows and settings touched here
    /// belong to the fixture's tenant.
    /// </summary>
    const string Tenant = WebApiFixture.Tenant;
    /// <summary>
    /// Computed once when the class is first used, in the sortable yyyy-MM-ddTHH:mm:ss form, so
    /// each announced capture date and acknowledgement time within a run shares one timestamp.
    /// </summary>
    static readonly string Now = DateTime.UtcNow.ToString("s");
    // A 2 x 2 PNG photo.
    static readonly byte[] Photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAC0lEQVR4nGNgQAYAAA4AAamRc7EAAAAASUVORK5CYII=");
    /// <summary>
    /// A one-line UTF-8 text file, uploaded as a single chunk of type Document and compared byte
    /// for byte after assembly.
    /// </summary>
    static readonly byte[] Notes = "Oil leak at the rear axle.\n"u8.ToArray();
    /// <summary>
    /// Reuses the form-filling helpers on the same fixture for signed-in posts, form building,
    /// settings and raw SQL.
    /// </summary>
    readonly FormFillingJobTests filling = new(api);

    /// <summary>
    /// Signed-in post: the filling helper attaches the admin session, unlike PostAnonymous below.
    /// </summary>
    Task<JToken> Post(string path, object body) => filling.Post(path, body);

    /// <summary>
    /// Posts with no sign-in and asserts success, so an anonymous endpoint that starts to demand a
    /// session fails here with its status and body.
    /// </summary>
    async Task<JToken> PostAnonymous(string path, object body)
    {
        var response = await api.PostAsync("api/" + path, body);
        // The message carries the numeric status and the response body, so a failing call shows
        // the server's own error text.
        Assert.True(response.IsSuccessStatusCode, $"{path}: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
        return JToken.Parse(await response.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Folder is the server's path for the transaction's files, built by SubmissionAsync; the tests
    /// append Image/ or Document/ and a file name to it.
    /// </summary>
    record Submission(int Id, FormDesignJobTests.Form Form, string Folder);

    /// <summary>A new form's service order transaction of unit FL-1001 (answered, submitted unless told), as a device
    /// saves it.</summary>
    async Task<Submission> SubmissionAsync(string name, int submitted = 1)
    {
        // Each call builds a fresh form, so every test gets its own template and transaction, and
        // tests do not share files.
        var form = await filling.BuildFormAsync(name);
        var template = await filling.OpenAsync(form.TemplateId, "FL-1001");
        // Gives the tyres question the answer "No"; the background worker test later finds exactly
        // this answer in the flattened records.
        FormFillingJobTests.Answer(template, form.Tyres, form.TyresNo.ToString(), "No");
        // TransactionId 0 asks SaveTemplate for a new transaction; the id comes back in the
        // answer's TransactionId.
        int id = (int)(await Post("FormTransaction/SaveTemplate", new
        {
            transactionId = 0, company = 100, serviceCenter = "WH1", serviceCenterCode = "WH1", ActivityTypeId = "4001", userId = "admin", isSubmitted = submitted,
            moduleId = 1, transactionChecksum = "", reportName = "", templateInfo = template, tenantCode = Tenant, currentUser = "admin",
            additionalInfo = new Dictionary<string, string>
            {
                ["unitNo"] = "FL-1001", ["SONumber"] = "SO-6001", ["SOSNumber"] = "10", ["rentalContractNo"] = "", ["PositionNo"] = "", ["SequenceNo"] = "", ["UserName"] = "admin",
            },
        }))["TransactionId"];
        // The path mirrors company 100, service centre WH1 and unit FL-1001 from the save above;
        // for id 42 it is FilesRoot/files/100/WH1/FL-1001/42/Files.
        return new Submission(id, form, $"{api.FilesRoot}/files/100/WH1/FL-1001/{id}/Files");
    }

    /// <summary>api/FormTransaction/SaveFileUploadCommonData: the files (name, type) the device will upload.</summary>
    async Task<bool> AnnounceAsync(int transactionId, params (string Name, string Type)[] files) => (bool)await Post("FormTransaction/SaveFileUploadCommonData", new
    {
        tenantCode = Tenant, currentUser = "admin", ModuleId = 1, TransactionId = transactionId, TotalFileCount = files.Length, TotalOfflineReportCount = 0, isSubmitEvent = 0, SONumber = "",
        lstFileDetails = files.Select(f => new
        {
            FileName = f.Name, FileType = f.Type, StagingFilePath = "", QuestionId = 0, AnswerId = 0, Caption = "Caption of " + f.Name, Latitude = "50.85", Longitude = "4.35",
            CapturedDate = Now, SignerName = "", SignatureType = "",
            lstAnnotationDetails = new[] { new { AnnotationsDetailId = "1", Comments = "Scratch", Points = "1,1;2,2" }, new { AnnotationsDetailId = "2", Comments = "Dent", Points = "0,1;1,0" } },
        }),
    });

    /// <summary>
    /// Chunk names follow name.part_N.M, with N the 1-based part and M the part count, e.g.
    /// front.png.part_2.3 for the second of three.
    /// </summary>
    static object Chunk(int transactionId, string name, int part, int parts, byte[] data, int submit = 0) => new
    {
        tenantCode = Tenant, currentUser = "admin", ModuleId = 1, TransactionId = transactionId, FileName = name, ChunkName = $"{name}.part_{part}.{parts}",
        ChunkData = Convert.ToBase64String(data), QuestionId = 0, AnswerId = 0, fileId = 0, isSubmitEvent = submit,
    };

    /// <summary>Sends a file in chunks of equal size with api/FormTransaction/SaveChunks, its parts in the given order (1-based;
    /// all in turn when none is given); the last part sent carries submit. Returns the last answer.</summary>
    async Task<JToken> SendAsync(int transactionId, string name, byte[] data, int parts, int[] order = null, int submit = 0)
    {
        // Ceiling division, so the last part takes whatever is left: 10 bytes in 3 parts gives
        // size 4, so part 1 holds bytes 0-3, part 2 bytes 4-7 and part 3 bytes 8-9.
        int size = (data.Length + parts - 1) / parts;
        // With no order given, parts go 1 to parts; a partial order such as { 2 } sends only that
        // part and leaves the file incomplete.
        order ??= Enumerable.Range(1, parts).ToArray();
        JToken answer = null;
        foreach (int part in order)
        {
            // Each part is cut from the full data by its own number, not its place in order, so
            // sending 3 before 1 still gives each part its own slice.
            answer = await Post("FormTransaction/SaveChunks", Chunk(transactionId, name, part, parts, data.Skip((part - 1) * size).Take(size).ToArray(), part == order.Last() ? submit : 0));
        }
        // Only the answer to the last part sent is returned, since the earlier answers carry no
        // fileId until the file is complete.
        return answer;
    }

    /// <summary>
    /// The listing is read without a session; ShowReport is sent as "True" or "False" because every
    /// field is a string.
    /// </summary>
    Task<JToken> MediaAsync(int transactionId, bool showReport = true) =>
        PostAnonymous("FormTransaction/GetUploadedMediaFiles", new Dictionary<string, string> { ["TransactionId"] = transactionId.ToString(), ["TenantCode"] = Tenant, ["ShowReport"] = showReport.ToString() });

    /// <summary>
    /// Same order as the seeded array inside WithPartnersAsync; the two arrays are paired by index.
    /// </summary>
    static readonly string[] PartnerSettings = { "IDMBaseApi", "eInspectionPlusBaseApi", "eServiceTechBaseApi", "TinyUrl" };

    /// <summary>Runs body with the fixture's IDM document server, eInspectionPlus, eServiceTech and URL shortener stand-ins
    /// (stubs/Partners, its address given) named by the tenant's settings, and IDMEnabled as told; the seeded settings come
    /// back afterwards.</summary>
    async Task WithPartnersAsync(bool idmEnabled, Func<string, Task> body)
    {
        string address = api.PartnersAddress;
        string[] seeded = { "http://127.0.0.1:5090/idm/", "http://127.0.0.1:5090/einspection/", "http://127.0.0.1:5090/eservicetech/", "http://127.0.0.1:5090/tinyurl/?url=" };
        try
        {
            // Only the host part is swapped, so each path (idm/, einspection/, eservicetech/,
            // tinyurl/?url=) stays as seeded.
            for (int i = 0; i < PartnerSettings.Length; i++) filling.Setting(PartnerSettings[i], seeded[i].Replace("http://127.0.0.1:5090", address));
            // These settings are shared by every test on the fixture, so they only change inside
            // this try.
            filling.Setting("IDMEnabled", idmEnabled ? "true" : "false");
            await body(address);
        }
        finally
        {
            // Resets to false rather than to an earlier value, even when the body fails, so later
            // tests start without the document server.
            filling.Setting("IDMEnabled", "false");
            // Puts the seeded loopback addresses back, pairing each setting with its seeded value
            // by index.
            for (int i = 0; i < PartnerSettings.Length; i++) filling.Setting(PartnerSettings[i], seeded[i]);
        }
    }

    /// <summary>Runs the eServiceJob stand-in once: the files queued for the DRASAVEL archive are copied there.</summary>
    int RunArchiveJob() => new EServiceJob(api.ConnectionString("eServiceJob")).RunOnce();

    /// <summary>
    /// Covers chunk assembly in any order, thumbnails, cleanup of the chunk folder, the archive
    /// copy and the document-server route.
    /// </summary>
    [Fact]
    public async Task Photos_and_files_are_uploaded_in_chunks_put_together_and_kept()
    {
        var submission = await SubmissionAsync("Photographed check");
        // Both files must be announced first; a chunk of a file never announced is dropped, as
        // checked further down.
        Assert.True(await AnnounceAsync(submission.Id, ("front.png", "Image"), ("notes.txt", "Document")));
        // The parts may come in any order; the file is put together when the last one is there.
        var second = await SendAsync(submission.Id, "front.png", Photo, 3, new[] { 2 });
        // Part 2 of 3 alone is stored but gives fileId 0, because the file is only assembled when
        // all parts are there.
        Assert.Equal((true, 0), ((bool)second["isCurrentChunckSaved"], (int)second["fileId"]));
        // Parts 3 and 1 complete the set; the answer to part 1, the last sent, carries the new
        // fileId and the public link.
        var photo = await SendAsync(submission.Id, "front.png", Photo, 3, new[] { 3, 1 });
        string photoPath = submission.Folder + "/Image/front.png";
        // The link goes through GetPublicLink with the full server path as filePath, not through
        // an id.
        Assert.EndsWith("/api/FormTransaction/GetPublicLink?filePath=" + photoPath, (string)photo["fileLink"]);
        Assert.Equal(Photo, File.ReadAllBytes(photoPath));
        // Assembly also writes a thumbnail named thumb_ plus the file name beside the photo.
        Assert.True(File.Exists(submission.Folder + "/Image/thumb_front.png"));
        // The per-file chunk folder under chunks/ is removed once the file is put together.
        Assert.False(Directory.Exists($"{api.FilesRoot}/chunks/{submission.Id}/front.png"));
        // submit 1 rides on the only chunk of notes.txt, marking the end of the submission's
        // upload.
        await SendAsync(submission.Id, "notes.txt", Notes, 1, submit: 1);
        Assert.Equal(Notes, File.ReadAllBytes(submission.Folder + "/Document/notes.txt"));
        var uploaded = (JArray)await PostAnonymous("FormTransaction/GetUploadedFilesByTransactionId", new Dictionary<string, string>
        {
            ["transactionId"] = submission.Id.ToString(), ["tenantCode"] = Tenant, ["moduleId"] = "1", ["currentUser"] = "admin",
        });
        // The listing holds one entry, the photo, though both files were uploaded; its caption is
        // the one sent with the announcement.
        Assert.Equal(("front.png", "Caption of front.png", (int)photo["fileId"]), ((string)uploaded.Single()["fileName"], (string)uploaded.Single()["caption"], (int)uploaded.Single()["fileId"]));
        // Queued for the DRASAVEL archive of the activity, where the archive job puts them.
        RunArchiveJob();
        // The archive copy keeps the company/centre/unit/transaction layout, without the trailing
        // Files folder, under drasavel/.
        Assert.Equal(Photo, File.ReadAllBytes($"{api.FilesRoot}/drasavel/100/WH1/FL-1001/{submission.Id}/Image/front.png"));
        Assert.Equal(Notes, File.ReadAllBytes($"{api.FilesRoot}/drasavel/100/WH1/FL-1001/{submission.Id}/Document/notes.txt"));

        // A chunk of a file that was not announced is taken as done and kept nowhere; a chunk name with a folder is refused.
        var unknown = await SendAsync(submission.Id, "other.png", Photo, 1);
        // An unannounced file still answers saved with fileId 0, so the device moves on, while
        // nothing is written.
        Assert.Equal((true, 0), ((bool)unknown["isCurrentChunckSaved"], (int)unknown["fileId"]));
        Assert.False(File.Exists(submission.Folder + "/Image/other.png"));
        // The ../ in the chunk name would reach outside the chunk folder; the signed-in call must
        // fail with this message.
        await api.AssertFailsAsync("api/FormTransaction/SaveChunks", new Dictionary<string, object>
        {
            ["tenantCode"] = Tenant, ["TransactionId"] = submission.Id, ["FileName"] = "notes.txt", ["ChunkName"] = "../notes.txt.part_1.1", ["ChunkData"] = "AA==", ["fileId"] = 0, ["isWebRequest"] = true,
        }, await api.SignInAsAdminAsync(), "Invalid chunk name.");

        // With IDMEnabled the files go to the IDM document server too; the id it gives is kept with the file.
        await WithPartnersAsync(true, async address =>
        {
            // A new submission, so its file goes through the document-server route from the start.
            var archived = await SubmissionAsync("Archived check");
            Assert.True(await AnnounceAsync(archived.Id, ("rear.png", "Image")));
            // Two parts; the answer to the second reports isFileUploadComplete and carries the
            // server's idM_PID.
            var rear = await SendAsync(archived.Id, "rear.png", Photo, 2);
            Assert.True((bool)rear["isFileUploadComplete"]);
            // One announced file, so the listing has exactly one entry.
            var listed = (await MediaAsync(archived.Id)).Single();
            // The id the document server gave on upload is the one kept and listed, with the file
            // type.
            Assert.Equal(((string)rear["idM_PID"], "Image"), ((string)listed["idM_PID"], (string)listed["fileType"]));
            Assert.StartsWith(address + "/idm/items/", (string)listed["fileurl"]);
            using var client = new HttpClient();
            Assert.Equal(Photo, await client.GetByteArrayAsync((string)listed["fileurl"]));
            // Its upload status gives that address; a file archived to DRASAVEL is not on the IDM server.
            async Task<JArray> Status(int id, string name, string type) => (JArray)await Post("FormTransaction/GetIDMFileUploadStatus", new Dictionary<string, string>
            {
                ["tenantCode"] = Tenant, ["currentUser"] = "admin", ["transactionId"] = id.ToString(), ["fileName"] = name, ["fileType"] = type,
            });
            // The status call returns the same server address as the listing for the uploaded
            // photo.
            Assert.Equal((string)listed["fileurl"], (string)(await Status(archived.Id, "rear.png", "Image")).Single()["fileurl"]);
            // notes.txt of the first submission went to the archive only, so the status has no
            // rows for it.
            Assert.Empty(await Status(submission.Id, "notes.txt", "Document"));
            // A signed-in user's gallery of the submission and the service order's checklist show it too.
            var shown = (JArray)await PostAnonymous("FormTransaction/DisplayFiles", new Dictionary<string, string> { ["TransactionId"] = archived.Id.ToString(), ["TenantCode"] = Tenant, ["currentUser"] = "admin" });
            // The gallery lists the one file of this submission by name.
            Assert.Equal("rear.png", (string)shown.Single()["filename"]);
            // The checklist is found by service order SO-6001 and unit FL-1001, as saved by
            // SubmissionAsync, with all file types.
            var checklist = (JArray)await Post("FormTransaction/GetChecklist", new Dictionary<string, string>
            {
                ["tenantCode"] = Tenant, ["currentUser"] = "admin", ["serviceOrderNo"] = "SO-6001", ["segments"] = "10", ["module"] = "1", ["company"] = "100", ["activityid"] = "10", ["fileType"] = "all", ["unitno"] = "FL-1001",
            });
            // The entry for this photo shares its server link and has a gallery link through
            // ImageDisplay.
            Assert.Contains(checklist, f => (string)f["fileurl"] == (string)listed["fileurl"] && ((string)f["galleryURL"]).Contains("ImageDisplay"));
        });
    }

    // The staging route; a web submission's files reach the IDM server at the submit; eTools acknowledges what it
    // uploaded; documents already on the IDM server
    [Fact]
    public async Task Staged_files_web_submissions_and_etools_acknowledgements_are_recorded()
    {
        // Covers the staging route, an empty additional-info row, the web submit, acknowledgements
        // and files already on the document server.
        var submission = await SubmissionAsync("Staged check");
        Assert.True(await AnnounceAsync(submission.Id, ("side.png", "Image")));
        foreach (int part in new[] { 1, 2 })
        {
            // Two parts of at most 40 bytes each, the second taking what is past byte 40; the
            // staging call answers true for each.
            Assert.True((bool)await Post("FormTransaction/SaveChunkOnStaging", Chunk(submission.Id, "side.png", part, 2, Photo.Skip((part - 1) * 40).Take(40).ToArray())));
        }
        // The staging route puts the file together in the same folder as SaveChunks does.
        Assert.Equal(Photo, File.ReadAllBytes(submission.Folder + "/Image/side.png"));
        // The only listed file's id; the acknowledgements and SQL checks below refer to it.
        int fileId = (int)(await MediaAsync(submission.Id)).Single()["fileId"];
        // A transaction saved without additional information takes files too.
        var bare = await SubmissionAsync("Bare check");
        // Clears AdditionalInfo directly in the database, since a save through the API always
        // sends it.
        filling.Sql("UPDATE dbo.TrnTemplateTransaction SET AdditionalInfo = NULL WHERE TransactionId = @Id", ("@Id", bare.Id));
        // Announcing still works on a transaction with no additional information.
        Assert.True(await AnnounceAsync(bare.Id, ("notes.txt", "Document")));
        Assert.True((bool)await Post("FormTransaction/SaveChunkOnStaging", Chunk(bare.Id, "notes.txt", 1, 1, Notes)));
        // Without the document server, the listed link is a GetPublicLink address whose filePath
        // is the file on disk.
        string bareLink = (string)(await MediaAsync(bare.Id)).Single()["fileurl"];
        // 9 is the length of "filePath=", so the slice is the path itself, which is read back to
        // compare with the text.
        Assert.Equal(Notes, File.ReadAllBytes(bareLink[(bareLink.IndexOf("filePath=") + 9)..]));

        await WithPartnersAsync(true, async _ =>
        {
            // The web's submit: the files put together so far are uploaded, and the service order is kept.
            Assert.True((bool)await Post("FormTransaction/SaveFileUploadCommonData", new
            {
                tenantCode = Tenant, currentUser = "admin", ModuleId = 1, TransactionId = submission.Id, TotalFileCount = 0, TotalOfflineReportCount = 1, isSubmitEvent = 1,
                isWebRequest = true, SONumber = "SO-6002", lstFileDetails = Array.Empty<object>(),
            }));
            // After the web submit, the staged photo has a document-server id starting
            // MDS_GenericDocument-.
            Assert.StartsWith("MDS_GenericDocument-", (string)(await MediaAsync(submission.Id)).Single()["idM_PID"]);
            // The user's transaction history is filtered to this transaction so that Single finds
            // its one row.
            var listed = (await Post("FormTransaction/GetTransactionsByUserOrEquip", new
            {
                tenantCode = Tenant, moduleId = "1", company = "100", pageIndex = "1", userId = "admin", transactionStatus = "", transactionId = submission.Id,
            }))["transactionHistory"].Single();
            // The SONumber sent with the submit replaced SO-6001 from the save.
            Assert.Equal("SO-6002", (string)listed["additionalInfo"]["SONumber"]);

            // eTools reports the upload of a queued file: its document id is kept; a failed upload is an error.
            object Acknowledgement(bool uploaded, string status) => new
            {
                TenantCode = Tenant, OtherId = fileId, DocumentID = 77, PId = "MDS_GenericDocument-77-LATEST", UploadDateTime = Now, IsUploaded = uploaded, Status = status, FilePath = "",
            };
            // The padded " Uploaded " status is accepted; the call answers with the id of the
            // acknowledged file.
            Assert.Equal(fileId, (int)await PostAnonymous("FormTransaction/AcknowledgeIDMFileUploadStatus", Acknowledgement(true, " Uploaded ")));
            // A failed upload report is refused; null sends it with no session, as the endpoint is
            // used anonymously.
            await api.AssertFailsAsync("api/FormTransaction/AcknowledgeIDMFileUploadStatus", Acknowledgement(false, "Failed"), null, "eTools Acknowlegment Failed.");
        });
        // Read straight from the table to see what the acknowledgement stored, as the API listing
        // is not checked for it.
        using (var connection = new SqlConnection(api.ConnectionString("eForms")))
        using (var command = new SqlCommand("SELECT IDM_PID FROM dbo.TrnFileUploadDetails WHERE FileId = @Id", connection))
        {
            // The parameter stays on the command, so the second query below reuses the same @Id.
            command.Parameters.AddWithValue("@Id", fileId);
            connection.Open();
            // The PId from the acknowledgement replaced the id given at the web submit.
            Assert.Equal("MDS_GenericDocument-77-LATEST", (string)command.ExecuteScalar());
            // Both marks of the photo are kept with it.
            command.CommandText = "SELECT COUNT(*) FROM dbo.TrnAnnotationDetails WHERE FileId = @Id";
            // AnnounceAsync sends two annotation marks with every file, so two rows belong to this
            // file.
            Assert.Equal(2, (int)command.ExecuteScalar());
        }
        // Nothing handed on for a file that is not there.
        Assert.Empty((JArray)await Post("FormTransaction/GetIDMFileUploadStatus", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["currentUser"] = "admin", ["transactionId"] = submission.Id.ToString(), ["fileName"] = "none.png", ["fileType"] = "Image",
        }));
        // A document already on the IDM server is kept with the transaction by its address.
        int bhl = (int)await Post("FormTransaction/SaveIDMBHLFilePath", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["TransactionId"] = submission.Id.ToString(), ["QuestionId"] = "0", ["FileName"] = "bhl.pdf", ["FileURL"] = "http://127.0.0.1:5090/idm/items/BHL-1/resource", ["FileType"] = "Document",
        });
        // SaveIDMBHLFilePath answers with the new file id, which then shows in the listing under
        // the given name.
        Assert.Contains(await MediaAsync(submission.Id), f => (int)f["fileId"] == bhl && (string)f["filename"] == "bhl.pdf");
    }

    /// <summary>
    /// Covers the two listings' order, thumbnail links, serving by public link, and the empty
    /// answers.
    /// </summary>
    [Fact]
    public async Task Files_are_listed_viewed_and_served_by_their_public_links()
    {
        // Two files of different types, so the listing can be filtered on fileType.
        var submission = await SubmissionAsync("Viewed check");
        Assert.True(await AnnounceAsync(submission.Id, ("front.png", "Image"), ("notes.txt", "Document")));
        await SendAsync(submission.Id, "front.png", Photo, 2);
        await SendAsync(submission.Id, "notes.txt", Notes, 1);
        var media = await MediaAsync(submission.Id, showReport: false);
        // GetUploadedMediaFiles lists notes.txt before front.png here, while DisplayFiles below
        // gives the reverse order.
        Assert.Equal(new[] { "notes.txt", "front.png" }, media.Select(f => (string)f["filename"]));
        // The Image entry is the photo; only it has a thumbnail.
        var front = media.Single(f => (string)f["fileType"] == "Image");
        // The thumbnail link uses the thumb_ file written beside the photo.
        Assert.EndsWith("filePath=" + submission.Folder + "/Image/thumb_front.png", (string)front["thumbnailUrl"]);
        var shown = (JArray)await PostAnonymous("FormTransaction/DisplayFiles", new Dictionary<string, string> { ["TransactionId"] = submission.Id.ToString(), ["TenantCode"] = Tenant });
        Assert.Equal(new[] { "front.png", "notes.txt" }, shown.Select(f => (string)f["filename"]));

        // The public links serve the files (the archive account's way too); a path where there is no file is an error.
        async Task<HttpResponseMessage> Get(string url) => await api.Client.GetAsync(url[url.IndexOf("api/FormTransaction/")..]);
        // The fixture's client has its own base address, so only the part from
        // api/FormTransaction/ of the returned link is requested.
        var served = await Get((string)front["fileurl"]);
        // The content type follows the .png file, so a browser can show it.
        Assert.Equal("image/png", served.Content.Headers.ContentType.MediaType);
        // The body is the photo's exact bytes.
        Assert.Equal(Photo, await served.Content.ReadAsByteArrayAsync());
        // media[0] is notes.txt, as the order check above showed; callFrom=drasavel with the
        // tenant still serves it.
        Assert.Equal(Notes, await (await Get((string)media[0]["fileurl"] + "&callFrom=drasavel&tenantCode=" + Tenant)).Content.ReadAsByteArrayAsync());
        // The thumbnail is served by the same public link endpoint.
        Assert.True((await Get((string)front["thumbnailUrl"])).IsSuccessStatusCode);
        // An absent path under the files root answers 500, not 404.
        Assert.Equal(HttpStatusCode.InternalServerError, (await api.Client.GetAsync("api/FormTransaction/GetPublicLink?filePath=" + api.FilesRoot + "/none.png")).StatusCode);
        // A transaction that is not there, or a checksum that is nobody's, has no files; no report to download without IDM.
        Assert.Empty(await MediaAsync(999999));
        // Transaction id 0 with a checksum makes the lookup go by checksum; one no transaction has
        // gives an empty list.
        Assert.Empty(await PostAnonymous("FormTransaction/GetUploadedMediaFiles", new Dictionary<string, string> { ["TransactionId"] = "0", ["TenantCode"] = Tenant, ["TransactionChecksum"] = "nobody" }));
        // The submission has files but no report, since it was not sent to the document server.
        Assert.Empty((JArray)await Post("FormTransaction/DownloadReport", new { TransactionId = submission.Id, tenantCode = Tenant, moduleId = 1, FileType = "report", currentUser = "admin" }));
    }

    /// <summary>
    /// Covers the 2-second write guard, both delete endpoints, deleting a whole transaction and
    /// deleting on the document server.
    /// </summary>
    [Fact]
    public async Task Files_and_submissions_are_deleted_with_their_stored_copies()
    {
        var submission = await SubmissionAsync("Deleted check");
        // Three files, so one can be deleted with each endpoint and one is left for the
        // whole-transaction delete.
        Assert.True(await AnnounceAsync(submission.Id, ("front.png", "Image"), ("notes.txt", "Document"), ("later.png", "Image")));
        await SendAsync(submission.Id, "front.png", Photo, 1);
        await SendAsync(submission.Id, "notes.txt", Notes, 1);
        await SendAsync(submission.Id, "later.png", Photo, 1);
        // Read once; the Request helper below picks file ids from this list by name.
        var media = await MediaAsync(submission.Id);
        // One file per request; FileId comes from the listing and the delete comment is fixed.
        object Request(string name) => new
        {
            TenantCode = Tenant, currentUser = "admin", ModuleId = 1, TransactionId = submission.Id, UserId = 1, DeleteComment = "Taken twice",
            DeleteFilesList = new[] { new { FileId = media.Single(f => (string)f["filename"] == name)["fileId"], FileName = name } },
        };
        // A file is not deleted while it is still being written (written within the last 2 s) ...
        string notes = submission.Folder + "/Document/notes.txt";
        // A last write time of now falls within the 2 seconds, so the delete below is refused.
        File.SetLastWriteTime(notes, DateTime.Now);
        // The refusal message is "Cancel Upload".
        await api.AssertFailsAsync("api/FormTransaction/DeleteUploadedFile", Request("notes.txt"), await api.SignInAsAdminAsync(), "Cancel Upload");
        // ... but once it was uploaded, here at midnight, whether read since or not.
        File.SetLastWriteTime(notes, DateTime.Today);
        // The access time is set to midnight too, so a recent read does not matter for the guard.
        File.SetLastAccessTime(notes, DateTime.Today);
        // With both times at midnight the delete goes through; it answers with the deleted
        // entries.
        var deleted = (JArray)await Post("FormTransaction/DeleteUploadedFile", Request("notes.txt"));
        // The file leaves the disk as well as the listing.
        Assert.False(File.Exists(notes));
        Assert.DoesNotContain(await MediaAsync(submission.Id), f => (string)f["filename"] == "notes.txt");
        // One file was asked for and one entry comes back.
        Assert.Single(deleted);
        // So does DeleteFile, the web page's Delete, without IDM.
        Assert.Equal((int)media.Single(f => (string)f["filename"] == "later.png")["fileId"], (int)((JArray)await Post("FormTransaction/DeleteFile", Request("later.png"))).Single()["fileId"]);
        // DeleteFile removes the file from disk in the same way.
        Assert.False(File.Exists(submission.Folder + "/Image/later.png"));
        Assert.DoesNotContain(await MediaAsync(submission.Id), f => (string)f["filename"] == "later.png");

        // The whole submission: its archived copies, its files and the transaction go.
        RunArchiveJob();
        // The archive job copied front.png here, and the transaction delete must remove this copy
        // too.
        string archived = $"{api.FilesRoot}/drasavel/100/WH1/FL-1001/{submission.Id}/Image/front.png";
        Assert.True(File.Exists(archived));
        // DeleteTransaction answers true when done.
        Assert.True((bool)await Post("FormTransaction/DeleteTransaction", new Dictionary<string, string> { ["tenantCode"] = Tenant, ["transactionId"] = submission.Id.ToString(), ["currentUser"] = "admin", ["moduleId"] = "1" }));
        // The archive copy went with the transaction.
        Assert.False(File.Exists(archived));
        // The working copy went too.
        Assert.False(File.Exists(submission.Folder + "/Image/front.png"));
        // No files are listed for the deleted transaction.
        Assert.Empty(await MediaAsync(submission.Id));

        // With IDMEnabled a file is deleted from the IDM document server; one not uploaded yet can't be deleted.
        await WithPartnersAsync(true, async address =>
        {
            // A fresh submission, so the listing below holds only its photo.
            var kept = await SubmissionAsync("Kept check");
            Assert.True(await AnnounceAsync(kept.Id, ("front.png", "Image"), ("later.png", "Image")));
            // Only front.png is sent; later.png stays announced but not uploaded.
            await SendAsync(kept.Id, "front.png", Photo, 1);
            // The outer media variable is replaced with this submission's listing.
            media = await MediaAsync(kept.Id);
            // Single, as only front.png was sent.
            var front = media.Single();
            // Takes the file id as given, so an id of 0 can be sent for the file that was never
            // uploaded.
            object IdmRequest(string name, int fileId) => new
            {
                TenantCode = Tenant, currentUser = "admin", ModuleId = 1, TransactionId = kept.Id, UserId = 1, DeleteComment = "Wrong unit",
                DeleteFilesList = new[] { new { FileId = fileId, FileName = name } },
            };
            // With IDMEnabled, a file with no uploaded record (fileId 0) is refused with this
            // message.
            await api.AssertFailsAsync("api/FormTransaction/DeleteFile", IdmRequest("later.png", 0), await api.SignInAsAdminAsync(), "Cannot delete this file as upload is still not completed");
            // The uploaded photo is deleted and the answer names its fileId.
            Assert.Equal((int)front["fileId"], (int)((JArray)await Post("FormTransaction/DeleteFile", IdmRequest("front.png", (int)front["fileId"]))).Single()["fileId"]);
            using var client = new HttpClient();
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync((string)front["fileurl"])).StatusCode);
            // No files are left in the listing.
            Assert.Empty(await MediaAsync(kept.Id));
        });
    }

    /// <summary>
    /// Covers bulk form download for offline use, the daily upload list, the base64 blob, deletion
    /// acknowledgements and the inspection app settings.
    /// </summary>
    [Fact]
    public async Task Devices_get_forms_in_bulk_their_uploaded_files_and_the_inspection_settings()
    {
        // The transaction itself is not needed here; its form and announced file are.
        var submission = await SubmissionAsync("Offline check");
        // Publishing the template makes it part of the offline download; the call answers with the
        // template id.
        Assert.Equal(submission.Form.TemplateId, (int)await Post("Home/UpdateMstTemplate", new { TenantCode = Tenant, templateId = submission.Form.TemplateId, isPublish = true, publishDate = Now, modifiedBy = "admin" }));
        // The search fields, including the languauge spelling, are the names the endpoint binds;
        // activityId is left empty.
        var search = new { company = "100", serviceCenter = "WH1", moduleId = "1", activityId = "", tenantCode = Tenant, currentUser = "admin", languauge = "en-US", unitNo = "FL-1001", serviceOrder = "SO-6001", serviceSegment = "10", pageIndex = 1 };
        // Forms are grouped by activity type.
        var activities = (JArray)await Post("FormTransaction/GetTemplateDataListForOffline", search);
        // 4001 is the ActivityTypeId the submission was saved under, and the published template is
        // listed there.
        Assert.Contains(activities.Single(a => (int)a["activityTypeId"] == 4001)["checklistTemplates"], t => (int)t["templateId"] == submission.Form.TemplateId);
        // The bulk call takes an array of searches and answers with all templates plus counts.
        var bulk = await Post("FormTransaction/GetOfflineTemplateData", new[] { search });
        // The published template is among the templates of the bulk answer.
        Assert.Contains(bulk["TemplatesInfo"], t => (int)t["templateId"] == submission.Form.TemplateId);
        // Both the record count and the data size are above zero once a template is included.
        Assert.True((int)bulk["totalRecords"] > 0 && (int)bulk["totalDatasize"] > 0);
        // Another company's service centre has none of these forms.
        Assert.DoesNotContain((JArray)await Post("FormTransaction/GetTemplateDataListForOffline", search with { company = "200" }), a => a["checklistTemplates"].Any(t => (int)t["templateId"] == submission.Form.TemplateId));

        // The files uploaded in the last day, one of them as base64; the clean-up job acknowledges a removed file.
        Assert.True(await AnnounceAsync(submission.Id, ("front.png", "Image")));
        // Two parts; the answer to the second carries the assembled file's id.
        int fileId = (int)(await SendAsync(submission.Id, "front.png", Photo, 2))["fileId"];
        // Blocks on .Result so the helper can be used inside the assertions; priorday 1 and
        // startday 0 ask for the last day.
        JToken Uploaded() => PostAnonymous("FormTransaction/GetUploadedFiles", new Dictionary<string, string> { ["priorday"] = "1", ["startday"] = "0", ["tenantCode"] = Tenant, ["moduleId"] = "1" }).Result;
        // The file just uploaded is within that day.
        Assert.Contains(Uploaded()["Documents"], f => (int)f["fileId"] == fileId);
        // The blob comes back as one base64 string of the whole file.
        var blob = await PostAnonymous("FormTransaction/GetImageFileBlob", new Dictionary<string, string> { ["fileId"] = fileId.ToString(), ["transactionId"] = submission.Id.ToString(), ["tenantCode"] = Tenant });
        // Decoding it gives the photo's bytes.
        Assert.Equal(Photo, Convert.FromBase64String((string)blob));
        // An unknown file id gives an empty string, not an error.
        Assert.Equal("", (string)await PostAnonymous("FormTransaction/GetImageFileBlob", new Dictionary<string, string> { ["fileId"] = "999999", ["transactionId"] = submission.Id.ToString(), ["tenantCode"] = Tenant }));
        // The clean-up acknowledgement answers true for a known file.
        Assert.True((bool)await PostAnonymous("FormTransaction/AcknowledgeFileDeletedStatus", new Dictionary<string, string> { ["fileId"] = fileId.ToString(), ["tenantCode"] = Tenant }));
        // Once acknowledged, the file leaves the daily list; the list may come back without
        // Documents, hence the empty JArray.
        Assert.DoesNotContain(Uploaded()["Documents"] ?? new JArray(), f => (int)f["fileId"] == fileId);
        // An unknown file id answers false.
        Assert.False((bool)await PostAnonymous("FormTransaction/AcknowledgeFileDeletedStatus", new Dictionary<string, string> { ["fileId"] = "999999", ["tenantCode"] = Tenant }));

        // The inspection app's settings come from eInspectionPlus.
        await WithPartnersAsync(false, async _ =>
        {
            var settings = await PostAnonymous("FormTransaction/GetInspectionAppConfigurationData", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["currentUser"] = "admin", ["ModuleId"] = "2" });
            Assert.NotEmpty(settings["applicationConfigurations"]);
        });
    }

    /// <summary>
    /// Covers what the upload status report shows per file, its date window and its need for a
    /// session.
    /// </summary>
    [Fact]
    public async Task The_upload_status_report_tells_what_reached_the_server_and_the_archive()
    {
        // One submission with one file sent and one only announced.
        var submission = await SubmissionAsync("Reported upload");
        Assert.True(await AnnounceAsync(submission.Id, ("front.png", "Image"), ("missing.png", "Image")));
        // Only front.png is sent; missing.png stays announced.
        await SendAsync(submission.Id, "front.png", Photo, 1);
        // Dates go as yyyy-MM-dd strings, so only the day part counts.
        object Request(DateTime start, DateTime end) => new { TenantCode = Tenant, CurrentUser = "admin", ModuleId = "1", StartDate = start.ToString("yyyy-MM-dd"), EndDate = end.ToString("yyyy-MM-dd") };
        // The window from yesterday to today takes in the new submission.
        var rows = ((JArray)await Post("Reports/GetTransactionUploadStatus", Request(DateTime.UtcNow.AddDays(-1), DateTime.UtcNow)))
            .Where(r => (int)r["transactionId"] == submission.Id).ToDictionary(r => (string)r["fileName"]);
        // The sent file counts as Completed and is marked Yes in all three places.
        Assert.Equal(("Completed", "Yes", "Yes", "Yes"), ((string)rows["front.png"]["status"], (string)rows["front.png"]["app"], (string)rows["front.png"]["staging"], (string)rows["front.png"]["idm"]));
        // The announced but unsent file is Pending, with No for staging and server.
        Assert.Equal(("Pending", "No", "No"), ((string)rows["missing.png"]["status"], (string)rows["missing.png"]["staging"], (string)rows["missing.png"]["idm"]));
        // Both announced files were images, so Images: 2, whether sent or not.
        Assert.Equal(("FL-1001", "Service Order", "Images: 2 | Videos: 0 | Signatures: 0"), ((string)rows["front.png"]["unitNo"], (string)rows["front.png"]["activity"], (string)rows["front.png"]["totalMediaDetails"]));
        // A window eight to nine days back leaves the new submission out.
        Assert.DoesNotContain(await Post("Reports/GetTransactionUploadStatus", Request(DateTime.UtcNow.AddDays(-9), DateTime.UtcNow.AddDays(-8))), r => (int)r["transactionId"] == submission.Id);
        // Posting without a session gets 401, so this report needs a sign-in.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/Reports/GetTransactionUploadStatus", Request(DateTime.UtcNow, DateTime.UtcNow))).StatusCode);
    }

    /// <summary>
    /// Checks that the worker writes one record per question for submitted transactions only, and
    /// that a second run replaces rather than adds.
    /// </summary>
    [Fact]
    public async Task The_background_worker_flattens_the_submissions_into_one_record_per_question()
    {
        // Submitted, so the worker flattens it.
        var submitted = await SubmissionAsync("Flattened check");
        // Saved with isSubmitted 0, so the worker leaves it out.
        var inProgress = await SubmissionAsync("Unfinished check", submitted: 0);
        // The worker is taken from the host's services, so it works on the same database as the
        // API.
        var worker = api.Factory.Services.GetRequiredService<BackgroundWorker>();
        List<(int Question, string Text, string Answer)> Records(int transactionId)
        {
            // Reads the flattened rows straight from the table, ordered by question id.
            using var connection = new SqlConnection(api.ConnectionString("eForms"));
            using var command = new SqlCommand("SELECT QuestionId, QuestionText, AnswerText FROM dbo.TrnTransactionRecords WHERE TransactionId = @Id ORDER BY QuestionId", connection);
            command.Parameters.AddWithValue("@Id", transactionId);
            connection.Open();
            using var reader = command.ExecuteReader();
            var records = new List<(int, string, string)>();
            while (reader.Read()) records.Add((reader.GetInt32(0), reader.GetString(1), reader.IsDBNull(2) ? null : reader.GetString(2)));
            return records;
        }
        // The first run writes the records; the second, just below, must not double them.
        worker.SaveJsonDataToSQLRecords();
        // Run again (as at every start): the records are replaced, not added.
        worker.SaveJsonDataToSQLRecords();
        // Read after both runs.
        var records = Records(submitted.Id);
        // The record holds the tyres question's id and text with the answer "No" given in
        // SubmissionAsync.
        Assert.Contains((submitted.Form.Tyres, "Tyres in good order?", "No"), records);
        // Distinct question ids equal the row count, so the second run left no duplicates.
        Assert.Equal(records.Count, records.Select(r => r.Question).Distinct().Count());
        // The unfinished transaction has no records.
        Assert.Empty(Records(inProgress.Id));
    }

    // W13
    [Fact]
    public async Task The_web_page_of_a_transactions_files_uploads_lists_and_deletes_them()
    {
        // The page works on a transaction saved through the API, found by its id.
        var submission = await SubmissionAsync("Web files check");
        var web = api.Web;
        // Each browser keeps its own cookies, so this one holds the signed-in session.
        using var browser = web.NewBrowser();
        // A successful login answers with a redirect.
        Assert.Equal(HttpStatusCode.Redirect, (await web.LoginAsync(browser, WebApiFixture.AdminUser, WebApiFixture.AdminPassword)).StatusCode);
        // The page is opened by trnID.
        string page = await browser.GetStringAsync($"DocumentUtility/Index?trnID={submission.Id}");
        Assert.Contains("Files of a transaction", page);
        // ContinueWith and Unwrap turn the response task into the body string, as all page actions
        // answer in plain text or JSON.
        Task<string> Form(string action, Dictionary<string, string> fields) =>
            browser.PostAsync("DocumentUtility/" + action, new FormUrlEncodedContent(fields)).ContinueWith(t => t.Result.Content.ReadAsStringAsync()).Unwrap();
        // One call announces both files by comma-separated names and types with their count; the
        // page answers "true".
        Assert.Equal("true", await Form("Upload", new() { ["fileName"] = "front.png,notes.txt", ["fileCount"] = "2", ["fileTypes"] = "image,text", ["fileTid"] = submission.Id.ToString() }));
        // Ceiling of half, so part 2 takes whatever is left after part 1.
        int size = (Photo.Length + 1) / 2;
        for (int part = 1; part <= 2; part++)
        {
            // Each part is posted with isSubmit false; the chunk name again follows name.part_N.M.
            var chunk = JToken.Parse(await Form("UploadChunks", new()
            {
                ["chunk"] = Convert.ToBase64String(Photo.Skip((part - 1) * size).Take(size).ToArray()), ["fileName"] = "front.png", ["chunkName"] = $"front.png.part_{part}.2",
                ["trnID"] = submission.Id.ToString(), ["fileId"] = "0", ["isSubmit"] = "false",
            }));
            // Each part is saved, as with the device's SaveChunks.
            Assert.True((bool)chunk["isCurrentChunckSaved"]);
        }
        // The text file in a single chunk with isSubmit true ends the upload.
        await Form("UploadChunks", new()
        {
            ["chunk"] = Convert.ToBase64String(Notes), ["fileName"] = "notes.txt", ["chunkName"] = "notes.txt.part_1.1", ["trnID"] = submission.Id.ToString(), ["fileId"] = "0", ["isSubmit"] = "true",
        });
        // The page's file list for the transaction.
        var files = JArray.Parse(await Form("GetFiles", new() { ["trnID"] = submission.Id.ToString() }));
        // notes.txt comes before front.png here, as in GetUploadedMediaFiles.
        Assert.Equal(new[] { "notes.txt", "front.png" }, files.Select(f => (string)f["filename"]));
        // The two parts were put together into the photo on disk.
        Assert.Equal(Photo, File.ReadAllBytes(submission.Folder + "/Image/front.png"));
        // Deleting removes the uploaded file and tells the page so; no session, no files.
        var front = files.Single(f => (string)f["filename"] == "front.png");
        // pid carries the file's id; the page answers "true" after deleting.
        Assert.Equal("true", await Form("DeleteFile", new() { ["pid"] = (string)front["fileId"], ["fileName"] = "front.png", ["transactionId"] = submission.Id.ToString() }));
        // The file leaves the disk.
        Assert.False(File.Exists(submission.Folder + "/Image/front.png"));
        // A fresh browser with no login, so no session cookie.
        using var stranger = web.NewBrowser();
        // Without a session the page answers "false" and accepts no announcement.
        Assert.Equal("false", await (await stranger.PostAsync("DocumentUtility/Upload", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["fileName"] = "x.png", ["fileCount"] = "1", ["fileTypes"] = "image", ["fileTid"] = submission.Id.ToString(),
        }))).Content.ReadAsStringAsync());
    }
}
