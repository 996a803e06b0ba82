// Part of the stand-in for the game's servers: the console start (`Server [--make-cert DIR] [--cert-dir DIR] [--lobby-port N] [--table-port N] [--slot-port N] [--contest-port N] [--http-port N] [--verbose]`).
using System;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = new StandInServer();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                string next = i + 1 < args.Length ? args[i + 1] : null;
                if (a == "--make-cert") { Certs.Make(next ?? server.CertDir); Console.WriteLine("certificates in " + (next ?? server.CertDir)); return 0; }
                if (a == "--http-port" && next != null) { server.HttpPort = int.Parse(next); i++; }
                else if (a == "--cert-dir" && next != null) { server.CertDir = next; i++; }
                else if (a == "--lobby-port" && next != null) { server.LobbyPort = int.Parse(next); i++; }
                else if (a == "--table-port" && next != null) { server.TablePort = int.Parse(next); i++; }
                else if (a == "--slot-port" && next != null) { server.SlotPort = int.Parse(next); i++; }
                else if (a == "--contest-port" && next != null) { server.ContestPort = int.Parse(next); i++; }
                else if (a == "--verbose") StandInServer.Verbose = true;
            }
            server.Start();
            Console.WriteLine("stand-in server: lobby " + server.LobbyPort + ", table " + server.TablePort + ", slot " + server.SlotPort
                + ", contest " + server.ContestPort + ", http proxy " + server.HttpPort + " (127.0.0.1)");
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
            quit.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
