/*
 * View and transfer model for one notification setup. It holds the chosen company, service center,
 * module, action and recipient type, general and per-channel To and Cc strings, send-timing
 * strings, tenant and audit fields. SelectListItem lists supply the choices for each of those
 * selections, and ListNotifAdv carries the setup's NotifAdvSetUp rows. TotalCount and
 * ChkDuplicateRecord travel with the record.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;

#nullable enable

namespace eForms.Model.Common
{
    public class NotificationSetUp
    {
        /// <summary>
        /// Starts all five SelectListItem lists empty, so code can add items or bind them without
        /// null checks. ListNotifAdv is not initialized and may be null.
        /// </summary>
        public NotificationSetUp()
        {
            Companies = new List<SelectListItem>();
            ServiceCenters = new List<SelectListItem>();
            Modules = new List<SelectListItem>();
            Actions = new List<SelectListItem>();
            SendToList = new List<SelectListItem>();
        }

        public int NotifSetUpId { get; set; }
        public List<SelectListItem> Companies { get; set; }
        public List<SelectListItem> ServiceCenters { get; set; }
        public List<SelectListItem> Modules { get; set; }
        public List<SelectListItem> Actions { get; set; }
        public List<SelectListItem> SendToList { get; set; }
        public List<NotifAdvSetUp>? ListNotifAdv { get; set; }
        public string? CountryName { get; set; }

        public string? Company { get; set; }
        public string? ServiceCenter { get; set; }
        /// <summary>
        /// ModuleId and SendToId are short, and NotifAdvSetUp also uses short for SendToId, so
        /// values copied between the two need no conversion.
        /// </summary>
        public short ModuleId { get; set; }
        public string? ModuleName { get; set; }
        public int ActionId { get; set; }
        public string? ActionName { get; set; }
        public short SendToId { get; set; }
        public string? SendToName { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// GenTo and GenCc sit beside the email and SMS pairs below, and this class derives none of
        /// them from the others.
        /// </summary>
        public string? GenTo { get; set; }
        public string? GenCc { get; set; }

        public string? EmailGenTo { get; set; }
        public string? EmailGenCc { get; set; }
        public string? SMSGenTo { get; set; }
        public string? SMSGenCc { get; set; }

        public string? TenantCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public int TotalCount { get; set; }
        public bool ChkDuplicateRecord { get; set; }

        public string? NotifSendImmediate { get; set; }
        public string? NotifSendDelayed { get; set; }
        public string? NotifSendFixed { get; set; }

        public int UserId { get; set; }
        public string? FunctionalPointMapping { get; set; }
    }
}
