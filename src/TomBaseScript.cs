using UnityEngine;

/// <summary>
/// A spawned tomato; BreakWallSpawn hands it the waypoints of its route.
/// </summary>
public class TomBaseScript : MonoBehaviour
{
    public Transform[] wayPoints;
}
