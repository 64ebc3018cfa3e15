// Stands in for the SMTP server that EmailManager sends through: accepts every mail and writes it to a folder as .eml.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace eForms.Stubs.Partners;

/// <summary>The folder of received mails, and the routes that list and return them.</summary>
public class MailStore
{
    private int _count;
    public string Folder { get; }

    public MailStore(string folder)
    {
        Folder = Path.GetFullPath(folder);
        Directory.CreateDirectory(Folder);
    }

    /// <summary>Writes one mail; the envelope goes in front as Return-Path and X-Envelope-To. Returns the file name.</summary>
    public string Save(string from, List<string> recipients, string content)
    {
        string name = $"{DateTime.UtcNow:yyyyMMdd-HHmmss-fff}-{Interlocked.Increment(ref _count):D3}.eml";
        string text = $"Return-Path: <{from}>\r\nX-Envelope-To: {string.Join(", ", recipients)}\r\n" + content;
        File.WriteAllText(Path.Combine(Folder, name), text, Encoding.Latin1);
        return name;
    }

    public static void Map(WebApplication app)
    {
        app.MapGet("/mail", (MailStore store) => Directory.GetFiles(store.Folder, "*.eml").OrderBy(f => f).Select(f =>
        {
            var headers = ReadHeaders(f);
            return new
            {
                Name = Path.GetFileName(f),
                From = headers.GetValueOrDefault("return-path", "").Trim('<', '>'),
                To = headers.GetValueOrDefault("x-envelope-to", ""),
                Subject = DecodeWords(headers.GetValueOrDefault("subject", "")),
            };
        }));
        app.MapGet("/mail/{name}", (MailStore store, string name) =>
        {
            string path = Path.Combine(store.Folder, Path.GetFileName(name));
            return name.EndsWith(".eml") && Path.GetFileName(name) == name && File.Exists(path)
                ? Results.File(File.ReadAllBytes(path), "message/rfc822")
                : Results.NotFound();
        });
    }

    /// <summary>The header block of an .eml file, folded lines joined, names in lower case (the first of each name).</summary>
    private static Dictionary<string, string> ReadHeaders(string path)
    {
        var headers = new Dictionary<string, string>();
        string last = null;
        foreach (string line in File.ReadLines(path, Encoding.Latin1))
        {
            if (line.Length == 0) break;
            if (line[0] == ' ' || line[0] == '\t')
            {
                if (last != null) headers[last] += " " + line.Trim();
                continue;
            }
            int colon = line.IndexOf(':');
            if (colon <= 0) continue;
            last = line[..colon].Trim().ToLowerInvariant();
            if (!headers.ContainsKey(last)) headers[last] = line[(colon + 1)..].Trim();
            else last = null;
        }
        return headers;
    }

    /// <summary>Decodes RFC 2047 encoded words (=?utf-8?B?...?=, =?utf-8?Q?...?=), as SmtpClient writes a subject that is not plain ASCII.</summary>
    private static string DecodeWords(string value)
    {
        value = Regex.Replace(value, @"\?=\s+=\?", "?==?");
        return Regex.Replace(value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m =>
        {
            var encoding = Encoding.GetEncoding(m.Groups[1].Value);
            if (m.Groups[2].Value.ToUpperInvariant() == "B") return encoding.GetString(Convert.FromBase64String(m.Groups[3].Value));
            string q = m.Groups[3].Value.Replace('_', ' ');
            var bytes = new List<byte>();
            for (int i = 0; i < q.Length; i++)
            {
                if (q[i] == '=' && i + 2 < q.Length) { bytes.Add(Convert.ToByte(q.Substring(i + 1, 2), 16)); i += 2; }
                else bytes.Add((byte)q[i]);
            }
            return encoding.GetString(bytes.ToArray());
        });
    }
}

/// <summary>
/// A plain SMTP server on 127.0.0.1 with what SmtpClient sends: EHLO, AUTH LOGIN (any credentials), MAIL FROM,
/// RCPT TO, DATA, QUIT. No TLS: STARTTLS is not offered.
/// </summary>
public class SmtpSink : BackgroundService
{
    private readonly MailStore _store;
    private readonly int _port;
    private readonly ILogger<SmtpSink> _logger;

