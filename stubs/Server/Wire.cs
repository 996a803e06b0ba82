// Part of the stand-in for the game's servers: the socket wire format (one JSON object a line) and a client session.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace StandIn
{
    public static class J
    {
        public static readonly System.Text.Json.JsonSerializerOptions Opts = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static long L(JsonObject o, string k, long def = 0)
        {
            if (o == null || !o.TryGetPropertyValue(k, out JsonNode n) || n == null) return def;
            if (n is JsonValue v)
            {
                if (v.TryGetValue(out long l)) return l;
                if (v.TryGetValue(out double d)) return (long)d;
                if (v.TryGetValue(out bool b)) return b ? 1 : 0;
                if (v.TryGetValue(out string s) && long.TryParse(s, out l)) return l;
            }
            return def;
        }
        public static int I(JsonObject o, string k, int def = 0) { return (int)L(o, k, def); }
        public static bool B(JsonObject o, string k) { return L(o, k) != 0; }
        public static string S(JsonObject o, string k)
        {
            if (o == null || !o.TryGetPropertyValue(k, out JsonNode n) || n == null) return "";
            if (n is JsonValue v && v.TryGetValue(out string s)) return s;
            return n.ToJsonString();
        }
        public static JsonArray Arr<T>(System.Collections.Generic.IEnumerable<T> items, Func<T, JsonNode> f)
        {
            var a = new JsonArray();
            foreach (var x in items) a.Add(f(x));
            return a;
        }
    }

    /// <summary>One connected client socket (lobby, table, slot or contest port).</summary>
    public sealed class Session
    {
        readonly TcpClient client;
        readonly Stream stream;
        readonly object writeLock = new object();
        public readonly string Port;
        public Player Player;
        public volatile bool Closed;

        public Session(TcpClient c, string port) { client = c; stream = c.GetStream(); Port = port; }

        public void Send(int cmdId, int status, JsonObject body)
        {
            if (Closed) return;
            string line = "{\"CMD_ID\":" + cmdId + ",\"CMD_TYPE\":1,\"CMD_STATUS\":" + status + ",\"BODY\":" + (body == null ? "{}" : body.ToJsonString(J.Opts)) + "}";
            if (StandInServer.Verbose) Console.WriteLine("[" + Port + "] << " + line);
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
            lock (writeLock)
            {
                try { stream.Write(bytes, 0, bytes.Length); stream.Flush(); }
                catch (Exception) { Close(); }
            }
        }

        public void Close()
        {
            Closed = true;
            try { client.Close(); } catch (Exception) { }
        }

        /// <summary>Reads lines until the socket closes; blank lines are heartbeats.</summary>
        public void Run(Action<Session, int, JsonObject> handle)
        {
            try
            {
                using var reader = new StreamReader(stream, new UTF8Encoding(false));
                string line;
                while (!Closed && (line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0) continue;
                    if (StandInServer.Verbose) Console.WriteLine("[" + Port + "] >> " + line);
                    JsonObject msg;
                    try { msg = JsonNode.Parse(line) as JsonObject; } catch (Exception) { msg = null; }
                    if (msg == null) continue;
                    var body = msg["BODY"] as JsonObject ?? new JsonObject();
                    handle(this, J.I(msg, "CMD_ID"), body);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally { Close(); }
        }
    }
}
