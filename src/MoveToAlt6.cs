/*
 * Controls a target that falls in as the Tom1 model and switches to Tom2 on its first collision of
 * any kind. It then loops through its waypoints with a NavMeshAgent while growing to targetScale.
 * A launcher hit shakes the camera and scores. On the next frame it launches the target and
 * schedules removal after 3 s. Leaving the play area also removes it. imdead limits destroyme to a
 * single run, and PomohDisappear shrinks the object, releases its availableTargets count and
 * destroys it.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using EZCameraShake;

public class MoveToAlt6 : MonoBehaviour
{
    public GameObject prefabModel1;
    private GameObject currentModel;
    public Transform[] points;
    /// <summary>
    /// Private, so the route starts at the first waypoint and wraps back to it after the last.
    /// </summary>
    private int destPoint = 0;
    private NavMeshAgent agent;
    public bool am_i_hit;
    private Rigidbody rb;
    private CharacterController cc;
    private bool onFloor;
    private Animator myanimation;
    private Vector3 startScale;
    public AudioClip[] soundHit;
    public AudioClip[] soundLand;
    private AudioSource source;
    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;
    private bool runonce;
    /// <summary>
    /// Lets destroyme's body run only once per object even if it is started again.
    /// </summary>
    private bool imdead;
    private bool startGrowth = true;
    public float targetScale = 1.3f;
    private float growthSpeed = 0.005f;
    public float shakeMagnitude = 0.2f;
    public float shakeRoughness = 0.5f;
    public float shakeLength = 0.5f;

    void Start()
    {
		GameControl.control.availableTargets++;
        currentModel = transform.Find("Tom1").gameObject;
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        source = GetComponent<AudioSource>();
        startScale = transform.localScale;
    }

    void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        agent.destination = points[destPoint].position;
        destPoint = (destPoint + 1) % points.Length;
    }

    void Update()
    {
        if (onFloor)
        {
            if (!am_i_hit)
            {
                // Within 0.1 of a waypoint the agent moves on. The modulo in GotoNextPoint makes
                // the route loop with no end.
                if (!agent.pathPending && agent.remainingDistance < 0.1f)
                {

                    GotoNextPoint();
                }

                if (startGrowth)
                {
                    // Growth factor is Time.time * 0.005, snapped to the exact target once height
                    // passes 95%.
                    transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale, Time.time * growthSpeed);
                    if (transform.localScale.y > (startScale.y * targetScale) * 0.95)
                    {
                        startGrowth = false;
                        Vector3 tempScale = new Vector3(startScale.x * targetScale, startScale.y * targetScale, startScale.z * targetScale);
                        transform.localScale = tempScale;
                    }
                }
            }
            else if (am_i_hit && runonce == false)
            {
                // One-time knock-back: physics takes over, and runonce keeps this branch from
                // repeating while am_i_hit stays true.
                rb.isKinematic = false;
                agent.enabled = false;
                cc.enabled = false;
                runonce = true;
                source.clip = soundHit[UnityEngine.Random.Range(0, soundHit.Length)];
                source.Play();
                rb.AddForce(0, 1500, 1500);
                hitParticleFX1.SetActive(true);
				
                StartCoroutine(destroyme(3f));
            }

        }
        // Bounds are x within ±60, y from -10 to 100 and z from -80 to 50. This check also runs
        // before landing, so a target that falls outside the box is removed.
        if ((rb.position.z > 50) ||
                (rb.position.z < -80) ||
                (rb.position.y > 100) ||
                (rb.position.y < -10) ||
                (rb.position.x > 60) ||
                (rb.position.x < -60))
        {
            if (!runonce)
            {
                runonce = true;
                StartCoroutine(destroyme(0));
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Any first collision counts as the landing, whatever it touches. It swaps Tom1 for Tom2,
        // hands motion to the agent and starts the route.
        if (!onFloor)
        {
            source.clip = soundLand[UnityEngine.Random.Range(0, soundLand.Length)];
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
            GotoNextPoint();
        }
        else
        {
            if (collision.gameObject.CompareTag("LauncherObject") && !am_i_hit)
            {
                // Here the camera shake fires on the hit itself.
                startShake();
                myanimation.Play("Excited");
                am_i_hit = true;
				GameControl.control.playerHits++;
				GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;
				GameControl.control.increaseScore("tomato_normal", true);

                ContactPoint contact = collision.contacts[0];
                Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
                Vector3 position = contact.point;
                GameObject hitClone = Instantiate(hitParticleFX2, position, rotation);
                Destroy(hitClone, 1.5f);
                hitParticleFX1.SetActive(true);
            }
        }
    }

    private IEnumerator destroyme(float time)
    {
        if (!imdead)
        {
            runonce = true;
            imdead = true;
            yield return new WaitForSeconds(time);
            StartCoroutine(PomohDisappear(0.6f));
        }
        else {
            yield return null;
        }
    }

    public void startShake()
    {
        Debug.Log("Shake");
        CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);
    }

    /// <summary>
    /// Shrinks body and effect to a tenth of their scale over totalTime, then releases the count
    /// from Start and destroys the object.
    /// </summary>
    IEnumerator PomohDisappear(float totalTime)
    {
        Vector3 startScale = transform.localScale;
        float endScale = startScale.x / 10;
        float fxEndScale = hitParticleFX1.transform.localScale.x / 10;
        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
            transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);

            yield return null;
        }
        transform.localScale = new Vector3(endScale, endScale, endScale);
        GameControl.control.availableTargets--;
        Destroy(gameObject);
    }
}
