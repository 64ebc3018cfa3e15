// Stand-in for the DinkToPdf library's document and settings types.
using System.Collections.Generic;
using DinkToPdf.Contracts;

namespace DinkToPdf
{
    public class HtmlToPdfDocument : IDocument
    {
        public GlobalSettings GlobalSettings { get; } = new GlobalSettings();

        public List<ObjectSettings> Objects { get; } = new List<ObjectSettings>();
    }

    public class GlobalSettings
    {
        public ColorMode? ColorMode { get; set; }

        public Orientation? Orientation { get; set; }

        public PaperKind? PaperSize { get; set; }

        /// <summary>Page margins in millimetres.</summary>
        public MarginSettings Margins { get; set; } = new MarginSettings();
    }

    public class MarginSettings
    {
        public double? Top { get; set; }

        public double? Left { get; set; }

        public double? Right { get; set; }
    }

    public class ObjectSettings
    {
        /// <summary>Counts this object's pages for [page] and [toPage]; wkhtmltopdf does so by default.</summary>
        public bool? PagesCount { get; set; }

        public string HtmlContent { get; set; }

        public WebSettings WebSettings { get; } = new WebSettings();

        public FooterSettings FooterSettings { get; } = new FooterSettings();
    }

    public class WebSettings
    {
        public string DefaultEncoding { get; set; }
    }

    public class FooterSettings
    {
        public int? FontSize { get; set; }

        public string Center { get; set; }

        public string Right { get; set; }

        public bool? Line { get; set; }

        /// <summary>Space between the footer and the content, in millimetres.</summary>
        public double? Spacing { get; set; }
    }

    public enum ColorMode
    {
        Color
    }

    public enum Orientation
    {
        Landscape,
        Portrait
    }

    public enum PaperKind
    {
        A4
    }
}
