// Stands in for SQL Server: the TDS 7.4 data types, and reading and writing of TDS messages and tokens.
using System.Buffers.Binary;
using System.Data.SqlTypes;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace eForms.Stubs.SqlServer;

enum Kind { Int, Bit, Decimal, Money, Float, DateTime, DateTime2, Date, Time, DateTimeOffset, Guid, NVarChar, VarChar, VarBinary, Xml, Tvp }

/// <summary>A SQL Server type as TDS describes it (Len: byte length of fixed types, max byte length of variable ones, 0xFFFF for MAX).</summary>
sealed class SqlType
{
    public Kind Kind;
    public int Len;
    public byte Prec, Scale;
    public bool Fixed, Long, Default;            // fixed-length form (no length byte) / text, ntext, image / TVP default column
    public List<SqlType> Columns;                // table-valued parameter
    public const int Max = 0xFFFF;

    public SqlType(Kind kind, int len = 0, byte prec = 0, byte scale = 0) { Kind = kind; Len = len; Prec = prec; Scale = scale; }

    public static readonly SqlType Int = new(Kind.Int, 4), BigInt = new(Kind.Int, 8), Bit = new(Kind.Bit, 1), Float = new(Kind.Float, 8),
        DateTime2 = new(Kind.DateTime2, 0, 0, 7), Guid = new(Kind.Guid, 16), NVarCharMax = new(Kind.NVarChar, Max), VarBinaryMax = new(Kind.VarBinary, Max);
    public static SqlType Decimal(int p, int s) => new(Kind.Decimal, 17, (byte)p, (byte)s);

    /// <summary>The type that a declared type name stands for ("NVARCHAR(100)", "DECIMAL(18,2)", "BIT", ...), or null.</summary>
    public static SqlType FromName(string decl)
    {
        var m = Regex.Match(decl ?? "", @"^\s*\[?(\w+)\]?(?:\s*\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?");
        if (!m.Success) return null;
        int a = int.TryParse(m.Groups[2].Value, out var x) ? x : -1, b = int.TryParse(m.Groups[3].Value, out var y) ? y : 0;
        return m.Groups[1].Value.ToUpperInvariant() switch
        {
            "BIGINT" => BigInt, "INT" or "INTEGER" => Int, "SMALLINT" => new(Kind.Int, 2), "TINYINT" => new(Kind.Int, 1),
            "BIT" or "BOOLEAN" => Bit,
            "DECIMAL" or "NUMERIC" => Decimal(a > 0 ? a : 18, b), "MONEY" => Decimal(19, 4), "SMALLMONEY" => Decimal(10, 4),
            "FLOAT" or "REAL" or "DOUBLE" => Float,
            "DATETIME" or "DATETIME2" or "SMALLDATETIME" => DateTime2, "DATE" => new(Kind.Date), "TIME" => new(Kind.Time, 0, 0, 7),
            "DATETIMEOFFSET" => new(Kind.DateTimeOffset, 0, 0, 7),
            "UNIQUEIDENTIFIER" => Guid,
            "BINARY" or "VARBINARY" or "IMAGE" or "BLOB" or "ROWVERSION" or "TIMESTAMP" => VarBinaryMax,
            "CHAR" or "VARCHAR" or "NCHAR" or "NVARCHAR" or "TEXT" or "NTEXT" or "XML" or "SYSNAME" or "CLOB" => NVarCharMax,
            _ => null
        };
    }

    public int TimeBytes => Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
}

