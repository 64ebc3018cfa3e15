// Stands in for SQL Server: listens for TDS clients on 127.0.0.1 and keeps all databases in one SQLite file.
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace eForms.Stubs.SqlServer;

/// <summary>
/// The SQL Server stand-in. Start(port, dataFolder) creates the store from the db scripts when the folder holds none
/// (003_eFormsData/db and stubs/SqlServer/erp: schema.sql, seed.sql), loads the procedures (procedures/*.sql) and
/// listens until disposed.
/// </summary>
public sealed class SqlServerStandIn : IDisposable
{
    const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    public int Port { get; }
    public string StorePath { get; }
    public int ProcedureCount => Procedures.Count;
    internal readonly Dictionary<string, Procedure> Procedures = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, List<(string Name, string Type)>> tableTypes = new(StringComparer.OrdinalIgnoreCase);
    volatile Dictionary<string, Dictionary<string, string>> columns = new(StringComparer.OrdinalIgnoreCase);
    volatile Dictionary<string, string> anyColumn = new(StringComparer.OrdinalIgnoreCase);
    readonly TcpListener listener;
    readonly List<Session> sessions = new();

    /// <summary>Starts the stand-in on 127.0.0.1:port (0: any free port, see Port), with the scripts of the repository
    /// found above the program (003_eFormsData and stubs/SqlServer/erp).</summary>
    public static SqlServerStandIn Start(int port, string dataFolder) => new(port, dataFolder);

    SqlServerStandIn(int port, string dataFolder)
    {
        string root = FindRepoRoot();
        var folders = root == null ? new List<string>()
            : new List<string> { Path.Combine(root, "003_eFormsData", "db"), Path.Combine(root, "stubs", "SqlServer", "erp") };
        Directory.CreateDirectory(dataFolder);
        // Every database name the client logs in to maps to this one SQLite file, so tables of all
        // databases share one namespace.
        StorePath = Path.Combine(Path.GetFullPath(dataFolder), "eForms.sqlite");
        foreach (string folder in folders)
        {
            LoadTableTypes(Path.Combine(folder, "schema.sql"));
            LoadProcedures(Path.Combine(folder, "procedures"));
        }
        if (!File.Exists(StorePath)) CreateStore(folders);
        using (var e = new Engine(this, StorePath)) LoadColumns(e);
        // Only the loopback address is bound, so clients on other machines cannot connect, unlike
        // SQL Server, which can listen on every configured address.
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(Accept) { IsBackground = true, Name = "sql-stand-in" }.Start();
    }

    /// <summary>The folder above the program (or the current folder) that holds 003_eFormsData.</summary>
    public static string FindRepoRoot()
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "003_eFormsData"))) return d.FullName;
        return null;
    }

    static void Log(string message) => Console.Error.WriteLine("[sql stand-in] " + message);

    void Accept()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception e) when (e is SocketException or ObjectDisposedException or InvalidOperationException) { return; }
            var s = new Session(this, client);
            lock (sessions) sessions.Add(s);
            new Thread(s.Run) { IsBackground = true, Name = "sql-stand-in session" }.Start();
        }
    }

    internal void Remove(Session s) { lock (sessions) sessions.Remove(s); }

    public void Dispose()
    {
        listener.Stop();
        lock (sessions) foreach (var s in sessions.ToList()) s.Close();
    }

    void CreateStore(List<string> folders)
    {
        string tmp = StorePath + ".new";
        foreach (string f in new[] { tmp, tmp + "-wal", tmp + "-shm" }) File.Delete(f);
        using (var e = new Engine(this, tmp))
        {
            foreach (string folder in folders) RunScript(e, Path.Combine(folder, "schema.sql"));
            foreach (string folder in folders) RunScript(e, Path.Combine(folder, "seed.sql"));
        }
        File.Move(tmp, StorePath);
    }

    static void RunScript(Engine e, string file)
    {
        if (!File.Exists(file)) return;
        var lits = new List<string>();
        var vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        string masked = Regex.Replace(TSql.Mask(File.ReadAllText(file), lits), @"^\s*GO\s*$", ";", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        int failed = 0;
        foreach (string st in TSql.SplitTop(masked, ';'))
        {
            try { e.Statement(st, lits, vars, null); }
            catch (SqlError ex)
            {
                failed++;
                string text = Regex.Replace(TSql.Unmask(st, lits).Trim(), @"\s+", " ");
                Log($"{file}: {ex.Message} in: {(text.Length > 160 ? text[..160] + "..." : text)}");
            }
        }
        if (failed > 0) Log($"{file}: {failed} statement(s) failed");
    }

    void LoadProcedures(string dir)
    {
        if (!Directory.Exists(dir)) return;
        foreach (string file in Directory.GetFiles(dir, "*.sql").OrderBy(f => f, StringComparer.Ordinal))
        {
            try
            {
                var p = Procedure.Parse(File.ReadAllText(file));
                if (p == null) Log($"{file}: no CREATE PROCEDURE");
                else Procedures[p.Name] = p;
            }
            catch (FormatException e) { Log($"{file}: cannot read {e.Message}"); }
        }
    }

    /// <summary>CREATE TYPE dbo.X AS TABLE (...) gives the column names of table-valued parameters.</summary>
    void LoadTableTypes(string schema)
    {
        if (!File.Exists(schema)) return;
        var lits = new List<string>();
        string s = TSql.Mask(File.ReadAllText(schema), lits);
        foreach (Match m in Regex.Matches(s, @"\bCREATE\s+TYPE\s+(\S+)\s+AS\s+TABLE\s*\(", I))
        {
            int open = m.Index + m.Length - 1, close = TSql.Close(s, open);
            if (close < 0) continue;
            tableTypes[TSql.Name(m.Groups[1].Value, lits)] = TSql.SplitTop(s[(open + 1)..close], ',')
                .Select(d => Regex.Match(d.Trim(), @"^(\S+)\s+(\w+(?:\s*\([^()]*\))?)", I))
                .Where(c => c.Success && !Regex.IsMatch(c.Groups[1].Value, @"^(CONSTRAINT|PRIMARY|UNIQUE|INDEX|CHECK)$", I))
                .Select(c => (TSql.Name(c.Groups[1].Value, lits), Regex.Replace(c.Groups[2].Value, @"\(\s*MAX\s*\)", "", I)))
                .ToList();
        }
    }

    internal List<(string Name, string Type)> TableType(string name)
    {
        var lits = new List<string>();
        return tableTypes.GetValueOrDefault(TSql.Name(TSql.Mask(name ?? "", lits), lits));
    }

    /// <summary>Reads the declared column types of every table (for OUTPUT columns and aggregates).</summary>
    internal void LoadColumns(Engine e)
    {
        var tables = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        var any = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var t in e.Query("SELECT name FROM sqlite_master WHERE type = 'table'"))
        {
            var cols = tables[(string)t[0]] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var c in e.Query($"PRAGMA table_info(\"{t[0]}\")"))
            {
                cols[(string)c[1]] = (string)c[2];
                any.TryAdd((string)c[1], (string)c[2]);
            }
        }
        columns = tables;
        anyColumn = any;
    }

    internal string ColumnType(string table, string column) =>
        table != null && columns.TryGetValue(table, out var t) && t.TryGetValue(column, out var type) ? type : anyColumn.GetValueOrDefault(column);
}
