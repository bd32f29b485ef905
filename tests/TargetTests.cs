/*
 * Exercises the waypoint targets through the test harness. Scene builds a playing GameControl,
 * opens both doors, adds a shaking camera and lays out named waypoints, recording each position in
 * waypoints. Target assembles an inactive prefab-like object, fills its public fields by
 * reflection and only then activates it. Land and Shoot imitate the physics messages that start a
 * patrol or register a hit. The tests step the engine frame by frame and check agent state, scale,
 * score and GameControl's target count. Scene must run before Target, because gc and wpa come from
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EZCameraShake;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The waypoint targets (MoveToAlt, 2, 6, 7, 9, 10, 12, MoveToTutorial, PomohLvl11).</summary>
public class TargetTests : GameTest
{
    /// <summary>
    /// A single short mono clip, made once for the class, fills every sound field the prefab sets.
    /// </summary>
    static readonly AudioClip Clip = AudioClip.Create("fx", 100, 1, 44100, false);
    GameControl gc;
    /// <summary>
    /// The six WPA transforms, passed as the route to types that take their path from inspector
    /// points.
    /// </summary>
    Transform[] wpa;
    /// <summary>
    /// Holds every position Point creates, including extra points added by a test, so
    /// Assert.Contains can accept any named point as a destination.
    /// </summary>
    readonly List<Vector3> waypoints = new List<Vector3>();

    // A level scene: GameControl playing, open doors, a shaking camera and the named waypoints.
    void Scene()
    {
        gc = Boot();
        // LifeLimitCountsFromPlayStart sets this back to 0 afterwards, so that the target's timer
        // waits until play starts.
        gc.gameStatus = 1;
        // Both flags are static and outlive a test, so they are reset here; without this, a closed
        // door left by one test could block the next.
        Doors_DD.doorClosed = Doors_SD.doorClosed = false;
        Build<CameraShaker>("Main Camera");
        // WPA1..WPA6 lie on z 20 at x = 10·i − 35, giving −25, −15, …, 25.
        wpa = Enumerable.Range(1, 6).Select(i => Point("WPA" + i, 10 * i - 35, 20)).ToArray();
        // WPB1..WPB12 lie on z −30 at x = 10·i − 65, giving −55 through 55 in steps of 10.
        for (int i = 1; i <= 12; i++) Point("WPB" + i, 10 * i - 65, -30);
        Point("WPB7a", 5, -40); Point("WPB8a", 15, -40);
        Point("WP1", 0, 10); Point("WP2", 0, 30);
    }

    /// <summary>
    /// y defaults to floor level 0. The point is recorded in waypoints, and its transform is
    /// returned for use in a route.
    /// </summary>
    Transform Point(string name, float x, float z, float y = 0)
    {
        var p = Obj(name);
        p.transform.position = new Vector3(x, y, z);
        waypoints.Add(p.transform.position);
        return p.transform;
    }

    // The target prefab: body, agent (off until landing), controller, collider, audio, the airborne
    // and walking models, the hit effects; fields set as the inspector does before Awake.
    static MonoBehaviour Target(Type type, Action<MonoBehaviour> setup = null, Transform[] points = null)
    {
        var go = Obj("Target", "Tom");
        go.transform.position = Vector3.up;
        go.AddComponent<Rigidbody>();
        // The agent starts disabled; the tests read agent.enabled as the sign that the target has
        // landed and begun walking.
        go.AddComponent<NavMeshAgent>().enabled = false;
        go.AddComponent<CharacterController>();
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<AudioSource>();
        go.AddComponent<Animator>();
        foreach (string m in new[] { "Tom1", "Tom2", "PomohAlt", "PomohMain" })
        {
            var model = Obj(m, parent: go);
            model.AddComponent<Animator>();
            // Tom1 and PomohAlt start active while Tom2 and PomohMain start inactive; the
            // PomohLvl11 test later reads Tom2's animator.
            model.SetActive(m == "Tom1" || m == "PomohAlt");
        }
        var fx = Obj("HitFX", parent: go);
        fx.SetActive(false);
        go.SetActive(false);
        var t = (MonoBehaviour)go.AddComponent(type);
        var fields = new Dictionary<string, object>
        {
            ["points"] = points ?? new Transform[0], ["hitParticleFX1"] = fx, ["hitParticleFX2"] = Engine.Prefab("Splat"),
            ["soundHit"] = new[] { Clip }, ["soundLand"] = new[] { Clip }, ["soundhit"] = Clip,
            ["currentModel"] = go.transform.Find("Tom1").gameObject,
        };
        // GetField with ?. skips names a type lacks, so one dictionary serves all nine types,
        // including both soundHit and soundhit spellings.
        foreach (var f in fields) type.GetField(f.Key)?.SetValue(t, f.Value);
        // setup runs after the defaults, so it can override them, and still before activation.
        setup?.Invoke(t);
        go.SetActive(true);
        return t;
    }

    // Lands on the floor; MoveToAlt is started instead by a launched object entering its trigger.
    static void Land(MonoBehaviour t)
    {
        // DontRequireReceiver lets both messages go to every type. The floor collision lands
        // walkers, and the trigger from a LauncherObject-tagged collider starts MoveToAlt.
        t.SendMessage("OnCollisionEnter", Hit(Obj("Room_Floor", "Floor")), SendMessageOptions.DontRequireReceiver);
        t.SendMessage("OnTriggerEnter", Obj("Launched", "LauncherObject").AddComponent<BoxCollider>(), SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Unlike Land, this requires a receiver, so every target type must handle OnCollisionEnter.
    /// </summary>
    static void Shoot(MonoBehaviour t) => t.SendMessage("OnCollisionEnter", Hit(Obj("Ball", "LauncherObject")));

    /// <summary>
    /// Each row gives the score one hit is worth, with MoveToTutorial scoring 0 and so counting no
    /// hit. The flag says whether the type gets wpa as its route; the others get an empty array,
    /// and their destination must still be a named scene point.
    /// </summary>
    [Theory]
    [InlineData(typeof(MoveToAlt), 150, false)]
    [InlineData(typeof(MoveToAlt2), 100, false)]
    [InlineData(typeof(MoveToAlt6), 100, true)]
    [InlineData(typeof(MoveToAlt7), 100, false)]
    [InlineData(typeof(MoveToAlt9), 100, false)]
    [InlineData(typeof(MoveToAlt10), 100, true)]
    [InlineData(typeof(MoveToAlt12), 100, true)]
    [InlineData(typeof(MoveToTutorial), 0, false)]
    [InlineData(typeof(PomohLvl11), 100, true)]
    public void TargetLandsPatrolsAndOneHitScoresOnceThenShrinksAway(Type type, int score, bool inspectorPoints)
    {
        Scene();
        var t = Target(type, points: inspectorPoints ? wpa : null);
        var agent = t.GetComponent<NavMeshAgent>();
        // One step lets the target register itself, raising availableTargets to 1.
        Engine.Step();
        Assert.Equal(1, gc.availableTargets);

        Land(t);
        Engine.Run(3);
        Assert.True(agent.enabled);
        Assert.Contains(agent.destination, waypoints);

        Shoot(t);
        Engine.Step();
        // The repeated touch must not count again: score, hits and hit type all reflect a single
        // hit.
        Shoot(t); // a second touch while already hit
        Engine.Run(3);
        Assert.False(t.GetComponent<Rigidbody>().isKinematic);
        Assert.False(agent.enabled);
        Assert.True(GameObject.Find("Splat(Clone)"));

        // least tracks the smallest scale seen while the object lives; Unity's bool conversion of
        // t turns false once it is destroyed.
        float size = t.transform.localScale.x, least = size;
        Assert.True(Engine.RunUntil(() => { if (t) least = Math.Min(least, t.transform.localScale.x); return !t; }, 600));
        // The target must have shrunk below a third of its starting size before it is removed.
        Assert.True(least < size / 3);
        Assert.Equal(score, gc.playerScore);
        Assert.Equal(score > 0 ? 1 : 0, gc.playerHits);
        Assert.Equal(score > 0 ? 1 : 0, gc.playerHitType[0]);
        Assert.Equal(0, gc.availableTargets);
    }

    /// <summary>
    /// Rows: DD with its own door closed stays put; SD with SD closed stays put; SD with only DD
    /// closed starts, so the other door is ignored; NA starts with both closed.
    /// </summary>
    [Theory]
    [InlineData("DD", true, false, false)]
    [InlineData("SD", false, true, false)]
    [InlineData("SD", true, false, true)]
    [InlineData("NA", true, true, true)]
    public void MoveToAltStartsOnlyThroughAnOpenDoorOfItsType(string door, bool ddClosed, bool sdClosed, bool starts)
    {
        Scene();
        Doors_DD.doorClosed = ddClosed;
        Doors_SD.doorClosed = sdClosed;
        var t = Target(typeof(MoveToAlt), m => ((MoveToAlt)m).doorType = door);
        Engine.Step();
        Land(t);
        Engine.Run(2);
        Assert.Equal(starts, t.GetComponent<NavMeshAgent>().enabled);
    }

    [Fact]
    public void PatrolStartsAtTheNearestPointOnItsFloorThenLoopsTheRoute()
    {
        Scene();
        // P0 is nearest but 3 units above the target, so it is skipped at the start.
        var p = new[] { Point("P0", 0, 4, 4), Point("P1", 0, 8), Point("P2", 8, 8) };
        // P0's height differs from the target's y of 1 by 3, so the route begins at P1. Later laps
        // ignore height: the expected order P1, P2, P0, P1 wraps around the array.
        var t = Target(typeof(MoveToAlt9), points: p);
        var agent = t.GetComponent<NavMeshAgent>();
        Engine.Step();
        // Landing outside the z -9..6 zone keeps the target's own route.
        t.SendMessage("OnCollisionEnter", Hit(Obj("Room_Floor"), new Vector3(0, 0, 10)));
        // seen starts with the first destination and gains an entry at each change; four entries
        // cover one lap and the return to P1.
        var seen = new List<Vector3> { agent.destination };
        Engine.RunUntil(() => { if (!agent.destination.Equals(seen[^1])) seen.Add(agent.destination); return seen.Count == 4; }, 3000);
        Assert.Equal(new[] { p[1], p[2], p[0], p[1] }.Select(x => x.position), seen);
    }

    [Theory]
    [InlineData(5f, false)]
    [InlineData(7f, true)]
    public void InTheAirHitsDoNotScoreOnlyAHighLedgeLandsAndAnUnlandedTargetGoesAfter20s(float ledgeY, bool lands)
    {
        // A shot taken before landing must not score. A ledge at y 5 does not count as landing,
        // while one at y 7 does.
        Scene();
        var t = Target(typeof(MoveToAlt2));
        Engine.Step();
        Shoot(t);
        t.SendMessage("OnCollisionEnter", Hit(Obj("Shelf", "RoomObject"), new Vector3(0, ledgeY, 20)));
        // Runs 21 × 60 = 1260 steps; by then the unlanded target must be gone and no longer
        // counted, while a landed one remains.
        Engine.Run(21 * 60);
        Assert.Equal(0, gc.playerScore);
        Assert.Equal(lands, (bool)t);
        Assert.Equal(lands ? 1 : 0, gc.availableTargets);
    }

    [Theory]
    [InlineData(typeof(MoveToAlt7), false)] // reaches its goal point
    [InlineData(typeof(MoveToTutorial), false)] // reaches its last point
    [InlineData(typeof(MoveToAlt12), false)] // reachedEndDestory: its route's end
    [InlineData(typeof(MoveToAlt7), true)]
    [InlineData(typeof(MoveToAlt6), true)]
    public void UnhitTargetLeavingByRouteEndOrTheBoxScoresNothingAndIsUncounted(Type type, bool falls)
    {
        Scene();
        // reachedEndDestory is set only on types that have it, and MoveToAlt12 alone is given wpa
        // as its route.
        var t = Target(type, m => type.GetField("reachedEndDestory")?.SetValue(m, true), type == typeof(MoveToAlt12) ? wpa : null);
        Engine.Step();
        Assert.Equal(1, gc.availableTargets);
        Land(t);
        t.SendMessage("finalStage", SendMessageOptions.DontRequireReceiver); // MoveToAlt12 stops hopping and runs
        Engine.Step();
        // The falling case drops the target to y −20, below the scene, instead of letting it
        // finish its route.
        if (falls) t.transform.position = new Vector3(0, -20, 0);
        // Each case must remove itself within 1800 steps, leaving the score at 0 and the count at
        // 0.
        Assert.True(Engine.RunUntil(() => !t, 30 * 60));
        Assert.Equal(0, gc.playerScore);
        Assert.Equal(0, gc.availableTargets);
    }

    [Fact]
    public void PomohLvl11ClimbsTheTableOnReachingItsPoint()
    {
        Scene();
        // The single route point, the table, lies 2 units ahead at z 2.
        var t = Target(typeof(PomohLvl11), points: new[] { Point("Table", 0, 2) });
        Engine.Step();
        Land(t);
        // Thirty steps are not enough to arrive, so the agent is still on; three hundred more
        // finish the walk and the climb.
        Engine.Run(30);
        Assert.True(t.GetComponent<NavMeshAgent>().enabled); // still walking to the table
        Engine.Run(5 * 60);
        // After climbing, the target sits at this exact spot with its capsule off and Tom2 playing
        // Excited.
        Assert.Equal(new Vector3(0.7f, 0.55f, -0.3f), t.transform.position);
        Assert.False(t.GetComponent<CapsuleCollider>().enabled);
        Assert.Equal("Excited", t.transform.Find("Tom2").GetComponent<Animator>().currentState);
    }

    [Fact]
    public void MoveToAlt12HopsItsHeightAboveWhereItStands()
    {
        Scene();
        // The target starts at y 1 and hops 20 above it, so after 61 steps it is near the top,
        // between 20.5 and 21.
        var t = Target(typeof(MoveToAlt12)); // stands at y 1, hops 20
        Engine.Run(61);
        Assert.InRange(t.transform.position.y, 20.5f, 21f);
    }

    [Fact]
    public void MoveToAlt12HitStopsTheHop()
    {
        Scene();
        var t = Target(typeof(MoveToAlt12));
        Engine.Run(10);
        Assert.True(t.transform.position.y > 2); // rising
        Shoot(t);
        var at = t.transform.position;
        Engine.Run(60);
        // After the hit the position must not change over 60 steps, even though gravity is back
        // on.
        Assert.Equal(at, t.transform.position);
        Assert.True(t.GetComponent<Rigidbody>().useGravity);
    }

    [Theory]
    [InlineData(typeof(MoveToAlt))]
    [InlineData(typeof(MoveToAlt10))]
    [InlineData(typeof(MoveToAlt12))]
    public void LifeLimitCountsFromPlayStartThenRemovesTheTargetAndCountsItOut(Type type)
    {
        Scene();
        // With gameStatus 0 the life timer must not run: the target survives 300 steps.
        gc.gameStatus = 0;
        var t = Target(type, m => { type.GetField("lifeLimit").SetValue(m, true); type.GetField("lifeTimerSet").SetValue(m, 2f); });
        Engine.Run(5 * 60);
        Assert.True(t);
        // Once play starts, the 2-second timer must not have expired after 90 steps, and the
        // target must be gone within the next 60.
        gc.gameStatus = 1;
        Engine.Run(90);
        Assert.True(t);
        Assert.True(Engine.RunUntil(() => !t, 60));
        Assert.Equal(0, gc.availableTargets);
    }
}
