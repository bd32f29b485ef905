using UnityEngine;

/// <summary>
/// Level 02 state shared by its lane walkers.
/// </summary>
public class Level02Control : MonoBehaviour
{
    public static Level02Control control;

    public int targetHit;
    public int activeTargets;
    public int totalTargetsRemaining;
    public NavLane[] navLanes;

    private void Awake()
    {
        control = this;
    }

    private void Start()
    {
        // The level opens on its intro (gameStatus 5): PomohAltIntro's hit then starts play.
        GameControl.control.gameStatus = 5;
    }
}
