// Stand-in for the Shyjus.BrowserDetection library's registration method.
using Shyjus.BrowserDetection;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class BrowserDetectionServiceCollectionExtensions
    {
        /// <summary>Registers IBrowserDetector for injection into controllers.</summary>
        public static IServiceCollection AddBrowserDetection(this IServiceCollection services)
        {
            services.AddHttpContextAccessor();
            services.AddScoped<IBrowserDetector, BrowserDetector>();
            return services;
        }
    }
}
