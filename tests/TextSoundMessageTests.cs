/*
 * Covers typed text, the credits pages, the continue prompt, music and effect audio, fire effects,
 * and message-passing behaviours. Each test builds its objects with Build or Obj and advances the
 * engine; RunTo steps in 0.05 s increments until Time.time reaches a mark. Receiver records
 * messages sent to it by name so a test can compare their exact order. Handler captures what
 * FireCollisionForwardScript passes to its ICollisionHandler. The test that changes mouse input
 * restores it in a finally block.
 */
using System.Collections.Generic;
using DigitalRuby.PyroParticles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Text and panels, sound, and messages and small behaviours.</summary>
public class TextSoundMessageTests : GameTest
{
    // A scene object whose script handles the messages an EventTrigger or VisibilityScript sends.
    class Receiver : MonoBehaviour
    {
        /// <summary>
        /// Entries are kept in arrival order, mixing int ids and the "seen" string.
        /// </summary>
        public readonly List<object> got = new List<object>();
        /// <summary>
        /// SendMessage reaches private methods by name, so these need not be public.
        /// </summary>
        void OpenDoor(int id) => got.Add(id);
        void Seen() => got.Add("seen");
    }

    class Handler : ICollisionHandler
    {
        public GameObject obj; public Collision col;
        public void HandleCollision(GameObject o, Collision c) { obj = o; col = c; }
    }

    /// <summary>
    /// Steps of 0.05 s with a cap of 100000 steps; from time 0, RunTo(2.2f) takes about 44 steps.
    /// </summary>
    static void RunTo(float time) => Engine.RunUntil(() => Time.time >= time, 100000, 0.05f);

    // The "Go!\n" escape typed after the start delay, one character per step, '!' holding longer.
    [Fact]
    public void TypedTextAppearsLetterByLetterWithLongPauseAfterBang()
    {
        var text = Build<Text>("Label");
        var tmp = Build<TMP_Text>("LabelTMP");
        // The source holds a backslash followed by n, not a newline; the final expected "Go!\nNow"
        // shows TypeText turns it into a real line break.
        AutoType.TypeText(text, "Go!\\nNow", 0.8f, 1f, 0.5f);
        AutoType_TMP.TypeText(tmp, "Go!\\nNow", 0.8f, 1f, 0.5f);
        var seen = new List<string>();
        // Sample times: 0.4 is still inside the start delay, 0.65 falls after "Go", 1.5 falls
        // during the pause after "!", and 2.1 falls after the whole text.
        foreach (float t in new[] { 0.4f, 0.65f, 1.5f, 2.1f })
        {
            RunTo(t);
            seen.Add(text.text);
            // The Text and TMP versions must match at every sample.
            Assert.Equal(text.text, tmp.text);
        }
        Assert.Equal(new[] { "", "Go", "Go!", "Go!\nNow" }, seen);
    }

    [Fact]
    public void CreditsStepFivePagesThenBackToTitle()
    {
        var label = Build<TMP_Text>("CreditText");
        var credits = Build<Credits>("Credits", c => c.creditText = label);
        // One step lets Start show the title page before any page is advanced.
        Engine.Step();
        var pages = new List<string> { label.text };
        // Seven advances pass the five section pages, return to the title, and begin again at
        // Design.
        for (int i = 0; i < 7; i++)
        {
            credits.SendMessage("nextCredit"); // as the page's animation event calls it
            // Only the heading, the first line of each page, is compared.
            pages.Add(label.text.Split('\n')[0]);
        }
        Assert.Equal("Salad Hunt\n\nBy Greenleaf Games", pages[0]);
        Assert.Equal(new[] { "--Design--", "--Concept Art--", "--3D Art--", "--Music--", "--Special Thanks--", "Salad Hunt", "--Design--" },
            pages.GetRange(1, 7));
    }

