using UnityEngine;

/// <summary>
/// Level 05 state shared by its lane walkers.
/// </summary>
public class Level05Control : MonoBehaviour
{
    public static Level05Control control;

    public int targetHit;
    public int activeTargets;
    public int totalTargetsRemaining;
    public NavLane[] navLanes;
    public int levelGamestate; // intro steps: 1 waiting for the first hit, 2 hit once, 3 done

    private void Awake()
    {
        control = this;
    }

    private void Start()
    {
        // The level opens on the pup's intro, waiting for its first hit (PepperPup_lvl5Intro).
        GameControl.control.gameStatus = 5;
        levelGamestate = 1;
    }

    private void Update()
    {
        // The intro's second hit (levelGamestate 3) starts play, as PomohAltIntro's hit does on level 2.
        if (levelGamestate == 3 && GameControl.control.gameStatus == 5)
            GameControl.control.gameStatus = 1;
    }
}
