// Stands in for SQL Server: runs T-SQL statements and stored procedures on a SQLite connection.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace eForms.Stubs.SqlServer;

/// <summary>Receives what each statement gives back.</summary>
interface ISink
{
    void Result(List<(string Name, SqlType Type)> cols, List<object[]> rows);
    void Done(int cmd, long count, bool hasCount);
}

/// <summary>An error that goes back to the client as an ERROR token (and so a SqlException).</summary>
sealed class SqlError : Exception
{
    public readonly int Number;
    public SqlError(string message, int number = 50000) : base(message) { Number = number; }
}

/// <summary>A table-valued parameter, loaded into a temporary table for the call.</summary>
sealed class TvpTable { public string Table; }

sealed class ProcParam { public string Name, Type, Default; }

/// <summary>CREATE PROCEDURE dbo.Name @P1 INT, @P2 NVARCHAR(100) = NULL, @Out INT OUTPUT AS BEGIN ...; ...; END</summary>
sealed class Procedure
{
    const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    public string Name;
    public readonly List<ProcParam> Params = new();
    public readonly List<string> Statements = new();

    public static Procedure Parse(string text)
    {
        var lits = new List<string>();
        string s = Regex.Replace(TSql.Mask(text, lits), @"^\s*GO\s*$", "", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        var m = Regex.Match(s, @"\bCREATE\s+(?:OR\s+ALTER\s+)?PROC(?:EDURE)?\s+([^\s(]+)", I);
        if (!m.Success) return null;
        var p = new Procedure { Name = TSql.Name(m.Groups[1].Value, lits) };
        int start = m.Index + m.Length, asAt = TSql.FindTop(s, @"\bAS\b", start);
        if (asAt < 0) throw new FormatException("no AS after the parameters");
        string ps = s[start..asAt].Trim();
        if (ps.StartsWith('(') && TSql.Close(ps, 0) == ps.Length - 1) ps = ps[1..^1];
        foreach (string d in TSql.SplitTop(ps, ','))
        {
            var pm = Regex.Match(d.Trim(), @"^(@[\w@#$]+)\s+(?:AS\s+)?(.+?)(?:\s*=\s*(.+?))?(\s+(?:OUTPUT|OUT))?(\s+READONLY)?$", I);
            if (!pm.Success) throw new FormatException("parameter " + TSql.Unmask(d, lits));
            p.Params.Add(new ProcParam
            {
                Name = pm.Groups[1].Value, Type = TSql.Unmask(pm.Groups[2].Value, lits),
                Default = pm.Groups[3].Success ? TSql.Unmask(pm.Groups[3].Value, lits) : null
            });
        }
        string body = Regex.Replace(s[(asAt + 2)..].Trim(), @"\bSET\s+NOCOUNT\s+(ON|OFF)\s*;?", "", I).Trim();
        if (Regex.IsMatch(body, @"^BEGIN\b", I) && !Regex.IsMatch(body, @"^BEGIN\s+TRAN", I))
            body = Regex.Replace(body[5..], @"\bEND\s*;?\s*$", "", I);
        p.Statements.AddRange(TSql.SplitTop(body, ';').Select(x => TSql.Unmask(x, lits).Trim()).Where(x => x.Length > 0));
        return p;
    }
}

/// <summary>Conversions between the values SQLite keeps and the .NET values TDS carries.</summary>
static class Values
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>Storage: bit as 0/1, dates as sortable ISO text, GUIDs as text, decimals as REAL.</summary>
    public static object ToSqlite(object v) => v switch
    {
        null or DBNull or TvpTable or List<object[]> => null,
        bool b => b ? 1L : 0L,
        byte or sbyte or short or ushort or int or uint or long => System.Convert.ToInt64(v),
        decimal d => (double)d,
        float f => (double)f,
        double or string or byte[] => v,
        DateTime dt => dt.ToString(TSql.DateFormat, Inv),
        DateOnly d => d.ToString("yyyy-MM-dd", Inv),
        DateTimeOffset o => o.ToString("yyyy-MM-dd HH:mm:ss.fffffffzzz", Inv),
        TimeSpan ts => ts.ToString(@"hh\:mm\:ss\.fffffff", Inv),
        Guid g => g.ToString().ToUpperInvariant(),
        _ => System.Convert.ToString(v, Inv)
    };

