// Stands in for the BDE ERP integrator (IntegratorUrl): the XML methods INSPEquipmentTransaction and ESAOrderHistory that eForms.BDE.EquipmentTransaction posts.
using System.Xml.Linq;

namespace eForms.Stubs.Partners;

public static class BdeIntegrator
{
    private record Transaction(string Company, string EquipmentNumber, string EquipmentTransaction, string ShipFromAddress, string ShipToAddress,
        string LocationAddress, string EquipmentLineStatus, string Customer);

    private record Order(string Company, string OrderNo, string BusinessPartner, string OrderDate, string Status,
        string StartDate, string EndDate, decimal Amount, decimal Tax, decimal Insurance, string Currency);

    /// <summary>The last equipment transaction of each unit; GEN-2001 has none (an empty transaction).</summary>
    private static readonly Transaction[] Transactions =
    {
        new("100", "FL-1001", "Service", "ADR-100-WH1", "ADR-C2001-01", "ADR-100-WH1", "Open", "C-2001"),
        new("100", "FL-1002", "Rental Delivery", "ADR-100-WH1", "ADR-C2002-01", "ADR-C2002-01", "Delivered", "C-2002"),
        new("100", "GEN-2001", "", "", "", "ADR-100-WH1", "", ""),
    };

    private static readonly Order[] Orders =
    {
        new("100", "RC-5001", "C-2002", "2024-12-20", "Active", "2025-01-06", "2025-12-19", 12000.00m, 2520.00m, 350.00m, "EUR"),
        new("100", "RC-4907", "C-2001", "2024-03-11", "Closed", "2024-04-01", "2024-09-30", 6400.00m, 1344.00m, 180.00m, "EUR"),
    };

    public static void Map(WebApplication app)
    {
        app.MapPost("/bde/{**path}", async (HttpRequest request) =>
        {
            string method = request.Query["Method"];
            string company = request.Query["Company"];
            XDocument body;
            try
            {
                body = XDocument.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            }
            catch (System.Xml.XmlException ex)
            {
                return Xml(new XElement("Exception", "The request is not XML: " + ex.Message));
            }
            return method switch
            {
                "INSPEquipmentTransaction" => Xml(EquipmentTransactions(company, body)),
                "ESAOrderHistory" => Xml(OrderHistory(company, body)),
                _ => Xml(new XElement("Exception", $"Unknown method '{method}'.")),
            };
        });
    }

    /// <summary>
    /// One INSPEquipmentTransaction element per requested unit, holding the transaction's fields and, nested, the
    /// same record again. XmlSerializer reads the nested records into the list, and EquipmentTransaction's own
    /// loop reads the outer elements, taking the matching elements in pairs (outer, nested).
    /// </summary>
    private static XElement EquipmentTransactions(string company, XDocument body)
    {
        var units = body.Descendants("EquipmentNumber").Select(e => e.Value.Trim()).ToList();
        var found = units.Select(unit => Transactions.FirstOrDefault(t => t.Company == company && string.Equals(t.EquipmentNumber, unit, StringComparison.OrdinalIgnoreCase))).ToList();
        if (units.Count == 0 || found.Contains(null))
        {
            return new XElement("Error", $"Equipment {string.Join(", ", units.Where((u, i) => found[i] == null))} not found in company {company}.");
        }
        return new XElement("getEquipmentTransactionDetailsResponse",
            found.Select(t => new XElement("INSPEquipmentTransaction", Fields(t), new XElement("INSPEquipmentTransaction", Fields(t)))));
    }

    private static IEnumerable<XElement> Fields(Transaction t)
    {
        yield return new XElement("Company", t.Company);
        yield return new XElement("EquipmentNumber", t.EquipmentNumber);
        yield return new XElement("EquipmentTransaction", t.EquipmentTransaction);
        yield return new XElement("ShipFromAddress", t.ShipFromAddress);
        yield return new XElement("ShipToAddress", t.ShipToAddress);
        yield return new XElement("LocationAddress", t.LocationAddress);
        yield return new XElement("EquipmentLineStatus", t.EquipmentLineStatus);
        yield return new XElement("Customer", t.Customer);
        yield return new XElement("Response", t.EquipmentTransaction == "" ? "No transaction" : "Success");
    }

    /// <summary>The first requested order of the business partner, with its rental contract.</summary>
    private static XElement OrderHistory(string company, XDocument body)
    {
        var query = body.Descendants("ESAOrderHistory").FirstOrDefault(e => e.Element("orderNo") != null);
        string orderNo = query?.Element("orderNo")?.Value, partner = query?.Element("businessPartner")?.Value;
        var order = Orders.FirstOrDefault(o => o.Company == company && o.OrderNo == orderNo && (string.IsNullOrEmpty(partner) || o.BusinessPartner == partner));
        if (order == null)
        {
            return new XElement("Error", $"No order history for order {orderNo} of business partner {partner} in company {company}.");
        }
        return new XElement("GetRentalSalesOrderResponse",
            new XElement("ESAOrderHistory",
                new XElement("businessPartner", order.BusinessPartner),
                new XElement("pageStart", query.Element("pageStart")?.Value ?? "1"),
                new XElement("rowCount", query.Element("rowCount")?.Value ?? "100"),
                new XElement("company", order.Company),
                new XElement("totalRecords", 1),
                new XElement("orderNo", order.OrderNo),
                new XElement("orderDate", order.OrderDate),
                new XElement("status", order.Status),
                new XElement("rentalContract",
                    new XElement("contractNo", order.OrderNo),
                    new XElement("startDate", order.StartDate),
                    new XElement("endDate", order.EndDate),
                    new XElement("status", order.Status),
                    new XElement("amount", order.Amount),
                    new XElement("tax", order.Tax),
                    new XElement("total", order.Amount + order.Tax),
                    new XElement("insurance", order.Insurance),
                    new XElement("currency", order.Currency))));
    }

    private static IResult Xml(XElement root)
    {
        return Results.Text(new XDocument(new XDeclaration("1.0", "utf-8", null), root).Declaration + root.ToString(SaveOptions.DisableFormatting), "application/xml; charset=utf-8");
    }
}