    public SmtpSink(MailStore store, int port, ILogger<SmtpSink> logger)
    {
        _store = store;
        _port = port;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var listener = new TcpListener(IPAddress.Loopback, _port);
        listener.Start();
        _logger.LogInformation("SMTP sink listening on 127.0.0.1:{Port}, writing mails to {Folder}", _port, _store.Folder);
        try
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                var client = await listener.AcceptTcpClientAsync(stoppingToken);
                _ = Task.Run(() => HandleAsync(client, stoppingToken));
            }
        }
        catch (OperationCanceledException) { }
        finally
        {
            listener.Stop();
        }
    }

    private async Task HandleAsync(TcpClient client, CancellationToken token)
    {
        using (client)
        {
            try
            {
                var stream = client.GetStream();
                // Latin-1 maps every byte to one char, so the mail is stored byte for byte.
                var reader = new StreamReader(stream, Encoding.Latin1);
                var writer = new StreamWriter(stream, Encoding.Latin1) { NewLine = "\r\n", AutoFlush = true };
                await writer.WriteLineAsync("220 127.0.0.1 eForms SMTP sink ready");
                bool greeted = false;
                string from = null;
                var recipients = new List<string>();
                string line;
                while ((line = await reader.ReadLineAsync(token)) != null)
                {
                    string verb = line.Split(' ', 2)[0].ToUpperInvariant();
                    string arg = line.Length > verb.Length ? line[(verb.Length + 1)..].Trim() : "";
                    switch (verb)
                    {
                        case "EHLO":
                            greeted = true; from = null; recipients.Clear();
                            await writer.WriteLineAsync("250-127.0.0.1 Hello " + arg);
                            await writer.WriteLineAsync("250-8BITMIME");
                            await writer.WriteLineAsync("250 AUTH LOGIN");
                            break;
                        case "AUTH":
                            await AuthenticateAsync(arg, reader, writer, token);
                            break;
                        case "MAIL":
                            if (!greeted) { await writer.WriteLineAsync("503 5.5.1 Send EHLO first"); break; }
                            if (!arg.StartsWith("FROM:", StringComparison.OrdinalIgnoreCase)) { await writer.WriteLineAsync("501 5.5.4 Syntax: MAIL FROM:<address>"); break; }
                            from = Address(arg[5..]); recipients.Clear();
                            await writer.WriteLineAsync("250 2.1.0 Ok");
                            break;
                        case "RCPT":
                            if (from == null) { await writer.WriteLineAsync("503 5.5.1 Send MAIL first"); break; }
                            if (!arg.StartsWith("TO:", StringComparison.OrdinalIgnoreCase)) { await writer.WriteLineAsync("501 5.5.4 Syntax: RCPT TO:<address>"); break; }
                            recipients.Add(Address(arg[3..]));
                            await writer.WriteLineAsync("250 2.1.5 Ok");
                            break;
                        case "DATA":
                            if (recipients.Count == 0) { await writer.WriteLineAsync("503 5.5.1 Send RCPT first"); break; }
                            await writer.WriteLineAsync("354 End data with <CR><LF>.<CR><LF>");
                            var content = new StringBuilder();
                            while ((line = await reader.ReadLineAsync(token)) != null && line != ".")
                            {
                                content.Append(line.StartsWith('.') ? line[1..] : line).Append("\r\n");
                            }
                            if (line == null) return;
                            string name = _store.Save(from, recipients, content.ToString());
                            _logger.LogInformation("Mail from {From} to {To} stored as {Name}", from, string.Join(", ", recipients), name);
                            await writer.WriteLineAsync("250 2.0.0 Ok: queued as " + name);
                            from = null; recipients.Clear();
                            break;
                        case "QUIT":
                            await writer.WriteLineAsync("221 2.0.0 Bye");
                            return;
                        // HELO, RSET and NOOP get this 502 reply, unlike an SMTP server under RFC
                        // 5321, which must accept all three. A client that opens with HELO
                        // therefore never counts as greeted, and its MAIL gets 503.
                        default:
                            await writer.WriteLineAsync("502 5.5.2 Command not implemented");
                            break;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is OperationCanceledException || ex is SocketException)
            {
                // The client went away, or the program is stopping.
            }
        }
    }

    /// <summary>AUTH LOGIN with the user name as its initial response, as SmtpClient sends it; any user name and password are accepted.</summary>
    private static async Task AuthenticateAsync(string arg, StreamReader reader, StreamWriter writer, CancellationToken token)
    {
        string[] parts = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // AUTH LOGIN sent without the user name gets 504 here, whereas servers that offer LOGIN
        // prompt for the user name.
        if (parts.Length < 2 || !parts[0].Equals("LOGIN", StringComparison.OrdinalIgnoreCase))
        {
            await writer.WriteLineAsync("504 5.5.4 Unrecognized authentication type");
            return;
        }
        await writer.WriteLineAsync("334 UGFzc3dvcmQ6");
        // The password line is read and dropped unchecked, so even an empty or malformed reply
        // gets 235. A real server checks the credentials and answers 535 when they fail.
        if (await reader.ReadLineAsync(token) == null) return;
        await writer.WriteLineAsync("235 2.7.0 Authentication successful");
    }

    /// <summary>The address inside &lt;...&gt; of a MAIL FROM or RCPT TO argument, without parameters such as BODY=8BITMIME.</summary>
    private static string Address(string value)
    {
        value = value.Trim();
        int open = value.IndexOf('<'), close = value.IndexOf('>');
        return open >= 0 && close > open ? value[(open + 1)..close] : value.Split(' ')[0];
    }
}
