/*
 * Defines an equipment office row with company, office code, description, default company and a
 * selected flag. EquipmentOfficeVCModel wraps a nullable list of those rows with a CallFrom
 * string.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;

#nullable enable

namespace eForms.Model.Common
{
    public class EquipmentOffice
    {
        public string? Company { get; set; }
        public string? EquipOffice { get; set; }
        public string? EquipOfficeDesc { get; set; }
        public string? DefaultCompany { get; set; }
        public bool Selected { get; set; }
    }

    public class EquipmentOfficeVCModel
    {
        public List<EquipmentOffice>? EquipmentOfficeList { get; set; }
        public string? CallFrom { get; set; }
    }
}
