// Stands in for the game's stats web service: answers the form POSTs that OnlineClass sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class StatsServer
{
    private readonly string dataFolder;
    private readonly object fileLock = new object();
    private HttpListener listener;

    /// <summary>Stats go to stats.log and scores to scores.csv in dataFolder; the event list is
    /// dataFolder/events.xml if present, else the events.xml shipped next to the program.</summary>
    public StatsServer(string dataFolder)
    {
        this.dataFolder = dataFolder;
        Directory.CreateDirectory(dataFolder);
    }

    public string StatsFile => Path.Combine(dataFolder, "stats.log");
    public string ScoresFile => Path.Combine(dataFolder, "scores.csv");
    public string EventsFile => File.Exists(Path.Combine(dataFolder, "events.xml"))
        ? Path.Combine(dataFolder, "events.xml") : Path.Combine(AppContext.BaseDirectory, "events.xml");

    /// <summary>prefix like "http://127.0.0.1:5080/"; every path under it is answered.</summary>
    public void Start(string prefix)
    {
        listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(Loop) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener?.Close();
        listener = null;
    }

    private void Loop()
    {
        var l = listener;
        while (l.IsListening)
        {
            HttpListenerContext context;
            try { context = l.GetContext(); }
            catch (Exception) { return; } // stopped
            try { Handle(context); }
            catch (Exception e) { Reply(context, 500, e.Message); }
        }
    }

    private void Handle(HttpListenerContext context)
    {
        if (context.Request.HttpMethod != "POST") { Reply(context, 405, "POST only"); return; }
        string body;
        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            body = reader.ReadToEnd();
        var form = ParseForm(body);
        if (Field(form, "submit") != "submit") { Reply(context, 400, "missing submit"); return; }

        switch (Field(form, "request"))
        {
            case "stats":
                Append(StatsFile, Encode(form));
                Reply(context, 200, "OK");
                break;
            case "event":
                Reply(context, 200, File.ReadAllText(EventsFile), "text/xml; charset=utf-8");
                break;
            case "eventHighscores":
                Reply(context, 200, Highscores());
                break;
            case "eventSubmitscore":
                if (!int.TryParse(Field(form, "score"), out int score)) { Reply(context, 400, "bad score"); return; }
                string[] keys = { "time", "eventid", "playername", "deviceid", "deviceos", "devicemodel", "localtime" };
                Append(ScoresFile, score + "," + string.Join(",", keys.Select(k => Uri.EscapeDataString(Field(form, k) ?? ""))));
                Reply(context, 200, "OK");
                break;
            default:
                Reply(context, 400, "unknown request");
                break;
        }
    }

    /// <summary>9 tiers (90th to 10th percentile, highest first), then the 10 best scores, padded with 0.</summary>
    public string Highscores()
    {
        var scores = new List<int>();
        lock (fileLock)
            if (File.Exists(ScoresFile))
                foreach (string line in File.ReadAllLines(ScoresFile))
                    if (int.TryParse(line.Split(',')[0], out int s)) scores.Add(s);
        scores.Sort();

        var values = new List<int>();
        for (int p = 9; p >= 1; p--)
            values.Add(scores.Count == 0 ? 0 : (int)Math.Round(Percentile(scores, p / 10f)));
        values.AddRange(Enumerable.Reverse(scores).Take(10));
        while (values.Count < 19) values.Add(0);
        return string.Join(",", values);
    }

    /// <summary>Linear interpolation between nearest ranks, in float as OnlineClass.Percentile does; sorted input.</summary>
    public static float Percentile(List<int> sorted, float percentile)
    {
        float r = (sorted.Count - 1) * percentile + 1;
        int rank = (int)r;
        if (rank >= sorted.Count) return sorted[sorted.Count - 1];
        return sorted[rank - 1] + (r - rank) * (sorted[rank] - sorted[rank - 1]);
    }

    private static Dictionary<string, string> ParseForm(string body)
    {
        var form = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? "" : pair.Substring(eq + 1);
            form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
        }
        return form;
    }

    private static string Field(Dictionary<string, string> form, string key) =>
        form.TryGetValue(key, out string value) ? value : null;

    private static string Encode(Dictionary<string, string> form) =>
        string.Join("&", form.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));

    private void Append(string file, string line)
    {
        lock (fileLock) File.AppendAllText(file, line + "\n");
    }

    private static void Reply(HttpListenerContext context, int status, string text, string type = "text/plain; charset=utf-8")
    {
        byte[] bytes = new UTF8Encoding(false).GetBytes(text);
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
