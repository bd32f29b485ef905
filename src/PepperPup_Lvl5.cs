using UnityEngine;

/// <summary>
/// Level 5 pepper pup (only named as a field type).
/// </summary>
public class PepperPup_Lvl5 : MonoBehaviour
{
}
