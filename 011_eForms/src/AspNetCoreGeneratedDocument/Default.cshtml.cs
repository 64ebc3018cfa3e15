/*
 * Renders a pager strip for a list page from a Pager model. It first builds four navigation URLs,
 * then writes a container div holding optional first and previous links, a localized "from to
 * upper out of total" range label, and optional next and last links. Each URL keeps the part of
 * Model.PageURL before its '?' and adds a single q parameter. The injected query-string helper
 * builds that parameter from the query text kept in TempData["qstr"], with a page number appended.
 * The injected helpers, the model and TempData["qstr"] must all be present when ExecuteAsync
 * starts, because the URLs are built before any markup is written.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Mvc.Localization;
    using eForms.Web;
    using eForms.Web.Models;
    using eForms.Web.Common;
#nullable restore
#line (1,2)-(1,22) 2 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
using eForms.Common;

#line default
#line hidden
#nullable disable
#nullable restore
#line (2,2)-(2,23) 3 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
using eForms.Model;

#line default
#line hidden
#nullable disable
#nullable restore
#line (3,2)-(3,44) 4 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
using eForms.Model.Common;

#line default
#line hidden
#nullable disable
#nullable restore
#line (8,8)-(8,32) 9 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
using eForms.Web.Common;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// The page is typed on Pager, so Model exposes the CurrentPage, PageSize, TotalPages,
    /// TotalItems, EndPage, ActualRecordPerPage and PageURL values read below.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/Components/Pagination/Default.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared_Components_Pagination_Default : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<eForms.Model.Common.Pager>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the markup in document order. Nothing inside is awaited, so the whole pager is
        /// produced in one pass into the page output.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#nullable restore
#line (4,36)-(6,59) 3 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
    // Model.PageURL must contain '?', or IndexOf returns -1 and Substring(0, -1) throws. The
    // stored query text is parsed into name/value pairs, turned into a route-value dictionary and
    // passed to CreateQueryString, whose result becomes the value of q. Nothing is appended here,
    // so this link reuses the stored text unchanged.
    string firstPageUrl = Model.PageURL.Substring(0, Model.PageURL.IndexOf("?")) + "?q=" + _customQueryStringHelper.CreateQueryString(_customQueryStringHelper.ToRouteValueDictionary(System.Web.HttpUtility.ParseQueryString(TempData["qstr"].ToString())));

#line default
#line hidden
#nullable disable

#nullable restore
#line (9,36)-(11,105) 9 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
   // The number is concatenated straight onto the end of the stored text before parsing, so it
   // becomes part of the last pair's value. For example, text ending in a key and '=' with
   // CurrentPage 4 parses to that key equal to 3.
   string prevPageUrl = Model.PageURL.Substring(0, Model.PageURL.IndexOf("?")) + "?q=" + _customQueryStringHelper.CreateQueryString(_customQueryStringHelper.ToRouteValueDictionary(System.Web.HttpUtility.ParseQueryString(TempData["qstr"].ToString() + (Model.CurrentPage - 1).ToString())));

#line default
#line hidden
#nullable disable

#nullable restore
#line (12,36)-(14,105) 12 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
    // Same construction with CurrentPage + 1. The link is written only when CurrentPage <
    // TotalPages, so a written link never points past TotalPages.
    string nextPageUrl = Model.PageURL.Substring(0, Model.PageURL.IndexOf("?")) + "?q=" + _customQueryStringHelper.CreateQueryString(_customQueryStringHelper.ToRouteValueDictionary(System.Web.HttpUtility.ParseQueryString(TempData["qstr"].ToString() + (Model.CurrentPage + 1).ToString())));

#line default
#line hidden
#nullable disable

#nullable restore
#line (15,36)-(17,109) 15 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
    // Appends TotalPages itself. With 7 pages, the last pair's value gains a trailing 7.
    string lastPageUrl = Model.PageURL.Substring(0, Model.PageURL.IndexOf("?")) + "?q=" + _customQueryStringHelper.CreateQueryString(_customQueryStringHelper.ToRouteValueDictionary(System.Web.HttpUtility.ParseQueryString(TempData["qstr"].ToString() + Model.TotalPages.ToString())));

#line default
#line hidden
#nullable disable

            WriteLiteral("<div class=\"wo-pagination\" id=\"order-listing_paginate\">\r\n");
#nullable restore
#line (18,6)-(38,10) 19 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
// The pager body is skipped when there is no model or when EndPage is zero or less. In that case
// only the empty container div is written.
if (Model != null && Model.EndPage > 0)
{
    

#line default
#line hidden
#nullable disable
#nullable restore
#line (20,6)-(26,10) 21 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
// The first and previous links appear only after page 1, so the previous-page number is always at
// least 1.
if (Model.CurrentPage > 1)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                <a class=\"first-page\"");
            BeginWriteAttribute("href", " href=\"", 1582, "\"", 1597, 1);
#nullable restore
#line (21,87)-(21,100) 21 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
WriteAttributeValue("", 1589, firstPageUrl, 1589, 8, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Each link runs app_comm.showLoader() on click before the browser follows the href.
            WriteLiteral(" onclick=\"app_comm.showLoader();\"><i class=\"fa fa-angle-double-left page-arrow\"></i></a>\r\n                <a class=\"prev-page\"");
            BeginWriteAttribute("href", " href=\"", 1724, "\"", 1743, 1);
#nullable restore
#line (23,87)-(23,98) 23 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
WriteAttributeValue("", 1731, prevPageUrl, 1731, 12, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" onclick=\"app_comm.showLoader();\"><i class=\"fa fa-angle-left page-arrow\"></i></a>\r\n");
#nullable restore
#line (24,6)-(24,13) 25 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("<span class=\"page-numbers\">\r\n    ");
#nullable restore
#line (27,5)-(27,36) 28 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
// Writes the lower bound of the shown range. With CurrentPage 3 and PageSize 10, this writes 21.
Write((Model.CurrentPage - 1) * Model.PageSize + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n    ");
#nullable restore
#line (28,5)-(28,28) 29 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
// Writes localized label text looked up by the key "To".
Write(glob.GetCultureValue("To"));

#line default
#line hidden
#nullable disable
            WriteLiteral(" \r\n");
#nullable restore
#line (29,6)-(33,17) 30 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
// The upper bound is the offset of the last row on this page, capped at TotalItems. For page 3,
// PageSize 10, ActualRecordPerPage 10 and TotalItems 25, the sum is 30, which exceeds 25, so 25 is
// written. With TotalItems 40, the sum of 30 is written.
if ((Model.CurrentPage - 1) * Model.PageSize + Model.ActualRecordPerPage > Model.TotalItems)
        {
            

#line default
#line hidden
#nullable disable
#nullable restore
#line (30,13)-(30,28) 31 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
Write(Model.TotalItems);

#line default
#line hidden
#nullable disable
#nullable restore
#line (31,13)-(32,17) 33 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
}
        else
        {
            

#line default
#line hidden
#nullable disable
#nullable restore
#line (32,13)-(32,64) 33 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
Write((Model.CurrentPage - 1) * Model.PageSize + Model.ActualRecordPerPage);

#line default
#line hidden
#nullable disable
#nullable restore
#line (33,13)-(33,20) 34 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("   \r\n    ");
#nullable restore
#line (34,5)-(34,30) 35 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
// Writes the localized "outOf" label, followed by the total item count.
Write(glob.GetCultureValue("outOf"));

#line default
#line hidden
#nullable disable
            WriteLiteral(" ");
#nullable restore
#line (34,33)-(34,48) 35 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
               Write(Model.TotalItems);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n</span>\r\n");
#nullable restore
#line (35,6)-(37,13) 38 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
// The next and last links appear only before the final page.
if (Model.CurrentPage < Model.TotalPages)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                <a class=\"next-page\"");
            BeginWriteAttribute("href", " href=\"", 2359, "\"", 2378, 1);
#nullable restore
#line (36,86)-(36,98) 36 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
WriteAttributeValue("", 2366, nextPageUrl, 2366, 12, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" onclick=\"app_comm.showLoader();\"><i class=\"fa fa-angle-right page-arrow\"></i></a>\r\n");
#nullable restore
#line (37,6)-(37,48) 39 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
        // The last-page link sits inside the next-page branch. It is written only when that branch
        // is taken and TotalPages is non-zero.
        if (Model.TotalPages != 0)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <a class=\"last-page\"");
            BeginWriteAttribute("href", " href=\"", 2568, "\"", 2588, 1);
#nullable restore
#line (38,88)-(38,101) 38 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
WriteAttributeValue("", 2575, lastPageUrl, 2575, 13, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" onclick=\"app_comm.showLoader();\"><i class=\"fa fa-angle-double-right page-arrow\"></i></a>\r\n");
#nullable restore
#line (39,6)-(39,13) 40 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line (40,6)-(41,10) 42 "H:\repo\eForm\Views\Shared\Components\Pagination\Default.cshtml"
    }
}

#line default
#line hidden
#nullable disable
            // The closing tag is written unconditionally, so the container div is always balanced,
            // even when the body was skipped.
            WriteLiteral("</div>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Set by injection when the page is activated. Its ToRouteValueDictionary and
        /// CreateQueryString methods produce every q value built above.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public eForms.Common.EncryptQueryStringHelper _customQueryStringHelper { get; private set; } = default!;
        /// <summary>
        /// Provides GetCultureValue, which turns the "To" and "outOf" keys into the label text
        /// shown between the range numbers.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public eForms.Web.Common.GlobalLocalization glob { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<eForms.Model.Common.Pager> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
