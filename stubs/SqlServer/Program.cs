// Stands in for SQL Server: dotnet run --project stubs/SqlServer -- [port] [data folder]
namespace eForms.Stubs.SqlServer;

static class Program
{
    static void Main(string[] args)
    {
        // The default port is 14330, where SQL Server listens on 1433 by default.
        int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
        string root = SqlServerStandIn.FindRepoRoot();
        string data = args.Length > 1 ? args[1] : Path.Combine(root ?? ".", "stubs", "SqlServer", "data");
        using var server = SqlServerStandIn.Start(port, data);
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{server.Port} (store {server.StorePath}, {server.ProcedureCount} procedures)");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
        stop.Wait();
    }
}
