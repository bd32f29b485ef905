using System;

/// <summary>
/// One walking lane of a level; laneInUse counts the targets on it.
/// </summary>
[Serializable]
public class NavLane
{
    public int laneInUse;
}
