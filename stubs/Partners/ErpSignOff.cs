// Stands in for the ERP's task sign-off SOAP service (c4ws ESTGetTasksSignOffList) that TransactionManager.GetSignOffDetails
// calls through the TaskSignOffWS client, at the address written in that code (erp-host.example:8312; the machine's hosts
// file points that name at 127.0.0.1): SOAP 1.1, the company in the Activation header, one order segment per request.
using System.Globalization;
using System.Xml.Linq;

namespace eForms.Stubs.Partners;

public static class ErpSignOff
{
    /// <summary>The port of the address in the client's code.</summary>
    public const int Port = 8312;

    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XNamespace Ns = "urn:c4ws:ESTGetTasksSignOffList";

    record Segment(int Company, string OrderNumber, string SegmentNo, string ServiceType, string SerialNo, string CompClass, string CustomerCode,
        string JobCode, string Model, string Unit, decimal Meter1, string JobDescription, string ContactName, string CustomerPO, string ReferenceNo,
        string CustomerName, string[] WorkSite, string[] InvoiceTo, string[] Complaint, string[] Cause, string[] Correction, string[] Coverage,
        (string Item, string Desc, decimal Qty, decimal Price, decimal Discount, decimal CoreCharge)[] Parts,
        (string Code, string Description, string WorkDate, decimal Hours)[] Tasks,
        (string CostComponent, string Description, decimal Quantity)[] Others);

    /// <summary>The service order segments of company 100 (the ERP stand-in's SO-6001 and SO-6002) with their work done.</summary>
    static readonly Segment[] Segments =
    {
        new(100, "SO-6001", "10", "Field service", "SN220-0451", "FLT", "C-2001", "JC-4001", "EFG-220", "FL-1001", 1250.5m,
            "Preventive maintenance", "Pieter Wouters", "PO-88120", "REF-6001-10", "Northwind Logistics",
            new[] { "Northwind Logistics", "Harbour Road 12", "2000 Antwerp", "", "", "" },
            new[] { "Northwind Logistics", "Accounts payable", "Harbour Road 12", "2000 Antwerp", "Belgium" },
            new[] { "Scheduled 1000-hour service. " }, new[] { "Service interval reached." },
            new[] { "Oil and filters changed, ", "brakes adjusted." }, new[] { "Service contract SC-2001." },
            new[] { ("OIL-15W40", "Engine oil 15W-40, 1 l", 6m, 7.50m, 0m, 0m), ("FLT-0021", "Oil filter", 1m, 18.90m, 1.89m, 0m) },
            new[] { ("T-100", "Change oil and filters", "2025-03-04", 1.5m), ("T-210", "Adjust brakes", "2025-03-04", 0.75m) },
            new[] { ("TRAVEL", "Travel to site", 1m) }),
        new(100, "SO-6001", "20", "Field service", "SN220-0451", "FLT", "C-2001", "JC-4002", "EFG-220", "FL-1001", 1250.5m,
            "Repair", "Pieter Wouters", "PO-88120", "REF-6001-20", "Northwind Logistics",
            new[] { "Northwind Logistics", "Harbour Road 12", "2000 Antwerp", "", "", "" },
            new[] { "Northwind Logistics", "Accounts payable", "Harbour Road 12", "2000 Antwerp", "Belgium" },
            new[] { "Mast chain noisy when lifting." }, new[] { "Worn chain rollers." }, new[] { "Chain rollers replaced." }, new[] { "Chargeable." },
            new[] { ("CHR-0410", "Mast chain roller", 2m, 42.00m, 0m, 5.00m) },
            new[] { ("T-330", "Replace chain rollers", "2025-03-05", 2m) },
            Array.Empty<(string, string, decimal)>()),
        new(100, "SO-6002", "10", "Workshop service", "SN60-1190", "GEN", "C-2002", "JC-4001", "QAS-60", "GEN-2001", 3420m,
            "Preventive maintenance", "Eva Martens", "PO-1207", "REF-6002-10", "Contoso Warehousing",
            new[] { "Demo Equipment Services", "North workshop", "Industrieweg 1", "2030 Antwerp", "", "" },
            new[] { "Contoso Warehousing", "Dock Street 4", "9000 Ghent", "", "" },
            new[] { "Annual generator service." }, Array.Empty<string>(), new[] { "Coolant and air filter replaced." }, Array.Empty<string>(),
            new[] { ("AIR-0600", "Air filter element", 1m, 64.30m, 0m, 0m) },
            new[] { ("T-500", "Generator service", "2025-03-11", 3.25m) },
            new[] { ("WASTE", "Waste oil disposal", 1m) }),
    };

