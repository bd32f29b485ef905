using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The scene's shot launcher. A tap while playing or in the tutorial throws the shot that shotType
/// selects from startPosition toward the tapped point, as a child of this object, counts it and
/// marks the tap. The bowl reads the tapped point from targetCoordinates and flies its own arc.
/// </summary>
public class MyLauncher : MonoBehaviour
{
    public enum shotSelect { shotNone, shotRegular, shotReflect, shotArch, shotRegular3, shotRegularX, shotExploder }

    public static shotSelect shotType;
    public static bool machinegunMode;
    public static int objectShotNF; // shots since the weapon was switched

    public Vector3 targetCoordinates;

    [Header("Shots")]
    // One per weapon number, in shotSelect order: fork, lettuce, bowl, fork, fork, exploding ball.
    public GameObject[] objectShots;
    public GameObject touchPoint;

    [Header("Start Position")]
    public Vector3 startPosition;
    public float speed = 30000.0f;
    public float machinegunInterval = 0.1f;

    float nextShotTime;

    void Update()
    {
        // The intros (gameStatus 5) throw their own shot on a click.
        if ((GameControl.control.gameStatus != 1 && GameControl.control.gameStatus != 4) || shotType == shotSelect.shotNone || Time.timeScale == 0)
            return;

        // Held down, the machinegun throws again every machinegunInterval.
        bool heldShot = machinegunMode && Input.GetMouseButton(0) && Time.time >= nextShotTime;
        if (!Input.GetMouseButtonDown(0) && !heldShot)
            return;

        //For UI touch raycasting: a tap on a button throws nothing
        int pointerId = Input.touchCount > 0 ? 0 : -1;
        if (EventSystem.current.IsPointerOverGameObject(pointerId))
            return;

        nextShotTime = Time.time + machinegunInterval;
        launchShot();
    }

    void launchShot()
    {
        int weapon = (int)shotType;
        GameControl.control.playerShots++;
        GameControl.control.playerShotType[weapon - 1]++;
        if (shotType == shotSelect.shotReflect || shotType == shotSelect.shotArch || shotType == shotSelect.shotExploder)
        {
            objectShotNF++;
        }

        // The tapped point: where the tap's ray meets a collider, else 20 units along it.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Vector3 tapPosition = ray.origin + ray.direction * 20;
        if (Physics.SphereCast(ray, 0.5f, out hit))
        {
            tapPosition = hit.point;
        }
        Instantiate(touchPoint, tapPosition, Quaternion.identity);

        Vector3 forceDirection = tapPosition - startPosition;
        if (shotType == shotSelect.shotArch)
        {
            targetCoordinates = tapPosition;
            GameObject bowl = Instantiate(objectShots[weapon - 1], startPosition, Quaternion.identity);
            bowl.transform.parent = transform;
        }
        else if (shotType == shotSelect.shotRegular3)
        {
            // Three forks, 5° apart.
            for (int i = -1; i <= 1; i++)
            {
                throwShot(objectShots[weapon - 1], Quaternion.AngleAxis(5f * i, Vector3.up) * forceDirection);
            }
        }
        else
        {
            throwShot(objectShots[weapon - 1], forceDirection);
        }
    }

    void throwShot(GameObject shot, Vector3 forceDirection)
    {
        GameObject currentShot = Instantiate(shot, startPosition, Quaternion.identity);
        currentShot.transform.parent = transform;

        currentShot.transform.rotation = Quaternion.LookRotation(forceDirection);
        // These extra turns orient the shot model relative to its flight direction.
        currentShot.transform.rotation = currentShot.transform.rotation * Quaternion.AngleAxis(270, Vector3.up);
        currentShot.transform.rotation = currentShot.transform.rotation * Quaternion.AngleAxis(90, Vector3.right);

        // With gravity off, the shot flies straight at the tapped point.
        Rigidbody currentShotRB = currentShot.GetComponent<Rigidbody>();
        currentShotRB.useGravity = false;
        currentShotRB.AddForce(forceDirection.normalized * speed);
    }
}
