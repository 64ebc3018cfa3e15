/*
 * Holds one localized resource: a key, a value, an optional list of values, an integer
 * IsForMobileWeb marker, and creation and modification stamps.
 */
using System;
using System.Collections.Generic;

#nullable enable

namespace eForms.Model.Common
{
    public class Localization
    {
        public string? ResourceKey { get; set; }
        public string? ResourceValue { get; set; }
        /// <summary>
        /// Both stamps are non-nullable, so an unset one reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public List<string>? ResourceValueList { get; set; }
        public int IsForMobileWeb { get; set; }
        public string? CreatedBy { get; set; }
        public string? ModifiedBy { get; set; }
    }
}
