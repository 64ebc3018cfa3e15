/*
 * Holds one service center row: company, center code and description, default company and default
 * center, selected flag, address, a CallFrom string, a separate id and name pair, and a banner
 * path, with no logic.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
#nullable enable

namespace eForms.Model.Common
{
    public class ServiceCenter
    {
        public string? Company { get; set; }
        public string? ServCntr { get; set; }
        public string? ServCntrDesc { get; set; }
        public string? DefaultCompany { get; set; }
        public string? DefaultServiceCenter { get; set; }
        public bool Selected { get; set; }
        public string? Address { get; set; }
        public string? CallFrom { get; set; }
        public string? ServiceCenterId { get; set; }
        public string? ServiceCenterName { get; set; }
        public string? BannerPath { get; set; }
    }
}
