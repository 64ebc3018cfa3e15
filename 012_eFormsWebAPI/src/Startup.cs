/*
 * Configures the web host in two steps that the ASP.NET Core host runs in order: ConfigureServices
 * registers services, then Configure builds the request pipeline. ConfigureServices sets up open
 * CORS, Newtonsoft JSON controllers, and JWT bearer authentication whose signing key is built per
 * token from its key id plus a configured secret. It also registers the local EF context, one
 * repository per listed entity and the managers, then loads a native wkhtmltox library that
 * matches the process bitness. Outside Development, Configure re-reads buffered request bodies on
 * failure to find a tenant code. It then logs the exception either to that tenant's database or to
 * a remote audit service, writing the returned CustomError as JSON.
 */
using eForms.Common;
using eForms.Data.Local.Models;
using eForms.ErrorHandling;
using eForms.FormTransaction;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Data.Common;
using eForms.Data.Local;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Diagnostics;
using System.Net.Http;
using System.Net;
using Microsoft.Extensions.Logging;

namespace eForms.WebAPI
{
    public class Startup
    {
        /// <summary>
        /// The host supplies the configuration; both ConfigureServices and Configure read their
        /// settings from it.
        /// </summary>
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Every setting used here comes from the "DefaultSettings" section: JWT issuer and key,
        /// connection strings, the local-logging flag and the NLog connection string.
        /// </summary>
        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            // The policy name must match the UseCors("AllowAll") call in Configure; it accepts any
            // origin, HTTP method and header.
            services.AddCors(o => o.AddPolicy("AllowAll", builder =>
            {
                builder.AllowAnyOrigin()
                .AllowAnyMethod()
                .AllowAnyHeader();
            }));
            // With Ignore, Newtonsoft skips a reference that would loop back into an object
            // already being written instead of throwing a serialization exception.
            services.AddControllers().AddNewtonsoftJson(options =>
            options.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore);

            // "Bearer" is the same string as JwtBearerDefaults.AuthenticationScheme, which the
            // default authorization policy below names.
            services.AddAuthentication("Bearer")
                .AddJwtBearer(cfg =>
                {
                    // RequireHttpsMetadata false lets metadata be fetched over plain HTTP, and
                    // SaveToken keeps the raw token in the authentication properties for later
                    // retrieval.
                    cfg.RequireHttpsMetadata = false;
                    cfg.SaveToken = true;
                    // Issuer and audience are both checked against the same JwtIssuer value, so a
                    // token must carry it in both claims. ClockSkew of zero enforces expiry
                    // exactly, without the default five-minute grace.
                    cfg.TokenValidationParameters = new TokenValidationParameters
                    {
                        ValidIssuer = Configuration.GetSection("DefaultSettings")["JwtIssuer"],
                        ValidAudience = Configuration.GetSection("DefaultSettings")["JwtIssuer"],
                        IssuerSigningKeyResolver = (token, securityToken, kid, validationParameters) =>
                        {
                            // The key bytes are the UTF-8 text of the token's kid followed by
                            // JwtKey; for example, kid "abc" with JwtKey "K" gives the bytes of
                            // "abcK". A token with no kid gets an empty key list, so its signature
                            // cannot be validated.
                            var securityKeys = new List<SecurityKey>();
                            if (kid != null)
                            {
                                SymmetricSecurityKey signingKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(kid + Configuration.GetSection("DefaultSettings")["JwtKey"]));
                                securityKeys.Add(signingKey);
                            }
                            return securityKeys;
                        },
                        ClockSkew = TimeSpan.Zero
                    };
                    // On a failed validation, the error description is added to the
                    // WWW-Authenticate header of the 401 response.
                    cfg.IncludeErrorDetails = true;
                });

