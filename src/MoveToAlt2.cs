/*
 * A thrown target flies until it lands, then walks NavMesh waypoints while growing, and when
 * struck by a launcher object it is knocked away and shrinks out of existence. Start registers it
 * with GameControl and loads a default route, and OnCollisionEnter handles the switch from flight
 * to walking: it swaps the model, makes the body kinematic and enables the agent. After landing,
 * OnCollisionEnter also records a launcher hit. Update drives patrol and growth while walking,
 * applies the knockback once after a hit, and removes the target after 20 seconds airborne or when
 * it leaves a bounding box while flying. All removal goes through destroyme, whose imdead guard
 * lets PomohDisappear start once; PomohDisappear then undoes the availableTargets increment made
 * in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using TMPro;

public class MoveToAlt2 : MonoBehaviour {
    public GameObject prefabModel1;
    private GameObject currentModel;
    private float startTime;
    private float elapsedTime;

    public Transform[] points;
    private int destPoint = 0;
    private NavMeshAgent agent;
    /// <summary>
    /// Set on the first launcher contact after landing; Update then applies the knockback, and
    /// runonce keeps it from repeating.
    /// </summary>
    private bool am_i_hit = false;
    private Rigidbody rb;
    private CharacterController cc;
    /// <summary>
    /// False while the target is in flight; set by a landing collision or by the 20 second airborne
    /// timeout.
    /// </summary>
    private bool onFloor = false;

    private Animator myanimation;
    Vector3 startScale;

    public float shakeMagnitude = 0.2f, shakeRoughness = 0.5f, shakeLength = 0.5f;

    public AudioClip[] soundHit;
    public AudioClip[] soundLand;
    private AudioSource source;

    public GameObject hitParticleFX1;

    public GameObject hitParticleFX2;

    /// <summary>
    /// Cleared once the scale reaches the target, after which Update stops touching the scale.
    /// </summary>
    private bool startGrowth = true;
    public float targetScale = 1.3f;
    private float growthSpeed = 0.005f;
    private bool runonce = false;
    /// <summary>
    /// Guards destroyme so the shrink coroutine is started only once, whichever path asks for
    /// removal first.
    /// </summary>
    private bool imdead = false;

    void Start() {
        GameControl.control.availableTargets += 1;

        startTime = Time.time;
        // The child "Tom1" is the flight model; OnCollisionEnter hides it and activates "Tom2" on
        // landing.
        currentModel = transform.Find("Tom1").gameObject;
        myanimation = currentModel.GetComponent<Animator>();
        myanimation.Play("Cannonball");
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        source = GetComponent<AudioSource>();
        startScale = transform.localScale;

        // Waypoints assigned in the inspector are kept; only an empty array gets the default WPB
        // route.
        if (points.Length == 0) {
            AddWaypoints();
        }
    }

    /// <summary>
    /// Picks the index of the nearest waypoint whose height lies between 5 below and 2 above the
    /// target, so points on other levels are ignored. Points farther than 10000 units never win. If
    /// no point qualifies, destPoint falls back to 0.
    /// </summary>
    void ClosestPoint() {
        float minDistance = 10000f;
        int closestPoint = 0;
        bool withinRange = false;

        for (int i = 0; i < points.Length; i++) {
            float currentDistance = Vector3.Distance(this.transform.position, points[i].position);
            float yDistance = points[i].position.y - this.transform.position.y;

            if (yDistance > -5f && yDistance < 2f) {
                withinRange = true;
            } else {
                withinRange = false;
            }

            if (currentDistance < minDistance && withinRange == true) {
                minDistance = currentDistance;
                closestPoint = i;
            }
        }
        destPoint = closestPoint;
    }

    /// <summary>
    /// Sends the agent to points[destPoint], then advances the index cyclically. With 5 points,
    /// index 4 wraps to 0.
    /// </summary>
    void GotoNextPoint() {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        agent.destination = points[destPoint].position;

        destPoint = (destPoint + 1) % points.Length;
    }

    void Update() {
        if (this.onFloor) {
            if (!this.am_i_hit) {
                // When the agent is within 3 units of its current destination and no path is being
                // computed, it moves on to the next waypoint.
                if (agent.isActiveAndEnabled && !agent.pathPending && agent.remainingDistance < 3f) {
                    GotoNextPoint();
                }

                if (startGrowth) {
                    // The Lerp factor is total game time times 0.005, not the time since landing,
                    // so growth gets quicker the later the target lands. At Time.time 40 each
                    // frame closes 20% of the gap.
                    transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale, Time.time * growthSpeed);
                    // Lerp only approaches the target, so the scale is snapped to the exact target
                    // once it passes 95% of it.
                    if (transform.localScale.y > startScale.y * targetScale * 0.95) {
                        startGrowth = false;
                        Vector3 targetScaleVector = new Vector3(startScale.x * targetScale, startScale.y * targetScale, startScale.z * targetScale);
                        transform.localScale = targetScaleVector;
                    }
                }

            } else if (this.am_i_hit && !this.runonce) {
                // Range(0, 11) yields 0 to 10, so 6 of the 11 values take the stronger push and 5
                // take the weaker one.
                int result = Random.Range(0, 11);
                if (result > 4) {
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    this.runonce = true;
                    source.clip = soundHit[Random.Range(0, soundHit.Length)];
                    source.Play();
                    rb.AddForce(0, 3000, 5000);
                    // destroyme has already set runonce, so this branch does not run again on
                    // later frames.
                    StartCoroutine(destroyme(2.5f));
                } else {
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    this.runonce = true;
                    source.clip = soundHit[Random.Range(0, soundHit.Length)];
                    source.Play();
                    rb.AddForce(0, 2000, 4000);
                    StartCoroutine(destroyme(2.5f));
                }
            }
        } else {
            // Airborne targets that never land are removed after 20 seconds; setting onFloor stops
            // this branch from restarting the timer.
            elapsedTime = Time.time - startTime;
            if (elapsedTime > 20f) {
                onFloor = true;
                StartCoroutine(destroyme(0f));
            }
        }

        //OffScreen calculations
        if ((rb.position.z > 50f) || (rb.position.z < -80f) || (rb.position.y > 100f) || (rb.position.y < -10f) || (rb.position.x > 60f) || (rb.position.x < -60f)) {
            if (!onFloor) {
                StartCoroutine(destroyme(0f));
            }
        }
    }

    void OnCollisionEnter(Collision collision) {
        if (!onFloor) {
            // The floor and bench are matched by object name, and contact at any height counts as
            // a landing.
            if (collision.gameObject.name == "Room_Floor" || collision.gameObject.name == "LongBench") {
                source.clip = soundLand[Random.Range(0, soundLand.Length)];
                source.Play();
                currentModel.SetActive(false);
                currentModel = transform.Find("Tom2").gameObject;
                currentModel.SetActive(true);
                myanimation = currentModel.GetComponent<Animator>();
                onFloor = true;
                // The body turns kinematic so physics stops moving it, and the agent and
                // controller take over movement.
                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;

                // A landing with contact z between -10 and 7 replaces the route with the five WPA
                // points in descending order.
                if (collision.contacts[0].point.z > -10f) {
                    if (collision.contacts[0].point.z < 7f) {
                        wpset2();
                    }
                }

                myanimation.Play("Run");
                // Starts at the nearest reachable waypoint; GotoNextPoint then advances destPoint
                // past it.
                ClosestPoint();
                GotoNextPoint();
            } else if (collision.gameObject.CompareTag("RoomObject")) {
                // Room objects count as a landing only when the contact point is higher than 6.
                if (collision.contacts[0].point.y > 6f) {
                    source.clip = soundLand[Random.Range(0, soundLand.Length)];
                    source.Play();
                    currentModel.SetActive(false);
                    currentModel = transform.Find("Tom2").gameObject;
                    currentModel.SetActive(true);
                    myanimation = currentModel.GetComponent<Animator>();
                    onFloor = true;
                    rb.isKinematic = true;
                    agent.enabled = true;
                    cc.enabled = true;

                    myanimation.Play("Run");
                    ClosestPoint();
                    GotoNextPoint();
                }
            } else if (collision.gameObject.CompareTag("RoomObject")) {
                if (collision.contacts[0].point.y == 30f) {
                    source.clip = soundLand[Random.Range(0, soundLand.Length)];
                    source.Play();
                    onFloor = true;
                    rb.isKinematic = true;
                    agent.enabled = true;
                    cc.enabled = true;
                    transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                }
            }
        } else if (collision.gameObject.CompareTag("LauncherObject") && !this.am_i_hit) {
            startShake();
            myanimation.Play("Excited");
            this.am_i_hit = true;
            GameControl.control.playerHits++;
            GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;

            GameControl.control.increaseScore("tomato_normal", true);

            ContactPoint contact = collision.contacts[0];
            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 position = contact.point;
            // The splat effect is placed at the contact point, turned to face along the surface
            // normal, and removed after 1.5 seconds.
            GameObject splat = Instantiate(hitParticleFX2, position, rotation);
            Destroy(splat, 1.5f);
            // This effect stays attached and is shrunk along with the target in PomohDisappear.
            hitParticleFX1.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the default 12 point route from scene objects named WPB1 to WPB12, each of which must
    /// exist in the scene.
    /// </summary>
    void AddWaypoints() {
        //This establishes the paths to the lanes from the starting points in the function below
        this.points = new Transform[12];
        points[0] = GameObject.Find("WPB1").transform;
        points[1] = GameObject.Find("WPB2").transform;
        points[2] = GameObject.Find("WPB3").transform;
        points[3] = GameObject.Find("WPB4").transform;
        points[4] = GameObject.Find("WPB5").transform;
        points[5] = GameObject.Find("WPB6").transform;
        points[6] = GameObject.Find("WPB7").transform;
        points[7] = GameObject.Find("WPB8").transform;
        points[8] = GameObject.Find("WPB9").transform;
        points[9] = GameObject.Find("WPB10").transform;
        points[10] = GameObject.Find("WPB11").transform;
        points[11] = GameObject.Find("WPB12").transform;
    }

    void wpset1() {
        this.points = new Transform[12];
        points[0] = GameObject.Find("WPB1").transform;
        points[1] = GameObject.Find("WPB2").transform;
        points[2] = GameObject.Find("WPB3").transform;
        points[3] = GameObject.Find("WPB4").transform;
        points[4] = GameObject.Find("WPB5").transform;
        points[5] = GameObject.Find("WPB6").transform;
        points[6] = GameObject.Find("WPB7").transform;
        points[7] = GameObject.Find("WPB8").transform;
        points[8] = GameObject.Find("WPB9").transform;
        points[9] = GameObject.Find("WPB10").transform;
        points[10] = GameObject.Find("WPB11").transform;
        points[11] = GameObject.Find("WPB12").transform;
    }

    /// <summary>
    /// Builds the alternate route from the five WPA points in reverse order.
    /// </summary>
    void wpset2() {
        this.points = new Transform[5];
        points[0] = GameObject.Find("WPA5").transform;
        points[1] = GameObject.Find("WPA4").transform;
        points[2] = GameObject.Find("WPA3").transform;
        points[3] = GameObject.Find("WPA2").transform;
        points[4] = GameObject.Find("WPA1").transform;
    }

    /// <summary>
    /// Waits the given delay, then starts the shrink; because it runs up to its first yield right
    /// away, runonce and imdead are set within the calling frame.
    /// </summary>
    IEnumerator destroyme(float time) {
        if (!imdead) {
            this.runonce = true;
            imdead = true;
            yield return new WaitForSeconds(time);
            StartCoroutine(PomohDisappear(0.6f));
        } else yield return null;
    }

    public void startShake() {
        EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);
    }

    IEnumerator PomohDisappear(float totalTime) {
        // Reads the current scale, which may have grown, so the shrink starts from wherever the
        // target is now.
        startScale = transform.localScale;
        // The end scale is a tenth of the x scale, and it is applied uniformly to all three axes.
        var endScale = startScale.x / 10f;
        var fxEndScale = hitParticleFX1.transform.localScale.x / 10f;

        float startTime = Time.time;
        while (Time.time < startTime + totalTime) {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            // fxScale starts from the effect's current scale each frame, so it closes in faster than
            // linearly.
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
            transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);
            yield return null;
        }

        // Snaps to the final scale, since the loop exits before the Lerp factor reaches 1.
        transform.localScale = new Vector3(endScale, endScale, endScale);

        // Balances the increment in Start so the game's target count stays correct.
        GameControl.control.availableTargets += -1;

        Destroy(this.gameObject);
    }
}
