/*
 * Defines the shapes that carry equipment and rental data together. EquipmentsRentalsLists is the
 * top-level bundle: it holds an EquipmentConfigurationList of unit records, a RentalInfoLists with
 * contract headers and lines, and an optional eServiceTechServiceOrderDetails record. RentalLines
 * in turn nests Activity entries. Every member is an auto-property with no logic, so each
 * collection or nested object is null until a caller assigns it, and readers must check before
 * iterating.
 */
using System;
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
 
    public class EquipmentConfigurationList
    {
        /// <summary>
        /// Only wraps a List of EquipmentConfiguration; a null list and an empty list stay distinct
        /// states.
        /// </summary>
        public List<EquipmentConfiguration> EquipmentConfList { get; set; }
    }
    public class EquipmentsRentalsLists
    {
        /// <summary>
        /// Both nested objects can be null on a fresh instance, and isRentalUnit is a separate
        /// flag; nothing here ties it to which of them is filled.
        /// </summary>
        public EquipmentConfigurationList EquipmentConfigurationList { get; set; }
        public RentalInfoLists RentalInfoLists { get; set; }
        public bool isRentalUnit { get; set; }
        /// <summary>
        /// UserId is a string here, while DeleteFileData carries its UserId as an int.
        /// </summary>
        public string UserId { get; set; }
        public string ActivityName { get; set; }
        public string TemplateName { get; set; }
        public string UserName { get; set; }
        public int ModuleId { get; set; }
        /// <summary>
        /// Marked nullable, so a bundle may carry no service-order details at all.
        /// </summary>
        public eServiceTechServiceOrderDetails? eServiceTechServiceOrderDetails { get; set; }
    }
    public class EquipmentConfiguration
    {
        public string? ConfigurationCode { get; set; }
        /// <summary>
        /// UnitNo is the only string in this type not marked nullable; every other field may be
        /// absent.
        /// </summary>
        public string UnitNo { get; set; }
        public string? ModelCode { get; set; }
        public string? ModelDesc { get; set; }
        public string? SerialNo { get; set; }
        public string? EquipmentType { get; set; }
        public string? Description { get; set; }
        public string? ProductCategory { get; set; }
        public string? ProductCategoryDesc { get; set; }
        public string? Manufacturer { get; set; }
        public string? ManufacturerDesc { get; set; }
        public string? PhysicalStatus { get; set; }
        public string? Status { get; set; }
        public string? ParentUnit { get; set; }
        public string? Company { get; set; }
        public string? FleetStatus { get; set; }
        public string? CustomerCode { get; set; }
        public string? CustomerName { get; set; }
        public string? CustomerAddress { get; set; }
        public string? CustomerPhone { get; set; }
        /// <summary>
        /// Flags such as IsTradeUnit and RentReady are held as strings, not bools, so their values
        /// pass through as text without conversion.
        /// </summary>
        public string? IsTradeUnit { get; set; }
        public string? OldUnitNo { get; set; }
        public string? RentReady { get; set; }
        public string? ProductLine { get; set; }
        public string? ProductLineDesc { get; set; }
    }

    /// <summary>
    /// The header and line lists are independent; nothing here links a RentalLines entry to its
    /// RentalSales header.
    /// </summary>
    public class RentalInfoLists
    {
        public List<RentalSales>? RentalOrderHeader { get; set; }
        public List<RentalLines>? RentalOrderLines { get; set; }
        
        /// <summary>
        /// An integrator failure is reported in-band: isIntegratorError marks it and
        /// integratorError holds the text, beside whatever lists were filled.
        /// </summary>
        public bool isIntegratorError { get; set; }
        public string integratorError { get; set; }
    }
    public class RentalSales
    {
        public string? ContractNo { get; set; }
        public string? CustomerName { get; set; }
        public string? CustomerCode { get; set; }
        /// <summary>
        /// Nullable DateTime, so a missing planned date is null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? PlannedStartDate { get; set; }
        public DateTime? PlannedEndDate { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// TotalRecords sits on each row rather than on RentalInfoLists, and is a double rather
        /// than an int.
        /// </summary>
        public double TotalRecords { get; set; }
    }
    public class RentalLines
    {
        public string? Model { get; set; }
        public string? ModelDesc { get; set; }
        public string? Manufacturer { get; set; }
        public string? StockNo { get; set; }
        public string? SerialNo { get; set; }
        public string? LineStatus { get; set; }
        public DateTime? PlannedDeliveryDate { get; set; }
        public double TotalRecords { get; set; }
        /// <summary>
        /// PositionNo and SequenceNo are non-nullable strings; GenerateReportInfo has fields of the
        /// same names.
        /// </summary>
        public string PositionNo { get; set; }
        public string SequenceNo { get; set; }
        public string? ItemType { get; set; }
        public string? ChargeCode { get; set; }
        public string? Description { get; set; }
        public string? ParentUnit { get; set; }
        public string? ProductCategory { get; set; }
        public string? ProductCategoryDesc { get; set; }
        public string? ManufacturerDesc { get; set; }
        public string? PhysicalStatus { get; set; }
        public string? ConfigurationCode { get; set; }
        public string? EquipmentDesc { get; set; }
        public string? FleetStatus { get; set; }
        public string? MeterReading { get; set; }
        public string? RFIDTagNumber { get; set; }
        public string? RentReady { get; set; }
        public string? Company { get; set; }
        public string? CustomerAddress { get; set; }
        public string? CustomerPhone { get; set; }
        /// <summary>
        /// Named IsTradeInUnit here but IsTradeUnit in EquipmentConfiguration, so mapping code must
        /// pair the two by hand.
        /// </summary>
        public string? IsTradeInUnit { get; set; }
        public string? OldUnitNo { get; set; }
        public string? ProductLine { get; set; }
        public string? ProductLineDesc { get; set; }
        /// <summary>
        /// Each line may carry its own list of Activity entries, or null.
        /// </summary>
        public List<Activity>? ActivityInfo { get; set; }
    }

    /// <summary>
    /// Pairs an int activity number with a session name string.
    /// </summary>
    public class Activity
    {
        public int ActivityNo { get; set; }
        public string? IdmSessionName { get; set; }
    }

    /// <summary>
    /// Up to four meters are held as numbered MeterTypeN and MeterReadingN string pairs rather than
    /// a list, so a fifth meter has no slot.
    /// </summary>
    public class eServiceTechServiceOrderDetails
    {
        public string? UnitNo { get; set; }
        public string? ModelCode { get; set; }
        public string? ModelDesc { get; set; }
        public string? SerialNo { get; set; }
        public string? CustomerCode { get; set; }
        public string? CustomerName { get; set; }
        public string? CustomerAddress { get; set; }
        public string? MeterType1 { get; set; }
        public string? MeterReading1 { get; set; }
        public string? MeterType2 { get; set; }
        public string? MeterReading2 { get; set; }
        public string? MeterType3 { get; set; }
        public string? MeterReading3 { get; set; }
        public string? MeterType4 { get; set; }
        public string? MeterReading4 { get; set; }
        public string? CustomerMachine { get; set; }
    }
}
