using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Level 04 state: the stage speed-up and the count of targets that reached the goal.
/// </summary>
public class Level04Control : MonoBehaviour
{
    public static Level04Control control;

    public int currentStageLevel = 1;
    public float stageLevelMultiplier = 0.1f;
    public float pomohSpeedOffset;

    public int targetReachedUntilOver = 5; // arrivals until the game is over
    public int targetReachedTheGoal;
    public TMP_Text textTargetMissed_TMP;
    public Image[] healthPomoh; // one icon per arrival, switched on in turn

    private void Awake()
    {
        control = this;
    }
}
