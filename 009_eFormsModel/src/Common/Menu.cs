/*
 * Describes one menu entry: id, code, description, parent id, sort order, page and image URLs,
 * module, active and default flags, and audit fields.
 */
using System;

#nullable enable

namespace eForms.Model.Common
{
    public class Menu
    {
        public int MenuId { get; set; }
        public string? MenuCode { get; set; }
        public string? MenuDescription { get; set; }
        /// <summary>
        /// ParentId and ModuleId are nullable ints, so either may be absent, while every other
        /// number here always has a value.
        /// </summary>
        public int? ParentId { get; set; }
        public int SortOrder { get; set; }
        public string? Url { get; set; }
        public string? ImageUrl { get; set; }
        public int? ModuleId { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedOn { get; set; }
        public string? CreatedBy { get; set; }
        /// <summary>
        /// ModifiedOn is nullable while CreatedOn is not, so an entry that was never modified can
        /// carry null here.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDefaultPage { get; set; }
        public bool IsDefaultSelected { get; set; }
    }
}