            services.AddAuthorization(options =>
            {
                // A plain [Authorize] attribute then requires a user authenticated by the JWT
                // bearer scheme.
                options.DefaultPolicy = new AuthorizationPolicyBuilder(
                    JwtBearerDefaults.AuthenticationScheme)
                    .RequireAuthenticatedUser().Build();
            });
            services.AddHttpContextAccessor();
            // Endpoint routing has to be off for app.UseMvc in Configure; with it on, UseMvc
            // throws at startup.
            services.AddMvc(options =>
            {
                options.EnableEndpointRouting = false;
            });
            services.AddDistributedMemoryCache();
            services.TryAddSingleton<IHttpContextAccessor, HttpContextAccessor>();
            // Binds DefaultSettings to IOptions<DefaultSetting>, which Configure receives as a
            // parameter and from which it reads the audit service URL.
            services.Configure<DefaultSetting>(Configuration.GetSection("DefaultSettings"));
            services.AddDbContext<LocalDbContext>();
            services.AddScoped(typeof(LocalDbContext));
            // Consumers that ask for the base DbContext receive a LocalDbContext, one per request
            // scope.
            services.AddScoped<DbContext, LocalDbContext>();
            #region Repository

            // Repositories are registered as closed generic types, one per entity, so a
            // GenericRepository for an entity not listed here cannot be resolved.
            services.AddScoped(typeof(LocalRepository));
            services.AddScoped(typeof(GenericRepository<MstApplicationConfiguration>));

            #region AccountController
            services.AddScoped(typeof(GenericRepository<MstUser>));
            services.AddScoped(typeof(GenericRepository<MstNotificationTemplate>));
            services.AddScoped(typeof(GenericRepository<MstRole>));
            services.AddScoped(typeof(GenericRepository<MstRoleAuthorization>));
            services.AddScoped(typeof(GenericRepository<MstRoleMenu>));

            #endregion

            services.AddScoped(typeof(GenericRepository<MstCustomError>));
            services.AddScoped(typeof(GenericRepository<MstCompanyAndServiceCenterDetail>));
            services.AddScoped(typeof(GenericRepository<MstCompanyConfiguration>));
            services.AddScoped(typeof(GenericRepository<TrnExceptionHandling>));

            services.AddScoped(typeof(GenericRepository<MstMenu>));
            services.AddScoped(typeof(GenericRepository<MstEmployeeImage>));
            services.AddScoped(typeof(GenericRepository<TrnNotifSetup>));
            services.AddScoped(typeof(GenericRepository<TrnNotifSetupAdvanced>));
            services.AddScoped(typeof(GenericRepository<TrnNotifTemplateSetup>));
            services.AddScoped(typeof(GenericRepository<MstAuthorizedApps>));
            services.AddScoped(typeof(GenericRepository<MstFunctionalPointMapping>));
            services.AddScoped(typeof(GenericRepository<MstEnumData>));
            services.AddScoped(typeof(GenericRepository<MstOTPUserDetails>));
            services.AddScoped(typeof(GenericRepository<TrnOTPHistory>));

            #endregion

            #region Manager

