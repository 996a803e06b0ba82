// Part of the stand-in for the game's servers: a small HTTP/1.1 server that acts as the proxy for every HTTP host the game names.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class HttpRequest
    {
        public string Method, Host, Path, Query = "";
        public bool Tls;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = Array.Empty<byte>();
        public readonly NameValueCollection Form = new NameValueCollection();
        public readonly Dictionary<string, (string FileName, byte[] Data)> Files = new Dictionary<string, (string, byte[])>();
        public string this[string key] { get { return Form[key] ?? ""; } }
        public long Long(string key, long def = 0) { long v; return long.TryParse(this[key].Trim(), out v) ? v : def; }
    }

    public sealed class HttpResponse
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body = Array.Empty<byte>();
        public static HttpResponse Json(JsonObject o) { return new HttpResponse { Body = Encoding.UTF8.GetBytes(o.ToJsonString(J.Opts)) }; }
        public static HttpResponse Text(string s, string type) { return new HttpResponse { Body = Encoding.UTF8.GetBytes(s), ContentType = type }; }
        public static HttpResponse NotFound() { return new HttpResponse { Status = 404, Body = Encoding.UTF8.GetBytes("{\"success\":false,\"msg\":\"not found\"}") }; }
    }

    /// <summary>Buffered reader for request lines and bodies over a stream.</summary>
    sealed class ByteReader
    {
        readonly Stream s;
        readonly byte[] buf = new byte[16384];
        int pos, len;
        public ByteReader(Stream s) { this.s = s; }
        public bool Empty { get { return pos >= len; } }
        async Task<bool> Fill()
        {
            if (pos < len) return true;
            len = await s.ReadAsync(buf, 0, buf.Length); pos = 0;
            return len > 0;
        }
        public async Task<string> ReadLine()
        {
            var sb = new MemoryStream();
            while (true)
            {
                if (!await Fill()) return sb.Length == 0 ? null : Encoding.UTF8.GetString(sb.ToArray());
                byte b = buf[pos++];
                if (b == '\n') break;
                if (b != '\r') sb.WriteByte(b);
                if (sb.Length > 65536) throw new IOException("line too long");
            }
            return Encoding.UTF8.GetString(sb.ToArray());
        }
        public async Task<byte[]> Read(int n)
        {
            var r = new byte[n];
            int got = 0;
            while (got < n)
            {
                if (!await Fill()) throw new IOException("short body");
                int k = Math.Min(n - got, len - pos);
                Buffer.BlockCopy(buf, pos, r, got, k); pos += k; got += k;
            }
            return r;
        }
    }

    public sealed class HttpServer
    {
        readonly StandInServer server;
        readonly Dictionary<string, Func<HttpRequest, HttpResponse>> routes = new Dictionary<string, Func<HttpRequest, HttpResponse>>(StringComparer.OrdinalIgnoreCase);
        X509Certificate2 cert;
        static byte[] png;

        public HttpServer(StandInServer s) { server = s; }

        public void Route(string path, Func<HttpRequest, HttpResponse> f) { routes[path] = f; }

        public void Serve(TcpClient c)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (c)
                    {
                        c.NoDelay = true;
                        await ServeStream(c.GetStream(), null);
                    }
                }
                catch (Exception e) { if (StandInServer.Verbose) Console.WriteLine("[http] " + e.Message); }
            });
        }

        async Task ServeStream(Stream stream, string tunnelHost)
        {
            var r = new ByteReader(stream);
            while (true)
            {
                string line = await r.ReadLine();
                if (line == null) return;
                if (line.Length == 0) continue;
                string[] parts = line.Split(' ');
                if (parts.Length < 3) { await Write(stream, new HttpResponse { Status = 400 }, true); return; }
                var req = new HttpRequest { Method = parts[0].ToUpperInvariant(), Tls = tunnelHost != null };
                string h;
                while (!string.IsNullOrEmpty(h = await r.ReadLine()))
                {
                    int i = h.IndexOf(':');
                    if (i > 0) req.Headers[h.Substring(0, i).Trim()] = h.Substring(i + 1).Trim();
                }
                if (req.Method == "CONNECT")
                {
                    string host = parts[1];
                    int colon = host.LastIndexOf(':');
                    if (colon > 0) host = host.Substring(0, colon);
                    if (!Serves(host)) { await Write(stream, Refused(host), true); return; }
                    byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n");
                    await stream.WriteAsync(ok, 0, ok.Length);
                    if (!r.Empty) throw new IOException("data before TLS");
                    using var ssl = new SslStream(stream, false);
                    await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificate = Cert() });
                    await ServeStream(ssl, host);
                    return;
                }
                string te;
                if (req.Headers.TryGetValue("Expect", out te) && te.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    await stream.WriteAsync(cont, 0, cont.Length);
                }
                if (req.Headers.TryGetValue("Transfer-Encoding", out te) && te.Contains("chunked", StringComparison.OrdinalIgnoreCase))
                {
                    var body = new MemoryStream();
                    while (true)
                    {
                        string sz = (await r.ReadLine() ?? "0").Split(';')[0].Trim();
                        int n = Convert.ToInt32(sz, 16);
                        if (n == 0) { while (!string.IsNullOrEmpty(await r.ReadLine())) { } break; }
                        byte[] chunk = await r.Read(n);
                        body.Write(chunk, 0, n);
                        await r.ReadLine();
                    }
                    req.Body = body.ToArray();
                }
                else
                {
                    string cl;
                    if (req.Headers.TryGetValue("Content-Length", out cl) && int.TryParse(cl, out int n) && n > 0) req.Body = await r.Read(n);
                }
                ParseTarget(req, parts[1], tunnelHost);
                ParseForm(req);
                HttpResponse resp;
                try { resp = Serves(req.Host) ? Dispatch(req) : Refused(req.Host); }
                catch (Exception e)
                {
                    Console.WriteLine("[http] " + req.Path + ": " + e);
                    resp = new HttpResponse { Status = 500, Body = Encoding.UTF8.GetBytes("{\"success\":false}") };
                }
                if (StandInServer.Verbose) Console.WriteLine("[http] " + req.Method + " " + (req.Tls ? "https://" : "http://") + req.Host + req.Path + " " + ToQuery(req.Form) + " -> " + resp.Status + " " + (resp.ContentType.StartsWith("image") ? "(image)" : Encoding.UTF8.GetString(resp.Body)));
                string conn;
                bool close = req.Headers.TryGetValue("Connection", out conn) && conn.Equals("close", StringComparison.OrdinalIgnoreCase)
                    || req.Headers.TryGetValue("Proxy-Connection", out conn) && conn.Equals("close", StringComparison.OrdinalIgnoreCase)
                    || parts[2] == "HTTP/1.0";
                await Write(stream, resp, close, req.Method == "HEAD");
                if (close) return;
            }
        }

        static string ToQuery(NameValueCollection f)
        {
            var sb = new StringBuilder();
            foreach (string k in f.AllKeys) sb.Append(k).Append('=').Append(f[k]).Append('&');
            return sb.ToString();
        }

        static async Task Write(Stream s, HttpResponse resp, bool close, bool head = false)
        {
            string reason = resp.Status == 200 ? "OK" : resp.Status == 404 ? "Not Found" : resp.Status == 400 ? "Bad Request" : resp.Status == 502 ? "Bad Gateway" : "Error";
            string header = "HTTP/1.1 " + resp.Status + " " + reason + "\r\nContent-Type: " + resp.ContentType + "\r\nContent-Length: " + resp.Body.Length
                + "\r\nConnection: " + (close ? "close" : "keep-alive") + "\r\n\r\n";
            byte[] hb = Encoding.ASCII.GetBytes(header);
            await s.WriteAsync(hb, 0, hb.Length);
            if (!head) await s.WriteAsync(resp.Body, 0, resp.Body.Length);
            await s.FlushAsync();
        }

        static void ParseTarget(HttpRequest req, string target, string tunnelHost)
        {
            string hostHeader;
            req.Headers.TryGetValue("Host", out hostHeader);
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                var u = new Uri(target);
                req.Host = u.IsDefaultPort ? u.Host : u.Host + ":" + u.Port;
                target = u.PathAndQuery;
            }
            else req.Host = hostHeader ?? tunnelHost ?? "";
            int q = target.IndexOf('?');
            req.Path = q >= 0 ? target.Substring(0, q) : target;
            req.Query = q >= 0 ? target.Substring(q + 1) : "";
        }

        static void ParseForm(HttpRequest req)
        {
            AddUrlEncoded(req.Form, req.Query);
            string ct;
            if (!req.Headers.TryGetValue("Content-Type", out ct) || req.Body.Length == 0) return;
            if (ct.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                AddUrlEncoded(req.Form, Encoding.UTF8.GetString(req.Body));
            else if (ct.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                ParseMultipart(req, ct);
        }

        static void AddUrlEncoded(NameValueCollection f, string s)
        {
            foreach (string pair in s.Split('&'))
            {
                if (pair.Length == 0) continue;
                int i = pair.IndexOf('=');
                string k = WebUtility.UrlDecode(i >= 0 ? pair.Substring(0, i) : pair);
                string v = i >= 0 ? WebUtility.UrlDecode(pair.Substring(i + 1)) : "";
                f[k] = v;
            }
        }

        static string Attr(string header, string name)
        {
            foreach (string part in header.Split(';'))
            {
                string p = part.Trim();
                if (p.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase)) return p.Substring(name.Length + 1).Trim('"');
            }
            return null;
        }

        static void ParseMultipart(HttpRequest req, string ct)
        {
            string boundary = Attr(ct, "boundary");
            if (boundary == null) return;
            byte[] body = req.Body, delim = Encoding.ASCII.GetBytes("--" + boundary);
            int at = IndexOf(body, delim, 0);
            while (at >= 0)
            {
                int start = at + delim.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                start += 2;
                int next = IndexOf(body, delim, start);
                if (next < 0) break;
                int end = next - 2;
                int hdrEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (hdrEnd < 0 || hdrEnd > end) break;
                string headers = Encoding.UTF8.GetString(body, start, hdrEnd - start);
                string name = null, file = null;
                foreach (string h in headers.Split("\r\n"))
                    if (h.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) { name = Attr(h, "name"); file = Attr(h, "filename"); }
                int dataStart = hdrEnd + 4;
                byte[] data = new byte[Math.Max(0, end - dataStart)];
                Buffer.BlockCopy(body, dataStart, data, 0, data.Length);
                if (name != null)
                {
                    if (file != null) req.Files[name] = (file, data);
                    else req.Form[name] = Encoding.UTF8.GetString(data);
                }
                at = next;
            }
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        /// <summary>Only the game's own hosts are served; anything else is refused (nothing is forwarded).</summary>
        static bool Serves(string host)
        {
            int colon = host.LastIndexOf(':');
            if (colon > 0 && host.IndexOf(':') == colon) host = host.Substring(0, colon);
            return Array.IndexOf(Certs.Hosts, host.ToLowerInvariant()) >= 0 || Array.IndexOf(Certs.Addresses, host) >= 0;
        }

        static HttpResponse Refused(string host)
        {
            return new HttpResponse { Status = 502, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("the stand-in game server does not serve " + host + "\n") };
        }

        X509Certificate2 Cert()
        {
            if (cert == null) cert = Certs.LoadServer(server.CertDir);
            return cert;
        }

        HttpResponse Dispatch(HttpRequest req)
        {
            string p = req.Path.ToLowerInvariant();
            if (p.EndsWith(".png") || p.EndsWith(".jpg") || p.EndsWith(".jpeg") || p.EndsWith(".gif"))
                return new HttpResponse { ContentType = "image/png", Body = BlankPng() };
            Func<HttpRequest, HttpResponse> f;
            if (!routes.TryGetValue(req.Path, out f)) return HttpResponse.NotFound();
            lock (server.State.Sync) return f(req);
        }

        /// <summary>A 4x4 transparent PNG, encoded here.</summary>
        public static byte[] BlankPng()
        {
            if (png != null) return png;
            const int w = 4, h = 4;
            var raw = new byte[h * (1 + w * 4)];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(o, "IHDR", new byte[] { 0, 0, 0, w, 0, 0, 0, h, 8, 6, 0, 0, 0 });
            Chunk(o, "IDAT", z.ToArray());
            Chunk(o, "IEND", Array.Empty<byte>());
            return png = o.ToArray();
        }

        static void Chunk(Stream o, string type, byte[] data)
        {
            byte[] t = Encoding.ASCII.GetBytes(type);
            WriteBE(o, (uint)data.Length);
            o.Write(t); o.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { t, data })
                foreach (byte b in part)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            WriteBE(o, crc ^ 0xFFFFFFFF);
        }

        static void WriteBE(Stream o, uint v) { o.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
    }
}
