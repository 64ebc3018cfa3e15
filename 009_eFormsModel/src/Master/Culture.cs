/*
 * Describes one culture with its own code and description, separate GMap and ERP culture codes, an
 * optional active flag and audit fields.
 */
using System;

namespace eForms.Model.Master
{
    public class Culture
    {
        public int CultureId { get; set; }
        public string CultureCode { get; set; }
        public string CultureDesc { get; set; }
        public string GMapCultureCode { get; set; }
        public string ErpcultureCode { get; set; }
        public bool? IsActive { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
