using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A field that form answers can be searched from, in the local or the ERP database.
    /// </summary>
    public class MstSearchField
    {
        public int SearchId { get; set; }
        public string FieldName { get; set; }
        public string TableCode { get; set; }
        public string ColumnCodes { get; set; }
        public bool IsERPData { get; set; }
        public bool IsVisible { get; set; }
        public bool IsDelete { get; set; }
    }
}
