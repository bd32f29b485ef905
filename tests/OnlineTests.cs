/*
 * Exercises the online event code against a local HTTP server that writes the stats, scores and
 * events it receives to files under the test data directory. xUnit makes a new instance per test,
 * so each test gets its own server on a free loopback port. The WWW URL environment variable
 * points requests at that server's connect.php until Dispose clears it and stops the server.
 * Requests finish in the background, so tests step engine frames with WaitFor and count log lines
 * to know when the callbacks have run. Further tests cover percentile tiers, tier ranking, the
 * seeded high-score and event files and the hidden menu's switch between shipped and web events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The online event, through OnlineClass against the stats service stand-in.</summary>
public class OnlineTests : GameTest, IDisposable
{
    /// <summary>
    /// The tests read back what this server stored through StatsFile, ScoresFile and EventsFile.
    /// </summary>
    readonly StatsServer server;

    public OnlineTests()
    {
        int port = FreePort();
        server = new StatsServer(Path.Combine(DataDir, "service"));
        server.Start("http://127.0.0.1:" + port + "/");
        // The WWW layer takes its endpoint from this variable, so OnlineClass requests in these
        // tests go to the local server.
        Environment.SetEnvironmentVariable(WWW.UrlVariable, "http://127.0.0.1:" + port + "/connect.php");
    }

    /// <summary>
    /// Declared with new, so it hides GameTest.Dispose; because OnlineTests itself lists
    /// IDisposable, the interface call from xUnit lands here, and the base cleanup still runs last.
    /// </summary>
    public new void Dispose()
    {
        // Cleared before the server stops so no later test inherits a URL that points at a closed
        // port.
        Environment.SetEnvironmentVariable(WWW.UrlVariable, null);
        server.Stop();
        base.Dispose();
    }

    static int FreePort()
    {
        // Binding to port 0 lets the OS pick a free loopback port; the listener is stopped at once
        // so the server, or nothing at all in FailedRequest_OnlyLogs, can take that port.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // Runs frames until the background requests are done and the coroutines have logged.
    void WaitFor(Func<bool> cond) =>
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(5); return cond(); }, 2000), "timed out");

    /// <summary>
    /// Counts log lines by prefix, so repeated successes of one request kind show up as a rising
    /// count.
    /// </summary>
    int LogCount(string start) => Logs.Count(l => l.StartsWith(start));

    /// <summary>
    /// Builds a fresh OnlineClass; setup runs on it before use, which the offline tests use to
    /// switch modes.
    /// </summary>
    static OnlineClass Online(Action<OnlineClass> setup = null) => Build<OnlineClass>("OnlineClass", setup);

    /// <summary>
    /// The high-score table the seeded HighscoreFile yields, highest first.
    /// </summary>
    static readonly int[] Default5 = { 100000, 80000, 60000, 40000, 20000 };
    /// <summary>
    /// The 90th down to the 10th percentile of Default5; for example, 90% of 20000..100000 gives
    /// rank 0.9 × 4 + 1 = 4.6, so 80000 + 0.6 × 20000 = 92000.
    /// </summary>
    static readonly int[] Default5Tiers = { 92000, 84000, 76000, 68000, 60000, 52000, 44000, 36000, 28000 };

    [Fact]
    public void Online_PostsStats_FetchesNewEvent_RanksPlayer_SubmitsScore()
    {
        // Ten earlier scores, 1000..10000, so the percentile tiers below come out as round
        // numbers.
        File.WriteAllLines(server.ScoresFile, Enumerable.Range(1, 10).Select(i => i * 1000 + ",10,3,Chef,d,os,m,t"));
        GameControl gc = Boot();
        OnlineClass online = Online();
        // Progress for an older event id, which must be cleared when event 3 arrives.
        gc.eventLastId = 1; gc.eventHighscore = 7000; gc.eventAttempts = 4;

        online.WWWSendForm("level=2&score=300");
        online.WWWSendSessionForm(0);
        online.WWWGetEvent();
        // The two OK lines are the stats post and the session post; the other two lines come from
        // the event fetch and its high-score request.
        WaitFor(() => LogCount("Connection Successful: OK") == 2 && LogCount("Event Updated Successfully") == 1
                      && LogCount("Event High Scores Retrieved:") == 1);

        // statistics and the session record are stored by the service
        string[] stats = File.ReadAllLines(server.StatsFile);
        Assert.Equal(2, stats.Length);
        Assert.Contains(stats, s => s.Contains("playdata=level%3D2%26score%3D300"));
        // The session record is sent field by field and URL-escaped, with the device id and rating
        // among the fields.
        Assert.Contains(stats, s => s.Contains("levelSceneName=" + Uri.EscapeDataString(gc.CurrentSessionData[0].levelSceneName))
                                    && s.Contains("deviceid=") && s.Contains("Rating="));

        // the event list is written to event.txt and loaded; the new id resets event progress
        Assert.Equal(File.ReadAllText(server.EventsFile), File.ReadAllText(Path.Combine(DataDir, "event.txt")));
        EventData ev = Assert.Single(gc.EventSessionData);
        Assert.Equal((3, "Weekly Challenge", 60f, 5), (ev.eventId, ev.eventName, ev.timeStage, ev.life));
        // Id 1 differs from the fetched 3, so the high score and attempts drop to 0 and the new id
        // is stored in the save file.
        Assert.Equal((3, 0, 0), (gc.eventLastId, gc.eventHighscore, gc.eventAttempts));
        Assert.Equal(3, SaveFile.Load().eventLastId);

        // high scores give tiers (90th..10th percentile of 1000..10000) and the list; the player is ranked
        Assert.Equal(new[] { 9100, 8200, 7300, 6400, 5500, 4600, 3700, 2800, 1900 }, gc.eventTiers);
        // The list is held highest first, the reverse of the order in the file.
        Assert.Equal(Enumerable.Range(1, 10).Reverse().Select(i => i * 1000), gc.eventHighscores);
        // 9100 equals the top tier exactly, which still ranks as Tier 10.
        gc.eventHighscore = 9100;
        Assert.Equal("Tier 10", online.getTierRanking());
        Assert.Equal(10, gc.eventRank);

        // the event score is submitted
        gc.playerScore = 12000; gc.playerName = "Ann";
        // Sends playerScore and playerName for the current event.
        online.WWWSendEventForm();
        WaitFor(() => LogCount("Connection Successful: OK") == 3);
        Assert.StartsWith("12000,", File.ReadAllLines(server.ScoresFile).Last());
        // The new line starts with the score and carries the event id 3 next to the name.
        Assert.Contains(",3,Ann,", File.ReadAllLines(server.ScoresFile).Last());

        // the same event fetched again keeps the progress
        online.WWWGetEvent();
        WaitFor(() => LogCount("Event Updated Successfully") == 2 && LogCount("Event High Scores Retrieved:") == 2);
        // The fetched id 3 matches eventLastId this time, so the local high score is not reset.
        Assert.Equal(9100, gc.eventHighscore);
        // 12000 now tops the table because the list is fetched again and held highest first.
        Assert.Equal(12000, gc.eventHighscores[0]);
    }

    [Fact]
    public void Offline_ReadsShippedEventAndLocalHighscores()
    {
        GameControl gc = Boot();
        // Inactive and in offline mode, the event comes from the shipped XML asset rather than the
        // network.
        OnlineClass online = Online(o => { o.Active = false; o.useOfflineData = true; o.offlineEventData = Resource("offlineevent.xml"); });
        // This value must be reset to 0 by the event change, so the offline path compares event
        // ids too.
        gc.eventHighscore = 500;

        online.WWWGetEvent();
        Engine.Run(2);

        EventData ev = Assert.Single(gc.EventSessionData);
        Assert.Equal((1, "Strawberry Challenge"), (ev.eventId, ev.eventName));
        Assert.Equal((1, 0), (gc.eventLastId, gc.eventHighscore));
        // No high-score file existed, so it is seeded with its five default entries, which give
        // Default5 and its tiers.
        Assert.Equal(5, HighscoreFile.Load().HighscoreDataList.Count);
        Assert.Equal(Default5, gc.eventHighscores);
        Assert.Equal(Default5Tiers, gc.eventTiers);
        // Nothing was sent, so the server never created a stats file.
        Assert.False(File.Exists(server.StatsFile));
    }

    [Fact]
    public void FailedRequest_OnlyLogs()
    {
        // A port that was just released has no listener, so every request fails to connect.
        Environment.SetEnvironmentVariable(WWW.UrlVariable, "http://127.0.0.1:" + FreePort() + "/connect.php");
        GameControl gc = Boot();
        OnlineClass online = Online();
        gc.eventLastId = 1;
        // A baseline, so only the log lines from the two calls below are counted.
        int before = Logs.Count;

        online.WWWSendForm("level=1");
        online.WWWGetEvent();
        WaitFor(() => Logs.Count >= before + 3);
        // Two extra frames catch any late callback that would push the count past three.
        Engine.Run(2);

        Assert.Equal(before + 3, Logs.Count);
        // Neither success nor event logs appear and no event.txt is written, so a failure leaves
        // only its log lines.
        Assert.DoesNotContain(Logs, l => l.StartsWith("Connection Successful") || l.StartsWith("Event"));
        Assert.False(File.Exists(Path.Combine(DataDir, "event.txt")));
        Assert.Empty(gc.EventSessionData);
        // eventLastId stays at 1, so a failed fetch leaves event progress alone.
        Assert.Equal(1, gc.eventLastId);
    }

    [Theory]
    [InlineData(new[] { 7 }, 0.3f, 7f)]                    // one value: r == 1
    [InlineData(new[] { 20, 10 }, 0f, 10f)]                // lowest rank
    [InlineData(new[] { 20, 10 }, 1f, 20f)]                // r == length
    [InlineData(new[] { 30, 10, 20 }, 0.5f, 20f)]          // exact rank
    [InlineData(new[] { 50, 30, 10, 40, 20 }, 0.9f, 46f)]  // interpolated, unsorted input
    public void Percentile_InterpolatesAndSortsInPlace(int[] values, float p, float expected)
    {
        OnlineClass online = Online();
        var list = values.ToList();
        // The cases fit rank r = p × (n − 1) + 1 on the sorted values: 0.9 with five values gives
        // r = 4.6, so 40 + 0.6 × (50 − 40) = 46.
        Assert.Equal(expected, online.Percentile(list, p), 0.01);
        // Percentile sorts its argument ascending in place, and the caller sees that order.
        Assert.Equal(values.OrderBy(v => v), list);
    }

    [Fact]
    public void CalculateTiers_LeavesTiersAndScoresDescending()
    {
        Build<GameControl>("GameControl");
        OnlineClass online = Online();
        var gc = GameControl.control;

        gc.eventHighscores.AddRange(new[] { 60000, 20000, 100000, 40000, 80000 });
        // The tiers are the 90th to 10th percentiles; the score list is left descending even
        // though the percentile step sorts it ascending.
        online.CalculateTiers();
        Assert.Equal(Default5Tiers, gc.eventTiers);
        Assert.Equal(Default5, gc.eventHighscores);

        gc.eventHighscores.Clear();
        gc.eventHighscores.Add(500);
        online.CalculateTiers();
        // With a single score, every rank is 1, so all nine tiers equal that score.
        Assert.All(gc.eventTiers, t => Assert.Equal(500, t));
    }

    [Theory]
    [InlineData(200, "Tier 10", 10)]
    [InlineData(90, "Tier 10", 10)]
    [InlineData(89, "Tier 9", 9)]
    [InlineData(50, "Tier 6", 6)]
    [InlineData(10, "Tier 2", 2)]
    [InlineData(9, "Tier 1", 1)]
    [InlineData(1, "Tier 1", 1)]
    [InlineData(0, "Unranked", 0)]
    [InlineData(-5, "Unranked", 0)]
    public void GetTierRanking_Edges(int score, string tier, int rank)
    {
        var gc = Build<GameControl>("GameControl");
        OnlineClass online = Online();
        // Nine thresholds: a score at or above tiers[k] gives Tier 10 − k, a positive score below
        // all of them gives Tier 1, and zero or less gives Unranked.
        gc.eventTiers = new[] { 90, 80, 70, 60, 50, 40, 30, 20, 10 };
        gc.eventHighscore = score;
        // Preset to -1 so every case must overwrite it, Unranked included with rank 0.
        gc.eventRank = -1;

        Assert.Equal(tier, online.getTierRanking());
        Assert.Equal(rank, gc.eventRank);
    }

    [Fact]
    public void HighscoreFile_SeededOnce_ThenReadAsItStands()
    {
        HighscoreFile seeded = HighscoreFile.Load();
        // A missing file is seeded with five scores stored lowest first.
        Assert.Equal(Default5.Reverse(), seeded.HighscoreDataList.Select(h => h.score));
        Assert.All(seeded.HighscoreDataList, h => Assert.Equal((10f, 10, 10, 20180101000000d), (h.time, h.ko, h.attack, h.date)));

        // Cutting the list to two and saving shows that Load seeds only a missing file, not a
        // short one.
        seeded.HighscoreDataList.RemoveRange(2, 3);
        seeded.Save();
        Assert.Equal(new[] { 20000, 40000 }, HighscoreFile.Load().HighscoreDataList.Select(h => h.score));
    }

    [Fact]
    public void EventFile_OnlineReadsFile_OfflineReadsAsset()
    {
        OnlineClass online = Online();
        string file = Path.Combine(DataDir, "event.txt");

        // Loading when the file is missing also creates it.
        Assert.Empty(EventFile.Load().EventDataList);   // missing file: seeded empty
        Assert.True(File.Exists(file));

        new EventFile { EventDataList = { new EventData { eventId = 9, eventName = "Nine" } } }.Save();
        Assert.Equal("Nine", Assert.Single(EventFile.Load().EventDataList).eventName);

        // Load consults the OnlineClass built above; with offline data on, the asset wins over the
        // saved file.
        online.useOfflineData = true;
        online.offlineEventData = Resource("offlineevent2.xml");
        Assert.Equal(2, Assert.Single(EventFile.Load().EventDataList).eventId);
    }

    [Fact]
    public void HiddenMenu_ChallengeOptions()
    {
        GameControl gc = Boot();
        OnlineClass online = Online();
        var button = Obj("ChallengeButton");
        button.SetActive(false);
        // Wires the menu to the dropdown, the hidden challenge button and both shipped event
        // assets.
        var menu = Build<secretlevelselect>("SecretMenu", s =>
        {
            s.slb = Obj("slb");
            s.challengeSelect = Build<Dropdown>("Dropdown");
            s.challengeButton = button;
            s.event1 = Resource("offlineevent.xml");
            s.event2 = Resource("offlineevent2.xml");
        });

        // option, event id, high-score table, 90th-percentile tier
        var cases = new[]
        {
            (0, 2, new[] { 80000, 60000, 40000, 20000, 10000 }, 72000),
            (1, 1, Default5, 92000),
        };
        // Option 0 loads event2 (id 2) and option 1 loads event1 (id 1), and each rewrites the
        // high-score file and tiers; for 10000..80000, 90% gives r = 4.6, so 60000 + 0.6 × 20000 =
        // 72000.
        foreach (var (option, id, table, tier0) in cases)
        {
            menu.challengeSelect.value = option;
            menu.changeChallengeOptions();
            Assert.False(online.Active);
            Assert.True(online.useOfflineData);
            Assert.Equal(id, Assert.Single(gc.EventSessionData).eventId);
            Assert.Equal(table, gc.eventHighscores);
            // Sorted before comparing, so the check does not depend on the order stored in the
            // file.
            Assert.Equal(table.Reverse(), HighscoreFile.Load().HighscoreDataList.Select(h => h.score).OrderBy(s => s));
            Assert.Equal(tier0, gc.eventTiers[0]);
            // Choosing a shipped event reveals the challenge button, which started hidden.
            Assert.True(button.activeSelf);
        }

        // The web option goes back to online data, clears the loaded events and hides the button.
        menu.challengeSelect.value = 2;   // web
        menu.changeChallengeOptions();
        Assert.False(online.useOfflineData);
        Assert.Empty(gc.EventSessionData);
        Assert.False(button.activeSelf);
    }
}