/// <summary>Reads a client message: RPC parameters with their TYPE_INFO and values.</summary>
sealed class TdsIn
{
    readonly byte[] b;
    public int Pos;
    public TdsIn(byte[] data, int pos = 0) { b = data; Pos = pos; }
    public bool End => Pos >= b.Length;
    public byte Peek => b[Pos];
    public byte U8() => b[Pos++];
    public ushort U16() { Pos += 2; return BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(Pos - 2)); }
    public int I32() { Pos += 4; return BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(Pos - 4)); }
    public long I64() { Pos += 8; return BinaryPrimitives.ReadInt64LittleEndian(b.AsSpan(Pos - 8)); }
    public byte[] Bytes(int n) { Pos += n; return b.AsSpan(Pos - n, n).ToArray(); }
    public string Ucs2(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
    public string BVarChar() => Ucs2(U8());
    public void SkipAllHeaders() { int start = Pos; if (b.Length - Pos >= 4) Pos = start + I32(); }

    public SqlType TypeInfo()
    {
        byte t = U8();
        switch (t)
        {
            case 0x30: return new(Kind.Int, 1) { Fixed = true };
            case 0x34: return new(Kind.Int, 2) { Fixed = true };
            case 0x38: return new(Kind.Int, 4) { Fixed = true };
            case 0x7F: return new(Kind.Int, 8) { Fixed = true };
            case 0x32: return new(Kind.Bit, 1) { Fixed = true };
            case 0x3B: return new(Kind.Float, 4) { Fixed = true };
            case 0x3E: return new(Kind.Float, 8) { Fixed = true };
            case 0x3C: return new(Kind.Money, 8) { Fixed = true };
            case 0x7A: return new(Kind.Money, 4) { Fixed = true };
            case 0x3D: return new(Kind.DateTime, 8) { Fixed = true };
            case 0x3A: return new(Kind.DateTime, 4) { Fixed = true };
            case 0x26: return new(Kind.Int, U8());
            case 0x68: return new(Kind.Bit, U8());
            case 0x6D: return new(Kind.Float, U8());
            case 0x6E: return new(Kind.Money, U8());
            case 0x6F: return new(Kind.DateTime, U8());
            case 0x24: return new(Kind.Guid, U8());
            case 0x6A or 0x6C: return new(Kind.Decimal, U8(), U8(), U8());
            case 0x28: return new(Kind.Date);
            case 0x29: return new(Kind.Time, 0, 0, U8());
            case 0x2A: return new(Kind.DateTime2, 0, 0, U8());
            case 0x2B: return new(Kind.DateTimeOffset, 0, 0, U8());
            case 0xE7 or 0xEF: { int len = U16(); Pos += 5; return new(Kind.NVarChar, len); }
            case 0xA7 or 0xAF: { int len = U16(); Pos += 5; return new(Kind.VarChar, len); }
            case 0xA5 or 0xAD: return new(Kind.VarBinary, U16());
            case 0x63: { I32(); Pos += 5; return new(Kind.NVarChar, SqlType.Max) { Long = true }; }
            case 0x23: { I32(); Pos += 5; return new(Kind.VarChar, SqlType.Max) { Long = true }; }
            case 0x22: { I32(); return new(Kind.VarBinary, SqlType.Max) { Long = true }; }
            case 0xF1: { if (U8() == 1) { BVarChar(); BVarChar(); Ucs2(U16()); } return new(Kind.Xml, SqlType.Max); }
            case 0xF3:
            {
                BVarChar(); BVarChar(); BVarChar();                          // database, schema, type name (names come from the procedure)
                var tvp = new SqlType(Kind.Tvp) { Columns = new() };
                int count = U16();
                for (int i = 0; count != 0xFFFF && i < count; i++)
                {
                    Pos += 4; int flags = U16();
                    var col = TypeInfo(); BVarChar();
                    col.Default = (flags & 0x200) != 0;                       // default column: not sent in rows
                    tvp.Columns.Add(col);
                }
                for (byte tok; (tok = U8()) != 0;) { int n = U16(); Pos += tok == 0x10 ? n * 3 : n * 2; }   // ORDER_UNIQUE / COLUMN_ORDERING
                return tvp;
            }
            // Types with no case above, such as sql_variant or a CLR user type, throw here, while
            // SQL Server accepts them as parameters.
            default: throw new NotSupportedException($"TDS type 0x{t:X2} is not supported by the SQL Server stand-in");
        }
    }

    public object Value(SqlType t)
    {
        switch (t.Kind)
        {
            case Kind.NVarChar or Kind.VarChar or Kind.VarBinary or Kind.Xml:
                byte[] data;
                if (t.Long) { int n = I32(); data = n == -1 ? null : Bytes(n); }
                else if (t.Len == SqlType.Max) data = Plp();
                else { int n = U16(); data = n == 0xFFFF ? null : Bytes(n); }
                // VarChar bytes are always decoded as Latin-1, since the five collation bytes
                // after the length are skipped unread. SQL Server decodes them with the code page
                // of the collation that was sent.
                return data == null ? null : t.Kind == Kind.VarBinary ? data : t.Kind == Kind.VarChar ? Encoding.Latin1.GetString(data) : Encoding.Unicode.GetString(data);
            case Kind.Tvp:
                var rows = new List<object[]>();
                while (U8() == 0x01) rows.Add(t.Columns.Select(c => c.Default ? null : Value(c)).ToArray());
                return rows;
        }
        int len = t.Fixed ? t.Len : U8();
        if (len == 0) return null;
        switch (t.Kind)
        {
            case Kind.Int: return len switch { 1 => (long)U8(), 2 => (long)(short)U16(), 4 => (long)I32(), _ => I64() };
            case Kind.Bit: return U8() != 0;
            case Kind.Float: return len == 4 ? BitConverter.Int32BitsToSingle(I32()) : BitConverter.Int64BitsToDouble(I64());
            case Kind.Money: return len == 4 ? I32() / 10000m : (((long)I32() << 32) | (uint)I32()) / 10000m;
            case Kind.Guid: return new Guid(Bytes(16));
            case Kind.Decimal:
            {
                bool positive = U8() == 1;
                var mag = new byte[16]; Bytes(len - 1).CopyTo(mag, 0);
                var ints = Enumerable.Range(0, 4).Select(i => BitConverter.ToInt32(mag, i * 4)).ToArray();
                return new SqlDecimal(t.Prec, t.Scale, positive, ints).Value;
            }
            case Kind.DateTime:
                if (len == 4) return new DateTime(1900, 1, 1).AddDays(U16()).AddMinutes(U16());
                return new DateTime(1900, 1, 1).AddDays(I32()).AddTicks((long)Math.Round((uint)I32() * (TimeSpan.TicksPerSecond / 300.0)));
            case Kind.Date: return DateOnly.FromDateTime(Day(Bytes(3)));
            case Kind.Time: return Time(Bytes(len), t.Scale);
            case Kind.DateTime2: { var tm = Time(Bytes(t.TimeBytes), t.Scale); return Day(Bytes(3)).Add(tm); }
            case Kind.DateTimeOffset:
            {
                var tm = Time(Bytes(t.TimeBytes), t.Scale); var day = Day(Bytes(3)); short off = (short)U16();
                return new DateTimeOffset(day.Add(tm).AddMinutes(off), TimeSpan.FromMinutes(off));
            }
        }
        throw new NotSupportedException(t.Kind.ToString());
    }

    byte[] Plp()
    {
        long total = I64();
        if (total == -1) return null;
        var ms = new MemoryStream();
        for (int n; (n = I32()) != 0;) ms.Write(Bytes(n));
        return ms.ToArray();
    }

    static DateTime Day(byte[] d) => DateTime.MinValue.AddDays(d[0] | d[1] << 8 | d[2] << 16);
    static TimeSpan Time(byte[] d, int scale)
    {
        long v = 0;
        for (int i = d.Length - 1; i >= 0; i--) v = v << 8 | d[i];
        return TimeSpan.FromTicks(v * (long)Math.Pow(10, 7 - scale));
    }
}