    /// <summary>A value as the .NET type that TdsOut writes for t.</summary>
    public static object ToClr(object v, SqlType t)
    {
        if (v is null or DBNull or TvpTable) return null;
        try
        {
            switch (t.Kind)
            {
                case Kind.Int:
                    long n = v switch { long l => l, bool b => b ? 1L : 0L, double d => (long)d, string s => long.Parse(s.Trim(), Inv), _ => System.Convert.ToInt64(v, Inv) };
                    return t.Len switch { 1 => (long)checked((byte)n), 2 => checked((short)n), 4 => checked((int)n), _ => n };
                case Kind.Bit: return v switch { bool b => b, long l => l != 0, double d => d != 0, string s => s.Trim() == "1" || s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase), _ => System.Convert.ToBoolean(v, Inv) };
                // Decimal and money values were stored as REAL, and the double-to-decimal cast
                // keeps at most 15 significant digits. So 1234567890.123456789 written to a
                // decimal(19,9) column comes back as 1234567890.12346, where SQL Server keeps
                // every digit.
                case Kind.Decimal or Kind.Money: return v switch { decimal d => d, double d => (decimal)d, string s => decimal.Parse(s.Trim(), NumberStyles.Float, Inv), _ => System.Convert.ToDecimal(v, Inv) };
                case Kind.Float: return v switch { string s => double.Parse(s.Trim(), NumberStyles.Float, Inv), _ => System.Convert.ToDouble(v, Inv) };
                case Kind.DateTime or Kind.DateTime2 or Kind.Date:
                    return v is DateTimeOffset dto ? dto.DateTime : TSql.Date(v) ?? throw new SqlError("Conversion failed when converting date and/or time from character string.", 241);
                case Kind.Time: return v switch { TimeSpan ts => ts, DateTime dt => dt.TimeOfDay, _ => TimeSpan.Parse(Str(v), Inv) };
                case Kind.DateTimeOffset: return v switch { DateTimeOffset off => off, DateTime dt => new DateTimeOffset(dt, TimeSpan.Zero), _ => DateTimeOffset.Parse(Str(v), Inv) };
                case Kind.Guid: return v switch { Guid g => g, byte[] b when b.Length == 16 => new Guid(b), _ => Guid.Parse(Str(v)) };
                case Kind.VarBinary: return v as byte[] ?? Encoding.UTF8.GetBytes(Str(v));
                default: return Str(v);
            }
        }
        catch (Exception e) when (e is FormatException or OverflowException or InvalidCastException)
        {
            throw new SqlError($"Conversion failed when converting the value '{Str(v)}' to data type {t.Kind.ToString().ToLowerInvariant()}.", 245);
        }
    }

    static string Str(object v) => v switch { string s => s, byte[] b => Encoding.UTF8.GetString(b), _ => System.Convert.ToString(ToSqlite(v), Inv) };

    /// <summary>The type of a column that names no declared type and no CAST: from its values (COUNT(*) → int).</summary>
    public static SqlType FromValues(List<object[]> rows, int i)
    {
        bool text = false, real = false, blob = false, big = false, any = false;
        foreach (var r in rows)
        {
            switch (r[i])
            {
                case long l: any = true; big |= l is < int.MinValue or > int.MaxValue; break;
                case double: any = true; real = true; break;
                case string: text = true; break;
                case byte[]: blob = true; break;
            }
        }
        // A text value anywhere makes the column nvarchar(max), then a blob makes it
        // varbinary(max), then a double makes it float. Longs 5 and 3000000000 give bigint, while
        // 5 alone gives int. A column with only nulls, or with no rows, comes out as
        // nvarchar(max), where SQL Server reports the expression's own type.
        return text ? SqlType.NVarCharMax : blob ? SqlType.VarBinaryMax : real ? SqlType.Float : big ? SqlType.BigInt : any ? SqlType.Int : SqlType.NVarCharMax;
    }
}

/// <summary>One SQLite connection, as one SQL Server session: statements, procedures, variables.</summary>
sealed class Engine : IDisposable
{
    const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    readonly SqlServerStandIn server;
    readonly SqliteConnection conn;
    readonly sqlite3 db;