    [Fact]
    public void ContinuePromptShowsAfterQuietWaitAndFadesIn()
    {
        var image = Build<Image>("ContinueImage");
        var icon = Build<Image>("ContinueIcon");
        Build<PanelExtension>("Panel", p => { p.continueImage = image.gameObject; p.continueIcon = icon.gameObject; });
        try
        {
            // At 1.5 s the prompt is still hidden, and the icon's alpha is 0.
            RunTo(1.5f);
            Assert.False(image.gameObject.activeSelf);
            Assert.Equal(0f, icon.color.a);
            Input.SetMouseButtonDown(0, true); // a tap restarts the wait
            Engine.Step(0.05f);
            Input.SetMouseButtonDown(0, false);
            // The prompt, still hidden at 3.3 s, appears by 3.8 s; its wait counts from the tap
            // near 1.5 s, not from the start.
            RunTo(3.3f);
            Assert.False(image.gameObject.activeSelf);
            RunTo(3.8f);
            Assert.True(image.gameObject.activeSelf);
            // Just after appearing, the prompt has begun to fade in; by 7 s it is almost opaque,
            // and the icon copies the image's colour.
            Assert.InRange(image.color.a, 0.01f, 0.3f);
            RunTo(7f);
            Assert.InRange(image.color.a, 0.95f, 1f);
            Assert.Equal(image.color, icon.color);
        }
        finally { Input.SetMouseButtonDown(0, false); }
    }

    // The music ramp a level starts holds while the game is paused and ends at its volume.
    [Fact]
    public void MusicRampHoldsDuringPauseAndEndsAtTarget()
    {
        var gc = Boot();
        var pause = Build<PauseController>("PauseController");
        Engine.Step();
        // Volume starts at 0 so the ramp's progress can be read from it.
        gc.bgmSource.volume = 0f;
        gc.bgmSource.loop = true;
        gc.bgmSource.clip = gc.bgm[0];
        gc.bgmSource.Play();
        // Ramping to 0.5 over 4 s gives about 0.25 halfway, hence the 0.2–0.3 check after 2 s.
        pause.StartCoroutine(gc.audioVolumeUp(0.5f, 4f)); // as TutorialScript starts it
        RunTo(Time.time + 2f);
        float held = gc.bgmSource.volume;
        Assert.InRange(held, 0.2f, 0.3f);
        // The first Pause stops playback and freezes the volume; the second resumes both. The 150
        // further steps must finish the ramp exactly at 0.5 and restore timeScale to 1.
        pause.Pause();
        Engine.Run(120);
        Assert.Equal(held, gc.bgmSource.volume);
        Assert.False(gc.bgmSource.isPlaying);
        pause.Pause();
        Engine.Run(150);
        Assert.Equal(0.5f, gc.bgmSource.volume);
        Assert.True(gc.bgmSource.isPlaying);
        Assert.Equal(1f, Time.timeScale);
    }

    // Each of the four SoundControl calls, as the game's scripts make them.
    [Fact]
    public void EffectsPlayOnTheirChannels()
    {
        Boot();
        var ch = SoundControl.control.channels;
        var ball = Obj("Ball", "LauncherObject");
        AudioClip pantryClip = AudioClip.Create("pantry", 44100, 1, 44100, false), metalClip = AudioClip.Create("metal", 44100, 1, 44100, false);
        AudioClip forkClip = AudioClip.Create("fork", 44100, 1, 44100, false);

        // A pantry hit plays its clip on channel 1.
        var pantry = Build<BasicPantry>("Jar", p => p.soundFX = new[] { pantryClip });
        pantry.SendMessage("OnCollisionEnter", Hit(ball));
        Assert.Same(pantryClip, ch[1].clip);
        Assert.True(ch[1].isPlaying);

        // A metal hit plays on channel 2 at volume 0.8 and pitch 0.5.
        var metal = Build<MetalDamage>("Hood", m => { m.soundFx = metalClip; m.damageDecal = Engine.Prefab("Decal"); });
        metal.SendMessage("OnCollisionEnter", Hit(ball));
        Assert.Same(metalClip, ch[2].clip);
        Assert.Equal((0.8f, 0.5f), (ch[2].volume, ch[2].pitch));

        var fork = Build<Weapon_Fork>("Fork", f => f.soundFx = forkClip);
        fork.gameObject.AddComponent<Rigidbody>();
        Engine.Step();
        // The fork's sound is a one-shot on channel 2, with a pitch between 1.5 and 2.
        Assert.Same(forkClip, ch[2].lastPlayed);
        Assert.Same(metalClip, ch[2].clip); // a one-shot leaves the channel's clip alone
        Assert.InRange(ch[2].pitch, 1.5f, 2f);
    }

