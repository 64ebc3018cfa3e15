/*
 * Request and response shapes for rental and sales order history. The request wraps a list of
 * ESAOrderHistory items, each holding paging and sorting fields beside order number, date, status
 * and a nested RentalContract. The response returns a single ESAOrderHistory with an error message
 * and an isError flag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

#nullable enable

namespace eForms.Model.Equipment
{
    public class GetRentalSalesOrderRequest
    {
        /// <summary>
        /// XmlArray makes XmlSerializer write the list as one wrapping element with each item
        /// nested inside it.
        /// </summary>
        [XmlArray] public List<ESAOrderHistory>? ESAOrderHistory { get; set; }
    }

    public class ESAOrderHistory
    {
        public string? businessPartner { get; set; }
        public int pageStart { get; set; }
        public int rowCount { get; set; }
        public string? company { get; set; }
        public int totalRecords { get; set; }
        public string? sortBy { get; set; }
        public string? sortDirection { get; set; }
        public string? orderNo { get; set; }
        public string? orderDate { get; set; }
        public string? status { get; set; }
        public RentalContract? rentalContract { get; set; }
        public int retXMLOrderHeader { get; set; }
        
    }
    public class RentalContract
    {
        public string? contractNo { get; set; }
        public string? startDate { get; set; }
        public string? endDate { get; set; }
        public string? status { get; set; }
        /// <summary>
        /// Money values use decimal, so amount, tax, total and insurance keep exact base-10 values;
        /// the currency is a separate string.
        /// </summary>
        public decimal amount { get; set; }
        public decimal tax { get; set; }
        public decimal total { get; set; }
        public decimal insurance { get; set; }
        public string? currency { get; set; }
    }

    public class GetRentalSalesOrderResponse
    {
        public ESAOrderHistory? ESAOrderHistory { get; set; }
        public string? ErrorMessage { get; set; }
        public bool isError { get; set; }
    }
}
