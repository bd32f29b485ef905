/*
 * Runs a FireBaseScript effect with a looping sound. Awake wraps the inherited AudioSource,
 * StartTime and StopTime in a LoopingAudioSource, Start begins playback, and each Update advances
 * it. Stop ends the loop before the base stop runs.
 */
using System;              using System.Collections.Generic;              using System.Linq;              using System.Text;              using UnityEngine;              namespace DigitalRuby.PyroParticles
{
public class FireConstantBaseScript : FireBaseScript
{
[HideInInspector]              public LoopingAudioSource LoopingAudioSource;

    protected override void Awake()
    {
        base.Awake();

        LoopingAudioSource = new LoopingAudioSource(this, AudioSource, StartTime, StopTime);

        // automatically go to end of time
        Duration = 1e+09f;
    }

    protected override void Update()
    {
        base.Update();

        LoopingAudioSource.Update();
    }

    protected override void Start()
    {
        base.Start();

        LoopingAudioSource.Play();
    }

    public override void Stop()
    {
        LoopingAudioSource.Stop();
        base.Stop();
    }

}
}
