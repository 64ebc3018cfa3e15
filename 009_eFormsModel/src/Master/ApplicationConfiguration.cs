/*
 * Holds one key/value configuration setting scoped by module, company, service center and tenant,
 * with display metadata (control type, description, group, order, visibility, editability, default
 * value) and audit fields. The constructor starts EnumList empty so callers can add items without
 * a null check.
 */
using eForms.Model.Common;
using System;
using System.Collections.Generic;

namespace eForms.Model.Master
{
    public class ApplicationConfiguration
    {
        public ApplicationConfiguration()
        {
            // Created here so a new instance never exposes a null EnumList, though a setter can
            // still replace it with another list or with null.
            EnumList = new List<EnumData>();
        }
        public int ApplicationConfigurationId { get; set; }
        public byte Module { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string ControlType { get; set; }
        public string Description { get; set; }
        public string GroupType { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedOn, so a setting that has no modification time can leave it
        /// unset.
        /// </summary>
        public Nullable<DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public string TenantCode { get; set; }
        public string EnumData { get; set; }
        public int OrderSequence { get; set; }
        public bool IsEETSettings { get; set; }
        public bool IsVisible { get; set; }
        public bool IsEditable { get; set; }
        public string DefaultValue { get; set; }
        public List<EnumData> EnumList { get; set; }
    }
}
