/*
 * Plain settable properties with no logic; SortOrder is an int, and the flags are plain bools that
 * default to false.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// One entry of the navigation menu.
    /// </summary>
    public class MstMenu
    {
        public int MenuId { get; set; }
        public string MenuCode { get; set; }
        public string MenuDescription { get; set; }
        /// <summary>
        /// ParentId and ModuleId are nullable ints, so an entry can leave either without a value.
        /// </summary>
        public int? ParentId { get; set; }
        public int SortOrder { get; set; }
        public string Url { get; set; }
        public string ImageUrl { get; set; }
        public int? ModuleId { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefaultPage { get; set; }
        public bool IsDefaultSelected { get; set; }
    }
}
