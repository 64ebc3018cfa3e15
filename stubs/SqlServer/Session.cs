// Stands in for SQL Server: one client connection (prelogin, login, SQL batches, RPC, transactions, attention).
using System.Net.Sockets;
using System.Text;

namespace eForms.Stubs.SqlServer;

sealed class RpcParam
{
    public string Name;
    public SqlType Type;
    public object Value;
    public bool ByRef, UseDefault;
}

sealed class Session
{
    readonly SqlServerStandIn server;
    readonly TcpClient client;
    readonly NetworkStream net;
    Engine engine;
    int packetSize = 4096, nextPacketSize;
    long tranId;

    public Session(SqlServerStandIn server, TcpClient client)
    {
        this.server = server;
        this.client = client;
        client.NoDelay = true;
        net = client.GetStream();
    }

    public void Close() { try { client.Close(); } catch (ObjectDisposedException) { } }

    public void Run()
    {
        try
        {
            engine = new Engine(server, server.StorePath);
            for (var (type, data) = Read(); type >= 0; (type, data) = Read())
            {
                var o = new TdsOut();
                switch (type)
                {
                    case 0x12: PreLogin(o); break;
                    case 0x10: Login(data, o); break;
                    case 0x01: Batch(data, o); break;
                    case 0x03: Rpc(data, o); break;
                    case 0x0E: Transaction(data, o); break;
                    case 0x06: o.Done(0xFD, TdsOut.Attention); break;
                    // Bulk load data (type 0x07) also lands here and gets error 50000, where SQL
                    // Server accepts it.
                    default: o.ErrorToken(50000, $"TDS message type {type} is not supported by the SQL Server stand-in"); o.Done(0xFD, TdsOut.Error); break;
                }
                Send(o.Ms.ToArray());
                if (nextPacketSize > 0) { packetSize = nextPacketSize; nextPacketSize = 0; }
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("[sql stand-in] session ended: " + e); }
        finally
        {
            engine?.Dispose();
            Close();
            server.Remove(this);
        }
    }

    (int Type, byte[] Data) Read()
    {
        var ms = new MemoryStream();
        var head = new byte[8];
        while (true)
        {
            if (!Fill(head)) return (-1, null);
            var body = new byte[(head[2] << 8 | head[3]) - 8];
            if (!Fill(body)) return (-1, null);
            ms.Write(body);
            if ((head[1] & 0x01) != 0) return (head[0], ms.ToArray());
        }
    }

    bool Fill(byte[] b)
    {
        for (int got = 0, n; got < b.Length; got += n)
            if ((n = net.Read(b, got, b.Length - got)) <= 0) return false;
        return true;
    }

    void Send(byte[] payload)
    {
        int max = packetSize - 8;
        byte id = 1;
        for (int off = 0; ; off += max)
        {
            int n = Math.Min(max, payload.Length - off);
            bool last = off + n >= payload.Length;
            var pk = new byte[n + 8];
            // Every connection gets the same session id bytes in the packet header, where SQL
            // Server puts each session's own id there.
            pk[0] = 0x04; pk[1] = (byte)(last ? 1 : 0); pk[2] = (byte)((n + 8) >> 8); pk[3] = (byte)(n + 8); pk[5] = 0x33; pk[6] = id++;
            Array.Copy(payload, off, pk, 8, n);
            net.Write(pk);
            if (last) break;
        }
    }

    /// <summary>Version 16.0, encryption not supported (clients connect with Encrypt=False), no MARS.</summary>
    static void PreLogin(TdsOut o)
    {
        byte[][] options = { new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, Array.Empty<byte>(), new byte[] { 0 } };
        int off = options.Length * 5 + 1;
        for (int i = 0; i < options.Length; i++)
        {
            o.U8(i); o.U8(off >> 8); o.U8(off); o.U8(options[i].Length >> 8); o.U8(options[i].Length);
            off += options[i].Length;
        }
        o.U8(0xFF);
        foreach (var b in options) o.Bytes(b);
    }

    /// <summary>Any login is accepted; the database name is echoed (one store holds all databases).</summary>
    void Login(byte[] d, TdsOut o)
    {
        // The login name and password at their offsets are never read, so no account check is
        // made; SQL Server refuses unknown logins.
        int size = BitConverter.ToInt32(d, 8), dbOff = BitConverter.ToUInt16(d, 68), dbLen = BitConverter.ToUInt16(d, 70);
        // A database that no table belongs to still logs in, since one store holds all databases,
        // where SQL Server refuses a login to a database that does not exist.
        string database = dbLen > 0 ? Encoding.Unicode.GetString(d, dbOff, dbLen * 2) : "master";
        nextPacketSize = size is >= 512 and <= 32767 ? size : 4096;
        o.EnvChange(1, database, "master");
        o.EnvChange(2, "us_english", "");
        o.EnvCollation();
        o.LoginAck();
        o.EnvChange(4, nextPacketSize.ToString(), "4096");
        o.Done(0xFD, 0);
    }

    static Dictionary<string, object> Vars() => new(StringComparer.OrdinalIgnoreCase);

    static void Fail(TdsOut o, Exception e, int token, int more = 0)
    {
        o.ErrorToken(e is SqlError se ? se.Number : 50000, e.Message);
        o.Done(token, TdsOut.Error | more);
    }

    void Batch(byte[] d, TdsOut o)
    {
        var r = new TdsIn(d);
        r.SkipAllHeaders();
        try { engine.Execute(Encoding.Unicode.GetString(d, r.Pos, d.Length - r.Pos), Vars(), new Sink(o, 0xFD)); }
        catch (Exception e) { Fail(o, e, 0xFD); return; }
        if (!o.EndBatch()) o.Done(0xFD, 0);
    }

    void Rpc(byte[] d, TdsOut o)
    {
        var r = new TdsIn(d);
        r.SkipAllHeaders();
        while (!r.End)
        {
            int len = r.U16();
            // Only procedure id 10 is recognised; other well-known ids that SQL Server serves,
            // such as sp_prepexec and sp_execute, end as "Could not find stored procedure".
            string name = len != 0xFFFF ? r.Ucs2(len) : r.U16() == 10 ? "sp_executesql" : "(procedure id)";
            r.U16();
            var args = new List<RpcParam>();
            Exception bad = null;
            try
            {
                while (!r.End && r.Peek is not (0xFF or 0xFE))
                {
                    var a = new RpcParam { Name = r.BVarChar() };
                    int status = r.U8();
                    a.ByRef = (status & 1) != 0;
                    a.UseDefault = (status & 2) != 0;
                    a.Type = r.TypeInfo();
                    a.Value = r.Value(a.Type);
                    args.Add(a);
                }
            }
            catch (NotSupportedException e) { bad = e; r.Pos = d.Length; }
            bool more = !r.End;
            if (more) r.U8();
            if (bad != null) Fail(o, bad, 0xFE);
            else Call(name, args, o, more ? TdsOut.More : 0);
        }
    }

    void Call(string name, List<RpcParam> args, TdsOut o, int more)
    {
        var vars = Vars();
        var sink = new Sink(o, 0xFF);
        var outputs = new List<(int Ordinal, RpcParam Param, object Value)>();
        try
        {
            var lits = new List<string>();
            string proc = TSql.Name(TSql.Mask(name, lits), lits);
            if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                // The parameter definition string in the second argument is skipped, so each value
                // keeps the type it was sent with; SQL Server converts values to the declared
                // types and checks the names against the definition.
                foreach (var a in args.Skip(2)) vars[a.Name] = a.Value;
                engine.Execute(args.Count > 0 ? (string)args[0].Value : "", vars, sink);
            }
            else if (server.Procedures.TryGetValue(proc, out var p)) engine.RunProcedure(p, args, vars, sink);
            else throw new SqlError($"Could not find stored procedure '{proc}'.", 2812);
            for (int i = 0; i < args.Count; i++)
                if (args[i].ByRef) outputs.Add((i, args[i], Values.ToClr(vars.GetValueOrDefault(args[i].Name ?? ""), args[i].Type)));
        }
        catch (Exception e) when (e is not IOException)
        {
            Fail(o, e, 0xFE, more);
            return;
        }
        // The return status is always 0, where SQL Server sends the value of the procedure's
        // RETURN statement.
        o.ReturnStatus(0);
        foreach (var (ordinal, p, value) in outputs) o.ReturnValue(ordinal, p.Name, p.Type, value);
        o.Done(0xFE, more);
    }

