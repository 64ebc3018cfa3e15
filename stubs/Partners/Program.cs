// Stands in for the outside services eForms calls: one HTTP port (a path prefix per service) and one SMTP port.
// dotnet run --project stubs/Partners [-- --urls http://127.0.0.1:5090 --smtp-port 25 --mail <folder> --ejob <connection string>]
using System.Reflection;
using eForms.Stubs.Partners;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5090");
}
// The ERP sign-off client's address names port 8312 (erp-host.example, which the hosts file points at 127.0.0.1).
builder.WebHost.UseUrls(builder.Configuration["urls"] + $";http://127.0.0.1:{ErpSignOff.Port}");
string mailFolder = builder.Configuration["mail"]
    ?? Path.Combine(typeof(MailStore).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProjectDir").Value, "mail");
int smtpPort = int.Parse(builder.Configuration["smtp-port"] ?? "25");

builder.Services.AddSingleton(new MailStore(mailFolder));
builder.Services.AddHostedService(sp => new SmtpSink(sp.GetRequiredService<MailStore>(), smtpPort, sp.GetRequiredService<ILogger<SmtpSink>>()));
// The eServiceJob document job reads its queue in the eServiceJob database of the SQL Server stand-in.
builder.Services.AddHostedService(sp => new EServiceJob(builder.Configuration["ejob"] ?? "Server=127.0.0.1,14330;Database=eServiceJob;User Id=sa;Password=sa;Encrypt=False;",
    sp.GetRequiredService<ILogger<EServiceJob>>()));
// The callers read replies with Newtonsoft.Json, and the licence reply is read through `dynamic`, which is
// case-sensitive: keep the property names as written.
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

var app = builder.Build();
MailStore.Map(app);
Partners.Map(app);
EInspectionPlus.Map(app);
BdeIntegrator.Map(app);
Idm.Map(app);
ErpSignOff.Map(app);
app.Run();