    [Fact]
    public void FaderSwapsAtOnceWhenSilentAndFadesOutBeforeNextClip()
    {
        var go = Obj("Music");
        var source = go.AddComponent<AudioSource>();
        var fader = go.AddComponent<FadingAudioSource>();
        // The timings fit a rate of 0.5 volume per second. Rising from 0 reaches 1 about 2 s
        // later, hence the check at 2.2. Falling from 3 s onward hands over to b before 4.5, and b
        // reaches 0.5 by 8.
        fader.FadeSpeed = 0.5f;
        AudioClip a = AudioClip.Create("a", 44100 * 60, 1, 44100, false), b = AudioClip.Create("b", 44100 * 60, 1, 44100, false);
        // The source is silent here, so the clip swaps in at once and plays looped.
        fader.Fade(a, 1f, true);
        Assert.Same(a, source.clip);
        Assert.True(source.isPlaying && source.loop);
        RunTo(2.2f);
        Assert.InRange(source.volume, 1f, 1.05f);
        fader.Fade(a, 0.2f, false); // the same clip again is ignored
        // A new clip fades the current one out first; at 3 s, a is still playing, partly faded.
        fader.Fade(b, 0.5f, false);
        RunTo(3f);
        Assert.Same(a, source.clip);
        Assert.InRange(source.volume, 0.5f, 0.7f);
        RunTo(4.5f);
        Assert.Same(b, source.clip);
        Assert.False(source.loop);
        RunTo(8f);
        Assert.InRange(source.volume, 0.5f, 0.55f);
        // Disabling the fader stops the source.
        fader.enabled = false;
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void FireLoopFadesInThenOutOnStopAndForwardsCollisions()
    {
        var src = Obj("Fire").AddComponent<AudioSource>();
        src.clip = AudioClip.Create("fire", 44100, 1, 44100, false);
        src.volume = 0.8f;
        // StartTime 1 fades in to 0.8, so at 0.5 s the volume is about 0.4. StopTime 2 fades out,
        // so 1 s after Stop it is again about 0.4.
        var fire = Build<FireConstantBaseScript>("Fire", f => { f.AudioSource = src; f.StartTime = 1f; f.StopTime = 2f; }, src.gameObject);
        RunTo(0.5f);
        Assert.InRange(src.volume, 0.3f, 0.5f);
        RunTo(100f); // the constant effect never stops by itself
        Assert.True(src.isPlaying);
        Assert.Equal(0.8f, src.volume);
        fire.Stop();
        RunTo(101f);
        Assert.True(src.isPlaying); // fading out over StopTime
        Assert.InRange(src.volume, 0.3f, 0.5f);
        RunTo(102.1f);
        Assert.False(src.isPlaying);
        // Comparing to null uses Unity's check, which is true once the fire object has been
        // destroyed after its fade.
        Assert.True(fire == null);

        var handler = new Handler();
        var forward = Build<FireCollisionForwardScript>("Flame", f => f.CollisionHandler = handler);
        Collision hit = Hit(Obj("Ball", "LauncherObject"));
        // The forwarder passes its own GameObject and the same Collision instance to the handler.
        forward.SendMessage("OnCollisionEnter", hit);
        Assert.Same(forward.gameObject, handler.obj);
        Assert.Same(hit, handler.col);
    }

    // A trigger fires once, for a listed tag only, then switches its objects.
    [Fact]
    public void TriggerAndVisibilityMessagesReachTheirTarget()
    {
        var target = Build<Receiver>("Door");
        GameObject on = Obj("Lamp"), off = Obj("Wall");
        on.SetActive(false);
        var trigger = Build<EventTrigger>("Trigger", t =>
        {
            t.targetObject = target.gameObject; t.triggerMessage = "OpenDoor"; t.triggerId = 7;
            t.triggerValidTagList = new List<string> { "LauncherObject" };
            t.obj2Activate = new[] { on }; t.obj2Deactivate = new[] { off };
        });
        var visible = Build<VisibilityScript>("Sign", v => { v.targetObject = target.gameObject; v.targetMessage = "Seen"; });
        Engine.Step();
        GameObject tomato = Obj("Tomato", "Tomato"), ball = Obj("Ball", "LauncherObject");
        // The Tomato tag is not in the list, so nothing is sent and nothing is switched.
        trigger.SendMessage("OnTriggerEnter", tomato.AddComponent<BoxCollider>());
        Assert.Empty(target.got);
        Assert.True(off.activeSelf);
        trigger.SendMessage("OnTriggerEnter", ball.AddComponent<BoxCollider>());
        // The second entry by the same ball is ignored, so the trigger fires only once.
        trigger.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
        Assert.Equal(new object[] { 7 }, target.got);
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);
        // Visibility sends its message on every render call, so two calls add "seen" twice.
        visible.SendMessage("OnWillRenderObject");
        visible.SendMessage("OnWillRenderObject");
        Assert.Equal(new object[] { 7, "seen", "seen" }, target.got);
    }