    /// <summary>Transaction manager requests: begin, commit, rollback.</summary>
    void Transaction(byte[] d, TdsOut o)
    {
        var r = new TdsIn(d);
        r.SkipAllHeaders();
        int type = r.U16();
        try
        {
            switch (type)
            {
                case 5:
                    // The isolation level byte is read and dropped, so every transaction here runs
                    // as SQLite's BEGIN IMMEDIATE, where SQL Server applies the requested level.
                    r.U8();
                    Begin(o);
                    break;
                case 7 or 8:
                    if (engine.InTransaction) engine.Execute(type == 7 ? "COMMIT" : "ROLLBACK", null, null);
                    o.EnvChange(type == 7 ? 9 : 10, Array.Empty<byte>(), BitConverter.GetBytes(tranId));
                    break;
            }
        }
        catch (Exception e) when (e is not IOException) { Fail(o, e, 0xFD); return; }
        o.Done(0xFD, 0);
    }

    void Begin(TdsOut o)
    {
        // A second begin inside an open transaction does not nest; it only hands out a new
        // descriptor, where SQL Server raises the transaction count.
        if (!engine.InTransaction) engine.Execute("BEGIN IMMEDIATE", null, null);
        o.EnvChange(8, BitConverter.GetBytes(++tranId), Array.Empty<byte>());
    }

    /// <summary>Result sets as COLMETADATA and ROW tokens; each statement ends with DONE (batch) or DONEINPROC (RPC).</summary>
    sealed class Sink : ISink
    {
        readonly TdsOut o;
        readonly int token;
        public Sink(TdsOut o, int token) { this.o = o; this.token = token; }

        public void Result(List<(string Name, SqlType Type)> cols, List<object[]> rows)
        {
            o.ColMetadata(cols);
            foreach (var row in rows) o.Row(cols, row);
        }

        public void Done(int cmd, long count, bool hasCount) => o.Done(token, TdsOut.More | (hasCount ? TdsOut.Count : 0), cmd, count);
    }
}
