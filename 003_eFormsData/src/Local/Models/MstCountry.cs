using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A country and its dialing code.
    /// </summary>
    public class MstCountry
    {
        public int CountryId { get; set; }
        public string CountryName { get; set; }
        public string DialingCode { get; set; }
    }
}
