// The start: loads scene_loading (or the scene named on the command line) and runs frames at about 30 a second,
// running each command typed on standard input at the start of a frame.
using System;
using System.Collections.Concurrent;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        var host = new PlayerHost();
        var lines = new ConcurrentQueue<string>();
        bool eof = false;
        new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) lines.Enqueue(l);
            eof = true;
        }) { IsBackground = true }.Start();
        host.Load(args.Length > 0 ? args[0] : "scene_loading");
        while (!host.Quit)
        {
            while (!host.Quit && lines.TryDequeue(out string line)) Console.Write(host.Execute(line));
            if (host.Quit || (eof && lines.IsEmpty)) break;
            host.Frame();
        }
        return 0;
    }
}
