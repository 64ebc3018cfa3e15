using System;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace eForms.WebAPI
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var webHost = CreateWebHostBuilder(args).Build();
            // A background thread does not keep the process alive once the web host stops.
            var thread = new Thread(new ParameterizedThreadStart(RunBackgroundWorker)) { IsBackground = true };
            // The thread gets the built host's service provider, so it starts only after Build.
            thread.Start(webHost.Services);
            webHost.Run();
        }

        private static void RunBackgroundWorker(object obj)
        {
            // Checks that the argument is an IServiceProvider, throwing otherwise, then gets the
            // BackgroundWorker from it and flattens the stored submissions once. A failure is
            // logged: an exception left on this thread would end the whole process.
            IServiceProvider _serviceProvider = obj as System.IServiceProvider ?? throw new ArgumentException("Passed in thread parameter was not of type IServiceProvider", "obj");
            try
            {
                _serviceProvider.GetRequiredService<BackgroundWorker>().SaveJsonDataToSQLRecords();
            }
            catch (Exception ex)
            {
                _serviceProvider.GetRequiredService<ILogger<Program>>().LogError(ex, "BackgroundWorker.SaveJsonDataToSQLRecords failed");
            }
        }

        public static IWebHostBuilder CreateWebHostBuilder(string[] args) =>
            WebHost.CreateDefaultBuilder(args).UseIISIntegration().UseStartup<Startup>();
    }
}