            // Managers are scoped, one instance per request, except the few registered as
            // singletons below, which live for the whole process.
            services.AddScoped(typeof(UserManager));
            services.AddScoped(typeof(AppConfigManager));
            services.AddScoped(typeof(NotificationTemplateManager));
            services.AddScoped(typeof(RoleManager));
            services.AddScoped(typeof(RoleAuthorizationManager));
            services.AddScoped(typeof(OTPUserManager));
            services.AddScoped(typeof(CustomErrorManager));
            services.AddScoped(typeof(ComServCentrManager));
            services.AddScoped(typeof(CompanyConfigManager));
            services.AddScoped(typeof(LocalizationManager));
            services.AddScoped(typeof(ErrorLogManager));
            services.AddScoped(typeof(MenuManager));
            services.AddSingleton(typeof(BackgroundWorker));
            services.AddScoped(typeof(EmployeeImageManager));
            services.AddScoped(typeof(EmployeeManager));
            services.AddScoped(typeof(CommonManager));
            services.AddScoped(typeof(TemplateSetUpManager));
            services.AddScoped(typeof(NotificationSetUpManager));
            services.AddScoped(typeof(AuthorizedAppsManager));
            services.AddSingleton(typeof(DeactivateServiceCenterManager));
            services.AddScoped(typeof(TransactionManager));
            services.AddSingleton(typeof(AzureADConfigurationManager));
            #endregion
            // Both checks must hold to choose "64Bit"; a 32-bit process on a 64-bit OS still gets
            // "32Bit", matching the native DLL it can load.
            var architecture = "32Bit";
            if (Environment.Is64BitProcess && IntPtr.Size == 8)
            {
                architecture = "64Bit";
            }
            // Loads DinkToPdf/<arch>/libwkhtmltox.dll relative to the current working directory,
            // so starting the process from another directory changes where the file is looked for.
            var context = new CustomAssemblyLoadContext();
            context.LoadUnmanagedLibrary(Path.Combine(Directory.GetCurrentDirectory(), "DinkToPdf", architecture, "libwkhtmltox.dll"));
        }

        /// <summary>
        /// The host injects these parameters after ConfigureServices has run, so
        /// IOptions&lt;DefaultSetting&gt; already holds the bound section.
        /// </summary>
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILoggerFactory loggerFactory, IHttpContextAccessor httpContextAccessor, IOptions<DefaultSetting> defaultSetting)
        {
            // Sets the NLog global context value before the pipeline is built, so layouts that
            // reference it get the tenant connection string.
            NLog.GlobalDiagnosticsContext.Set("tenantconnectionString", Configuration.GetSection("DefaultSettings")["DefaultConnectionString"]);
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                // Registered ahead of the exception handler so every request body becomes
                // rewindable; EnableBuffering(2048) keeps up to 2048 bytes in memory and spills
                // larger bodies to a temporary file.
                app.Use(async (context, next) =>
                {
                    context.Request.EnableBuffering(2048);
                    await next();
                });

                app.UseExceptionHandler(options =>
                {
                    options.Run(
                    async context =>
                    {

                        // The tenant code is resolved in order: TenantCode or tenantCode from a
                        // JSON body, then the last URL segment, then a fixed default.
                        var tenantCode = "";
                        var userName = "test";
                        JObject o = null;
                        string body = "";
                        // Model binding has usually read the body to its end already, so the
                        // handler rewinds it before reading.
                        context.Request.Body.Position = 0;
                        if (context.Request.Body.CanSeek)
                        {
                            context.Request.Body.Seek(0, SeekOrigin.Begin);
                            // leaveOpen is true so that disposing the reader does not close the
                            // request body stream.
                            using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8, true, 1024, true))
                            {
                                body = await reader.ReadToEndAsync();
                            }
                            if (!string.IsNullOrWhiteSpace(body))
                            {
                                o = JObject.Parse(body);

                                // The PascalCase property is checked first; camelCase is used only
                                // when TenantCode is absent.
                                if (o.GetValue("TenantCode") != null)
                                    tenantCode = Convert.ToString(o.GetValue("TenantCode"));
                                else if (o.GetValue("tenantCode") != null)
                                    tenantCode = Convert.ToString(o.GetValue("tenantCode"));
                            }
                        }

                        if (tenantCode == null || tenantCode == "")
                        {
                            // The last path segment becomes the tenant: "/api/Form/Save/ACME"
                            // gives "ACME", while a path ending in "/" gives "" and falls through
                            // to the default.
                            string url =String.Concat(context.Request.Path);
                            tenantCode = url.Substring(url.LastIndexOf('/') + 1); 
                        }

                        if (tenantCode == null || tenantCode == "")
                        {
                            tenantCode = "eFormsBrirazoDev";
                        }


                        // Only the exact lowercase string "true" selects local logging; "True" or
                        // a missing key takes the remote audit branch.
                        var ExceptionLogInLocalDB = Configuration.GetSection("DefaultSettings")["ExceptionLogInLocalDB"];
                        if (ExceptionLogInLocalDB == "true")
                        {
                            var conSetting = new ConnectionSetting();
                            // The repository and manager are built by hand around a context for
                            // the resolved tenant rather than taken from DI, so the log row lands
                            // in that tenant's database.
                            var _ErrorLogRepo = new GenericRepository<TrnExceptionHandling>(conSetting.SetContext(tenantCode));
                            var _ErrorLogManager = new ErrorLogManager(_ErrorLogRepo);
                            context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                            context.Response.ContentType = "text/html";

                            // The feature carries the original exception; if it is absent, the
                            // client gets a 500 with an empty body.
                            var ex = context.Features.Get<IExceptionHandlerFeature>();
                            if (ex != null)
                            {
                                ExceptionHandling exception = new ExceptionHandling();
                                exception.Source = ex.Error.Source;
                                exception.Message = ex.Error.Message;
                                exception.StackTrace = ex.Error.StackTrace;
                                exception.ExceptionType = ex.Error.GetType().ToString();
                                exception.ProcedureName = "";
                                exception.Referrer = context.Request.Host.ToString() + context.Request.Path;
                                exception.CreatedBy = userName;
                                exception.CreatedOn = DateTime.UtcNow;
                                // RequestData stores the parsed JSON re-serialized, or an empty
                                // string when no body was read.
                                exception.RequestData = o != null ? o.ToString() : "";
                                exception.TenantCode = tenantCode;
                                exception.SystemErrorCode = ex.Error.HResult.ToString();

                                // The CustomError returned by Add becomes the JSON response body.
                                CustomError response = _ErrorLogManager.Add(exception);
                                await context.Response.WriteAsync(JsonConvert.SerializeObject(response));
                            }
                        }
                        else
                        {
                            context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                            context.Response.ContentType = "text/html";

                            var ex = context.Features.Get<IExceptionHandlerFeature>();
                            if (ex != null)
                            {

                                // The remote audit record fills only the exception details, the
                                // user name and a UTC timestamp; the other fields are fixed empty
                                // or zero values.
                                ExceptionAudit exception = new ExceptionAudit();
                                exception.ApplicationName ="eForms";
                                exception.ErrorMessage = ex.Error.Message;
                                exception.ErrorCode = "";
                                exception.SystemErrorCode = ex.Error.HResult.ToString();
                                exception.StackTrace = ex.Error.StackTrace;
                                exception.ExceptionType = ex.Error.GetType().ToString();
                                exception.ExceptionSource = ex.Error.Source;
                                exception.LogID = 0;
                                exception.MessagePayload = "";
                                exception.OtherDetails = "";
                                exception.ServiceCenter = "";
                                exception.Severity = 0;
                                exception.ApplicationUserName = userName;
                                exception.Company = "";
                                exception.CreatedDate = DateTime.UtcNow;
                                exception.Device = "";
                                exception.CustomerName = "";
                                exception.Environment = "";
                                exception.Culture = "en-US";

                                CustomError response = new CustomError();
                                string auditLogJson = JsonConvert.SerializeObject(exception);
                                StringContent auditContent = new StringContent(auditLogJson, Encoding.UTF8, "application/json");
                                using var httpClientHandler = new HttpClientHandler();
                                using (var client = new HttpClient(httpClientHandler))
                                {
                                    var baseaddress = defaultSetting.Value.eHappinessServiceUrl;
                                    client.BaseAddress = new Uri(baseaddress);
                                    client.DefaultRequestHeaders.Clear();
                                    // The relative path is combined with BaseAddress, and .Result
                                    // waits synchronously for the reply. On a non-success status
                                    // nothing is written, so the client gets a 500 with no body.
                                    HttpResponseMessage auditResponse = client.PostAsync("/api/Exceptionlog/Add/eServiceXappsAudit", auditContent).Result;
                                    if (auditResponse.IsSuccessStatusCode)
                                    {
                                        string result = auditResponse.Content.ReadAsStringAsync().Result;
                                        response = JsonConvert.DeserializeObject<CustomError>(result);
                                        await context.Response.WriteAsync(JsonConvert.SerializeObject(response));
                                    }
                                }
                            }
                        }

                    });
                });
            }
            // Static files come before authentication, so they are served without a token.
            app.UseStaticFiles();

            // CORS and authentication must precede UseMvc so that controllers see the CORS headers
            // and the authenticated user.
            app.UseCors("AllowAll");
            app.UseAuthentication();
            app.UseMvc();
            // Sets the NLog variable that holds the database connection string once the pipeline
            // is built.
            NLog.LogManager.Configuration.Variables["nlogconnectionstring"] = Configuration.GetSection("DefaultSettings")["NLogConnectionString"];
        }
    }
}
