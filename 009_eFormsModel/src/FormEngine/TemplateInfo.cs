/*
 * Describes a form template in full: its identity and description, question categories, signature
 * details, form-level media questions and report layouts, plus dictionaries of dynamic and static
 * field data keyed by string. It also carries version, active and publish state with a publish
 * date, audit fields, several counts (total, reportCount, TotalCount, ActiveTransactionCount), and
 * the activity type, module and current user.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TemplateInfo
    {
        public List<QuestionCategoryInfo>? questionCategoryInfo { get; set; }

        public int templateId { get; set; }

        public string? templateCode { get; set; }

        public string? templateName { get; set; }

        public List<SignatureDetails>? signatureInfo { get; set; }

        /// <summary>
        /// Each key maps to a list of DynamicDataForForm entries. staticFieldData has the same
        /// shape but holds StaticDataForForm key-value pairs.
        /// </summary>
        public Dictionary<string, List<DynamicDataForForm>>? dynamicFieldData { get; set; }

        public string? createdBy { get; set; }

        public string? modifiedBy { get; set; }

        public DateTime? modifiedOn { get; set; }

        public DateTime CreatedOn { get; set; }

        public string? TempDesc { get; set; }

        public string? TenantCode { get; set; }

        public bool isActive { get; set; }
        public int version { get; set; }
        public bool isPublish { get; set; }
        /// <summary>
        /// publishDate and CreatedOn are non-nullable, so they read DateTime.MinValue when unset,
        /// while modifiedOn is nullable.
        /// </summary>
        public DateTime publishDate { get; set; }
        public int total { get; set; }
        public int reportCount { get; set; }
        public int TransactionId { get; set; }
        public int TotalCount { get; set; }
        public Dictionary<string, List<StaticDataForForm>>? staticFieldData { get; set; }
        public int activityTypeId { get; set; }
        public List<TemplateReport>? lstReportLayoutData { get; set; }
        public List<QuestionInfo>? formLevelMediaControls { get; set; }
        public int ActiveTransactionCount { get; set; }
        public string? currentUser { get; set; }
        public int ModuleId { get; set; }
        public string? activityTypeName { get; set; }
    }

}