    public Engine(SqlServerStandIn server, string path)
    {
        this.server = server;
        conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
        conn.Open();
        db = conn.Handle;
        raw.sqlite3_busy_timeout(db, 30000);
        TSql.RegisterFunctions(conn);
        Query("PRAGMA journal_mode=WAL");
        Query("PRAGMA synchronous=NORMAL");
    }

    public bool InTransaction => raw.sqlite3_get_autocommit(db) == 0;
    public void Dispose() => conn.Dispose();

    static Dictionary<string, object> NewVars() => new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Runs a batch.</summary>
    public void Execute(string sql, Dictionary<string, object> vars, ISink sink)
    {
        var lits = new List<string>();
        if (Environment.GetEnvironmentVariable("SQLSTUB_TRACE") == "1") Console.Error.WriteLine("[sql stand-in] " + sql);
        foreach (string st in TSql.SplitTop(TSql.Mask(sql, lits), ';'))
            Statement(st, lits, vars ?? NewVars(), sink);
    }

    /// <summary>Runs one masked statement.</summary>
    public void Statement(string st, List<string> lits, Dictionary<string, object> vars, ISink sink)
    {
        // SET NOCOUNT is dropped with no effect, so the counts sent through Done (see Emit) are
        // still reported. Under SQL Server, SET NOCOUNT ON leaves the count out of DONE.
        st = Regex.Replace(st, @"^\s*SET\s+NOCOUNT\s+(ON|OFF)\b", "", I).Trim();
        if (st.Length == 0) return;
        foreach (var (name, value) in vars)
            if (value is TvpTable t) st = Regex.Replace(st, Regex.Escape(name) + @"(?![\w@#$])", t.Table, RegexOptions.IgnoreCase);
        string kw = Regex.Match(st, @"^\w+").Value.ToUpperInvariant();
        Match m;
        switch (kw)
        {
            case "SET":
                // SET @x = ...; the SET options (NOCOUNT, IMPLICIT_TRANSACTIONS, IDENTITY_INSERT, ...) have nothing to do here.
                if ((m = Regex.Match(st, @"^SET\s+(@[\w@#$]+)\s*=\s*(.*)$", I)).Success) vars[m.Groups[1].Value] = Scalar(TSql.Unmask(m.Groups[2].Value, lits), vars);
                return;
            case "DECLARE":
                foreach (string d in TSql.SplitTop(st[7..], ','))
                {
                    m = Regex.Match(d, @"^\s*(@[\w@#$]+)\s+(?:AS\s+)?(.*?)(?:\s*=\s*(.*))?$", I);
                    if (!m.Success) throw new SqlError("Incorrect syntax near DECLARE.", 102);
                    vars[m.Groups[1].Value] = m.Groups[3].Success ? Scalar(TSql.Unmask(m.Groups[3].Value, lits), vars) : null;
                }
                return;
            case "CREATE" when Regex.IsMatch(st, @"^CREATE\s+TYPE\b", I):
                return;
            case "CREATE" when Regex.IsMatch(st, @"^CREATE\s+TABLE\b", I):
                Exec(TSql.Unmask(TSql.CreateTable(st), lits), vars);
                server.LoadColumns(this);
                sink?.Done(0, 0, false);
                return;
            case "MERGE":
                var inserts = TSql.Merge(Regex.Replace(st, @"\bdbo\s*\.\s*", "", I), lits);
                if (inserts == null) break;
                var all = inserts.SelectMany(x => Exec(TSql.Unmask(TSql.Rewrite(x), lits), vars)).ToList();
                var merged = all[0];
                foreach (var o in all.Skip(1)) { merged.Rows.AddRange(o.Rows); merged.Changes += o.Changes; }
                Emit(merged, Hints(st, lits), sink, TdsOut.CmdInsert);
                return;
        }
        st = TSql.AliasEquals(st);
        int cmd = kw switch { "SELECT" or "WITH" => TdsOut.CmdSelect, "INSERT" => TdsOut.CmdInsert, "UPDATE" => TdsOut.CmdUpdate, "DELETE" => TdsOut.CmdDelete, _ => 0 };
        var hints = Hints(st, lits);
        foreach (var o in Exec(TSql.Unmask(TSql.Rewrite(st), lits), vars)) Emit(o, hints, sink, cmd);
    }

