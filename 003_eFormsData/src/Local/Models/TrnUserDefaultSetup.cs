/*
 * Saved default filter for one user within a company, with a type and the filter text in
 * FilterData, plus audit fields.
 */
using System;

namespace eForms.Data.Local.Models
{
    public class TrnUserDefaultSetup
    {
        public int DefaultSetupId { get; set; }
        public string Company { get; set; }
        public string UserName { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// FilterData is a single string.
        /// </summary>
        public string FilterData { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
