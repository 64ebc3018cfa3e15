/*
 * Serves the report-banner configuration screen and builds banner images that combine up to three
 * uploaded logos on a fixed base picture. Each action reads the signed-in user from the session
 * key "eFormsUser" and copies the tenant code and user name into instance fields. Those fields
 * feed the NLog start, end and exception entries and the payloads posted through RestClient to the
 * api/ReportLayout endpoints. Index renders the page with localized script messages, while
 * GetServiceCenterBanner and DeleteCurrentBanner forward their requests to the API. UploadBanner
 * calls createBanner, which sizes the logos with resizeLogoWidth, resizeLogoHeight and ResizeImage
 * before drawing them onto the base picture, and then posts the resulting bytes for storage.
 */
using eForms.Common;
using eForms.Logging;
using eForms.Model;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using eForms.Web.Common;
using eForms.Web.Models;
using Humanizer;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using System.Linq;
using System.Diagnostics;

namespace eForms.Web.Controllers
{
    /// <summary>
    /// Per-call state lives in instance fields (user, tenantCode, currentUser, addNLog,
    /// methodInput). Each action overwrites these at its start, so their values only describe the
    /// action currently running.
    /// </summary>
    public class ReportBannerConfigurationController : Controller
    {
        /// <summary>
        /// This field is static, so every instance of the controller shares it, and each
        /// constructor call replaces it with the injected accessor. _sessionContext reads through
        /// it, and every RestClient built here receives it.
        /// </summary>
        private static IHttpContextAccessor httpContextAccessor;
        private readonly MyConfiguration myConfiguration;
        private readonly IOptions<MyConfiguration> config;
        private readonly IWebHostEnvironment _environment;
        /// <summary>
        /// Built in the constructor from the accessor and the distributed cache.
        /// SetJavascriptMessages looks up every localized message through it.
        /// </summary>
        private GlobalLocalization glob;

        /// <summary>
        /// Resolves the session of the current HttpContext each time it is read, going through the
        /// static accessor rather than holding a session reference.
        /// </summary>
        private static ISession _sessionContext => httpContextAccessor.HttpContext.Session;

        /// <summary>
        /// Set by GetServiceCenterBanner, UploadBanner and DeleteCurrentBanner from the session
        /// JSON. Index declares a local variable with the same name instead, so this field stays
        /// null during Index.
        /// </summary>
        User user;
        EncryptQueryStringHelper _customQueryStringHelper;
        /// <summary>
        /// Filled by UploadBanner from MyConfiguration.ServiceUrl and copied into
        /// ViewData["ServiceUrl"]. It stays empty until then.
        /// </summary>
        private string Baseurl = "";
        // Fetch the tenant which initiated the call
        private string tenantCode = string.Empty;
        // Fetch the username which initiated the call
        private string currentUser = string.Empty;
        // Loads NLog properties
        private bool addNLog = false;
        // Define method parameters covered in current method
        private string methodInput = string.Empty;
        // Identifies which module performed tasks
        private string source = "Web";