/// <summary>Builds a server message: tokens and typed values.</summary>
sealed class TdsOut
{
    public readonly MemoryStream Ms = new();
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // Latin1_General CI_AS, LCID 1033
    int lastDone = -1;

    public void U8(int v) => Ms.WriteByte((byte)v);
    public void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); Ms.Write(s); }
    public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); Ms.Write(s); }
    public void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); Ms.Write(s); }
    public void Bytes(byte[] b) => Ms.Write(b);
    public void BVarChar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(int type, byte[] newValue, byte[] oldValue)
    {
        U8(0xE3); U16(3 + newValue.Length + oldValue.Length); U8(type);
        U8(newValue.Length); Bytes(newValue); U8(oldValue.Length); Bytes(oldValue);
    }
    public void EnvChange(int type, string newValue, string oldValue)
    {
        U8(0xE3); U16(3 + 2 * (newValue.Length + oldValue.Length)); U8(type); BVarChar(newValue); BVarChar(oldValue);
    }
    public void EnvCollation() => EnvChange(7, Collation, Array.Empty<byte>());

    public void LoginAck()
    {
        const string prog = "Microsoft SQL Server";
        // The login acknowledgement always carries the same interface, TDS version, program name
        // and version bytes, whatever the client sent; SQL Server reports its own values.
        U8(0xAD); U16(1 + 4 + 1 + 2 * prog.Length + 4); U8(1);
        Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); BVarChar(prog); Bytes(new byte[] { 16, 0, 0x03, 0xE8 });
    }

    public const int More = 0x01, Error = 0x02, Count = 0x10, Attention = 0x20;
    public const int CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;

    /// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF).</summary>
    public void Done(int token, int status, int cmd = 0, long count = 0)
    {
        U8(token); lastDone = (int)Ms.Position; U16(status); U16(cmd); I64(count);
    }

    /// <summary>The last DONE of a batch ends it: its DONE_MORE bit goes.</summary>
    public bool EndBatch()
    {
        if (lastDone < 0 || lastDone + 12 != Ms.Position) return false;
        var buf = Ms.GetBuffer();
        buf[lastDone] &= unchecked((byte)~More);
        return true;
    }

    public void ErrorToken(int number, string message, int cls = 16)
    {
        const string server = "eForms-sqlstub";
        // State and line number are always 1 and the procedure name is empty. SQL Server reports
        // the real state, line and procedure of the failing statement.
        U8(0xAA); U16(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4);
        I32(number); U8(1); U8(cls); UsVarChar(message); BVarChar(server); BVarChar(""); I32(1);
    }

    public void ReturnStatus(int status) { U8(0x79); I32(status); }

    public void ReturnValue(int ordinal, string name, SqlType t, object value)
    {
        U8(0xAC); U16(ordinal); BVarChar(name); U8(0x01); I32(0); U16(0x0001);
        // XML output values go back as nvarchar(max), and text, ntext and image ones as the
        // matching MAX types. SQL Server returns an output parameter in its declared type.
        var w = t.Kind switch
        {
            Kind.Xml => SqlType.NVarCharMax,
            Kind.NVarChar or Kind.VarChar or Kind.VarBinary when t.Long => new SqlType(t.Kind, SqlType.Max),
            Kind.Int or Kind.Bit or Kind.Float or Kind.Money or Kind.DateTime when t.Fixed => new SqlType(t.Kind, t.Len),
            Kind.Decimal => SqlType.Decimal(t.Prec, t.Scale),
            _ => t
        };
        TypeInfo(w); Value(w, Values.ToClr(value, w));
    }

    public void ColMetadata(IList<(string Name, SqlType Type)> cols)
    {
        U8(0x81); U16(cols.Count);
        // Every column is described with user type 0 and flags 0x0001 (nullable), whatever the
        // table declares. SQL Server sets these flags from each column's real nullability,
        // identity and updatability.
        foreach (var c in cols) { I32(0); U16(0x0001); TypeInfo(c.Type); BVarChar(c.Name ?? ""); }
    }

    public void Row(IList<(string Name, SqlType Type)> cols, object[] row)
    {
        U8(0xD1);
        for (int i = 0; i < cols.Count; i++) Value(cols[i].Type, row[i]);
    }

    void TypeInfo(SqlType t)
    {
        switch (t.Kind)
        {
            case Kind.Int: U8(0x26); U8(t.Len); break;
            case Kind.Bit: U8(0x68); U8(1); break;
            case Kind.Float: U8(0x6D); U8(t.Len); break;
            case Kind.Money: U8(0x6E); U8(t.Len); break;
            case Kind.DateTime: U8(0x6F); U8(t.Len); break;
            case Kind.Guid: U8(0x24); U8(16); break;
            case Kind.Decimal: U8(0x6A); U8(17); U8(t.Prec); U8(t.Scale); break;
            case Kind.Date: U8(0x28); break;
            case Kind.Time: U8(0x29); U8(t.Scale); break;
            case Kind.DateTime2: U8(0x2A); U8(t.Scale); break;
            case Kind.DateTimeOffset: U8(0x2B); U8(t.Scale); break;
            case Kind.NVarChar: U8(0xE7); U16(t.Len); Bytes(Collation); break;
            case Kind.VarChar: U8(0xA7); U16(t.Len); Bytes(Collation); break;
            case Kind.VarBinary: U8(0xA5); U16(t.Len); break;
            default: throw new NotSupportedException(t.Kind.ToString());
        }
    }

    void Value(SqlType t, object v)
    {
        if (t.Kind is Kind.NVarChar or Kind.VarChar or Kind.VarBinary)
        {
            byte[] data = v == null ? null : v as byte[] ?? (t.Kind == Kind.VarChar ? Encoding.Latin1 : Encoding.Unicode).GetBytes((string)v);
            if (t.Len != SqlType.Max)
            {
                if (data == null) { U16(0xFFFF); return; }
                if (data.Length > t.Len) data = data[..(t.Len & ~(t.Kind == Kind.NVarChar ? 1 : 0))];
                U16(data.Length); Bytes(data); return;
            }
            if (data == null) { I64(-1); return; }
            I64(data.Length);
            if (data.Length > 0) { I32(data.Length); Bytes(data); }
            I32(0);
            return;
        }
        if (v == null) { U8(0); return; }
        switch (t.Kind)
        {
            case Kind.Int:
                long l = (long)v;
                U8(t.Len);
                if (t.Len == 1) U8(checked((byte)l)); else if (t.Len == 2) U16(checked((short)l)); else if (t.Len == 4) I32(checked((int)l)); else I64(l);
                break;
            case Kind.Bit: U8(1); U8((bool)v ? 1 : 0); break;
            case Kind.Float: U8(t.Len); if (t.Len == 4) I32(BitConverter.SingleToInt32Bits((float)(double)v)); else I64(BitConverter.DoubleToInt64Bits((double)v)); break;
            case Kind.Money:
            {
                long units = (long)decimal.Round((decimal)v * 10000m);
                U8(t.Len); if (t.Len == 4) I32((int)units); else { I32((int)(units >> 32)); I32((int)units); }
                break;
            }
            case Kind.Guid: U8(16); Bytes(((Guid)v).ToByteArray()); break;
            case Kind.Decimal:
            {
                var d = new SqlDecimal((decimal)v);
                d = SqlDecimal.AdjustScale(d, t.Scale - d.Scale, true);
                U8(17); U8(d.IsPositive ? 1 : 0);
                foreach (int part in d.Data) I32(part);
                break;
            }
            case Kind.DateTime:
            {
                var dt = (DateTime)v;
                U8(8); I32((dt.Date - new DateTime(1900, 1, 1)).Days); I32((int)Math.Round(dt.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0)));
                break;
            }
            case Kind.Date: U8(3); Day((DateTime)v); break;
            case Kind.Time: U8(t.TimeBytes); Time((TimeSpan)v, t); break;
            case Kind.DateTime2: { var dt = (DateTime)v; U8(t.TimeBytes + 3); Time(dt.TimeOfDay, t); Day(dt); break; }
            case Kind.DateTimeOffset:
            {
                var dto = (DateTimeOffset)v; var utc = dto.UtcDateTime;
                U8(t.TimeBytes + 5); Time(utc.TimeOfDay, t); Day(utc); U16((short)dto.Offset.TotalMinutes);
                break;
            }
        }
    }

    void Day(DateTime d) { int days = (d.Date - DateTime.MinValue).Days; U8(days); U8(days >> 8); U8(days >> 16); }
    void Time(TimeSpan ts, SqlType t)
    {
        long v = ts.Ticks / (long)Math.Pow(10, 7 - t.Scale);
        for (int i = 0; i < t.TimeBytes; i++) U8((int)(v >> (8 * i)));
    }
}
