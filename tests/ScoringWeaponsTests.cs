/*
 * Checks scoring and the stats overlay, weapon switching, launching, each shot's flight and
 * expiry, the tap marker, apron cycling and ad results by building scene objects in code and
 * stepping the engine. Launched and Shot build a projectile as the launcher leaves it. Launcher
 * builds a whole level launcher with camera, crate and per-weapon prefabs, and Lives measures how
 * long an object survives after a given time. Timings come from the engine's frame step and
 * Time.time, so most expectations are seconds with a small slack.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Scoring and the overlay, weapons and their shots, the tap marker, the apron and the rewarded ad.</summary>
public class ScoringWeaponsTests : GameTest
{
    // A shot as the launcher throws it: a child of the launcher, with a body, a collider and a payload child.
    static GameObject Launched(string name)
    {
        // The target at z 15 is where a bowl arcs when no tap has set another point.
        var launcher = Build<MyLauncher>("Launcher", l => l.targetCoordinates = new Vector3(0, 0, 15));
        // Tagged LauncherObject like a thrown shot; the Payload child becomes child 0, which the
        // weapons hide or rotate.
        var shot = Obj(name, "LauncherObject", launcher.gameObject);
        // Gravity is off so a thrown shot flies level until the weapon turns gravity on.
        shot.AddComponent<Rigidbody>().useGravity = false;
        shot.AddComponent<CapsuleCollider>();
        Obj("Payload", parent: shot);
        return shot;
    }

    /// <summary>
    /// Adds weapon T to a launched shot and runs setup before the component's first frame.
    /// </summary>
    static GameObject Shot<T>(Action<T> setup = null) where T : Component =>
        Build(typeof(T).Name, setup, Launched(typeof(T).Name)).gameObject;

    static GameObject[] Named(string name) => Engine.AllGameObjects().Where(g => g.name == name).ToArray();

    // go must be destroyed between life and life + slack seconds after since (1 ms under for float rounding).
    static void Lives(GameObject go, float since, float life, float slack = 0.02f)
    {
        // Steps until the object is destroyed; a destroyed Unity object compares false.
        Assert.True(Engine.RunUntil(() => !go));
        // The lower bound allows 1 ms under for float rounding, and the slack covers the frames
        // destruction takes.
        Assert.InRange(Time.time - since, life - 0.001f, life + slack);
    }

    [Theory]
    [InlineData("tomato_normal", 100)] [InlineData("tomato_hiding", 150)] [InlineData("pepper_normal", 100)]
    [InlineData("pepper_angry", 200)] [InlineData("pot_normal", 250)] [InlineData("pan_hanging", 50)]
    [InlineData("bowl", 50)] [InlineData("cabinet_door", 75)] [InlineData("target01", 100)] [InlineData("basic_object", 25)]
    public void Each_score_key_adds_its_points(string key, int points)
    {
        var gc = Boot();
        // Added twice to show that points accumulate rather than being overwritten.
        gc.increaseScore(key, true);
        gc.increaseScore(key, true);
        Assert.Equal(2 * points, gc.playerScore);
    }

    [Fact]
    public void Inactive_or_unknown_scores_add_nothing()
    {
        var gc = Boot();
        // An inactive hit adds nothing even for a known key, and an unknown key logs its name
        // instead.
        gc.increaseScore("pot_normal", false);
        gc.increaseScore("banana", true);
        Assert.Equal(0, gc.playerScore);
        Assert.Contains("Unknown point type: banana", Logs);
    }

    [Fact]
    public void A_run_is_counted_shown_on_the_overlay_and_cleared()
    {
        var gc = Boot();
        Build<FPS>("FPS", f => f.DisplayGameStats = true);
        // Status 1 is play, where elapsedTime counts up.
        gc.gameStatus = 1;
        gc.availableTargets = 3;
        // As the game counts them: a launched shot, a tomato hit with its points.
        gc.playerShots++; gc.playerShotType[1]++;
        gc.playerHits++; gc.playerHitType[0]++; gc.increaseScore("tomato_normal", true);
        // 59 frames plus the step below make 60, about one second at the default step, which the
        // elapsedTime range allows for.
        Engine.Run(59);
        // Cleared so that only the final frame's labels are compared.
        GUI.labels.Clear();
        Engine.Step();
        Assert.Equal(new[] { "Shots:1", "Hits:1", "Targets:3", "Score:100", "Status:1" }, GUI.labels);
        Assert.InRange(gc.elapsedTime, 0.98f, 1.01f);

        gc.eventFlag = true;
        gc.customParameterFlag = true;
        // resetScore zeroes the counters and the hit and shot arrays and clears
        // customParameterFlag, but leaves eventFlag set.
        gc.resetScore();
        gc.gameStatus = 0;
        GUI.labels.Clear();
        Engine.Step();
        Assert.Equal(new[] { "Shots:0", "Hits:0", "Targets:0", "Score:0", "Status:0" }, GUI.labels);
        Assert.Equal(new int[4], gc.playerHitType);
        Assert.Equal(new int[6], gc.playerShotType);
        Assert.Equal(0f, gc.elapsedTime); // not counted in the menu
        Assert.True(gc.eventFlag);
        Assert.False(gc.customParameterFlag);
    }

    [Fact]
    public void Overlay_clock_shows_minutes_seconds_and_hundredths()
    {
        Build<FPS>("FPS", f => f.DisplayFPS = true);
        // One 75.25 s step shows 1 minute, 15 seconds and the fraction 0.25 as 025.
        Engine.Step(75.25f);
        Assert.EndsWith("Time: 01:15:025", GUI.labels[^1]);
    }

    [Fact]
    public void Weapon_icon_cycles_the_loadout_in_play_and_stays_off_in_the_menu()
    {
        var gc = Boot();
        var icon = Obj("WeaponIcon");
        var anim = icon.AddComponent<Animator>();
        var ws = Build<WeaponSwitch>("WeaponIcon", null, icon);
        Engine.Step();
        // Set here so the menu branch below can be seen to turn machinegun mode off and zero the
        // count.
        MyLauncher.machinegunMode = true;
        MyLauncher.objectShotNF = 5;

        gc.gameStatus = 0;
        // In the menu, Animate forces no weapon and an animator value of -1.
        ws.Animate();
        ws.Animate();
        Assert.Equal(MyLauncher.shotSelect.shotNone, MyLauncher.shotType);
        Assert.Equal(-1, anim.GetInteger("Weapon"));
        // After the two menu calls the index rests at 1.
        Assert.Equal(1, ws.weaponIndex);
        Assert.False(MyLauncher.machinegunMode);
        Assert.Equal(0, MyLauncher.objectShotNF);

        gc.gameStatus = 1;
        // Only a slot with weaponStatus 1 reports Status 1 to the animator.
        ws.weaponLoadout[2].weaponStatus = 1; // lettuce slot charged
        // Four steps through the loadout in play: the third step yields Weapon -1 with a regular
        // shot, and the fourth returns to slot 1.
        var seen = Enumerable.Range(0, 4).Select(_ =>
        {
            ws.Animate();
            return (MyLauncher.shotType, anim.GetInteger("Weapon"), anim.GetInteger("Status"));
        }).ToArray();
        Assert.Equal(new[]
        {
            (MyLauncher.shotSelect.shotRegular, 1, 0),
            (MyLauncher.shotSelect.shotReflect, 2, 1),
            (MyLauncher.shotSelect.shotRegular, -1, 0),
            (MyLauncher.shotSelect.shotRegular, 1, 0),
        }, seen);
    }

    // A level's launcher as the scene holds it: a prefab per weapon number (the bowl a real
    // Weapon_Bowl), the tap marker, the camera at the origin looking down +z and a crate 10 ahead.
    static readonly Vector3 Tapped = new Vector3(0, 0, 9.5f), From = new Vector3(0, 0, 1);
    static MyLauncher Launcher(int gameStatus, MyLauncher.shotSelect shot)
    {
        Boot().gameStatus = gameStatus;
        MyLauncher.shotType = shot;
        // Zeroed because it is static and would otherwise carry a count of non-fork shots over
        // from an earlier test.
        MyLauncher.objectShotNF = 0;
        Build<EventSystem>("EventSystem");
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        // The crate's centre is at z 10 and a default BoxCollider is one unit wide, so its near
        // face is at z 9.5, the Tapped point.
        Obj("Crate").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 10);
        // The pointer position the tap ray is cast from; Tapped expects that ray to strike the
        // crate straight ahead.
        Input.mousePosition = new Vector3(960, 540);
        var bowl = Engine.Prefab("Bowl");
        // The bowl prefab starts kinematic, and Weapon_Bowl moves it until it lands.
        bowl.AddComponent<Rigidbody>().isKinematic = true;
        Obj("Payload", parent: bowl);
        bowl.AddComponent<Weapon_Bowl>();
        return Build<MyLauncher>("Launcher", l =>
        {
            // Slot 2 holds the bowl and the other slots hold named prefabs; every prefab gets a
            // Rigidbody whose velocity the launcher can set.
            l.objectShots = new[] { "Fork", "Lettuce", null, "Fork", "Fork", "Ball" }
                .Select(n => n == null ? bowl : Engine.Prefab(n)).ToArray();
            foreach (var s in l.objectShots) if (!s.GetComponent<Rigidbody>()) s.AddComponent<Rigidbody>();
            // A Mark clone is spawned where the tap hits.
            l.touchPoint = Engine.Prefab("Mark");
            l.startPosition = From;
        });
    }

    [Theory]
    [InlineData(MyLauncher.shotSelect.shotRegular, "Fork", 1, 0)]
    [InlineData(MyLauncher.shotSelect.shotReflect, "Lettuce", 1, 1)]
    [InlineData(MyLauncher.shotSelect.shotRegular3, "Fork", 3, 0)]
    [InlineData(MyLauncher.shotSelect.shotExploder, "Ball", 1, 1)]
    public void Tap_in_play_throws_the_selected_shot_from_the_launcher_at_the_tap_and_counts_it(MyLauncher.shotSelect type, string name, int count, int nonFork)
    {
        var launcher = Launcher(1, type);
        Tap();
        // Shots are parented to the launcher, so its children are exactly the shots from this tap.
        var shots = Enumerable.Range(0, launcher.transform.childCount).Select(i => launcher.transform.GetChild(i).gameObject).ToArray();
        Assert.Equal(count, shots.Length);
        for (int i = 0; i < count; i++)
        {
            var rb = shots[i].GetComponent<Rigidbody>();
            // Straight at the tap; three forks spread 5° either side of it.
            Vector3 aim = Quaternion.AngleAxis(count == 1 ? 0 : 5f * (i - 1), Vector3.up) * (Tapped - From).normalized;
            // Every shot starts at startPosition with gravity off and is named after its prefab
            // clone.
            Assert.Equal((name + "(Clone)", From, false), (shots[i].name, shots[i].transform.position, rb.useGravity));
            // Directions are compared normalized; for three forks, i − 1 gives −1, 0 and 1, so the
            // forks fly at −5°, 0° and 5° about the up axis.
            Assert.True(Vector3.Distance(aim, rb.velocity.normalized) < 1e-4f);
        }
        Assert.Equal(Tapped, Assert.Single(Named("Mark(Clone)")).transform.position);
        var gc = GameControl.control;
        // One tap counts once in playerShots even with three forks; playerShotType is indexed by
        // shot number minus one, and nonFork says whether objectShotNF rose.
        Assert.Equal((1, 1, nonFork), (gc.playerShots, gc.playerShotType[(int)type - 1], MyLauncher.objectShotNF));
    }

    [Fact]
    public void Bowl_tap_hands_the_tapped_point_to_the_bowl_which_arcs_there_from_the_launcher()
    {
        var launcher = Launcher(1, MyLauncher.shotSelect.shotArch);
        Tap();
        // The tapped point becomes the launcher's target, which the bowl then flies to.
        Assert.Equal(Tapped, launcher.targetCoordinates);
        var bowl = launcher.transform.GetChild(0).GetComponent<Rigidbody>();
        Assert.Equal(From, bowl.position);
        // The bowl flies kinematically and becomes dynamic on landing, within 120 frames.
        Assert.True(Engine.RunUntil(() => !bowl.isKinematic, 120));
        Assert.True(Vector3.Distance(Tapped, bowl.position) < 0.5f);
        Assert.Equal(1, MyLauncher.objectShotNF);
    }

    [Fact]
    public void Held_machinegun_throws_a_fork_each_interval_until_released()
    {
        var launcher = Launcher(1, MyLauncher.shotSelect.shotRegularX);
        MyLauncher.machinegunMode = true;
        Input.SetMouseButton(0, true);
        Tap();
        // Five frames of 0.1 s with the button held, then five after release; both counters end at
        // six.
        Engine.Run(5, 0.1f);
        Input.SetMouseButton(0, false);
        Engine.Run(5, 0.1f);
        Assert.Equal((6, 6), (GameControl.control.playerShotType[4], launcher.transform.childCount));
    }

    [Theory]
    [InlineData(1, true, MyLauncher.shotSelect.shotRegular)] // on a button
    [InlineData(0, false, MyLauncher.shotSelect.shotRegular)] // in the menu
    [InlineData(5, false, MyLauncher.shotSelect.shotRegular)] // in an intro
    [InlineData(4, false, MyLauncher.shotSelect.shotNone)] // no weapon
    public void No_shot_leaves_on_a_UI_tap_in_the_menu_in_an_intro_or_without_a_weapon(int status, bool onUI, MyLauncher.shotSelect type)
    {
        var launcher = Launcher(status, type);
        // Marks the pointer as over UI, which only the first case needs to block the throw.
        EventSystem.current.pointerOverGameObject = onUI;
        Tap();
        // There are no shots, no count and no tap marker.
        Assert.Equal((0, 0), (launcher.transform.childCount, GameControl.control.playerShots));
        Assert.Empty(Named("Mark(Clone)"));
    }

    [Theory]
    [InlineData(typeof(Weapon_Fork), 4f)]
    [InlineData(typeof(Weapon_Ball), 5f)]
    [InlineData(typeof(Weapon_BallExplode), 5f)]
    [InlineData(typeof(Weapon_Bowl), 5f)]
    public void Unhit_shots_expire_after_their_life(Type weapon, float life)
    {
        Boot();
        var shot = Launched(weapon.Name);
        shot.AddComponent(weapon);
        // One frame first so the weapon's start code runs; its life is measured from that time.
        Engine.Step();
        Lives(shot, Time.time, life, 0.04f); // the kill waits a frame
    }

    [Fact]
    public void Fork_drops_its_payload_on_impact_and_expires()
    {
        Boot();
        var fork = Shot<Weapon_Fork>();
        var rb = fork.GetComponent<Rigidbody>();
        // A speed of 80 lets the test see the hit cut it to 50.
        rb.velocity = Vector3.forward * 80;
        Engine.Step();
        // The hit hides the payload at once, adds drag and gravity and caps the speed at 50.
        fork.SendMessage("OnCollisionEnter", Hit(Obj("Wall")));
        float hitAt = Time.time;
        Assert.False(fork.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal((1f, true, 50f), (rb.drag, rb.useGravity, rb.velocity.magnitude));
        // A frame later the fork is retagged as inactive, made lighter and its collider shrunk, so
        // it no longer counts as a live shot.
        Engine.Step();
        var capsule = fork.GetComponent<CapsuleCollider>();
        Assert.Equal(("LauncherObjectInactive", 0.1f, 0.01f, 0.05f), (fork.tag, rb.mass, capsule.radius, capsule.height));
        // Expiry now runs 3 s from the hit.
        Lives(fork, hitAt, 3f);
    }

    [Fact]
    public void Ball_shrinks_on_spaced_hits_splats_on_hard_ones_and_expires_from_the_first()
    {
        Boot();
        var splat = Engine.Prefab("Splat");
        var ball = Shot<Weapon_Ball>(b => b.impactFX = splat);
        var wall = Obj("Wall");
        Engine.Step();
        ball.SendMessage("OnCollisionEnter", Hit(wall)); // within the grace: no shrink; soft: no splat
        float firstAt = Time.time;
        Assert.Equal(1f, ball.transform.localScale.x);
        Assert.Empty(Named("Splat(Clone)"));

        // After 30 more frames the grace period after launch is over.
        Engine.Run(30);
        // The contact point is (1, 2, 3), and the large last vector makes it a hard hit: the ball
        // shrinks to 0.9 and a splat appears at the contact point.
        ball.SendMessage("OnCollisionEnter", new Collision(wall, new Vector3(1, 2, 3), Vector3.up, Vector3.forward * 150));
        Assert.Equal(0.9f, ball.transform.localScale.x, 4);
        var fx = Assert.Single(Named("Splat(Clone)"));
        Assert.Equal(new Vector3(1, 2, 3), fx.transform.position);
        // 61 frames, just over a second, outlast the splat effect.
        Engine.Run(61);
        Assert.False(fx);
        // The ball's 5 s life counts from its first hit, not the latest one.
        Lives(ball, firstAt, 5f);
    }

    [Fact]
    public void Exploding_ball_splits_pushes_targets_and_its_parts_splat_then_expire()
    {
        Boot();
        var splat = Engine.Prefab("Splat");
        var part = Engine.Prefab("Part");
        part.AddComponent<Rigidbody>();
        // The part prefab carries its own Weapon_BallExplode, set as a non-main part with the
        // splat effect.
        Build<Weapon_BallExplode>("Part", p => { p.mainPart = false; p.impactFX = splat; }, part);
        // Two split offsets, one unit left and one unit right of the hit point.
        var ball = Shot<Weapon_BallExplode>(b => { b.splitPartObject = part; b.splitPart = new[] { Vector3.left, Vector3.right }; });
        var tomato = Obj("Tomato", "LauncherObject");
        var cup = Obj("Cup");
        // Both objects sit at the blast point; only the tomato is tagged LauncherObject.
        foreach (var near in new[] { tomato, cup })
        {
            near.AddComponent<Rigidbody>();
            near.AddComponent<BoxCollider>();
            near.transform.position = new Vector3(0, 0, 5);
        }
        var wall = Obj("Wall");
        Engine.Step();

        ball.SendMessage("OnCollisionEnter", Hit(wall, new Vector3(0, 0, 5)));
        var parts = Named("Part(Clone)");
        // Each part spawns at the hit point plus its offset.
        Assert.Equal(new[] { new Vector3(-1, 0, 5), new Vector3(1, 0, 5) }, parts.Select(p => p.transform.position));
        Assert.All(parts, p => Assert.Same(ball.transform.parent, p.transform.parent));
        // The tagged tomato is pushed, while the untagged cup keeps zero velocity.
        Assert.True(tomato.GetComponent<Rigidbody>().velocity.sqrMagnitude > 0);
        Assert.Equal(Vector3.zero, cup.GetComponent<Rigidbody>().velocity);
        Engine.Step();
        // The main ball is gone one frame after it splits.
        Assert.False(ball);

        float startAt = Time.time;
        parts[0].SendMessage("OnCollisionEnter", Hit(tomato)); // another shot: ignored
        Assert.Empty(Named("Splat(Clone)"));
        // A wall hit makes exactly one splat.
        parts[0].SendMessage("OnCollisionEnter", Hit(wall));
        Assert.Single(Named("Splat(Clone)"));
        // The part that hit something lives 2 s and the untouched part 3 s, both counted from the
        // split.
        Lives(parts[0], startAt, 2f);
        Lives(parts[1], startAt, 3f, 0.04f);
    }

    [Fact]
    public void Bowl_arcs_onto_its_launchers_target_and_a_hit_cuts_the_flight()
    {
        Boot();
        var bowls = new[] { Shot<Weapon_Bowl>(), Shot<Weapon_Bowl>() };
        // Kinematic like a freshly thrown bowl, so Weapon_Bowl drives the flight itself.
        foreach (var b in bowls) b.GetComponent<Rigidbody>().isKinematic = true;
        var landed = bowls[0].GetComponent<Rigidbody>();
        Engine.Step();

        // Half a second into the arc, the second bowl hits a wall and logs Break Bowl.
        Engine.Run(30);
        bowls[1].SendMessage("OnCollisionEnter", Hit(Obj("Wall")));
        float hitAt = Time.time;
        Engine.Step();
        Assert.Contains("Break Bowl", Logs);
        // It stops partway, between z 4 and 7, short of the target at z 15.
        Assert.InRange(bowls[1].transform.position.z, 4f, 7f);

        Assert.True(Engine.RunUntil(() => !landed.isKinematic, 120));
        // The untouched bowl lands within 0.5 of the launcher's target, then becomes dynamic with
        // gravity, keeps moving up and forward, and its payload child has turned.
        Assert.True(Vector3.Distance(new Vector3(0, 0, 15), bowls[0].transform.position) < 0.5f);
        Assert.True(landed.useGravity && landed.velocity.y > 0 && landed.velocity.z > 0);
        Assert.NotEqual(Quaternion.identity, bowls[0].transform.GetChild(0).localRotation);
        // The broken bowl still expires 5 s after its hit.
        Lives(bowls[1], hitAt, 5f);
    }

    [Fact]
    public void Tap_marker_grows_then_shrinks_and_fades_and_goes_at_its_lifetime()
    {
        var mark = Obj("Tap");
        var sprite = mark.AddComponent<SpriteRenderer>();
        Build<touchPointFX>("Tap", null, mark);
        // The scale grows until y is exactly 2, with alpha still full.
        Assert.True(Engine.RunUntil(() => mark.transform.localScale.y == 2f, 120));
        Assert.Equal(1f, sprite.color.a);
        // Then it shrinks toward 0.1 from above while alpha falls close to 0.
        Assert.True(Engine.RunUntil(() => mark.transform.localScale.y < 0.11f, 240)); // toward 0.1 from above
        Assert.True(sprite.color.a < 0.01f);
        // The marker started on the first 1/60 s frame, so its 5 s life counts from there.
        Lives(mark, 1f / 60, 5f); // started on the first frame
    }

    static ApronSwap Apron(bool[] unlocked, int saved, GameObject canvas = null)
    {
        Boot();
        // chefAprons[i] unlocks material i + 1, and material 0 is always available.
        for (int i = 0; i < unlocked.Length; i++) GameControl.control.chefAprons[i] = unlocked[i];
        GameControl.control.customChefApronLogo = saved;
        var chef = Obj("Chef");
        chef.AddComponent<MeshRenderer>();
        var apron = Build<ApronSwap>("Chef", a =>
        {
            a.material = Enumerable.Range(0, 4).Select(i => new Material((Shader)null) { name = "Apron" + i }).ToArray();
            // An active canvas in this list blocks apron clicks.
            a.messageCanvas = canvas == null ? new GameObject[0] : new[] { canvas };
        }, chef);
        // One frame so the component picks its starting apron.
        Engine.Step();
        return apron;
    }

    static void Shows(ApronSwap apron, int m)
    {
        Assert.Same(apron.material[m], apron.GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(m, apron.currentMaterial);
    }

    [Theory]
    [InlineData(new[] { false, false, false }, 0, 0, new[] { 0, 0 })]
    [InlineData(new[] { true, false, true }, 0, 1, new[] { 3, 0, 1 })]
    [InlineData(new[] { true, true, true }, 0, 1, new[] { 2, 3, 0, 1 })]
    [InlineData(new[] { true, true, true }, 3, 3, new[] { 0, 1 })]
    public void Apron_starts_on_the_saved_or_lowest_unlocked_and_cycles_on_click(bool[] unlocked, int saved, int first, int[] clicks)
    {
        // A saved 0 starts on the lowest unlocked apron, so {T,F,T} starts on 1 and clicks go 3,
        // 0, 1, skipping the locked 2; a saved 3 is shown as it is.
        var apron = Apron(unlocked, saved);
        Shows(apron, first);
        foreach (int m in clicks)
        {
            apron.SendMessage("OnMouseDown");
            Shows(apron, m);
            // Each click saves the apron it moves to.
            Assert.Equal(m, GameControl.control.customChefApronLogo);
        }
    }

    [Fact]
    public void Apron_click_is_ignored_while_a_message_shows()
    {
        var canvas = Obj("Message");
        var apron = Apron(new[] { true, true, true }, 0, canvas);
        apron.SendMessage("OnMouseDown");
        // The apron stays at 1 while the message canvas is active.
        Shows(apron, 1);
        canvas.SetActive(false);
        apron.SendMessage("OnMouseDown");
        Shows(apron, 2);
    }

    [Fact]
    public void Click_after_SetApron_moves_on_from_the_set_apron()
    {
        var apron = Apron(new[] { true, true, true }, 0);
        // SetApron shows and saves 2, and the next click moves on from it to 3.
        apron.SetApron(2);
        Assert.Equal(2, GameControl.control.customChefApronLogo);
        apron.SendMessage("OnMouseDown");
        Shows(apron, 3);
    }

    [Theory]
    [InlineData(null, false, 2)]
    [InlineData(ShowResult.Finished, false, 1)]
    [InlineData(ShowResult.Skipped, true, -1)]
    public void Ad_result_sets_the_reward_status(ShowResult? next, bool plainAd, int status)
    {
        // The next result starts as Failed; the null case keeps Failed for the rewarded video,
        // which gives status 2.
        Advertisement.NextResult = ShowResult.Failed;
        var ads = Build<UnityAds>("UnityAds");
        Engine.Step();
        // Building and one frame are enough to initialize ads in test mode.
        Assert.True(Advertisement.isInitialized && Advertisement.TestMode);
        if (next.HasValue) Advertisement.NextResult = next.Value;
        if (plainAd) ads.ShowAd(); else ads.ShowRewardedVideo();
        // A finished rewarded video gives 1, a failed one 2, and a skipped plain ad −1.
        Assert.Equal(status, ads.unityAdStatus);
    }
}