    List<(SqlType Type, bool Strong)> Hints(string st, List<string> lits)
    {
        string table = TSql.TargetTable(st, lits);
        return TSql.OutputItems(st)?.Select(x => TSql.Hint(x, table, lits, server.ColumnType)).ToList();
    }

    object Scalar(string expr, Dictionary<string, object> vars)
    {
        var lits = new List<string>();
        var list = Exec(TSql.Unmask(TSql.Rewrite(TSql.Mask("SELECT " + expr, lits)), lits), vars);
        return list.Count > 0 && list[^1].Rows.Count > 0 ? list[^1].Rows[0][0] : null;
    }

    /// <summary>Plain SQLite SQL (no T-SQL rewrite), rows as SQLite gives them.</summary>
    public List<object[]> Query(string sql) => Exec(sql, null).SelectMany(o => o.Rows).ToList();

    sealed class Outcome
    {
        public string[] Names, Decl;
        public List<object[]> Rows = new();
        public long Changes;
    }

    List<Outcome> Exec(string sql, Dictionary<string, object> vars)
    {
        var list = new List<Outcome>();
        for (string rest = sql; !string.IsNullOrWhiteSpace(rest);)
        {
            if (raw.sqlite3_prepare_v2(db, rest, out sqlite3_stmt stmt, out string tail) != raw.SQLITE_OK) throw Error();
            rest = tail;
            using (stmt)
            {
                if (stmt == null || stmt.IsInvalid) continue;
                for (int i = 1, n = raw.sqlite3_bind_parameter_count(stmt); i <= n; i++)
                {
                    object v = null;
                    vars?.TryGetValue(raw.sqlite3_bind_parameter_name(stmt, i).utf8_to_string() ?? "", out v);
                    switch (Values.ToSqlite(v))
                    {
                        case long l: raw.sqlite3_bind_int64(stmt, i, l); break;
                        case double d: raw.sqlite3_bind_double(stmt, i, d); break;
                        case string s: raw.sqlite3_bind_text(stmt, i, s); break;
                        case byte[] b: raw.sqlite3_bind_blob(stmt, i, b); break;
                        default: raw.sqlite3_bind_null(stmt, i); break;
                    }
                }
                int cols = raw.sqlite3_column_count(stmt);
                var o = new Outcome
                {
                    Names = Enumerable.Range(0, cols).Select(i => raw.sqlite3_column_name(stmt, i).utf8_to_string()).ToArray(),
                    Decl = Enumerable.Range(0, cols).Select(i => raw.sqlite3_column_decltype(stmt, i).utf8_to_string()).ToArray()
                };
                int rc;
                while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
                {
                    var row = new object[cols];
                    for (int i = 0; i < cols; i++)
                        row[i] = raw.sqlite3_column_type(stmt, i) switch
                        {
                            raw.SQLITE_INTEGER => raw.sqlite3_column_int64(stmt, i),
                            raw.SQLITE_FLOAT => raw.sqlite3_column_double(stmt, i),
                            raw.SQLITE_TEXT => raw.sqlite3_column_text(stmt, i).utf8_to_string(),
                            raw.SQLITE_BLOB => raw.sqlite3_column_blob(stmt, i).ToArray(),
                            _ => null
                        };
                    o.Rows.Add(row);
                }
                if (rc != raw.SQLITE_DONE) throw Error();
                o.Changes = raw.sqlite3_stmt_readonly(stmt) != 0 ? 0 : raw.sqlite3_changes(db);
                list.Add(o);
            }
        }
        return list;
    }

    SqlError Error()
    {
        string msg = raw.sqlite3_errmsg(db).utf8_to_string();
        // Only these five SQLite message starts get a SQL Server number; any other failure is
        // 50000. The message text stays SQLite's own wording, not SQL Server's.
        int number = msg.StartsWith("UNIQUE constraint") ? 2627 : msg.StartsWith("NOT NULL constraint") ? 515
            : msg.StartsWith("FOREIGN KEY constraint") ? 547 : msg.StartsWith("no such table") ? 208 : msg.StartsWith("no such column") ? 207 : 50000;
        return new SqlError(msg, number);
    }

