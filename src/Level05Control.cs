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
}
