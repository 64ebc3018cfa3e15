// Stand-in for the Shyjus.BrowserDetection library: browser, version, OS and device type read from the request's User-Agent header.
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;

namespace Shyjus.BrowserDetection
{
    public interface IBrowserDetector
    {
        /// <summary>The browser of the current request, or null when the User-Agent names none that is known.</summary>
        IBrowser Browser { get; }
    }

    public interface IBrowser
    {
        string Name { get; }

        string Version { get; }

        string OS { get; }

        string DeviceType { get; }
    }

    public class Browser : IBrowser
    {
        public string Name { get; set; }

        public string Version { get; set; }

        public string OS { get; set; }

        public string DeviceType { get; set; }
    }

    public class BrowserDetector : IBrowserDetector
    {
        // Checked in order: Edge and Opera also carry "Chrome/", Chrome also carries "Safari/".
        private static readonly (string Name, Regex Pattern)[] Browsers =
        {
            ("Edge", new Regex(@"Edg(?:e|A|iOS)?/([\d.]+)")),
            ("Opera", new Regex(@"(?:OPR|Opera)/([\d.]+)")),
            ("Firefox", new Regex(@"(?:Firefox|FxiOS)/([\d.]+)")),
            ("Chrome", new Regex(@"(?:Chrome|CriOS)/([\d.]+)")),
            ("Safari", new Regex(@"Version/([\d.]+).*Safari/")),
            ("InternetExplorer", new Regex(@"(?:MSIE |Trident/.*rv:)([\d.]+)")),
        };

        private readonly IHttpContextAccessor _httpContextAccessor;

        public BrowserDetector(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// This stub reads and parses the User-Agent header again on every get, while the library
        /// works out the browser once per detector instance. It also reports Chromium-based Edge as
        /// "Edge", where the library uses the name "EdgeChromium".
        /// </summary>
        public IBrowser Browser
        {
            get
            {
                string userAgent = _httpContextAccessor.HttpContext?.Request.Headers.UserAgent.ToString();
                if (string.IsNullOrEmpty(userAgent))
                {
                    return null;
                }
                foreach (var (name, pattern) in Browsers)
                {
                    Match match = pattern.Match(userAgent);
                    if (match.Success)
                    {
                        return new Browser { Name = name, Version = match.Groups[1].Value, OS = GetOS(userAgent), DeviceType = GetDeviceType(userAgent) };
                    }
                }
                return null;
            }
        }

        private static string GetOS(string userAgent)
        {
            if (userAgent.Contains("Windows")) return "Windows";
            if (userAgent.Contains("Android")) return "Android";
            if (userAgent.Contains("iPhone") || userAgent.Contains("iPad") || userAgent.Contains("iPod")) return "iOS";
            if (userAgent.Contains("Mac OS X")) return "Mac OS";
            if (userAgent.Contains("Linux") || userAgent.Contains("X11")) return "Linux";
            return "Unknown";
        }

        private static string GetDeviceType(string userAgent)
        {
            if (userAgent.Contains("iPad") || userAgent.Contains("Tablet") || (userAgent.Contains("Android") && !userAgent.Contains("Mobile"))) return "Tablet";
            if (userAgent.Contains("Mobi") || userAgent.Contains("iPhone") || userAgent.Contains("iPod")) return "Mobile";
            return "Desktop";
        }
    }
}
