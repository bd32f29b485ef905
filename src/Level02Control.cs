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
}
