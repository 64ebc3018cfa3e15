using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A language the application is offered in.
    /// </summary>
    public class MstCulture
    {
        public int CultureId { get; set; }
        public string CultureCode { get; set; }
        public string CultureDesc { get; set; }
    }
}
