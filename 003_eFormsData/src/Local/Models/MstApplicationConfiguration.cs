/*
 * Holds one setting as plain settable properties with no logic; Value and DefaultValue are kept as
 * text, so any typed reading of a setting happens where it is used.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// One tenant setting: a key and its value, grouped and ordered for the settings screens.
    /// </summary>
    public class MstApplicationConfiguration
    {
        public int ApplicationConfigurationId { get; set; }
        /// <summary>
        /// Module is a byte, so only module numbers from 0 to 255 fit.
        /// </summary>
        public byte Module { get; set; }
        public string Company { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string ControlType { get; set; }
        public string Description { get; set; }
        public string GroupType { get; set; }
        public int OrderSequence { get; set; }
        public bool IsEETSettings { get; set; }
        public bool IsVisible { get; set; }
        public bool IsEditable { get; set; }
        public string DefaultValue { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// ModifiedOn is nullable, so an unedited setting can carry no edit time, while CreatedOn
        /// defaults to DateTime.MinValue if never set.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
