using UnityEngine;

/// <summary>
/// The shot launcher: the selected shot type, machinegun mode and the aim point of arched shots.
/// </summary>
public class MyLauncher : MonoBehaviour
{
    public enum shotSelect { shotNone, shotRegular, shotReflect, shotArch, shotRegular3, shotRegularX, shotExploder }

    public static shotSelect shotType;
    public static bool machinegunMode;
    public static int objectShotNF; // shots since the weapon was switched

    public Vector3 targetCoordinates;
}
