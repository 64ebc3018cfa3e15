// Stands in for SQL Server: turns the T-SQL forms that EF Core and the eForms scripts send into SQLite SQL.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace eForms.Stubs.SqlServer;

/// <summary>
/// Plain text rewrites, no parser: a statement is first masked (string literals become \u0001n\u0002,
/// [names] become \u0003n\u0004, comments go), so the rewrites only ever see code.
/// </summary>
static class TSql
{
    const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";
    static readonly Regex Placeholder = new("[\u0001\u0003](\\d+)[\u0002\u0004]");

    public static string Mask(string sql, List<string> lits)
    {
        var sb = new StringBuilder(sql.Length);
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                while (i < sql.Length && sql[i] != '\n') i++;
                sb.Append('\n');
            }
            else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
            {
                int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = end < 0 ? sql.Length : end + 1;
                sb.Append(' ');
            }
            else if (c == '\'' || c == '[')
            {
                char close = c == '\'' ? '\'' : ']';
                int j = i + 1;
                for (; j < sql.Length; j++)
                {
                    if (sql[j] != close) continue;
                    if (j + 1 < sql.Length && sql[j + 1] == close) j++;
                    else break;
                }
                string lit = sql.Substring(i, Math.Min(j, sql.Length - 1) - i + 1);
                i = j;
                if (c == '[' && lit.Equals("[dbo]", StringComparison.OrdinalIgnoreCase) && i + 1 < sql.Length && sql[i + 1] == '.') { i++; continue; }
                // Date-time literals ('2024-02-03T00:00:00.000') are kept in the one sortable form the store uses.
                var dt = Regex.Match(lit, @"^'\d{4}-\d{2}-\d{2}[T ]\d{2}:\d{2}(:\d{2}(\.\d{1,7})?)?'$");
                if (dt.Success && DateTime.TryParse(lit[1..^1], CultureInfo.InvariantCulture, DateTimeStyles.None, out var when)) lit = "'" + Fmt(when) + "'";
                // N'text' is plain 'text' in SQLite.
                if (c == '\'' && sb.Length > 0 && (sb[^1] == 'N' || sb[^1] == 'n') && (sb.Length == 1 || !IsWord(sb[^2]))) sb.Length--;
                sb.Append(c == '\'' ? '\u0001' : '\u0003').Append(lits.Count).Append(c == '\'' ? '\u0002' : '\u0004');
                lits.Add(lit);
            }
            else sb.Append(c);
        }
        return sb.ToString();
    }

    static bool IsWord(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '\u0002' || c == '\u0004';

    public static string Unmask(string s, List<string> lits) => Placeholder.Replace(s, m => lits[int.Parse(m.Groups[1].Value)]);

    /// <summary>A name as written ([dbo].[X], dbo.X, X) without brackets and owner.</summary>
    public static string Name(string masked, List<string> lits)
    {
        string n = Unmask(masked, lits).Trim().TrimEnd(';');
        int dot = n.LastIndexOf("].", StringComparison.Ordinal);
        if (dot >= 0) n = n[(dot + 2)..];
        else if (!n.StartsWith('[')) n = n[(n.LastIndexOf('.') + 1)..];
        return n.Trim('[', ']', '"');
    }

    public static int Close(string s, int open)
    {
        for (int i = open, d = 0; i < s.Length; i++)
        {
            if (s[i] == '(') d++;
            else if (s[i] == ')' && --d == 0) return i;
        }
        return -1;
    }

    /// <summary>Where the pattern first occurs outside parentheses, from start on; -1 if not.</summary>
    public static int FindTop(string s, string pattern, int start = 0)
    {
        int d = 0, at = 0;
        foreach (Match m in Regex.Matches(s, pattern, I))
        {
            for (; at < m.Index; at++) d += s[at] == '(' ? 1 : s[at] == ')' ? -1 : 0;
            if (d == 0 && m.Index >= start) return m.Index;
        }
        return -1;
    }

    public static List<string> SplitTop(string s, char sep)
    {
        var parts = new List<string>();
        int d = 0, from = 0;
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '(') d++;
            else if (s[i] == ')') d--;
            else if (s[i] == sep && d == 0) { parts.Add(s[from..i]); from = i + 1; }
        }
        parts.Add(s[from..]);
        return parts.Where(p => p.Trim().Length > 0).ToList();
    }

    /// <summary>The T-SQL forms of one masked statement rewritten for SQLite (still masked).</summary>
    public static string Rewrite(string s)
    {
        s = Regex.Replace(s, @"\bSET\s+NOCOUNT\s+(ON|OFF)\b", "", I);
        s = Regex.Replace(s, @"\bdbo\s*\.\s*", "", I);
        s = Output(s);
        s = Regex.Replace(s, @"\bOFFSET\s+(.+?)\s+ROWS?\s+FETCH\s+(?:NEXT|FIRST)\s+(.+?)\s+ROWS?\s+ONLY\b", "LIMIT $2 OFFSET $1", I);
        s = Top(s);
        s = Regex.Replace(s, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", I);
        s = Regex.Replace(s, @"@@ROWCOUNT\b", "changes()", I);
        // ISNULL becomes IFNULL, which returns the replacement as it is; SQL Server gives ISNULL
        // the type of its first argument, so there a longer replacement string is cut to that
        // argument's length, but not here.
        s = Regex.Replace(s, @"\bISNULL\s*\(", "IFNULL(", I);
        s = Regex.Replace(s, @"\bDATEADD\s*\(\s*(\w+)\s*,", "DATEADD('$1',", I);
        s = Regex.Replace(s, @"\b(?:TRY_)?CONVERT\s*\(\s*([A-Za-z]\w*(?:\s*\(\s*(?:\d+|max)(?:\s*,\s*\d+)?\s*\))?)\s*,", "_CONVERT('$1',", I);
        s = Casts(s);
        s = Regex.Replace(s, @"(?<=(CHAR|BINARY)\s*)\(\s*MAX\s*\)", "", I);
        // String + string: where one side is a literal, it is a concatenation.
        s = Regex.Replace(s, @"(\u0002)\s*\+", "$1 ||");
        // Only a + next to a string literal, or before COALESCE(..., N''), turns into ||. A +
        // between two string columns or parameters stays, and SQLite adds them as numbers where
        // SQL Server joins the text.
        s = Regex.Replace(s, @"\+\s*(?=\u0001)", "|| ");
        // ... and so it is before a nullable string column made empty (EF Core's COALESCE(x, N'')).
        s = Regex.Replace(s, @"\+(?=\s*COALESCE\s*\([^()]*\u0002\s*\))", "||", I);
        return s;
    }

    /// <summary>OUTPUT INSERTED.x / OUTPUT 1 → RETURNING at the end of the statement.</summary>
    static string Output(string s)
    {
        int at = FindTop(s, @"\bOUTPUT\b");
        if (at < 0) return s;
        int end = FindTop(s, @"\b(VALUES|SELECT|WHERE|DEFAULT|FROM)\b", at + 6);
        if (end < 0) end = s.Length;
        string list = Regex.Replace(s[(at + 6)..end], @"\b(INSERTED|DELETED)\s*\.\s*", "", I).Trim();
        return s[..at] + s[end..].TrimEnd() + " RETURNING " + list;
    }

    /// <summary>TOP(n) / TOP n → LIMIT n at the end of the SELECT it belongs to.</summary>
    static string Top(string s)
    {
        var rx = new Regex(@"\bTOP\s*(?:\(\s*([^()]+?)\s*\)|(\d+|@\w+))(\s+PERCENT)?(\s+WITH\s+TIES)?", I);
        for (Match m = rx.Match(s); m.Success; m = rx.Match(s))
        {
            // PERCENT and WITH TIES are matched but dropped. So TOP (10) PERCENT gives at most 10
            // rows here and TOP 5 WITH TIES never more than 5, while SQL Server returns ten
            // percent of the rows or every row tied with the fifth.
            string n = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
            s = s.Remove(m.Index, m.Length);
            int end = m.Index, d = 0;
            for (; end < s.Length; end++)
            {
                if (s[end] == '(') d++;
                else if (s[end] == ')' && d-- == 0) break;
            }
            while (end > m.Index && char.IsWhiteSpace(s[end - 1])) end--;
            s = s.Insert(end, " LIMIT " + n);
        }
        return s;
    }

    /// <summary>CAST(x AS date/datetime/time...) → _DT(x, 'type'): SQLite would turn the text into a number.</summary>
    static string Casts(string s)
    {
        var rx = new Regex(@"\b(TRY_)?CAST\s*\(", I);
        for (Match m = rx.Match(s); m.Success; m = rx.Match(s, m.Index + 3))
        {
            int open = m.Index + m.Length - 1, close = Close(s, open);
            if (close < 0) break;
            string inner = s[(open + 1)..close];
            int asAt = LastTop(inner, @"\bAS\b");
            if (asAt < 0) continue;
            var type = Regex.Match(inner[(asAt + 2)..], @"^\s*(DATE|DATETIME2?|SMALLDATETIME|TIME|DATETIMEOFFSET)\b", I);
            if (type.Success) s = s[..m.Index] + "_DT(" + inner[..asAt] + ", '" + type.Groups[1].Value + "')" + s[(close + 1)..];
            else if (m.Groups[1].Success) s = s.Remove(m.Index, 4);
        }
        return s;
    }

    static int LastTop(string s, string pattern)
    {
        int last = -1;
        for (int at = FindTop(s, pattern); at >= 0; at = FindTop(s, pattern, at + 1)) last = at;
        return last;
    }

    /// <summary>CREATE TABLE: IDENTITY → INTEGER PRIMARY KEY AUTOINCREMENT; text (and GUID) columns compare case-insensitively, as under SQL Server's default collation.</summary>
    public static string CreateTable(string s)
    {
        // Text and GUID columns get COLLATE NOCASE, which folds only ASCII letters, so 'é' and 'É'
        // differ here while SQL Server's case-insensitive default collation treats them as equal.
        s = Regex.Replace(s, @"\bdbo\s*\.\s*", "", I);
        int open = s.IndexOf('('), close = Close(s, open);
        if (open < 0 || close < 0) return s;
        string identity = null;
        var cols = new List<string>();
        var constraints = new List<string>();
        foreach (string part in SplitTop(s[(open + 1)..close], ','))
        {
            string d = Regex.Replace(part.Trim(), @"\b(NON)?CLUSTERED\b|\bROWGUIDCOL\b|\bSPARSE\b", "", I);
            d = Regex.Replace(d, @"(?<=(CHAR|BINARY)\s*)\(\s*MAX\s*\)", "", I);
            d = Regex.Replace(d, @"\bDEFAULT\s+(?!\()([A-Za-z_]\w*\s*\([^()]*\))", "DEFAULT ($1)", I);
            if (Regex.IsMatch(d, @"^(CONSTRAINT|PRIMARY\s+KEY|UNIQUE|FOREIGN\s+KEY|CHECK|INDEX)\b", I)) { constraints.Add(d); continue; }
            var m = Regex.Match(d, @"^(\S+)\s+(\w+(?:\s*\([^()]*\))?)(.*)$", I);
            if (!m.Success) { cols.Add(d); continue; }
            string rest = m.Groups[3].Value;
            if (Regex.IsMatch(rest, @"\bIDENTITY\b", I))
            {
                identity = m.Groups[1].Value;
                rest = Regex.Replace(rest, @"\bIDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?|\bPRIMARY\s+KEY\b", "", I);
                d = m.Groups[1].Value + " INTEGER PRIMARY KEY AUTOINCREMENT" + rest;
            }
            else if (Regex.IsMatch(m.Groups[2].Value, @"^(N?(VAR)?CHAR|N?TEXT|SYSNAME|XML|UNIQUEIDENTIFIER)\b", I) && !Regex.IsMatch(rest, @"\bCOLLATE\b", I))
                d = m.Groups[1].Value + " " + m.Groups[2].Value + " COLLATE NOCASE" + rest;
            cols.Add(d);
        }
        foreach (string c in constraints)
        {
            var pk = Regex.Match(c, @"\bPRIMARY\s+KEY\s*\(([^()]*)\)", I);
            if (identity != null && pk.Success)
            {
                var keyCols = pk.Groups[1].Value.Split(',').Select(k => Regex.Replace(k, @"\s+(ASC|DESC)\s*$", "", I).Trim()).ToList();
                if (keyCols.Count == 1 && keyCols[0] == identity) continue;
                cols.Add(c.Remove(pk.Index, pk.Length).Insert(pk.Index, "UNIQUE (" + pk.Groups[1].Value + ")"));
            }
            else cols.Add(c);
        }
        return s[..open] + "(" + string.Join(", ", cols) + ")";
    }

    /// <summary>EF Core's MERGE ... USING (VALUES ...) AS i ON 1=0 WHEN NOT MATCHED THEN INSERT ... OUTPUT → one INSERT ... RETURNING per row.</summary>
    public static List<string> Merge(string s, List<string> lits)
    {
        var m = Regex.Match(s, @"^\s*MERGE\s+(?:INTO\s+)?(\S+)\s+USING\s*\(\s*VALUES\s*(.*)\)\s*AS\s+(\w+)\s*\(([^()]*)\)\s*ON\s+1\s*=\s*0\s+WHEN\s+NOT\s+MATCHED(?:\s+BY\s+TARGET)?\s+THEN\s+INSERT\s*\(([^()]*)\)\s*VALUES\s*\(([^()]*)\)(?:\s*OUTPUT\s+(.*?))?\s*$", I);
        // Only the insert-only form (ON 1=0 with a single WHEN NOT MATCHED THEN INSERT) becomes
        // inserts. Any other MERGE, such as one with WHEN MATCHED THEN UPDATE, gives null here,
        // though SQL Server runs it.
        if (!m.Success) return null;
        string alias = m.Groups[3].Value;
        var source = m.Groups[4].Value.Split(',').Select(x => Name(x, lits)).ToList();
        int Src(string expr) => source.FindIndex(c => c.Equals(Name(Regex.Replace(expr.Trim(), "^" + alias + @"\s*\.\s*", "", I), lits), StringComparison.OrdinalIgnoreCase));
        var valueIdx = m.Groups[6].Value.Split(',').Select(Src).ToList();
        var outputs = m.Groups[7].Success ? SplitTop(m.Groups[7].Value, ',').Select(x => x.Trim()).ToList() : new List<string>();
        var list = new List<string>();
        foreach (string row in SplitTop(m.Groups[2].Value, ','))
        {
            var vals = SplitTop(row.Trim().TrimStart('(').TrimEnd(')'), ',').Select(v => v.Trim()).ToList();
            string sql = $"INSERT INTO {m.Groups[1].Value} ({m.Groups[5].Value}) VALUES ({string.Join(", ", valueIdx.Select(k => vals[k]))})";
            if (outputs.Count > 0)
                sql += " RETURNING " + string.Join(", ", outputs.Select(o => Regex.IsMatch(o, "^" + alias + @"\s*\.", I)
                    ? vals[Src(o)] + " AS " + Regex.Replace(o, "^" + alias + @"\s*\.\s*", "", I)
                    : Regex.Replace(o, @"^INSERTED\s*\.\s*", "", I)));
            list.Add(sql);
        }
        return list;
    }

    /// <summary>Where the select list of the statement's (first) top-level SELECT starts and ends; start -1 if none.</summary>
    static (int Start, int End) SelectList(string s)
    {
        int at = FindTop(s, @"\bSELECT\b");
        if (at < 0) return (-1, -1);
        int start = at + 6;
        start += Regex.Match(s[start..], @"^\s*(DISTINCT\s+|ALL\s+)?(TOP\s*(\([^()]*\)|\S+)(\s+PERCENT)?(\s+WITH\s+TIES)?\s+)?", I).Length;
        int end = FindTop(s, @"\b(FROM|WHERE|GROUP\s+BY|HAVING|ORDER\s+BY|UNION|EXCEPT|INTERSECT|INTO|OFFSET|FOR)\b", start);
        return (start, end < 0 ? s.Length : end);
    }

    /// <summary>The select list (or OUTPUT list) of a masked statement, one entry per column.</summary>
    public static List<string> OutputItems(string s)
    {
        int at = FindTop(s, @"\bOUTPUT\b");
        if (at >= 0)
        {
            int end = FindTop(s, @"\b(VALUES|SELECT|WHERE|DEFAULT|FROM)\b", at + 6);
            return SplitTop(s[(at + 6)..(end < 0 ? s.Length : end)], ',');
        }
        var (start, stop) = SelectList(s);
        return start < 0 ? null : SplitTop(s[start..stop], ',');
    }

    /// <summary>SELECT Alias = expr (T-SQL) → SELECT expr AS Alias; in T-SQL a select item is never a comparison.</summary>
    public static string AliasEquals(string s)
    {
        var (start, end) = SelectList(s);
        if (start < 0 || !Regex.IsMatch(s, @"^\s*SELECT\b", I)) return s;
        var items = SplitTop(s[start..end], ',').Select(x => Regex.Replace(x, "^(\\s*)([A-Za-z_]\\w*|\u0003\\d+\u0004)\\s*=(?!=)\\s*(.*?)(\\s*)$", "$1$3 AS $2$4", I));
        return s[..start] + string.Join(",", items) + s[end..];
    }

    /// <summary>The table an INSERT/UPDATE/DELETE/MERGE writes to.</summary>
    public static string TargetTable(string s, List<string> lits)
    {
        var m = Regex.Match(s, @"^\s*(?:INSERT\s+(?:INTO\s+)?|UPDATE\s+|DELETE\s+(?:FROM\s+)?|MERGE\s+(?:INTO\s+)?)([^\s(]+)", I);
        return m.Success ? Name(m.Groups[1].Value, lits) : null;
    }

    /// <summary>
    /// The SQL Server type a select item states (CAST, CONVERT, CASE with CAST, COUNT, ...): strong;
    /// else the declared type of the column it names or aggregates: weak (the declared type SQLite reports wins over it).
    /// </summary>
    public static (SqlType Type, bool Strong) Hint(string item, string table, List<string> lits, Func<string, string, string> columnType)
    {
        string e = item.Trim();
        int asAt = LastTop(e, @"\bAS\b");
        if (asAt > 0) e = e[..asAt].Trim();
        e = Regex.Replace(e, @"^(INSERTED|DELETED)\s*\.\s*", "", I);
        Match m;
        if ((m = Regex.Match(e, @"^(?:TRY_)?CAST\s*\(", I)).Success && Close(e, m.Length - 1) == e.Length - 1)
        {
            string inner = e[m.Length..^1];
            int typeAt = LastTop(inner, @"\bAS\b");
            if (typeAt >= 0) return (SqlType.FromName(inner[(typeAt + 2)..]), true);
        }
        if ((m = Regex.Match(e, @"^(?:TRY_)?CONVERT\s*\(\s*([^,]+),", I)).Success) return (SqlType.FromName(m.Groups[1].Value), true);
        if (Regex.IsMatch(e, @"^(COUNT|DATALENGTH|CHARINDEX)\s*\(", I)) return (SqlType.Int, true);
        if (Regex.IsMatch(e, @"^SCOPE_IDENTITY\s*\(\s*\)$", I)) return (SqlType.Decimal(38, 0), true);
        if (Regex.IsMatch(e, @"^(GETUTCDATE|SYSUTCDATETIME|DATEADD)\s*\(", I)) return (SqlType.DateTime2, true);
        if ((m = Regex.Match(e, @"^(ISNULL|COALESCE|MAX|MIN|SUM|AVG|ABS)\s*\(", I)).Success)
        {
            int close = Close(e, m.Length - 1);
            if (close > 0) return (Hint(SplitTop(e[m.Length..close], ',')[0], table, lits, columnType).Type, false);
        }
        if ((m = Regex.Match(e, "^(?:([\\w\u0003\u0004]+)\\s*\\.\\s*)?([\\w\u0003\u0004]+)$")).Success && !Regex.IsMatch(e, @"^\d"))
            return (SqlType.FromName(columnType(table, Name(m.Groups[2].Value, lits))), false);
        return (null, false);
    }

    // ---- T-SQL functions as SQLite user functions ----

    public static void RegisterFunctions(SqliteConnection c)
    {
        // Both functions give text in DateFormat, with seven fraction digits, from the UTC clock.
        // In SQL Server, GETUTCDATE returns a datetime rounded to 1/300 s and SYSUTCDATETIME a
        // datetime2 value, not text.
        c.CreateFunction("GETUTCDATE", () => DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture));
        c.CreateFunction("SYSUTCDATETIME", () => DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture));
        // DATALENGTH counts two bytes per character for every string and 8 for any number or other
        // value. SQL Server counts one byte per character for varchar and the storage size of the
        // type, such as 4 for an int.
        c.CreateFunction("DATALENGTH", (object v) => v switch { null or DBNull => null, byte[] b => (long)b.Length, string s => (long)s.Length * 2, _ => (object)8L });
        c.CreateFunction("CHARINDEX", (object[] a) => a.Length < 2 || a[0] is null or DBNull || a[1] is null or DBNull ? null
            : (object)(long)(Str(a[1]).IndexOf(Str(a[0]), Math.Max(0, a.Length > 2 && a[2] is long st ? (int)st - 1 : 0), StringComparison.OrdinalIgnoreCase) + 1));
        // The result is always text in DateFormat, so adding a day to a date yields a date with a
        // midnight time part, where SQL Server keeps the date argument's type. A unit name with no
        // case in Unit falls back to adding days here; SQL Server rejects it.
        c.CreateFunction("DATEADD", (string part, object n, object v) => Date(v) is DateTime d && n is not (null or DBNull) ? Fmt(Add(d, part, System.Convert.ToInt64(n))) : null);
        c.CreateFunction("_DT", (object v, string type) => Cast(v, type));
        c.CreateFunction("_CONVERT", (object[] a) => ConvertTo(Str(a[0]), a[1]));
    }

    static string Str(object v) => v switch { string s => s, byte[] b => Encoding.UTF8.GetString(b), double d => d.ToString("R", CultureInfo.InvariantCulture), _ => System.Convert.ToString(v, CultureInfo.InvariantCulture) };
    static string Fmt(DateTime d) => d.ToString(DateFormat, CultureInfo.InvariantCulture);

    public static DateTime? Date(object v)
    {
        if (v is null or DBNull) return null;
        if (v is DateTime dt) return dt;
        string s = Str(v).Trim();
        if (s.Length == 8 && long.TryParse(s, out _) && DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d8)) return d8;
        return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var d) ? DateTime.SpecifyKind(d, DateTimeKind.Unspecified) : null;
    }

    static string Unit(string part) => part.ToLowerInvariant() switch
    {
        "year" or "yy" or "yyyy" => "year", "quarter" or "qq" or "q" => "quarter", "month" or "mm" or "m" => "month",
        "dayofyear" or "dy" or "y" => "dayofyear", "day" or "dd" or "d" => "day", "week" or "wk" or "ww" => "week",
        "weekday" or "dw" or "w" => "weekday", "hour" or "hh" => "hour", "minute" or "mi" or "n" => "minute",
        "second" or "ss" or "s" => "second", "millisecond" or "ms" => "millisecond", "microsecond" or "mcs" => "microsecond",
        "nanosecond" or "ns" => "nanosecond", var p => p
    };

    static DateTime Add(DateTime d, string part, long n) => Unit(part) switch
    {
        "year" => d.AddYears((int)n), "quarter" => d.AddMonths((int)n * 3), "month" => d.AddMonths((int)n),
        "week" => d.AddDays(n * 7), "hour" => d.AddHours(n), "minute" => d.AddMinutes(n), "second" => d.AddSeconds(n),
        "millisecond" => d.AddMilliseconds(n), "microsecond" => d.AddTicks(n * 10), "nanosecond" => d.AddTicks(n / 100),
        _ => d.AddDays(n)
    };

    static object Cast(object v, string type)
    {
        if (v is null or DBNull) return null;
        var d = Date(v) ?? throw new InvalidOperationException("Conversion failed when converting date and/or time from character string.");
        return type.ToLowerInvariant() switch
        {
            "date" => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            "time" => d.ToString("HH:mm:ss.fffffff", CultureInfo.InvariantCulture),
            "smalldatetime" => d.AddSeconds(d.Second >= 30 ? 60 - d.Second : -d.Second).AddTicks(-(d.Ticks % TimeSpan.TicksPerSecond)).ToString(DateFormat, CultureInfo.InvariantCulture),
            _ => Fmt(d)
        };
    }

    /// <summary>CONVERT(type, value).</summary>
    static object ConvertTo(string type, object v)
    {
        if (v is null or DBNull) return null;
        var t = SqlType.FromName(type);
        var len = Regex.Match(type, @"\(\s*(\d+)\s*\)");
        switch (t?.Kind)
        {
            case Kind.Date or Kind.DateTime2 or Kind.Time or Kind.DateTimeOffset:
                return Cast(v, Regex.Match(type, @"^\w+").Value);
            case Kind.NVarChar:
                string text = Str(v);
                return len.Success && text.Length > int.Parse(len.Groups[1].Value) ? text[..int.Parse(len.Groups[1].Value)] : text;
            case null: return v;
            default: return Values.ToSqlite(Values.ToClr(v, t));
        }
    }
}