    // Unity sends no message to an inactive object: a trigger whose target is among the objects it
    // switches on reaches it only after the message has gone.
    [Fact]
    public void MessageToInactiveTargetIsDropped()
    {
        var target = Build<Receiver>("Door");
        target.gameObject.SetActive(false);
        var trigger = Build<EventTrigger>("Trigger", t =>
        {
            t.targetObject = target.gameObject; t.triggerMessage = "OpenDoor"; t.triggerId = 3;
            t.triggerValidTagList = new List<string> { "LauncherObject" };
            t.obj2Activate = new[] { target.gameObject }; t.obj2Deactivate = new GameObject[0];
        });
        Engine.Step();
        // The trigger activates the target, but the message never arrives.
        trigger.SendMessage("OnTriggerEnter", Obj("Ball", "LauncherObject").AddComponent<BoxCollider>());
        Assert.True(target.gameObject.activeSelf);
        Assert.Empty(target.got);
    }

    [Fact]
    public void BillboardFacesCameraSleeperStaysStillLidJumpsOnClick()
    {
        // The camera object carries the MainCamera tag.
        var cam = Build<Camera>("Main Camera", null, Obj("Main Camera", "MainCamera"));
        cam.transform.position = new Vector3(0, 0, -10);
        var board = Build<Billboard>("Board");
        var sleeper = Build<sleep>("Plate", null, Obj("Plate"));
        var body = sleeper.gameObject.AddComponent<Rigidbody>();
        var lid = Build<_tmp>("Lid");
        var lidBody = lid.gameObject.AddComponent<Rigidbody>();
        body.velocity = Vector3.down * 5;
        Engine.Step();
        // forward points from the board to the camera: a camera at (0, 0, −10) gives back, and one
        // at (10, 0, 0) gives right.
        Assert.True(board.transform.forward == Vector3.back);
        // The sleeper sets sleepThreshold to 1 and cancels motion, both the initial downward
        // velocity and a later upward force.
        Assert.Equal(1f, body.sleepThreshold);
        Assert.True(body.velocity == Vector3.zero);
        cam.transform.position = new Vector3(10, 0, 0);
        body.AddForce(Vector3.up * 100);
        Engine.Step();
        Assert.True(board.transform.forward == Vector3.right);
        Assert.True(body.velocity == Vector3.zero);
        lid.SendMessage("OnMouseDown");
        lid.SendMessage("OnMouseDown");
        Assert.True(lidBody.velocity == Vector3.up * 40); // 1000 N for one physics step, twice
    }

    [Theory]
    [InlineData(0, "Excited")]
    [InlineData(1, "Running")]
    [InlineData(5, "Idle")]
    public void AnimationModePicksState(int mode, string state)
    {
        var go = Obj("Chef");
        var animator = go.AddComponent<Animator>();
        Build<ztest>("Chef", z => z.mode = mode, go);
        Engine.Step();
        Assert.Equal(state, animator.currentState);
    }
}
