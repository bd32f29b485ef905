// Stands in for the game's stats web service host: runs StatsServer on 127.0.0.1 until stopped.
using System;
using System.IO;
using System.Threading;

public static class Program
{
    /// <summary>Usage: StatsService [port] [dataFolder]; else STATS_SERVICE_PORT (default 5080) and
    /// STATS_SERVICE_DATA (default "data" next to the program).</summary>
    public static void Main(string[] args)
    {
        string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("STATS_SERVICE_PORT");
        int port = int.TryParse(portText, out int p) ? p : 5080;
        string data = args.Length > 1 ? args[1]
            : Environment.GetEnvironmentVariable("STATS_SERVICE_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data");

        var server = new StatsServer(data);
        server.Start("http://127.0.0.1:" + port + "/");
        Console.WriteLine("Stats service on http://127.0.0.1:" + port + "/connect.php, data in " + Path.GetFullPath(data));

        var stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.WaitOne();
        server.Stop();
    }
}
