// Stands in for the eInspectionPlus Web API: client sign-in, report notifications, unit configuration and the inspection app settings.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace eForms.Stubs.Partners;

public static class EInspectionPlus
{
    /// <summary>The client applications allowed to sign in (settings eInspectionPlusClientId, ClientSecretKey, TenantCode).</summary>
    private static readonly (string ClientId, string ClientSecretKey, string TenantCode, string UserName)[] Clients =
    {
        ("eforms-demo", "eforms-demo-secret", "DEMO", "eforms.integration"),
    };

    private static readonly ConcurrentDictionary<string, string> Tokens = new();

    /// <summary>Units with their configuration, by eInspectionPlus tenant; FL-1002 is out on rental contract RC-5001.</summary>
    private static readonly (string TenantCode, EquipmentConfiguration Unit)[] Units =
    {
        ("DEMO", new EquipmentConfiguration("CFG-EFG220-STD", "FL-1001", "EFG-220", "Electric forklift 2.0 t", "SN220-0451", "Forklift", "Electric counterbalance forklift, 2.0 t", "MH", "Material handling", "MFR01", "Demo Lift Works", "In yard", "Active", "100", "Own fleet", "C-2001", "Northwind Logistics", "Harbour Road 12, 2000 Antwerp", "+32 3 555 01 01", "No", "", "Yes", "WH", "Warehouse equipment")),
        ("DEMO", new EquipmentConfiguration("CFG-ETV216-MAST", "FL-1002", "ETV-216", "Reach truck 1.6 t", "SN216-0783", "Reach truck", "Reach truck, 1.6 t, triplex mast", "MH", "Material handling", "MFR01", "Demo Lift Works", "At customer", "Active", "100", "Rental fleet", "C-2002", "Contoso Warehousing", "Dock Street 4, 9000 Ghent", "+32 9 555 02 02", "No", "", "No", "WH", "Warehouse equipment")),
        ("DEMO", new EquipmentConfiguration("CFG-QAS60-STD", "GEN-2001", "QAS-60", "Generator 60 kVA", "SN60-1190", "Generator", "Mobile generator, 60 kVA", "PW", "Power", "MFR02", "Demo Power Systems", "In yard", "Active", "100", "Own fleet", "", "", "", "", "No", "", "Yes", "PG", "Power generation")),
    };

    private static readonly Dictionary<string, object> Rentals = new(StringComparer.OrdinalIgnoreCase)
    {
        ["FL-1002"] = new
        {
            RentalOrderHeader = new[] { new { ContractNo = "RC-5001", CustomerName = "Contoso Warehousing", CustomerCode = "C-2002", PlannedStartDate = new DateTime(2025, 1, 6), PlannedEndDate = new DateTime(2025, 12, 19), Status = "Active", TotalRecords = 1.0 } },
            RentalOrderLines = new[] { new { Model = "ETV-216", ModelDesc = "Reach truck 1.6 t", Manufacturer = "MFR01", StockNo = "FL-1002", SerialNo = "SN216-0783", LineStatus = "Delivered", PlannedDeliveryDate = new DateTime(2025, 1, 6), TotalRecords = 1.0, PositionNo = "10", SequenceNo = "1", ItemType = "Equipment", ChargeCode = "RENT-M", Description = "Monthly rental", ConfigurationCode = "CFG-ETV216-MAST", FleetStatus = "Rental fleet", MeterReading = "1240", RentReady = "No", Company = "100" } },
            isIntegratorError = false,
            integratorError = "",
        },
    };

    private static readonly InspApplicationConfiguration[] AppConfigurations =
    {
        new(1, "PhotoRequiredForDamage", "true", "A photo is required for every damaged item", "Inspection", new DateTime(2025, 1, 2), "admin", null, null, "DEMO", "", false, 1),
        new(2, "MaxPhotosPerQuestion", "5", "Most photos that one question takes", "Inspection", new DateTime(2025, 1, 2), "admin", null, null, "DEMO", "", false, 2),
    };

    private static readonly (string TenantCode, object Point)[] FunctionalPoints =
    {
        ("DEMO", new { FunctionalPointNo = 1, FunctionalPointDesc = "Check-out", IsAllowForAbsentEqp = false, IsVisible = true }),
        ("DEMO", new { FunctionalPointNo = 2, FunctionalPointDesc = "Check-in", IsAllowForAbsentEqp = true, IsVisible = true }),
    };

    private static readonly (string TenantCode, object Authorisation)[] SOAuthorization =
    {
        ("DEMO", new { Company = "100", ActivityName = "Delivery inspection", ActivityNo = 1, IsAuthorized = true }),
        ("DEMO", new { Company = "100", ActivityName = "Return inspection", ActivityNo = 2, IsAuthorized = false }),
    };

