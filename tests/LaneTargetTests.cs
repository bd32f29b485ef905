/*
 * Checks the game's moving targets: lane walkers, runners that count misses, and the one-off
 * targets, each given the parts and inspector fields its level gives it. Script adds a game script
 * by name through reflection and copies an anonymous object's properties into fields of the same
 * name while the object is inactive, so Awake already sees them. Target returns four parts per
 * script: the object, how it lands, the player's hit and an extra check. The main theory uses them
 * in order: land, watch for movement over 20 frames, hit, wait for removal, then check score, hits
 * and targets left. The constructor lays out the floors, the tomato and waypoint lanes that
 * targets look up by name.
 */
using System;
using System.Linq;
using System.Reflection;
using EZCameraShake;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>The targets besides the waypoint ones, lane runners' misses, lane walkers' lanes.</summary>
public class LaneTargetTests : GameTest
{
    /// <summary>
    /// The two message names; Send passes a Collision for C and the sender's Collider for T.
    /// </summary>
    const string C = "OnCollisionEnter", T = "OnTriggerEnter";
    /// <summary>
    /// A property, so each use builds a new one-element array.
    /// </summary>
    static AudioClip[] Clips => new[] { AudioClip.Create("fx", 100, 1, 44100, false) };
    readonly GameObject splat, tomato, floor, roomFloor;

    // The level's floor, a thrown tomato and the named waypoint lanes, 6 apart along -z.
    public LaneTargetTests()
    {
        splat = Engine.Prefab("splat");
        tomato = Obj("Tomato", "LauncherObject");
        tomato.AddComponent<BoxCollider>();
        floor = Obj("Floor", "Floor");
        roomFloor = Obj("Room_Floor", "Floor");
        foreach (string lane in new[] { "WPC1 WPC2 WPC2a WPC3 WPC4 WPC5 WPC6", "WPA1 WPA2 WPA3 WPA4 WPA5 WPA6 WPA7", "WP4A WP4B", "WP1B WP1D WP1F" })
        {
            string[] names = lane.Split(' ');
            // Each lane's points run 6 apart along -z from z -6, so WPA1 is at -6, WPA2 at -12 and
            // WPA3 at -18.
            for (int i = 0; i < names.Length; i++) Obj(names[i]).transform.position = new Vector3(0, 0, -6 * (i + 1));
        }
    }

    static Transform Find(string name) => GameObject.Find(name).transform;

    static void Send(GameObject to, string message, GameObject by) =>
        to.SendMessage(message, message == C ? Hit(by) : (object)by.GetComponent<Collider>());

