/*
 * Checks kitchen breakables, cabinet doors and the launcher cabinet, each built the way its scene
 * holds it and driven frame by frame through the engine. Scene turns a script name into two
 * delegates: one delivers the hit as the engine would (a collision, a trigger, a message or a
 * flag), and one reads the visible sign that the object broke. The main theory runs the hit twice,
 * so it can check that points are added only once. The builders share two conventions: thrown
 * weapons are tagged LauncherObject on layer 11, and loose parts start kinematic. Each test boots
 * the game first, and most set gameStatus to 1, which the tests treat as playing.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class KitchenTests : GameTest
{
    /// <summary>
    /// Two clips of 4410 samples at 44100 Hz, a tenth of a second each, for scripts that take an
    /// array of sounds.
    /// </summary>
    static AudioClip[] Clips() => new[] { AudioClip.Create("a", 4410, 1, 44100, false), AudioClip.Create("b", 4410, 1, 44100, false) };

    static GameObject Prefab(string name, params Type[] parts)
    {
        // The prefab's clones are named "<name>(Clone)", which is what Spawned and the name
        // lookups in these tests search for.
        GameObject p = Engine.Prefab(name);
        foreach (Type t in parts) p.AddComponent(t);
        return p;
    }

    // A thrown weapon as MyLauncher spawns it: "<name>(Clone)", tagged LauncherObject, on layer 11.
    static GameObject Weapon(string name = "Fork", float mass = 1)
    {
        // The weapon is built as a prefab and then instantiated, so it carries the "(Clone)" name
        // a spawned weapon has; the mass lets the cube test send a weapon too light to count.
        GameObject p = Prefab(name, typeof(BoxCollider));
        p.tag = "LauncherObject";
        p.layer = 11;
        p.AddComponent<Rigidbody>().mass = mass;
        return UnityEngine.Object.Instantiate(p);
    }

    /// <summary>
    /// The relative velocity is forward times speed, 20 by default; the cube test passes 3 and 2 to
    /// probe how fast a hit must be.
    /// </summary>
    static void Collide(GameObject target, GameObject by, float speed = 20) =>
        target.SendMessage("OnCollisionEnter", new Collision(by, Vector3.zero, Vector3.up, Vector3.forward * speed));
    /// <summary>
    /// The weapon's Collider is the message argument, so the weapon must have one; Weapon adds a
    /// BoxCollider.
    /// </summary>
    static void Trigger(GameObject target, GameObject by) => target.SendMessage("OnTriggerEnter", by.GetComponent<Collider>());

    /// <summary>
    /// Kinematic by default, so a break shows up as isKinematic turning false; the collider lets
    /// the part take hits of its own.
    /// </summary>
    static Rigidbody Body(string name, GameObject parent, bool kinematic = true)
    {
        var rb = Obj(name, parent: parent).AddComponent<Rigidbody>();
        rb.isKinematic = kinematic;
        rb.gameObject.AddComponent<BoxCollider>();
        return rb;
    }

    static bool Spawned(string name) => GameObject.Find(name + "(Clone)") != null;

    /// <summary>
    /// The crate goes on the given object, so the name passed to Build is unused; totalHP is the
    /// number of fork hits the crate can take, as the HP test shows.
    /// </summary>
    static crate_explosion Crate(GameObject go, float hp, Rigidbody side)
    {
        go.AddComponent<BoxCollider>();
        go.AddComponent<AudioSource>();
        return Build<crate_explosion>(null, c => { c.crateSides = new[] { side }; c.explosionSource = Body("Inner", go); c.soundFx = Clips(); c.totalHP = hp; c.ChaosPointFX = Prefab("ChaosFX"); }, go);
    }

    // Each breakable as its scene holds it: the hit the engine delivers, and what shows it broke.
    static (Action hit, Func<bool> broke) Scene(string script, GameObject fork)
    {
        GameObject go = Obj(script), fx = Prefab("ChaosFX");
        AudioClip[] clips = Clips();
        AudioSource src = go.AddComponent<AudioSource>();
        Action collide = () => Collide(go, fork), trigger = () => Trigger(go, fork);
        Func<bool> chaos = () => Spawned("ChaosFX");
        switch (script)
        {
            case "crate_explosion":
                // The crate sits at x 100 and its side at local x -1, so the side is at world x
                // 99; pushing it away from the crate gives it a negative x velocity.
                go.transform.position = new Vector3(100, 0, 0);
                Rigidbody side = Body("Side", go);
                side.transform.localPosition = new Vector3(-1, 0, 0);
                Crate(go, 1, side);
                // The side is blown away from the crate, here toward the world's origin.
                return (trigger, () => !side.isKinematic && side.velocity.x < 0 && chaos());
            case "crate_explosion2":
                go.AddComponent<BoxCollider>();
                Rigidbody side2 = Body("Side", go);
                // The side's collider starts off, so finding it enabled shows that the crate
                // released the side.
                side2.GetComponent<BoxCollider>().enabled = false;
                Build<crate_explosion2>(null, c => { c.mainBody = go.AddComponent<Rigidbody>(); c.crateSides = new[] { side2 }; c.soundFx = clips; }, go);
                return (collide, () => !side2.isKinematic && side2.GetComponent<BoxCollider>().enabled);
            case "glasswindow":
                go.AddComponent<BoxCollider>();
                GameObject pane = Obj("Pane", parent: go), shards = Obj("Shards", parent: go);
                shards.SetActive(false);
                Build<glasswindow>(null, g => { g.windowObj = pane; g.shardsObj = shards; g.soundFx = clips; g.pointType = "basic_object"; }, go);
                return (collide, () => !pane.activeSelf && shards.activeSelf);
            case "stoveglass":
                GameObject decal = Obj("Decal", parent: go);
                decal.SetActive(false);
                Build<stoveglass>(null, s => { s.damageDecal = decal; s.soundFx = clips; s.ChaosPointFX = fx; }, go);
                return (trigger, () => decal.activeSelf && chaos());
            case "saladbowl":
                Rigidbody bowl = Body("Bowl", go), leaf = Body("Leaf", bowl.gameObject);
                leaf.GetComponent<BoxCollider>().enabled = false;
                Build<saladbowl>(null, s => { s.bowlObj = bowl.gameObject; s.bowlActive = true; s.soundFx = clips; }, go);
                return (collide, () => !leaf.isKinematic && leaf.GetComponent<BoxCollider>().enabled);
            case "mCube":
                var (main, minis, _) = Cube(go);
                GameObject hidden = Body("Hidden", go).gameObject;
                hidden.GetComponent<BoxCollider>().enabled = false;
                hidden.SetActive(false);
                go.GetComponent<mCube>().hiddenObject = hidden; // read at Start
                // The cube is hit on its main child, not on the root; the break hides the main
                // cube, shows the minis and enables the hidden object's collider.
                return (() => Collide(main, fork), () => !main.activeSelf && minis.activeSelf && hidden.GetComponent<BoxCollider>().enabled);
            case "obj_sleeping":
                Rigidbody hanging = go.AddComponent<Rigidbody>();
                hanging.isKinematic = true;
                // Hung kinematic; a fall is shown by gravity taking over, along with the chaos
                // effect.
                Build<obj_sleeping>(null, o => { o.hitSound = clips[0]; o.hitfloorSound = clips[1]; o.ChaosPointFX = fx; }, go);
                return (collide, () => !hanging.isKinematic && chaos());
            case "BasicPantry":
                Build<BasicPantry>(null, p => { p.soundFX = clips; p.points = true; p.ChaosPointFX = fx; }, go);
                // Boot gives SoundControl three channels, and this break is recognised by channel
                // 1 playing.
                return (collide, () => chaos() && SoundControl.control.channels[1].isPlaying);
            case "Flour_Sack":
                Build<Flour_Sack>(null, f => { f.soundFX = clips[0]; f.impactFX = Prefab("Dust"); }, go);
                return (collide, () => Spawned("Dust"));
            case "MetalDamage":
                Build<MetalDamage>(null, m => { m.damageDecal = Prefab("Dent"); m.soundFx = clips[0]; }, go);
                return (collide, () => go.transform.Find("Dent(Clone)") != null);
            case "champagneBottle":
                Build<champagneBottle>(null, c => c.soundFx = clips[0], go);
                // The count must be exactly 1, so a second play during the same break would fail
                // the test.
                return (collide, () => src.playCount == 1);
            case "Pot_OnHit":
                src.clip = clips[0];
                // No setup: the script has to find the clip already placed on its AudioSource.
                Build<Pot_OnHit>(null, null, go);
                return (collide, () => src.isPlaying);
            case "BasicJointBreak":
                Build<BasicJointBreak>(null, j => { j.aSource = src; j.soundFx = clips; j.pointType = "basic_object"; j.ChaosPointFX = fx; }, go);
                bool jointGone = false; // a joint breaks once; then only launcher hits come
                // The first hit sends OnJointBreak with a force of 900, and later hits are
                // collisions; the theory's second hit is therefore a plain launcher hit after the
                // break.
                return (() => { if (jointGone) collide(); else go.SendMessage("OnJointBreak", 900f); jointGone = true; }, () => src.isPlaying && chaos());
            case "BreakableWall":
            case "ExplosiveScript":
                Rigidbody brick = Body("Brick", go);
                Transform rubble = Obj("Rubble").transform;
                // Freed means the brick is released, moved under Rubble and the explosion sound
                // has played exactly once.
                Func<bool> freed = () => !brick.isKinematic && brick.transform.parent == rubble && src.playCount == 1;
                if (script == "ExplosiveScript")
                {
                    var e = Build<ExplosiveScript>(null, x => { x.exSource = go.transform; x.effectedObjects = new() { brick.gameObject }; x.newParent = rubble; x.exFx = clips[0]; }, go);
                    // These two break when their activateExplosion flag is set, not on contact.
                    return (() => e.activateExplosion = true, freed);
                }
                // effectedObjects is added to, not assigned, so the field must already hold a list
                // when the component is created; the four deactivate and activate lists are left
                // empty.
                var w = Build<BreakableWall>(null, x => { x.exSource = go.transform; x.effectedObjects.Add(brick.gameObject); x.newParent = rubble; x.exFx = clips[0]; x.anim2deactivate = new Animator[0]; x.script2deactivate = new MonoBehaviour[0]; x.object2deactivate = x.object2activate = new GameObject[0]; }, go);
                return (() => w.activateExplosion = true, freed);
            case "CookingPot":
                go.AddComponent<Animator>();
                // Tom is a root object of its own; the pot's collider is a trigger, and the check
                // expects it to be solid once the lid pops.
                Rigidbody lid = Body("Lid", go), pot = Body("Pot", go), tom = Body("Tom", null);
                pot.GetComponent<BoxCollider>().isTrigger = true;
                var tomScript = tom.gameObject.AddComponent<ComingSoon_Tom>();
                Build<CookingPot>(null, p => { p.lid = lid; p.pot = pot.gameObject; p.Tom = tom.gameObject; p.fxLidPop = clips[0]; p.fxTomYeow = clips[1]; }, go);
                return (() => go.SendMessage("CookingPot_PopLid"), () => !lid.isKinematic && tomScript.tomActive && !pot.GetComponent<BoxCollider>().isTrigger);
            case "PotExplosion":
                Rigidbody cover = Body("Cover", go, false);
                Build<PotExplosion>(null, p => { p.prefabModel1 = Prefab("Tom", typeof(Rigidbody)); p.soundlid = clips[0]; p.soundclip = clips; }, go);
                // A click is expected to spawn an object named "Tom(0)" and push the cover upward.
                return (() => go.SendMessage("OnMouseDown"), () => GameObject.Find("Tom(0)") != null && cover.velocity.y > 0);
        }
        // Any name without a case fails the test at once.
        throw new ArgumentException(script);
    }

    static (GameObject main, GameObject minis, GameObject mini) Cube(GameObject go)
    {
        // The main cube is visible and the minis container starts inactive with one mini body in
        // it; the root serves as the blast source.
        GameObject main = Obj("MainCube", parent: go), minis = Obj("Minis", parent: go);
        main.AddComponent<mCube_Main>();
        minis.SetActive(false);
        GameObject mini = Body("Mini", minis).gameObject;
        mini.AddComponent<mCube_Minis>();
        Build<mCube>(null, m => { m.mainCube = main; m.cubeContainer = minis; m.exSource = go.transform; }, go);
        return (main, minis, mini);
    }

    [Theory]
    [InlineData("crate_explosion", 75)]
    [InlineData("crate_explosion2", 75)]
    [InlineData("glasswindow", 25)]
    [InlineData("stoveglass", 25)]
    [InlineData("saladbowl", 50)]
    [InlineData("mCube", 100)]
    [InlineData("obj_sleeping", 50)]
    [InlineData("BasicPantry", 25)]
    [InlineData("Flour_Sack", 0)]
    [InlineData("MetalDamage", 0)]
    [InlineData("champagneBottle", 0)]
    [InlineData("Pot_OnHit", 250)]
    [InlineData("BasicJointBreak", 25)]
    [InlineData("BreakableWall", 0)]
    [InlineData("ExplosiveScript", 0)]
    [InlineData("CookingPot", 0)]
    [InlineData("PotExplosion", 0)]
    public void BreakableScoresOnceAndBreaks(string script, int points)
    {
        // Per script, the points a single break is worth, 0 for those that do not score. The test
        // hits, waits up to 180 frames (3 s) for the break and checks the score, then hits again
        // and runs 60 more frames to check the score has not moved.
        GameControl gc = Boot();
        gc.gameStatus = 1;
        var (hit, broke) = Scene(script, Weapon());
        // One frame first, so that fields read at Start are in place before the hit.
        Engine.Step();
        hit();
        Assert.True(Engine.RunUntil(broke, 180));
        Assert.Equal(points, gc.playerScore);
        hit();
        Engine.Run(60);
        Assert.Equal(points, gc.playerScore);
    }

    [Theory]
    [InlineData("Fork", 3)]
    [InlineData("Bowl", 1)]
    public void CrateLosesHpPerHitAndBreaksOnlyAtZero(string weapon, int hitsToBreak)
    {
        // A 3 HP crate takes three fork hits but falls to a single bowl hit. With the fork, the
        // first two hits leave the score at 0 and the side still kinematic.
        GameControl gc = Boot();
        gc.gameStatus = 1;
        GameObject go = Obj("Crate");
        Rigidbody side = Body("Side", go);
        Crate(go, 3, side);
        Engine.Step();
        for (int i = 1; i < hitsToBreak; i++) Trigger(go, Weapon(weapon));
        Assert.Equal(0, gc.playerScore);
        Assert.True(side.isKinematic);
        Trigger(go, Weapon(weapon));
        Assert.Equal(75, gc.playerScore);
        Assert.False(side.isKinematic);
        // 190 frames after the break the crate object is destroyed; Unity's bool conversion of a
        // destroyed object is false.
        Engine.Run(190);
        Assert.False(go);
    }

    [Fact]
    public void BreakableWallWaitsForPlayTimeWithFewTargetsLeft()
    {
        // The wall breaks on the first playing frame once at least 3 targets are left and more
        // than 4.5 s have passed: 270 frames are too soon, and with 4 targets, or with gameStatus
        // 2, it holds. The frame counts come to 335 frames (about 5.6 s) before the step that
        // breaks it.
        GameControl gc = Boot();
        var (_, broke) = Scene("BreakableWall", Weapon());
        gc.gameStatus = 1;
        gc.availableTargets = 3;
        Engine.Run(270);                          // 4.5 s of play: too soon
        Assert.False(broke());
        gc.availableTargets = 4;
        Engine.Run(60);                           // too many targets
        Assert.False(broke());
        gc.availableTargets = 3;
        gc.gameStatus = 2;
        Engine.Run(5);                            // not playing
        Assert.False(broke());
        gc.gameStatus = 1;
        Engine.Step();
        Assert.True(broke());
    }

    [Fact]
    public void CubeNeedsAHeavyFastHitAndMinisSoundEveryTenthHit()
    {
        GameControl gc = Boot();
        gc.gameStatus = 1;
        GameObject go = Obj("Cubes");
        var sound = go.AddComponent<AudioSource>();
        sound.clip = Clips()[0];
        var (main, _, mini) = Cube(go);
        Engine.Step();
        // A 0.2 mass fork at speed 20, then a 1 mass fork at speed 3, both leave the cube whole; a
        // 1 mass fork at 20 breaks it for 100 points.
        Collide(main, Weapon("Fork", 0.2f));
        Collide(main, Weapon(), 3);
        Assert.True(main.activeSelf);
        Collide(main, Weapon());
        Assert.Equal(100, gc.playerScore);
        Assert.False(main.activeSelf);
        GameObject fork = Weapon();
        // A mini hit at speed 2 is not counted, while hits at speed 3 are. The sound on the root's
        // AudioSource plays on the tenth counted hit and not before.
        Collide(mini, fork, 2);                   // too soft to count
        for (int i = 0; i < 9; i++) Collide(mini, fork, 3);
        Assert.Equal(0, sound.playCount);
        Collide(mini, fork, 3);
        Assert.Equal(1, sound.playCount);
    }

    [Fact]
    public void MetalDentsOnlyWhileItsDoorIsClosedAndUpToItsLimit()
    {
        Boot();
        var metal = Build<MetalDamage>("Hood", m => { m.damageDecal = Prefab("Dent"); m.soundFx = Clips()[0]; m.detectDoorsDD = true; });
        // doorClosed is static and shared by every Doors_DD, so the test sets it itself. With it
        // false a hit leaves no dent; with it true, three hits leave two dents, so the hood stops
        // at two.
        Doors_DD.doorClosed = false;
        Collide(metal.gameObject, Weapon());
        Assert.Equal(0, metal.transform.childCount);
        Doors_DD.doorClosed = true;
        for (int i = 0; i < 3; i++) Collide(metal.gameObject, Weapon());
        Assert.Equal(2, metal.transform.childCount);
    }

    [Theory]
    [InlineData(typeof(Doors_Cabinet), "Door", "Open", "Close")]
    [InlineData(typeof(Doors_DD), "DoorLeft", "Cabinet_DD_Opening", "Cabinet_DD_Closing")]
    [InlineData(typeof(Doors_SD), "Door", "Cabinet_SD_Opening", "Cabinet_SD_Closing")]
    public void DoorsOpenAndCloseWhilePlayingAndRestOtherwise(Type script, string leaf, string open, string close)
    {
        GameControl gc = Boot();
        gc.gameStatus = 1;
        GameObject go = Obj("Cabinet");
        Animator anim = go.AddComponent<Animator>();
        GameObject door = Obj(leaf, parent: go);
        // c is set only when the added script is a Doors_Cabinet; only that case gets a 2 HP door
        // crate and the later knock-out check.
        var c = go.AddComponent(script) as Doors_Cabinet;
        if (c != null) c.CabinetDoorDmg = Crate(door, 2, Body("Side", door));
        // Waits up to 1200 frames, 20 s, for the opening state and then for the closing one.
        Assert.True(Engine.RunUntil(() => anim.currentState == open, 1200));
        Assert.True(Engine.RunUntil(() => anim.currentState == close, 1200));
        gc.gameStatus = 2;
        anim.Play("Rest");
        // Forced to Rest with gameStatus 2, the cabinet stays at rest for 1800 frames (30 s); once
        // play resumes it must leave Rest again.
        Engine.Run(1800);
        Assert.Equal("Rest", anim.currentState);
        gc.gameStatus = 1;
        Assert.True(Engine.RunUntil(() => anim.currentState != "Rest", 1200));
        if (c == null) return;
        // A cabinet whose door is knocked to 0 HP stops for good, though play goes on.
        Trigger(door, Weapon());
        // Two fork hits take the 2 HP door to 0 and score the crate's 75.
        Trigger(door, Weapon());
        Assert.Equal(75, gc.playerScore);
        anim.Play("Rest");
        Engine.Run(1800);
        Assert.Equal("Rest", anim.currentState);
    }

    [Theory]
    [InlineData(typeof(Doors_DD), "DoorLeft", "Cabinet_DD_Opening", "Cabinet_DD_Closing")]
    [InlineData(typeof(Doors_SD), "Door", "Cabinet_SD_Opening", "Cabinet_SD_Closing")]
    public void TwoDoorsEachMoveFromTheirOwnState(Type script, string leaf, string open, string close)
    {
        GameControl gc = Boot();
        gc.gameStatus = 1;
        Animator Door(float y)
        {
            GameObject go = Obj("Cabinet");
            // Door leaf yaw 0 means shut and 90 means ajar: the shut cabinet is expected to open
            // and the ajar one to close.
            Obj(leaf, parent: go).transform.localRotation = Quaternion.Euler(0, y, 0);
            go.AddComponent(script);
            return go.AddComponent<Animator>();
        }
        Animator shut = Door(0), ajar = Door(90);
        Engine.Step();
        shut.SendMessage("animateDoor"); // as their Invoke calls it
        ajar.SendMessage("animateDoor");
        Assert.Equal((open, close), (shut.currentState, ajar.currentState));
    }

    [Fact]
    public void LauncherDoorOpensThrowsATargetAndCloses()
    {
        GameControl gc = Boot();
        gc.gameStatus = 1;
        // The prefab is marked launched, so finding the clone with isLaunched false shows the
        // launcher reset it.
        GameObject target = Prefab("Pomoh", typeof(NavMeshAgent), typeof(Rigidbody), typeof(CapsuleCollider), typeof(CharacterController), typeof(AudioSource), typeof(Animator), typeof(MoveToAlt4));
        Obj("PomohAlt", parent: target);
        var m4 = target.GetComponent<MoveToAlt4>();
        m4.points = new[] { Obj("WP").transform };
        m4.isLaunched = true;
        GameObject cab = Obj("LauncherCabinet");
        Animator anim = cab.AddComponent<Animator>();
        Obj("DoorLeft", parent: cab);
        var launcher = Build<Doors_DD_Launcher>(null, d => d.prefabObject = target, cab);
        GameObject cab2 = Obj("LauncherCabinet2"); // a second launcher, its door shut
        cab2.AddComponent<Animator>();
        Obj("DoorLeft", parent: cab2);
        Build<Doors_DD_Launcher>(null, d => d.prefabObject = target, cab2);
        Engine.Step();
        launcher.spawnTarget();
        Assert.Equal("Cabinet_DD_Opening", anim.currentState);
        // Besides the clone's state, one target is counted as available once it is out.
        Engine.Run(35);                           // 0.6 s: the target is out
        GameObject thrown = GameObject.Find("Pomoh(Clone)");
        m4 = thrown.GetComponent<MoveToAlt4>();
        Assert.False(m4.isLaunched);
        Assert.Equal(3, m4.wpr1);
        Assert.Equal("Cannonball", thrown.GetComponent<Animator>().currentState);
        Assert.True(thrown.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.Equal(1, gc.availableTargets);
        Engine.Run(120);                          // 2.6 s: free again, still open
        // Frame 155 is about 2.6 s: the door is free for the next throw but still open; by frame
        // 185, about 3.1 s, it is closing.
        Assert.False(launcher.doorBusy);
        Assert.Equal("Cabinet_DD_Opening", anim.currentState);
        Engine.Run(30);                           // 3.1 s: closed
        Assert.Equal("Cabinet_DD_Closing", anim.currentState);
        Engine.Run(200);
        // 200 frames later the log is expected to hold the engine's message that an Invoke of
        // animateDoor could not be called.
        Assert.Contains("Trying to Invoke method: Doors_DD_Launcher.animateDoor couldn't be called.", Logs);
    }
}