    public record SignIn(string ClientId, string ClientSecretKey, string TenantCode);
    public record ConfigurationRequest(string TenantCode, string UnitNo, string Company, string CustomerCode, string EmployeeCode, string UserName);
    public record EquipmentConfiguration(string ConfigurationCode, string UnitNo, string ModelCode, string ModelDesc, string SerialNo, string EquipmentType,
        string Description, string ProductCategory, string ProductCategoryDesc, string Manufacturer, string ManufacturerDesc, string PhysicalStatus,
        string Status, string Company, string FleetStatus, string CustomerCode, string CustomerName, string CustomerAddress, string CustomerPhone,
        string IsTradeUnit, string OldUnitNo, string RentReady, string ProductLine, string ProductLineDesc);
    public record InspApplicationConfiguration(int ConfigurationId, string Key, string Value, string Description, string GroupName, DateTime CreatedOn,
        string CreatedBy, DateTime? ModifiedOn, string ModifiedBy, string TenantCode, string EnumData, bool IsEETSettings, int OrderSequence);

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/einspection");

        // User/Authenticate/ (TransactionManager.AuthoriseInspectionSecretKey): a known client gets a bearer token
        // and its user name; anything else gets 401.
        api.MapPost("/User/Authenticate", (SignIn signIn) =>
        {
            var client = Clients.FirstOrDefault(c => c.ClientId == signIn.ClientId && c.ClientSecretKey == signIn.ClientSecretKey && c.TenantCode == signIn.TenantCode);
            if (client.ClientId == null)
            {
                return Results.Json("Invalid client id, secret key or tenant code.", statusCode: StatusCodes.Status401Unauthorized);
            }
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            Tokens[token] = client.TenantCode;
            return Results.Json(new { UserName = client.UserName, TenantCode = client.TenantCode, JwtToken = token });
        });

        // Notification/SendNotifications (TransactionManager.SendNotificationToInspection): takes the report URLs
        // of a transaction; the reply "Success" is what the caller counts as sent.
        api.MapPost("/Notification/SendNotifications", (HttpRequest request, JsonObject notification) =>
        {
            if (!SignedIn(request, notification["TenantCode"]?.ToString())) return Unauthorized();
            if (notification["ReportUrls"] is not JsonArray urls || urls.Count == 0)
            {
                return Results.Json("No report URLs were sent.");
            }
            return Results.Json("Success");
        });

        // Equipment/getEquipmentConfigurationByUnit (TransactionManager.GetUnitConfigurationDetails): the unit's
        // configuration, and its rental contract when it is out on rental; an unknown unit gives an empty list.
        api.MapPost("/Equipment/getEquipmentConfigurationByUnit", (HttpRequest request, ConfigurationRequest query) =>
        {
            if (!SignedIn(request, query.TenantCode)) return Unauthorized();
            var units = Units
                .Where(u => u.TenantCode == query.TenantCode && string.Equals(u.Unit.UnitNo, query.UnitNo, StringComparison.OrdinalIgnoreCase)
                    && (string.IsNullOrEmpty(query.Company) || u.Unit.Company == query.Company))
                .Select(u => u.Unit).ToList();
            object rental = units.Count > 0 && Rentals.TryGetValue(units[0].UnitNo, out object r) ? r : null;
            return Results.Json(new
            {
                EquipmentConfigurationList = new { EquipmentConfList = units },
                RentalInfoLists = rental,
                isRentalUnit = rental != null,
                ModuleId = 0,
            });
        });

        // AppConfig/GetAppConfig (TransactionManager.GetInspectionAppConfigurationData): the tenant's inspection
        // app settings, functional points and service order authorisations.
        api.MapPost("/AppConfig/GetAppConfig", (HttpRequest request, ConfigurationRequest query) =>
        {
            if (!SignedIn(request, query.TenantCode)) return Unauthorized();
            return Results.Json(new
            {
                ApplicationConfigurations = AppConfigurations.Where(c => c.TenantCode == query.TenantCode).ToList(),
                FunctionalPoints = FunctionalPoints.Where(f => f.TenantCode == query.TenantCode).Select(f => f.Point).ToList(),
                SOAuthorization = SOAuthorization.Where(s => s.TenantCode == query.TenantCode).Select(s => s.Authorisation).ToList(),
            });
        });
    }

    /// <summary>True when the request carries a token issued by User/Authenticate to the tenant named in the body.</summary>
    private static bool SignedIn(HttpRequest request, string tenantCode)
    {
        string header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || !Tokens.TryGetValue(header[7..].Trim(), out string signedInTenant)) return false;
        return signedInTenant == tenantCode;
    }

    private static IResult Unauthorized()
    {
        return Results.Json("Sign in with User/Authenticate/ and send the token for the tenant named in the request.", statusCode: StatusCodes.Status401Unauthorized);
    }
}