    // A target's parts: body, collider, audio, animator, controller and agent (off until it lands).
    static GameObject Body(string name, GameObject g = null)
    {
        // A given object, such as a prefab, gets the parts itself; otherwise a new object of that
        // name is made.
        g = g ?? Obj(name);
        foreach (Type t in new[] { typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioSource), typeof(Animator) }) g.AddComponent(t);
        // The controller and the agent start off; the tests expect the target's own script to turn
        // the agent on once it has landed.
        g.AddComponent<CharacterController>().enabled = false;
        g.AddComponent<NavMeshAgent>().enabled = false;
        return g;
    }

    static GameObject Fx(GameObject parent)
    {
        var fx = Obj("HitFX", parent: parent);
        // Starts inactive, so finding an effect active shows the script played it.
        fx.SetActive(false);
        return fx;
    }

    // Adds the named game script with its inspector fields set before Awake, as a scene does.
    static Component Script(GameObject on, string script, object fields)
    {
        // Each anonymous property must name an instance field of the script; otherwise GetField
        // returns null and SetValue throws.
        Type type = typeof(GameControl).Assembly.GetType(script);
        // Unlike Build, the object is left active afterwards, whatever state it was in before.
        on.SetActive(false);
        Component c = on.AddComponent(type);
        foreach (PropertyInfo p in fields.GetType().GetProperties())
            type.GetField(p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, p.GetValue(fields));
        on.SetActive(true);
        return c;
    }

    // Level 02 / 05: one walker in lane 1 of two, four targets to go.
    dynamic Walker(GameObject g, string script)
    {
        // MoveToAlt3 belongs to level 02 and starts with its agent off; MoveToAlt5 belongs to
        // level 05 and starts with it on.
        bool lvl2 = script == "MoveToAlt3";
        dynamic level = lvl2 ? Build<Level02Control>("Level02Control") : (dynamic)Build<Level05Control>("Level05Control");
        level.activeTargets = 1;
        level.totalTargetsRemaining = 4;
        // Lane 1 is marked in use, and the walker is given targetLane 1. A hit is expected to free
        // the lane, drop activeTargets from 1 to 0 and totalTargetsRemaining from 4 to 3, and set
        // targetHit to 1.
        level.navLanes = new[] { new NavLane(), new NavLane { laneInUse = 1 } };
        g.GetComponent<NavMeshAgent>().enabled = !lvl2;
        Script(g, script, new { pomohObj = g, points = new Transform[0], targetLane = 1, agentSpeed = 5f, soundHit = Clips, hitParticleFX1 = Fx(g), hitParticleFX2 = splat });
        return level;
    }

    // Level 04 / 08: a shaking camera, the miss text, one health icon per miss, 12 misses allowed.
    dynamic MissCounter(string script)
    {
        Build<CameraShaker>("Main Camera");
        dynamic level = script == "MoveToAlt4" ? Build<Level04Control>("Level04Control") : (dynamic)Build<Level08Control>("Level08Control");
        level.textTargetMissed_TMP = Build<TMP_Text>("MissedText");
        // Twelve health icons, all hidden, one per allowed miss.
        level.healthPomoh = Enumerable.Range(0, 12).Select(i => Build<Image>("Health" + i, im => im.enabled = false)).ToArray();
        level.targetReachedUntilOver = 12;
        return level;
    }

    // A lane runner as spawned, and how it lands.
    (GameObject, Action) Runner(string script)
    {
        GameObject g = Body(script);
        switch (script)
        {
            case "MoveToAlt8_Event1":
                // The event runner has no landing action, and its sound field is named soundhit.
                Script(g, script, new { points = new Transform[0], soundhit = Clips[0], hitParticleFX1 = Fx(g), hitParticleFX2 = splat });
                return (g, null);
            case "PepperPup_Lvl9":
                var mesh = Obj("Mesh", parent: g);
                mesh.AddComponent<MeshRenderer>();
                var icon = Obj("Ideogram", parent: g);
                icon.AddComponent<SpriteRenderer>();
                icon.AddComponent<SpriteIdeogram>();
                icon.SetActive(false);
                Script(g, script, new { points = new Transform[0], ppMesh = mesh, skinA = new Material((Shader)null), skinB = new Material((Shader)null), soundLand = Clips, soundHit = Clips, soundBark = Clips, soundCry = Clips, onHitIdeogram = icon, hitParticleFX1 = Fx(g), hitParticleFX2 = splat, trailSmokeFX = Obj("Smoke", parent: g) });
                // The pup lands on the Floor object; the other runners land on Room_Floor.
                return (g, () => Send(g, C, floor));
            default:
                Obj("PomohAlt", parent: g);
                var main = Obj("PomohMain", parent: g);
                main.AddComponent<Animator>();
                main.SetActive(false);
                Script(g, script, new { points = new Transform[0], soundHit = Clips, soundLand = Clips, hitParticleFX1 = Fx(g), hitParticleFX2 = splat, isLaunched = true });
                return (g, () => Send(g, C, roomFloor));
        }
    }

    // Each target as its level holds it: the object, its landing, the player's hit, and what
    // else the hit must leave behind.
    (GameObject, Action, Action, Func<bool>) Target(string script)
    {
        // The slot of playerHitType a hit sets: 0 for most targets, 1 and 2 for PepperPup_Lvl9, 3
        // for QQKitty_Base.
        int[] hitType = GameControl.control.playerHitType;
        GameObject g;
        switch (script)
        {
            case "MoveToAlt3":
            case "MoveToAlt5":
                g = Body(script);
                dynamic level = Walker(g, script);
                return (g, () => Send(g, C, floor), () => Send(g, C, tomato), () => hitType[0] == 1 && level.targetHit == 1
                    && level.navLanes[1].laneInUse == 0 && level.activeTargets == 0 && level.totalTargetsRemaining == 3);
            case "PepperPup_Lvl9":
            case "MoveToAlt4":
            case "MoveToAlt8":
            case "MoveToAlt8_Event1":
                MissCounter(script);
                var (r, land) = Runner(script);
                var pup = r.GetComponent<PepperPup_Lvl9>();
                return (r, land, () =>
                {
                    Send(r, C, tomato);
                    // The pup takes two hits; the second waits until it is no longer invulnerable.
                    if (pup) { Engine.RunUntil(() => !pup.invulnerable); Send(r, C, tomato); }
                }, () => script == "PepperPup_Lvl9" ? hitType[1] == 1 && hitType[2] == 1 : hitType[0] == 1);
            case "ComingSoon_Tom":
                g = Body(script);
                var pe = new[] { Fx(g), Fx(g), Fx(g) };
                // Its route is WPA1 then WPA2, and the third of its three effects is expected to
                // be active after the hit.
                Script(g, script, new { points = new[] { Find("WPA1"), Find("WPA2") }, pe1 = pe[0], pe2 = pe[1], pe3 = pe[2], tomHitFx = Clips[0] });
                return (g, () => Send(g, C, floor), () => Send(g, C, tomato), () => pe[2].activeSelf && hitType[0] == 1);
            case "BreakWallSpawn":
                var prefab = Body(null, Engine.Prefab("BreakWallPomoh"));
                prefab.AddComponent<TomBaseScript>();
                Script(prefab, "BreakWallPomoh", new { Projectile = prefab.transform, ProjectileStart = prefab.transform, targetCoordinates = new Vector3(0, 0, -20), soundFx = Clips[0], soundFx2 = Clips[0], hitParticleFX1 = Fx(prefab), hitParticleFX2 = splat });
                // Two to spawn from one prefab; after 2 frames a clone exists. After the hit, the
                // one TomBaseScript still present must hold a single waypoint.
                Script(Obj("Spawner"), script, new { prefabObject = prefab, spawnCount = 2, wayPoints = new[] { Find("WPA1") } });
                Engine.Run(2);
                g = GameObject.Find("BreakWallPomoh(Clone)");
                return (g, null, () => Send(g, C, tomato), () => hitType[0] == 1
                    && UnityEngine.Object.FindObjectsOfType<TomBaseScript>().Single().wayPoints.Length == 1);
            case "PomohFight":
                g = Obj(script);
                g.AddComponent<AudioSource>();
                var doors = new[] { Obj("Door1"), Obj("Door2") };
                foreach (var d in doors) d.AddComponent<Rigidbody>().isKinematic = true;
                GameObject Side(string n) { var s = Obj(n, parent: g); s.AddComponent<Animator>(); return s; }
                Script(g, script, new { PomohLeft = Side("Left"), PomohRight = Side("Right"), fightFX = g.AddComponent<ParticleSystem>(), fightSound = Clips[0], Door1 = doors[0], Door2 = doors[1] });
                // The fight lands when a door stops being kinematic, the hit is a trigger, and
                // there is nothing further to check.
                return (g, () => doors[0].GetComponent<Rigidbody>().isKinematic = false, () => Send(g, T, tomato), () => true);
            case "PomohSwing":
                g = Obj(script);
                g.AddComponent<AudioSource>();
                GameObject Part(string n, Type collider)
                {
                    var o = Obj(n, parent: g);
                    // Kinematic and trigger are both set true in one chained assignment.
                    o.AddComponent<Rigidbody>().isKinematic = ((Collider)o.AddComponent(collider)).isTrigger = true;
                    return o;
                }
                var (pomoh, lamp) = (Part("Pomoh", typeof(CapsuleCollider)), Part("Lamp", typeof(BoxCollider)));
                var swing = Script(g, script, new { pomohObj = pomoh, pomohAnim = pomoh.AddComponent<Animator>(), lampObj = lamp, pomohSwingFx = Clips[0], pomohHitFx = Clips[0], lampHitFx = Clips[0], hitParticleFX1 = Fx(g) });
                Script(pomoh, "PomohSwing_Pomoh", new { PomohSwing = swing, hitParticleFX2 = splat });
                Script(lamp, "PomohSwing_Lamp", new { PomohSwing = swing, ChaosPointFX = splat });
                // Both parts are hit by trigger; afterwards both must be detached from the swing
                // and falling, and the pomoh must still exist.
                return (g, null, () => { Send(pomoh, T, tomato); Send(lamp, T, tomato); }, () => pomoh && lamp.transform.parent == null
                    && pomoh.transform.parent == null && !pomoh.GetComponent<Rigidbody>().isKinematic && !lamp.GetComponent<Rigidbody>().isKinematic);
            case "QQKitty_Base":
                g = Body(script);
                Script(g, script, new { qqHitFX = Clips });
                return (g, null, () => Send(g, C, tomato), () => hitType[3] == 1 && g.GetComponent<Animator>().GetBool("qqKittyHit"));
            case "pomohs1":
                g = Body(script);
                g.GetComponent<AudioSource>().clip = Clips[0];
                var p1 = (pomohs1)Script(g, script, new { });
                return (g, null, () => Send(g, C, tomato), () => p1.pomohHit);
            default: // PepperPup_Lvl06: leaps onto its table, then runs away when the tables flip
                var l6 = Build<Level06Control>("Level06Control");
                g = Body(script);
                Script(g, script, new { soundHit = Clips, soundBark = Clips, soundCry = Clips, soundWhimper = Clips[0], Projectile = g.transform, ProjectileStart = g.transform, TargetWaypoint = Find("WPA1"), hitParticleFX1 = Fx(g), hitParticleFX2 = splat, points = new[] { Find("WPA3") } });
                // It lands once its animator reaches Stand. The hit flips the tables, touches the
                // floor and runs 70 frames; by then the agent must be on, the collider off, and
                // the pup past z -12, beyond WPA2.
                return (g, () => Engine.RunUntil(() => g.GetComponent<Animator>().currentState == "Stand"),
                    () => { l6.tablesFlipped = true; Send(g, C, floor); Engine.Run(70); },
                    () => g.GetComponent<NavMeshAgent>().enabled && !g.GetComponent<CapsuleCollider>().enabled && g.transform.position.z < -12);
        }
    }

    [Theory]
    [InlineData("MoveToAlt3", true, 100, 1, true, 0)]
    [InlineData("MoveToAlt4", true, 100, 1, true, 0)]
    [InlineData("MoveToAlt5", true, 100, 1, true, 0)]
    [InlineData("MoveToAlt8", true, 100, 1, true, 0)]
    [InlineData("MoveToAlt8_Event1", true, 150, 1, true, 0)]
    [InlineData("PepperPup_Lvl9", true, 300, 1, true, 0)]
    [InlineData("ComingSoon_Tom", true, 100, 1, true, 0)]
    [InlineData("BreakWallSpawn", true, 100, 1, true, 1)] // the second one spawned stays
    [InlineData("PomohFight", true, 100, 0, true, 0)]
    [InlineData("PomohSwing", false, 0, 0, true, 0)]
    [InlineData("QQKitty_Base", false, 0, 0, false, 0)]
    [InlineData("pomohs1", false, 0, 0, false, 0)]
    [InlineData("PepperPup_Lvl06", false, 0, 0, false, 0)]
    public void TargetLandsPatrolsAndOnHitScoresAndIsRemoved(string script, bool walks, int score, int hits, bool removed, int targetsLeft)
    {
        // walks says whether the target moves in 20 frames after landing; removed says whether it
        // is gone within 900 frames (15 s). Then score, hits and targetsLeft are checked against
        // GameControl, and the extra check must hold.
        GameControl gc = Boot();
        var (target, land, hit, rest) = Target(script);
        Engine.Step();
        land?.Invoke();
        Vector3 at = target.transform.position;
        Engine.Run(20);
        Assert.Equal(walks, target.transform.position != at);

        hit();
        Assert.Equal(removed, Engine.RunUntil(() => !target, 900));
        Assert.Equal(score, gc.playerScore);
        Assert.Equal(hits, gc.playerHits);
        Assert.Equal(targetsLeft, gc.availableTargets);
        Assert.True(rest());
    }

    [Theory]
    [InlineData("MoveToAlt4", 5)]
    [InlineData("MoveToAlt8", 5)]
    [InlineData("MoveToAlt8_Event1", 12)]
    [InlineData("PepperPup_Lvl9", 12)]
    public void RunnersReachingTheGoalCountMissesOnTextColourAndIcons(string script, int icons)
    {
        // Ten runners reach the goal in turn. The text shows misses left, 12 minus the count; its
        // colour is white for misses 1 to 8, yellow at 9 and red at 10. Icons light up to the
        // icons limit, so MoveToAlt4 shows 5 lit icons at miss 7 while PepperPup_Lvl9 shows 7.
        Boot();
        dynamic level = MissCounter(script);
        for (int miss = 1; miss <= 10; miss++)
        {
            var (runner, land) = Runner(script);
            Engine.Step();
            land?.Invoke();
            // Only the pup is sent the goal message by hand; the other runners must be removed
            // within 1200 frames on their own.
            if (runner.GetComponent<PepperPup_Lvl9>()) runner.SendMessage("reachedGoal"); // the goal line's message
            Assert.True(Engine.RunUntil(() => !runner, 1200));
            Assert.Equal(0, GameControl.control.availableTargets);

            TMP_Text text = level.textTargetMissed_TMP;
            Image[] health = level.healthPomoh;
            Assert.Equal((12 - miss).ToString(), text.text);
            Assert.Equal(miss < 9 ? Color.white : miss == 9 ? Color.yellow : Color.red, text.color);
            // The first misses light the first icons, in turn.
            Assert.Equal(Enumerable.Range(0, 12).Select(i => i < Math.Min(miss, icons)), health.Select(h => h.enabled));
        }
    }

    [Theory]
    [InlineData("MoveToAlt3")]
    [InlineData("MoveToAlt5")]
    public void LaneWalkerReachingItsEndFreesItsLaneAndCounters(string script)
    {
        // With no hit, a walker that reaches its end frees lane 1, leaves activeTargets 0 and
        // remaining 3, and keeps targetHit at 0.
        Boot();
        GameObject g = Body(script);
        dynamic level = Walker(g, script);
        Engine.Step();
        Send(g, C, floor);
        Assert.True(Engine.RunUntil(() => !g, 600));
        int[] counts = { level.navLanes[1].laneInUse, level.activeTargets, level.totalTargetsRemaining, level.targetHit };
        Assert.Equal(new[] { 0, 0, 3, 0 }, counts);
    }

    // The hit extends the deadline that Update reads.
    [Fact]
    public void HitPepperPupOutlivesItsOriginalDeadline()
    {
        // Two slow pups with a life limit and no lane jumps: hit at 8 s, one is still there at 12
        // s while the unhit one is gone, and it is removed between 18 and 18.3 s.
        Boot();
        var (hitPup, land) = Runner("PepperPup_Lvl9");
        var (plainPup, land2) = Runner("PepperPup_Lvl9");
        foreach (var pup in new[] { hitPup, plainPup }.Select(p => p.GetComponent<PepperPup_Lvl9>()))
        {
            pup.lifeLimit = true;
            pup.jumpToNewLane = false;
            pup.agentSpeed = 1;
        }
        Engine.Step();
        land();
        land2();
        Engine.RunUntil(() => Time.time >= 8);
        Send(hitPup, C, tomato);

        Engine.RunUntil(() => Time.time >= 12);
        Assert.False(plainPup);
        Assert.True(hitPup);
        Assert.True(Engine.RunUntil(() => !hitPup, 600));
        Assert.InRange(Time.time, 18f, 18.3f);
    }

    [Fact]
    public void EventRunnerHitInItsFlightFallsAndNeverTakesTheRoute()
    {
        Boot();
        MissCounter("MoveToAlt8_Event1");
        GameObject g = Body("Event1");
        g.GetComponent<Rigidbody>().isKinematic = true;
        // With eventType 1 it is thrown toward (0, 0, -20) and is hit after 30 frames. 120 frames
        // later it is no longer kinematic, its agent is still off and it has not moved from where
        // the hit found it; within 300 more frames it is removed with no target left.
        Script(g, "MoveToAlt8_Event1", new { eventType = 1, Projectile = g.transform, ProjectileStart = g.transform, targetCoordinates = new Vector3(0, 0, -20), points = new[] { Find("WPA1"), Find("WPA2") }, soundhit = Clips[0], hitParticleFX1 = Fx(g), hitParticleFX2 = splat });
        Engine.Run(30);
        Send(g, C, tomato);
        Vector3 at = g.transform.position;
        Engine.Run(120); // past the 2.6 s flight's end
        Assert.Equal((false, false, at), (g.GetComponent<Rigidbody>().isKinematic, g.GetComponent<NavMeshAgent>().enabled, g.transform.position));
        Assert.True(Engine.RunUntil(() => !g, 300));
        Assert.Equal(0, GameControl.control.availableTargets);
    }

    [Fact]
    public void RunnerFallingOutOfTheRoomIsCountedOutOnce()
    {
        Boot();
        MissCounter("MoveToAlt8");
        var (runner, land) = Runner("MoveToAlt8");
        Engine.Step();
        land();
        // Dropped 20 below the room, it gets ten normal frames and then one 1 s frame. It must be
        // gone within 60 frames, with available targets at 0.
        runner.transform.position = new Vector3(0, -20, 0);
        Engine.Run(10);
        Engine.Step(1f); // a slow frame
        Assert.True(Engine.RunUntil(() => !runner, 60));
        Assert.Equal(0, GameControl.control.availableTargets);
    }

    [Fact]
    public void ComingSoonTomatoesEachWalkTheirOwnRoute_AndAHitStopsOnlyItsOwn()
    {
        Boot();
        // Two tomatoes on the same route. B's destination may turn to WPA2 only once B is within
        // 0.6 of WPA1. Hitting A disables A's agent alone, and no log line may mention an active
        // agent.
        var (a, landA, hitA, _) = Target("ComingSoon_Tom");
        var (b, landB, _, _) = Target("ComingSoon_Tom");
        Engine.Step();
        landA();
        landB();
        var agentB = b.GetComponent<NavMeshAgent>();
        // Each point is reached before the next is taken.
        Assert.True(Engine.RunUntil(() => agentB.destination == Find("WPA2").position, 600));
        Assert.True(Vector3.Distance(b.transform.position, Find("WPA1").position) < 0.6f);
        hitA();
        Engine.Run(30);
        Assert.Equal((false, true), (a.GetComponent<NavMeshAgent>().enabled, agentB.enabled));
        Assert.DoesNotContain(Logs, l => l.Contains("active agent"));
    }

    [Fact]
    public void PepperPupLvl06RunsItsRouteRoundAfterTheTablesFlip()
    {
        Boot();
        var (g, land, flip, _) = Target("PepperPup_Lvl06");
        // Its route is replaced after Awake with WPA3 and WPA4; after the flip its destination
        // goes to WPA4 and then back to WPA3.
        g.GetComponent<PepperPup_Lvl06>().points = new[] { Find("WPA3"), Find("WPA4") };
        Engine.Step();
        land();
        flip();
        var agent = g.GetComponent<NavMeshAgent>();
        Assert.True(Engine.RunUntil(() => agent.destination == Find("WPA4").position, 600));
        Assert.True(Engine.RunUntil(() => agent.destination == Find("WPA3").position, 600));
    }
}