    /// <summary>Gives a statement's rows (with SQL Server types) and count to the sink.</summary>
    void Emit(Outcome o, List<(SqlType Type, bool Strong)> hints, ISink sink, int cmd)
    {
        if (sink == null) return;
        if (o.Names.Length == 0)
        {
            sink.Done(cmd, o.Changes, cmd is TdsOut.CmdInsert or TdsOut.CmdUpdate or TdsOut.CmdDelete);
            return;
        }
        var cols = new List<(string Name, SqlType Type)>();
        for (int i = 0; i < o.Names.Length; i++)
        {
            var h = hints != null && hints.Count == o.Names.Length ? hints[i] : default;
            var type = (h.Strong ? h.Type : null) ?? SqlType.FromName(o.Decl[i]) ?? h.Type ?? Values.FromValues(o.Rows, i);
            // An expression without an alias has no name in SQL Server.
            string name = o.Decl[i] == null && !Regex.IsMatch(o.Names[i], @"^[A-Za-z_][\w$#]*$") ? "" : o.Names[i];
            cols.Add((name, type));
        }
        foreach (var row in o.Rows)
            for (int i = 0; i < row.Length; i++) row[i] = Values.ToClr(row[i], cols[i].Type);
        sink.Result(cols, o.Rows);
        bool select = cmd is TdsOut.CmdSelect or 0;
        sink.Done(select ? TdsOut.CmdSelect : cmd, select ? o.Rows.Count : o.Changes, true);
    }

    /// <summary>Runs a procedure with the RPC's parameters bound by name (or position).</summary>
    public void RunProcedure(Procedure p, List<RpcParam> args, Dictionary<string, object> vars, ISink sink)
    {
        var temps = new List<string>();
        try
        {
            for (int i = 0; i < p.Params.Count; i++)
            {
                var pp = p.Params[i];
                var a = args.FirstOrDefault(x => string.Equals(x.Name, pp.Name, StringComparison.OrdinalIgnoreCase))
                        ?? (i < args.Count && string.IsNullOrEmpty(args[i].Name) ? args[i] : null);
                // An argument left out, with no default declared, sets the variable to null. SQL
                // Server instead stops the call with error 201 for a parameter that was not
                // supplied.
                object v = a != null && !a.UseDefault ? a.Value : pp.Default != null ? Scalar(pp.Default, vars) : null;
                if (v is List<object[]> rows) v = Tvp(pp, rows, temps, vars);
                else if (SqlType.FromName(pp.Type) is SqlType declared) v = declared.Kind == Kind.Date && Values.ToClr(v, declared) is DateTime day ? DateOnly.FromDateTime(day) : Values.ToClr(v, declared);
                vars[pp.Name] = v;
                if (a != null && string.IsNullOrEmpty(a.Name)) a.Name = pp.Name;
            }
            // Named arguments that the procedure does not declare are kept as extra variables
            // instead of failing the call, as they do in SQL Server. TryAdd leaves the declared
            // parameters set above unchanged.
            foreach (var a in args.Where(x => !string.IsNullOrEmpty(x.Name))) vars.TryAdd(a.Name, a.Value);
            foreach (string st in p.Statements) Execute(st, vars, sink);
        }
        finally
        {
            foreach (string t in temps) Exec("DROP TABLE IF EXISTS " + t, null);
        }
    }

    TvpTable Tvp(ProcParam pp, List<object[]> rows, List<string> temps, Dictionary<string, object> vars)
    {
        string table = "temp.tvp_" + pp.Name.TrimStart('@');
        var cols = server.TableType(pp.Type) ?? Enumerable.Range(1, rows.FirstOrDefault()?.Length ?? 1).Select(i => ("c" + i, "")).ToList();
        Exec("DROP TABLE IF EXISTS " + table, null);
        Exec($"CREATE TEMP TABLE {table.Substring(5)} ({string.Join(", ", cols.Select(c => $"[{c.Name}] {c.Type}"))})", null);
        temps.Add(table);
        string insert = $"INSERT INTO {table} VALUES ({string.Join(", ", cols.Select((c, i) => "@c" + i))})";
        foreach (var row in rows)
        {
            var v = NewVars();
            for (int i = 0; i < cols.Count; i++) v["@c" + i] = i >= row.Length ? null : SqlType.FromName(cols[i].Type) is SqlType t ? Values.ToClr(row[i], t) : row[i];
            Exec(insert, v);
        }
        return new TvpTable { Table = table };
    }
}
