/*
 * Request and response shapes for equipment transaction details. Both wrap a list of
 * INSPEquipmentTransaction items, which carry company, equipment number and transaction,
 * ship-from, ship-to and location addresses, line status, customer and a Response string. The
 * response adds an error message and an isError flag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

#nullable enable

namespace eForms.Model.Equipment
{
    public class GetEquipmentTransactionDetailsRequest
    {
        /// <summary>
        /// XmlArray serializes the list as one wrapping element with each item inside, and the
        /// response list uses the same shape.
        /// </summary>
        [XmlArray] public List<INSPEquipmentTransaction>? INSPEquipmentTransaction { get; set; }
    }

    public class INSPEquipmentTransaction
    {
        public string? Company { get; set; }
        public string? EquipmentNumber { get; set; }
        public string? EquipmentTransaction { get; set; }
        public string? ShipFromAddress { get; set; }
        public string? ShipToAddress { get; set; }
        public string? LocationAddress { get; set; }
        public string? EquipmentLineStatus { get; set; }
        public string? Customer { get; set; }
        public string? Response { get; set; }

    }

    public class getEquipmentTransactionDetailsResponse
    {
        [XmlArray] public List<INSPEquipmentTransaction>? INSPEquipmentTransaction { get; set; }
        public string? ErrorMessage { get; set; }
        public bool isError { get; set; }
    }
}
