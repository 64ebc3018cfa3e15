// Stand-in for the DinkToPdf library's BasicConverter and SynchronizedConverter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using DinkToPdf.Contracts;

namespace DinkToPdf
{
    /// <summary>
    /// Turns the document's settings into wkhtmltopdf options, writes each object's HTML to a temporary file
    /// and returns the bytes of the PDF that the tools make from them.
    /// </summary>
    public class BasicConverter : IConverter
    {
        public BasicConverter(ITools tools)
        {
            Tools = tools;
        }

        public ITools Tools { get; }

        public virtual byte[] Convert(IDocument document)
        {
            DirectoryInfo workDirectory = Directory.CreateTempSubdirectory("dinktopdf");
            try
            {
                var arguments = new List<string> { "--quiet" };
                // GlobalSettings.ColorMode is never turned into an option here, unlike DinkToPdf,
                // which passes it to wkhtmltopdf as its colorMode setting.
                GlobalSettings global = document.GlobalSettings;
                if (global.Orientation.HasValue)
                {
                    arguments.Add("--orientation");
                    arguments.Add(global.Orientation.Value.ToString());
                }
                if (global.PaperSize.HasValue)
                {
                    arguments.Add("--page-size");
                    arguments.Add(global.PaperSize.Value.ToString());
                }
                AddOption(arguments, "--margin-top", Millimetres(global.Margins?.Top));
                AddOption(arguments, "--margin-left", Millimetres(global.Margins?.Left));
                AddOption(arguments, "--margin-right", Millimetres(global.Margins?.Right));

                for (int i = 0; i < document.Objects.Count; i++)
                {
                    // ObjectSettings.PagesCount is not read in this stub, whereas DinkToPdf sets
                    // wkhtmltopdf's pagesCount from it.
                    ObjectSettings page = document.Objects[i];
                    string encoding = page.WebSettings.DefaultEncoding;
                    string htmlPath = Path.Combine(workDirectory.FullName, "page" + i + ".html");
                    File.WriteAllText(htmlPath, page.HtmlContent ?? string.Empty, string.IsNullOrEmpty(encoding) ? new UTF8Encoding(false) : Encoding.GetEncoding(encoding));

                    arguments.Add("page");
                    arguments.Add(htmlPath);
                    AddOption(arguments, "--encoding", encoding);
                    FooterSettings footer = page.FooterSettings;
                    AddOption(arguments, "--footer-font-size", footer.FontSize?.ToString(CultureInfo.InvariantCulture));
                    AddOption(arguments, "--footer-center", footer.Center);
                    AddOption(arguments, "--footer-right", footer.Right);
                    if (footer.Line.HasValue)
                    {
                        arguments.Add(footer.Line.Value ? "--footer-line" : "--no-footer-line");
                    }
                    AddOption(arguments, "--footer-spacing", footer.Spacing?.ToString(CultureInfo.InvariantCulture));
                }

                string pdfPath = Path.Combine(workDirectory.FullName, "document.pdf");
                arguments.Add(pdfPath);

                // wkhtmltopdf built on unpatched Qt warns that it ignores the footer options; only a missing PDF is a failure.
                string errors = Tools.Run(arguments);
                if (!File.Exists(pdfPath) || new FileInfo(pdfPath).Length == 0)
                {
                    throw new InvalidOperationException("wkhtmltopdf made no PDF: " + errors);
                }
                return File.ReadAllBytes(pdfPath);
            }
            finally
            {
                workDirectory.Delete(true);
            }
        }

        private static void AddOption(List<string> arguments, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                arguments.Add(name);
                arguments.Add(value);
            }
        }

        private static string Millimetres(double? value)
        {
            return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) + "mm" : null;
        }
    }

    /// <summary>
    /// A converter that callers on many threads share: conversions run one at a time.
    /// </summary>
    public class SynchronizedConverter : BasicConverter
    {
        private readonly object _sync = new object();

        public SynchronizedConverter(ITools tools) : base(tools)
        {
        }

        public override byte[] Convert(IDocument document)
        {
            // Conversions run on the calling thread under a lock, whereas DinkToPdf's
            // SynchronizedConverter hands each one to a single dedicated thread of its own.
            lock (_sync)
            {
                return base.Convert(document);
            }
        }
    }
}
