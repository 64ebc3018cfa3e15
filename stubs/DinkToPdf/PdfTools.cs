// Stand-in for the DinkToPdf library's PdfTools: runs Debian's wkhtmltopdf program instead of the native libwkhtmltox.
using System.Collections.Generic;
using System.Diagnostics;
using DinkToPdf.Contracts;

namespace DinkToPdf
{
    public class PdfTools : ITools
    {
        public string Run(IList<string> arguments)
        {
            var startInfo = new ProcessStartInfo("wkhtmltopdf")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }
            // No display on a server: Qt draws off screen.
            startInfo.Environment["QT_QPA_PLATFORM"] = "offscreen";

            using (var process = Process.Start(startInfo))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return errors;
            }
        }
    }
}
