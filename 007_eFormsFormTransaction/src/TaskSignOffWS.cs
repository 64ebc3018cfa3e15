// Client of the ERP's task sign-off SOAP service (ESTGetTasksSignOffList), which TransactionManager.GetSignOffDetails
// calls: the proxy types that the service reference left out. SOAP 1.1 over BasicHttpBinding, document/literal with the
// XmlSerializer. Request: SOAP header Activation (company) and body GetTasksSignOffList (ControlArea/processingScope,
// DataArea/ESTGetTasksSignOffList: orderNumber, segmentNo, employeeNo, estLang); reply body GetTasksSignOffListResponse
// (DataArea/ESTGetTasksSignOffList with the order's header fields, complaint/cause/correction/coverage texts, Parts,
// Task and Others). Every element is in the namespace TaskSignOffWS.ServiceNamespace.Value (urn:c4ws:ESTGetTasksSignOffList).
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace TaskSignOffWS
{
    /// <summary>
    /// Holds the XmlSerializer proxy for one SOAP operation. A caller builds an
    /// ESTGetTasksSignOffListClient with an endpoint URL, fills an ActivationType and a
    /// GetTasksSignOffListRequestType, and calls the public two-argument GetTasksSignOffListAsync.
    /// That overload wraps both values in a GetTasksSignOffListRequest message and hands it to the
    /// WCF channel, which sends Activation as a SOAP header and the request type as the body. The
    /// reply body is read into GetTasksSignOffListResponse, and the order data is reached through
    /// GetTasksSignOffListResponse1.DataArea. ServiceNamespace.Value is shared by every attribute,
    /// so each element is written and matched in that one namespace.
    /// </summary>
    internal static class ServiceNamespace
    {
        public const string Value = "urn:c4ws:ESTGetTasksSignOffList";
    }

    [ServiceContract(Namespace = ServiceNamespace.Value, ConfigurationName = "TaskSignOffWS.ESTGetTasksSignOffList")]
    public interface ESTGetTasksSignOffList
    {
        /// <summary>
        /// ReplyAction "*" accepts a reply with any action header, so the reply is not rejected for
        /// its action value.
        /// </summary>
        [OperationContract(Action = ServiceNamespace.Value + "/GetTasksSignOffList", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<GetTasksSignOffListResponse> GetTasksSignOffListAsync(GetTasksSignOffListRequest request);
    }

    public class ESTGetTasksSignOffListClient : ClientBase<ESTGetTasksSignOffList>, ESTGetTasksSignOffList
    {
        public enum EndpointConfiguration
        {
            ESTGetTasksSignOffListSoapPort
        }

        /// <summary>
        /// The address is turned into a Uri by EndpointAddress, so a null or non-absolute string
        /// throws here before any call is made.
        /// </summary>
        public ESTGetTasksSignOffListClient(EndpointConfiguration endpointConfiguration, string remoteAddress)
            : base(GetBindingForEndpoint(endpointConfiguration), new EndpointAddress(remoteAddress))
        {
        }

        /// <summary>
        /// The explicit implementation forwards straight to the WCF channel. The public overload
        /// below reaches it by casting this to the interface.
        /// </summary>
        Task<GetTasksSignOffListResponse> ESTGetTasksSignOffList.GetTasksSignOffListAsync(GetTasksSignOffListRequest request)
        {
            return Channel.GetTasksSignOffListAsync(request);
        }

        /// <summary>
        /// Both arguments are copied into a new message object on each call. A null Activation
        /// leaves the SOAP header out.
        /// </summary>
        public Task<GetTasksSignOffListResponse> GetTasksSignOffListAsync(ActivationType Activation, GetTasksSignOffListRequestType GetTasksSignOffList)
        {
            return ((ESTGetTasksSignOffList)this).GetTasksSignOffListAsync(new GetTasksSignOffListRequest { Activation = Activation, GetTasksSignOffList = GetTasksSignOffList });
        }

        /// <summary>
        /// The binding is built the same way for any enum value. AllowCookies lets the channel
        /// store cookies the service sets and send them back on later calls through the same
        /// client.
        /// </summary>
        private static Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            // The sign-off list of a long service order is large: accept any reply size.
            return new BasicHttpBinding { MaxBufferSize = int.MaxValue, MaxReceivedMessageSize = int.MaxValue, AllowCookies = true };
        }
    }

    /// <summary>
    /// Unwrapped means no operation wrapper element is added, so the body member's own element is
    /// the direct child of the SOAP body.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class GetTasksSignOffListRequest
    {
        [MessageHeader(Namespace = ServiceNamespace.Value)]
        public ActivationType Activation;

        [MessageBodyMember(Namespace = ServiceNamespace.Value, Order = 0)]
        public GetTasksSignOffListRequestType GetTasksSignOffList;
    }

    [MessageContract(IsWrapped = false)]
    public class GetTasksSignOffListResponse
    {
        /// <summary>
        /// The field cannot share its class's name in C#, so the element name is set here and the
        /// field carries the suffix 1.
        /// </summary>
        [MessageBodyMember(Name = "GetTasksSignOffListResponse", Namespace = ServiceNamespace.Value, Order = 0)]
        public GetTasksSignOffListResponseType GetTasksSignOffListResponse1;
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class ActivationType
    {
        public int company { get; set; }

        /// <summary>
        /// Under the XmlSerializer Specified convention, company is written only when this flag is
        /// true. For example, company = 100 with the flag left false sends no company element.
        /// </summary>
        [XmlIgnore]
        public bool companySpecified { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public enum processingScope
    {
        request
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListRequestType
    {
        public GetTasksSignOffListRequestTypeControlArea ControlArea { get; set; }

        /// <summary>
        /// XmlArrayItem gives one DataArea wrapper element with an ESTGetTasksSignOffList child for
        /// each array entry.
        /// </summary>
        [XmlArrayItem("ESTGetTasksSignOffList")]
        public GetTasksSignOffListRequestTypeESTGetTasksSignOffList[] DataArea { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListRequestTypeControlArea
    {
        /// <summary>
        /// The enum's only member is its default, so a new ControlArea always serialises
        /// processingScope as "request" even if the property is never set.
        /// </summary>
        public processingScope processingScope { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListRequestTypeESTGetTasksSignOffList
    {
        /// <summary>
        /// A null string is left out of the request as an element rather than sent empty.
        /// </summary>
        public string orderNumber { get; set; }
        public string segmentNo { get; set; }
        public string employeeNo { get; set; }
        public string estLang { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListResponseType
    {
        [XmlArrayItem("ESTGetTasksSignOffList")]
        public GetTasksSignOffListResponseTypeESTGetTasksSignOffList[] DataArea { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListResponseTypeESTGetTasksSignOffList
    {
        public string orderNumber { get; set; }
        public string segmentNo { get; set; }
        public string serviceType { get; set; }
        public string serailNo { get; set; }
        public string compClass { get; set; }
        public string customerCode { get; set; }
        public string JobCode { get; set; }
        public string modelEquipment { get; set; }
        public string unit { get; set; }
        /// <summary>
        /// A missing meter1 element leaves 0, because decimal cannot be null. Callers cannot tell a
        /// zero reading from an absent one.
        /// </summary>
        public decimal meter1 { get; set; }
        public string jobDescription { get; set; }
        public string contactName { get; set; }
        public string customerPO { get; set; }
        public string referenceNo { get; set; }
        public string customerName { get; set; }
        public string workSite1 { get; set; }
        public string workSite2 { get; set; }
        public string workSite3 { get; set; }
        public string workSite4 { get; set; }
        public string workSite5 { get; set; }
        public string workSite6 { get; set; }
        public string invTo1 { get; set; }
        public string invTo2 { get; set; }
        public string invTo3 { get; set; }
        public string invTo4 { get; set; }
        public string invTo5 { get; set; }

        /// <summary>
        /// XmlElement on an array means repeated complaint elements sit directly in the record with
        /// no wrapper. For example, three complaint elements give an array of three, and none gives
        /// null rather than an empty array.
        /// </summary>
        [XmlElement("complaint")]
        public GetTasksSignOffListResponseTypeESTGetTasksSignOffListComplaint[] complaint { get; set; }

        [XmlElement("cause")]
        public GetTasksSignOffListResponseTypeESTGetTasksSignOffListCause[] cause { get; set; }

        [XmlElement("correction")]
        public GetTasksSignOffListResponseTypeESTGetTasksSignOffListCorrection[] correction { get; set; }

        [XmlElement("coverage")]
        public GetTasksSignOffListResponseTypeESTGetTasksSignOffListCoverage[] coverage { get; set; }

        [XmlElement("Parts")]
        public GetTasksSignOffListResponseTypeESTGetTasksSignOffListParts[] Parts { get; set; }

        [XmlElement("Task")]
        public GetTasksSignOffListResponseTypeESTGetTasksSignOffListTask[] Task { get; set; }

        [XmlElement("Others")]
        public GetTasksSignOffListResponseTypeESTGetTasksSignOffListOthers[] Others { get; set; }
    }

    /// <summary>
    /// Each text type holds one line from a repeated element. Lines keep the order in which they
    /// appear in the reply.
    /// </summary>
    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListResponseTypeESTGetTasksSignOffListComplaint
    {
        public string text { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListResponseTypeESTGetTasksSignOffListCause
    {
        public string text { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListResponseTypeESTGetTasksSignOffListCorrection
    {
        public string text { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListResponseTypeESTGetTasksSignOffListCoverage
    {
        public string text { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListResponseTypeESTGetTasksSignOffListParts
    {
        public string partsItem { get; set; }
        public string partsDesc { get; set; }
        /// <summary>
        /// The decimals are parsed from XML number text such as "12.50", independent of the
        /// server's culture. A missing element reads as 0.
        /// </summary>
        public decimal partsQty { get; set; }
        public decimal partsPrice { get; set; }
        public decimal partsDiscountAmt { get; set; }
        public decimal partsCoreCharge { get; set; }
        public decimal partsAmt { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListResponseTypeESTGetTasksSignOffListTask
    {
        public string taskCode { get; set; }
        public string description { get; set; }
        /// <summary>
        /// The work date is kept as the service's raw text, and no date parsing is done here.
        /// </summary>
        public string workDate { get; set; }
        public decimal hoursSpent { get; set; }
    }

    [XmlType(Namespace = ServiceNamespace.Value)]
    public class GetTasksSignOffListResponseTypeESTGetTasksSignOffListOthers
    {
        public string costComponent { get; set; }
        public string otherDescription { get; set; }
        public decimal quantity { get; set; }
    }
}