        /// <summary>
        /// Stores the injected configuration and helpers. The catch only rethrows, so any exception
        /// from these assignments propagates unchanged (a null config, for example, fails at
        /// config.Value).
        /// </summary>
        public ReportBannerConfigurationController(IOptions<MyConfiguration> config, IHttpContextAccessor _httpContextAccessor, IDistributedCache distributedCache, EncryptQueryStringHelper customQueryStringHelper, IWebHostEnvironment IHostingEnvironment)
        {
            try
            {
                myConfiguration = config.Value;
                // Overwrites the static accessor that every instance shares.
                httpContextAccessor = _httpContextAccessor;
                glob = new GlobalLocalization(httpContextAccessor, distributedCache);
                _customQueryStringHelper = customQueryStringHelper;
                _environment = IHostingEnvironment;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Renders the banner page with an empty ReportBannerConfiguration. A missing session entry
        /// redirects to Login/Index before any logging. If the entry exists but deserializes to
        /// null, the page is still rendered, only without the user ViewBag values. compName is used
        /// only in the logged parameters. The search filter, module, company and page arguments are
        /// handed back unchanged through ViewBag.
        /// </summary>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "View" })]
        [HttpGet]
        [DecryptQueryString]
        public IActionResult Index(string compName, string searchFilter = "", string ModuleId = "", string Company = "", int page = 1)
        {
            try
            {
                ReportBannerConfiguration model = new ReportBannerConfiguration();

                var userJson = HttpContext.Session.GetString("eFormsUser");
                if (userJson != null)
                {
                    User user = JsonConvert.DeserializeObject<User>(userJson);
                    if (user != null)
                    {
                        // tenantCode and currentUser are assigned before the logging check because
                        // both NLog checks and the exception handler read them. In the following
                        // if, addNLog is assigned and tested in one expression, so it is true only
                        // when tenant logging and user tracing are both enabled.
                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        // Check NLog configuration to ensure logging is enabled or not
                        if (this.addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS))
                        {
                            // Pass all required parameters
                            methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), compName);
                            // Build the logging with required details for each method 
                            // Add Logger for Begining of method, setting intial default details as no modifications took place
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        // The user id, default company and default service center reach the view
                        // through ViewBag.
                        ViewBag.UserId = user.UserId;
                        ViewBag.DefComp = user.DefaultCompany;
                        ViewBag.DefSC = user.DefaultServCenter;
                    }
                }
                else
                {
                    return RedirectToAction("Index", "Login");
                }
                // Add Logger for ending of method
                if (this.addNLog)
                {
                    // The end entry is written only when the start entry was written, because both
                    // depend on the same addNLog value.
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                // This must run before View(model) so that ViewBag.JavascriptMsg is already set
                // when the view renders.
                SetJavascriptMessages();
                ViewBag.SearchFilter = searchFilter;
                ViewBag.ModuleId = ModuleId;
                ViewBag.Company = Company;
                ViewBag.Page = page;
                
                return View(model);
            }
            catch (Exception ex)
            {
                // The exception entry is gated by its own per-tenant check, independent of
                // addNLog. tenantCode is still empty here if the failure came before the session
                // was read.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // methodInput is empty when tracing was off or the failure came before the
                    // start entry, so the parameters are rebuilt for the exception entry.
                    if (methodInput == string.Empty) methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), compName);
                    string json = NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), json);
                }
                // A bare throw rethrows the original exception with its stack trace after logging.
                throw;
            }
        }

        // Fetches the banner saved for the selected service center
        public JsonResult GetServiceCenterBanner(string selectedSC, string company)
        {
            // Returns Json(null) when there is no session entry or it deserializes to null.
            // Otherwise it posts the tenant, user name, service center and company to the API and
            // returns the API's answer as JSON.
            try
            {
                var userJson = HttpContext.Session.GetString("eFormsUser");
                if (userJson != null)
                {
                    User user = JsonConvert.DeserializeObject<User>(userJson);
                    if (user != null)
                    {
                        this.user = user;
                        tenantCode = this.user.TenantCode;
                        currentUser = this.user.UserName;

                        // Check NLog configuration to ensure logging is enabled or not
                        if (this.addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS))
                        {
                            // Pass all required parameters
                            methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), selectedSC, company);
                            // Build the logging with required details for each method 
                            // Add Logger for Begining of method, setting intial default details as no modifications took place
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }
                        Dictionary<string, string> dicSearchCriteria = new Dictionary<string, string>();
                        dicSearchCriteria = new Dictionary<string, string>();
                        dicSearchCriteria.Add("tenantCode", this.user.TenantCode);
                        dicSearchCriteria.Add("currentUser", this.user.UserName);
                        dicSearchCriteria.Add("selectedSC", selectedSC);
                        dicSearchCriteria.Add("company", company);
                        // Serialized as a flat JSON object of strings, e.g.
                        // {"tenantCode":"T1","currentUser":"u1","selectedSC":"SC1","company":"C1"}.
                        string search_data = JsonConvert.SerializeObject(dicSearchCriteria);
                        RestClient client = new RestClient(httpContextAccessor);
                        string searchMakeRequestPost = client.MakeRequestPost(search_data, "api/ReportLayout/GetServiceCenterBanner", 100);
                        // The response body is read as a byte array. Json.NET accepts a base64
                        // string for a byte[] and gives null for a JSON null, which then goes back
                        // to the caller as Json(null).
                        byte[] result = JsonConvert.DeserializeObject<byte[]>(searchMakeRequestPost);
                        // Add Logger for ending of method
                        if (this.addNLog)
                        {
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                        }
                        return Json(result);
                    }
                    else
                    {
                        return Json(null);
                    }

                }
                else
                {
                    return Json(null);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // Same rebuild of the logged parameters as in Index, here with both arguments
                    // of this action.
                    if (methodInput == string.Empty) methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), selectedSC, company);
                    string json = NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), json);
                }
                throw;
            }
        }

        // Concerned when an certain user changes Company from dropdown
        public IActionResult ChangeComp(string compName)
        {
            try
            {
                // Renders the ServiceCenter view component with compName as its argument,
                // returning only that fragment instead of a full view.
                return ViewComponent("ServiceCenter", compName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a banner from up to three logos and posts it, with the selected companies and
        /// service centers, for storage. Without a session entry the result is {message="fail"}.
        /// Every other path that does not throw returns {message="success", Banner=...}. Banner is
        /// null when the list is null, no file was sent, or the session user deserialized to null;
        /// otherwise it holds the same bytes that were posted.
        /// </summary>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "View" })]
        public IActionResult UploadBanner(string companiesServiceCenters, IFormFile file, IFormFile file2, IFormFile file3)
        {
            ReportBannerConfiguration model = new ReportBannerConfiguration();
            try
            {
                // companiesServiceCenters is parsed before the session check, so malformed JSON
                // throws here and is logged through the exception path. A literal null yields a
                // null list.
                List<CompanyServiceCentre> compSCList = JsonConvert.DeserializeObject<List<CompanyServiceCentre>>(companiesServiceCenters);
                var userJson = HttpContext.Session.GetString("eFormsUser");
                if (userJson != null)
                {
                    User user = JsonConvert.DeserializeObject<User>(userJson);
                    if (user != null)
                    {
                        this.user = user;
                        tenantCode = this.user.TenantCode;
                        currentUser = this.user.UserName;

                        // Check NLog configuration to ensure logging is enabled or not
                        if (this.addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS))
                        {
                            // Pass all required parameters
                            methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), companiesServiceCenters, file, file2, file3);
                            // Build the logging with required details for each method 
                            // Add Logger for Begining of method, setting intial default details as no modifications took place
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        // If ServiceUrl is null, the ToString call throws here, before any image
                        // work starts.
                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = Baseurl;

                        // A banner is built only when the list parsed and at least one of the
                        // three files was posted. An empty list passes this check and then fails
                        // at compSCList[0].
                        if (compSCList != null && (file != null || file2 != null || file3 != null))
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                try
                                {
                                    // The base picture is read from
                                    // images/reportLayout/BaseBanner.png under the web root. If
                                    // the file provider has no physical path for it,
                                    // Image.FromFile receives null and throws.
                                    string RootPath = _environment.WebRootFileProvider.GetFileInfo("images/reportLayout/BaseBanner.png")?.PhysicalPath;
                                    Image image = Image.FromFile(RootPath);

                                    // createBanner draws onto this same Image object and returns
                                    // it, so resultedImage and image are one instance. Its
                                    // RawFormat is therefore the format the base file was decoded
                                    // from, and the saved bytes use that format.
                                    Image resultedImage = createBanner(image, file, file2, file3);

                                    // Save the modified image to the MemoryStream
                                    resultedImage.Save(ms, resultedImage.RawFormat);

                                    TemplateReport template = new TemplateReport();

                                    // Convert the modified image to a byte array
                                    byte[] resultedBytes = ms.ToArray();

                                    // Only the first entry's company is set on the model. The full
                                    // company and service-center list travels in CompSCList, and
                                    // ListServiceCenter is sent as null.
                                    model.Banner = resultedBytes;
                                    model.Company = compSCList[0].Company;
                                    model.TenantCode = this.user.TenantCode;
                                    model.ListServiceCenter = null;
                                    model.CreatedBy = Convert.ToString(user.UserId);
                                    model.CompSCList = compSCList;
                                    model.currentUser = this.user.UserName;

                                    // Calls API to insert data into database
                                    string SearchData = JsonConvert.SerializeObject(model);
                                    RestClient client = new RestClient(httpContextAccessor);
                                    // The whole model is posted, including the banner, which
                                    // Json.NET writes as a base64 string.
                                    string searchMakeRequestPost = client.MakeRequestPost(SearchData, "api/ReportLayout/InsertReportBannerConfiguration/", 100);
                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                                finally
                                {
                                    ms.Close();
                                    ms.Flush();
                                    ms.Dispose();
                                }
                                
                            }

                        }
                        
                    }
                    
                }
                else
                {
                    return new ObjectResult(new { message = "fail" });
                }
                // Add Logger for ending of method
                if (this.addNLog)
                {
                    // Reached both after a successful post and when no banner was built, so the
                    // end entry does not show whether anything was stored.
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return new ObjectResult(new { message = "success", Banner = model.Banner });
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty) methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), companiesServiceCenters, file, file2, file3);
                    string json = NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), json);
                }
                throw;
            }
        }

        /// <summary>
        /// Asks the API to remove the banner for the given companies and service centers.
        /// companiesServiceCenters is forwarded as the raw string without being parsed here, along
        /// with the tenant, user name and user id. Returns Json(null) when there is no usable
        /// session user; otherwise it returns the string the API response deserializes to.
        /// </summary>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "View" })]
        public JsonResult DeleteCurrentBanner(string companiesServiceCenters)
        {
            try
            {
                var userJson = HttpContext.Session.GetString("eFormsUser");
                if (userJson != null)
                {
                    User user = JsonConvert.DeserializeObject<User>(userJson);
                    if (user != null)
                    {
                        this.user = user;
                        tenantCode = this.user.TenantCode;
                        currentUser = this.user.UserName;

                        // Check NLog configuration to ensure logging is enabled or not
                        if (this.addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS))
                        {
                            // Pass all required parameters
                            methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), companiesServiceCenters);
                            // Build the logging with required details for each method 
                            // Add Logger for Begining of method, setting intial default details as no modifications took place
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }
                        Dictionary<string, string> dicSearchCriteria = new Dictionary<string, string>();
                        dicSearchCriteria.Add("tenantCode", this.user.TenantCode);
                        dicSearchCriteria.Add("currentUser", this.user.UserName);
                        dicSearchCriteria.Add("companiesServiceCenters", companiesServiceCenters);
                        // The user id travels as text because the payload is a dictionary of
                        // strings.
                        dicSearchCriteria.Add("userId", this.user.UserId.ToString());
                        string search_data = JsonConvert.SerializeObject(dicSearchCriteria);
                        RestClient client = new RestClient(httpContextAccessor);
                        string searchMakeRequestPost = client.MakeRequestPost(search_data, "api/ReportLayout/DeleteCurrentBannerForSC", 100);
                        // The body must hold a JSON string or null. A JSON object or array cannot
                        // be read as a string, so it throws and the exception path runs.
                        string result = JsonConvert.DeserializeObject<string>(searchMakeRequestPost);
                        // Add Logger for ending of method
                        if (this.addNLog)
                        {
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                        }
                        return Json(result);
                    }
                    else
                    {
                        return Json(null);
                    }

                }
                else
                {
                    return Json(null);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty) methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), companiesServiceCenters);
                    string json = NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), json);
                }
                throw;
            }
        }


        //Cancel current page and return to main page
        public IActionResult Cancel()
        {
            try
            {
                return RedirectToAction("Index", "Home");
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        /// <summary>
        /// Draws up to three logos onto the base image in place: the first at the left, the second
        /// centered and the third at the right, each 5 pixels from the top. The usable box is the
        /// base size minus 10 in each dimension, so a 600x100 base gives maxWidth 590 and maxHeight
        /// 90. A logo taller than maxHeight is first scaled to that height with its aspect ratio
        /// kept. If the widths then sum past maxWidth, they are shrunk. The image passed in is the
        /// one returned.
        /// </summary>
        private Image createBanner(Image baseImage, IFormFile file, IFormFile file2, IFormFile file3)
        {
            try
            {
                // Everything drawn through g changes baseImage itself. The three memory streams
                // stay open until drawing ends because an Image created with Image.FromStream
                // reads from its stream for as long as it is used.
                using (var g = Graphics.FromImage(baseImage))
                {
                    using (MemoryStream ms1 = new MemoryStream())
                    using (MemoryStream ms2 = new MemoryStream())
                    using (MemoryStream ms3 = new MemoryStream())
                    {
                        int maxWidth = baseImage.Width - 10;
                        int maxHeight = baseImage.Height - 10;

                        Image img1 = null, img2 = null, img3 = null;
                        // Widths and heights stay 0 for a missing file, so an empty slot adds
                        // nothing to totalWidth.
                        int img1Width = 0, img1Height = 0, img2Width = 0,img2Height = 0,img3Width=0,img3Height = 0;
                        // These flags record which of the three slots hold a logo. The later
                        // sizing and drawing steps test the flags, not the images.
                        bool img1UploadStatus=false, img2UploadStatus=false, img3UploadStatus= false;

                        if (file != null)
                        {
                            file.CopyTo(ms1);
                            img1 = Image.FromStream(ms1);
                            img1UploadStatus = true;
                            img1Width = img1.Width;
                            img1Height = img1.Height;
                            // Example: a 200x180 logo with maxHeight 90 becomes 100x90 through
                            // resizeLogoWidth. A logo no taller than maxHeight keeps its own size
                            // here.
                            if (img1.Height > maxHeight)
                            {
                                img1Width = resizeLogoWidth(maxHeight, img1Width, img1Height);
                                img1Height = maxHeight;
                            }
                        }

                        if (file2 != null)
                        {
                            file2.CopyTo(ms2);
                            img2 = Image.FromStream(ms2);
                            img2UploadStatus = true;
                            img2Width = img2.Width;
                            img2Height = img2.Height;
                            if (img2.Height > maxHeight)
                            {
                                img2Width = resizeLogoWidth(maxHeight, img2Width, img2Height);
                                img2Height = maxHeight;
                            }
                        }

                        if (file3 != null)
                        {
                            file3.CopyTo(ms3);
                            img3 = Image.FromStream(ms3);
                            img3UploadStatus= true;
                            img3Width = img3.Width;
                            img3Height = img3.Height;
                            if (img3.Height > maxHeight)
                            {
                                img3Width = resizeLogoWidth(maxHeight, img3Width, img3Height);
                                img3Height = maxHeight;
                            }

                        }

                        // This is the sum of the widths after the height limit. Horizontal
                        // shrinking happens only when it exceeds maxWidth.
                        int totalWidth = img1Width + img2Width + img3Width;

                        if (totalWidth > maxWidth)
                        {
                            // overflow is the excess divided by the number of logos present, using
                            // integer division, so each logo's share drops the remainder. Example:
                            // widths 300, 250 and 200 against maxWidth 590 leave an excess of 160,
                            // and overflow is 53.
                            int overflow = 0;
                            if (img1UploadStatus && img2UploadStatus && img3UploadStatus)
                            {
                                overflow =(totalWidth - maxWidth)/3;
                            }
                            else if ((img1UploadStatus && img2UploadStatus) || (img1UploadStatus && img3UploadStatus) || (img3UploadStatus && img2UploadStatus))
                            {
                                overflow = (totalWidth - maxWidth) / 2;
                            }
                            else if (img1UploadStatus || img2UploadStatus || img3UploadStatus)
                            {
                                overflow = totalWidth - maxWidth;
                            }
                            // The overflow is split equally unless a logo is too narrow to give its
                            // share; then every logo is scaled to the banner width.
                            bool equalSplit = (!img1UploadStatus || img1Width > overflow) && (!img2UploadStatus || img2Width > overflow) && (!img3UploadStatus || img3Width > overflow);


                            // Equal split example: widths 300, 250 and 200 with overflow 53 become
                            // 247, 197 and 147, and a 300x90 logo at width 247 becomes 74 high.
                            // Proportional example: widths 40 and 700 give overflow 75, which the
                            // 40-pixel logo cannot give up, so each becomes width*590/740, that is
                            // 31 and 558. Because equalSplit needs every width to exceed overflow,
                            // no width in that branch drops below 1.
                            if (img1UploadStatus)
                            {
                                // The product is computed in long so that width*maxWidth cannot
                                // overflow int before the division. Math.Max keeps a tiny logo at
                                // least 1 pixel wide.
                                int newWidth = equalSplit ? img1Width - overflow : Math.Max(1, (int)((long)img1Width * maxWidth / totalWidth));
                                img1Height = resizeLogoHeight(newWidth, img1Width, img1Height);
                                img1Width = newWidth;
                            }

                            if (img2UploadStatus)
                            {
                                int newWidth = equalSplit ? img2Width - overflow : Math.Max(1, (int)((long)img2Width * maxWidth / totalWidth));
                                img2Height = resizeLogoHeight(newWidth, img2Width, img2Height);
                                img2Width = newWidth;
                            }

                            if (img3UploadStatus)
                            {
                                int newWidth = equalSplit ? img3Width - overflow : Math.Max(1, (int)((long)img3Width * maxWidth / totalWidth));
                                img3Height = resizeLogoHeight(newWidth, img3Width, img3Height);
                                img3Width = newWidth;

                            }
                        }


                        // Each logo is resampled to its final size by ResizeImage and only then
                        // drawn at that same size.
                        if (img1UploadStatus)
                        {
                            System.Drawing.Bitmap newImage1 = ResizeImage(img1, img1Width, img1Height);
                            g.DrawImage(newImage1, 5, 5, img1Width, img1Height);
                        }


                        if (img2UploadStatus)
                        {
                            System.Drawing.Bitmap img2New = ResizeImage(img2, img2Width, img2Height);
                            // Centered within 0..maxWidth, not within the full base width. With
                            // maxWidth 590 and width 197, the logo starts at x=196.
                            int centerX = (maxWidth - img2Width) / 2;
                            g.DrawImage(img2New, centerX, 5, img2Width, img2Height);

                        }


                        if (img3UploadStatus)
                        {
                            System.Drawing.Bitmap img3New = ResizeImage(img3, img3Width, img3Height);
                            // The right logo ends at maxWidth, 10 pixels inside the base's right
                            // edge. With width 147 on a 600-wide base, it starts at x=443.
                            int rightEdge = maxWidth - img3Width;
                            g.DrawImage(img3New, rightEdge, 5, img3Width, img3Height);

                        }

                    }
                }
                return baseImage;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Returns a new bitmap of exactly width by height, with the whole source image stretched
        /// to fill it, so the aspect ratio is whatever the caller's sizes imply. SourceCopy
        /// replaces destination pixels instead of blending with them, and the bicubic and
        /// high-quality settings choose smoother resampling at a higher cost. width and height must
        /// be positive, because Bitmap rejects a zero size.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            try
            {
                var destRect = new Rectangle(0, 0, width, height);
                var destImage = new Bitmap(width, height);

                // A JPG without a density unit reports 0 dpi under libgdiplus: the new bitmap keeps its own 96 dpi then, as on Windows.
                if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                    destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

                using (var graphics = Graphics.FromImage(destImage))
                {
                    graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                    using (var wrapMode = new ImageAttributes())
                    {
                        // TileFlipXY makes the resampler mirror the edge pixels instead of
                        // sampling empty space past the border, which keeps a faint halo off the
                        // logo's edges.
                        wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                        graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                    }
                }

                return destImage;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }


        /// <summary>
        /// Returns the width that keeps the w:h ratio when the height becomes baseHeight.
        /// Convert.ToInt32 rounds the float to the nearest integer, with halves going to even.
        /// Example: 400x300 at height 90 gives a rate of 1.333 and a width of 120. The parameters w
        /// and h are reassigned locally, so only the return value matters.
        /// </summary>
        private int resizeLogoWidth(int baseHeight, int w, int h)
        {
            try
            {
                float rate = (float)w / (float)h;
                h = baseHeight;
                w = Convert.ToInt32(h * rate);
                return w;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The counterpart of resizeLogoWidth: returns the height that keeps the w:h ratio at width
        /// baseWidth. Example: 700x70 at width 558 gives a rate of 10 and a height of 55.8, which
        /// rounds to 56.
        /// </summary>
        private int resizeLogoHeight(int baseWidth, int w, int h)
        {
            try
            {
                float rate = (float)w / (float)h;
                w = baseWidth;
                h = Convert.ToInt32(w / rate);
                return h;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Concerned of localization for Javascripts (Added on various scripts)
        public void SetJavascriptMessages()
        {
            // Builds one script block that assigns each localized message to a script variable
            // named after its resource key, such as SelCompMsg="text";, and stores it in
            // ViewBag.JavascriptMsg. Each value comes from glob.GetCultureValue with the same key.
            // Adding a message means adding another key, lookup and append group. Only Index calls
            // this method, so the other actions leave ViewBag.JavascriptMsg unset.
            try
            {
                var msgKey = string.Empty;
                var msgVal = string.Empty;
                StringBuilder strScriptOptions = new StringBuilder();

                msgKey = "SelCompMsg";
                msgVal = glob.GetCultureValue("SelCompMsg");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "SelSCMsg";
                msgVal = glob.GetCultureValue("SelSCMsg");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "SelectImgMsg";
                msgVal = glob.GetCultureValue("SelectImgMsg");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "FileExtMsg";
                msgVal = glob.GetCultureValue("FileExtMsg");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "SelectAll";
                msgVal = glob.GetCultureValue("SelectAll");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "UnSelectAll";
                msgVal = glob.GetCultureValue("UnSelectAll");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "FirstSelImg";
                msgVal = glob.GetCultureValue("FirstSelImg");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "BannerDeleteSuccessMsg";
                msgVal = glob.GetCultureValue("BannerDeleteSuccessMsg");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "BannerUploadSuccessMsg";
                msgVal = glob.GetCultureValue("BannerUploadSuccessMsg");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "FailedBanner";
                msgVal = glob.GetCultureValue("FailedBanner");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                msgKey = "DeleteBannerFailed";
                msgVal = glob.GetCultureValue("DeleteBannerFailed");
                strScriptOptions.Append(msgKey + "=" + "\"" + msgVal + "\"" + ";");

                // The extra ';' before the closing tag is an empty statement after the last
                // assignment.
                ViewBag.JavascriptMsg = "<script>" + strScriptOptions.ToString() + ";" + "</script>";
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