    public static void Map(WebApplication app)
    {
        // The client's address ends in "/PLUTO?wsdl" (the ERP environment); the query is ignored.
        app.MapPost("/c4ws/services/ESTGetTasksSignOffList/{environment}", async (HttpRequest request) =>
        {
            XDocument envelope;
            try
            {
                envelope = XDocument.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            }
            catch (System.Xml.XmlException ex)
            {
                return Fault("soap:Client", "The request is not XML: " + ex.Message);
            }
            string company = envelope.Descendants(Ns + "Activation").Elements(Ns + "company").FirstOrDefault()?.Value;
            var query = envelope.Descendants(Ns + "GetTasksSignOffList").Elements(Ns + "DataArea").Elements(Ns + "ESTGetTasksSignOffList").FirstOrDefault();
            if (query == null)
            {
                return Fault("soap:Client", "GetTasksSignOffList/DataArea/ESTGetTasksSignOffList is missing.");
            }
            string orderNumber = query.Element(Ns + "orderNumber")?.Value, segmentNo = query.Element(Ns + "segmentNo")?.Value;
            var segment = Segments.FirstOrDefault(s => s.Company.ToString() == company && s.OrderNumber == orderNumber && s.SegmentNo == segmentNo);
            if (segment == null)
            {
                return Fault("soap:Server", $"Service order {orderNumber} segment {segmentNo} was not found in company {company}.");
            }
            return Envelope(new XElement(Ns + "GetTasksSignOffListResponse", new XElement(Ns + "DataArea", SignOffList(segment))));
        });
    }

    static XElement SignOffList(Segment s)
    {
        static XElement E(string name, object value) => new(Ns + name, value is decimal d ? d.ToString(CultureInfo.InvariantCulture) : value);
        return new XElement(Ns + "ESTGetTasksSignOffList",
            E("orderNumber", s.OrderNumber), E("segmentNo", s.SegmentNo), E("serviceType", s.ServiceType), E("serailNo", s.SerialNo),
            E("compClass", s.CompClass), E("customerCode", s.CustomerCode), E("JobCode", s.JobCode), E("modelEquipment", s.Model), E("unit", s.Unit),
            E("meter1", s.Meter1), E("jobDescription", s.JobDescription), E("contactName", s.ContactName), E("customerPO", s.CustomerPO),
            E("referenceNo", s.ReferenceNo), E("customerName", s.CustomerName),
            s.WorkSite.Select((line, i) => E("workSite" + (i + 1), line)),
            s.InvoiceTo.Select((line, i) => E("invTo" + (i + 1), line)),
            s.Complaint.Select(t => new XElement(Ns + "complaint", E("text", t))),
            s.Cause.Select(t => new XElement(Ns + "cause", E("text", t))),
            s.Correction.Select(t => new XElement(Ns + "correction", E("text", t))),
            s.Coverage.Select(t => new XElement(Ns + "coverage", E("text", t))),
            s.Parts.Select(p => new XElement(Ns + "Parts", E("partsItem", p.Item), E("partsDesc", p.Desc), E("partsQty", p.Qty), E("partsPrice", p.Price),
                E("partsDiscountAmt", p.Discount), E("partsCoreCharge", p.CoreCharge), E("partsAmt", p.Qty * p.Price - p.Discount + p.CoreCharge * p.Qty))),
            s.Tasks.Select(t => new XElement(Ns + "Task", E("taskCode", t.Code), E("description", t.Description), E("workDate", t.WorkDate), E("hoursSpent", t.Hours))),
            s.Others.Select(o => new XElement(Ns + "Others", E("costComponent", o.CostComponent), E("otherDescription", o.Description), E("quantity", o.Quantity))));
    }

    static IResult Envelope(XElement body, int statusCode = StatusCodes.Status200OK)
    {
        var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body));
        return Results.Text(envelope.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8", statusCode: statusCode);
    }

    static IResult Fault(string code, string message) =>
        Envelope(new XElement(Soap + "Fault", new XElement("faultcode", code), new XElement("faultstring", message)), StatusCodes.Status500InternalServerError);
}
