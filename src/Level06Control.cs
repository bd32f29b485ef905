using UnityEngine;

/// <summary>
/// Level 06 state: whether the tables have been flipped.
/// </summary>
public class Level06Control : MonoBehaviour
{
    public static Level06Control control;

    public bool tablesFlipped;

    private void Awake()
    {
        control = this;
    }
}
