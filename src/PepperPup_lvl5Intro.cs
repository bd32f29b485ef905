using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using EZCameraShake;
using UnityEngine.AI;


/// <summary>
/// Intro pup that teaches the first throw. Clicking it fires one shot.
/// Level05Control.levelGamestate moves from 1 to 2 on the first hit and from 2 to 3 on the second.
/// </summary>
public class PepperPup_lvl5Intro : MonoBehaviour
{
    public GameObject ppMesh;
    Renderer rend; // actual skins on pepper pup
    public Material skinA;
    public Material skinB;
    Animator anim;

    // Waypoint variables
    public Transform[] points;
    public int destPoint = 0;
    private NavMeshAgent agent;
    Rigidbody rb;
    CharacterController cc;
    public GameObject[] introWaypoints;

    //Game Canvas Mask Variables
    public GameObject maskObj;
    public GameObject introObj;

    // Pup Sounds
    AudioSource aSource;
    public AudioClip[] soundHit;
    public AudioClip soundAngry;
    public AudioClip soundCry;

    // Object launcher variables
    public GameObject[] objectShots;
    Rigidbody currentShotRB;
    private Vector3 posForce;
    public Transform objectlauncher;
    public Vector3 startPosition;

    // Settings for Pep Pup
    public float skinA_blend = 0.1f; //Pepperpups start color
    public float skinB_blend = 0.85f; //Pepperpups when angry
    public float timeChange = 2f; // how long to get angry
    public float speed = 30000f; // how fast to throw the ball
    public float invulerableTime = 4f; // how long pepperpups are invulnerable after the sandwich is thrown at them
    public int hitCounter = 0;
    public bool am_i_hit = false;
    public bool invulnerable = false; //checks whether or not pepperpups are invulnerable

    //Display override sprite image on PepperPup
    public GameObject onHitIdeogram;

    // Impact ParticleFX for Pepperpup
    public GameObject hitParticleFX1; //This one follows her around
    public GameObject hitParticleFX2; //This one stays at the point of contact
    public GameObject trailSmokeFX;

    //Camera Shake Settings
    public float shakeMagnitude = 0.2f;
    public float shakeRoughness = 0.5f;
    public float shakeLength = 0.5f;

    //Counter for killing pepperpup
    public float lifeAfterHit = 1.5f;

    //Various bool checkpoints
    bool activeFlag = false;

    // Start is called before the first frame update
    void Start()
    {
        rend = ppMesh.GetComponent<Renderer>();
        anim = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();

        // Captured once, so shots always spawn from here even if the launcher moves later.
        startPosition = objectlauncher.position;

        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();

        AddWaypoints();
    }

    // Update is called once per frame
    void Update()
    {
        // No new destination while paused, or while the agent is off before ppStartRunning.
        if ((agent.isActiveAndEnabled) && (Time.timeScale > 0) && (!agent.pathPending) && (agent.remainingDistance < 1f))
            GotoNextPoint();
    }

    void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        // Set the agent to go to the currently selected destination.
        agent.destination = points[destPoint].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        destPoint = (destPoint + 1) % points.Length;
    }

    void AddWaypoints()
    {
        // An empty introWaypoints gives an empty list, and GotoNextPoint then returns without
        // moving.
        points = new Transform[introWaypoints.Length];

        for (int i = 0; i < introWaypoints.Length; i++)
        {
            points[i] = introWaypoints[i].transform;
        }

    }

    /// <summary>
    /// Needs the pup's collider under the mouse. activeFlag is never cleared, so this fires at most
    /// one shot per pup.
    /// </summary>
    private void OnMouseDown()
    {
        if ((GameControl.control.gameStatus == 5) && (Level05Control.control.levelGamestate == 1) && (!am_i_hit) && (!activeFlag))
        {

            activeFlag = true;

            launchRegularShot();

        }
    }

    private void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.CompareTag("LauncherObject") && (!am_i_hit) && (!invulnerable))
        {
            // Hits count only in step 1 or 2 of the intro while gameStatus is 5. Hits at other
            // times are ignored.
            if ((GameControl.control.gameStatus == 5) && (Level05Control.control.levelGamestate == 1))
            {
                // Advancing the step here means the next accepted hit, once vulnerability returns,
                // takes the knockout branch.
                Level05Control.control.levelGamestate = 2;
                startShake();

                onHitIdeogram.SetActive(true);
                onHitIdeogram.GetComponent<SpriteIdeogram>().runFade(2);
                aSource.pitch = 1;
                aSource.PlayOneShot(soundHit[Random.Range(0, soundHit.Length)]);

                var contact = collision.contacts[0];
                var rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
                var pos = contact.point;

                var particle = Instantiate(hitParticleFX2, pos, rot);
                Destroy(particle, 1.5f);

                StartCoroutine(ppGetsAngry(timeChange, skinA, skinB));

                ChefPortrait.Instance.Ahh();
                ChefPortrait2.Instance.Ahh();

            }
            else if ((GameControl.control.gameStatus == 5) && (Level05Control.control.levelGamestate == 2))
            {
                Level05Control.control.levelGamestate = 3;
                am_i_hit = true;

                var contact = collision.contacts[0];
                var rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
                var pos = contact.point;

                var particle = Instantiate(hitParticleFX2, pos, rot);
                Destroy(particle, 1.5f);

                hitParticleFX1.SetActive(true);
                trailSmokeFX.SetActive(false);
                StartCoroutine(ppOutofGame(2, skinA, skinB));
            }

        }
    }

    /// <summary>
    /// Invulnerable for invulerableTime from the start, timed separately from the animation. With
    /// defaults the pup runs again after 2 + 1.5 + 0.25 = 3.75 s and is hittable at 4 s. Barks
    /// sound at 1 s and 1.5 s.
    /// </summary>
    IEnumerator ppGetsAngry(float totalTime, Material skinOrignal, Material skinTarget)
    {
        //Makes pepperpups invulnerable
        invulnerable = true;
        StartCoroutine(reenableVulnerability(invulerableTime));

        anim.Play("Angry");

        StartCoroutine(ppBark(1f));
        StartCoroutine(ppBark(1.5f));

        //Change Color
        float startTime = Time.time;

        GameControl.control.playerHitType[1]++;
        GameControl.control.increaseScore("pepper_normal", true);

        while (Time.time < startTime + totalTime)
        {
            float pupLerpValue = Mathf.Lerp(skinA_blend, skinB_blend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(skinOrignal, skinTarget, pupLerpValue);
            yield return null;
        }
        rend.material.Lerp(skinOrignal, skinTarget, skinB_blend); //just to make sure it's done

        // Any exception from the mask animation is dropped, so the pup still goes on to run.
        try
        {
            Canvas_Mask.mask.runAnimation("Level05_IntroExpand", 1.0f, 1.0f);
        }
        catch
        {

        }

        yield return new WaitForSeconds(1.5f);
        anim.PlayInFixedTime("Idle");

        yield return new WaitForSeconds(.25f);
        StartCoroutine(ppStartRunning(0));

    }
    IEnumerator ppCalmsDown(float totalTime, Material skinOrignal, Material skinTarget)
    {
        anim.Play("Calming");
        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            float pupLerpValue = Mathf.Lerp(skinB_blend, skinA_blend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(skinOrignal, skinTarget, pupLerpValue);
            yield return null;
        }
        rend.material.Lerp(skinOrignal, skinTarget, skinA_blend); //just to make sure it's done
    }

    IEnumerator reenableVulnerability(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        invulnerable = false;
    }

    IEnumerator ppBark(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        aSource.pitch = 1;
        aSource.PlayOneShot(soundAngry);
    }

    /// <summary>
    /// Turns movement on. Update only starts pathing once the agent is enabled.
    /// </summary>
    IEnumerator ppStartRunning(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        trailSmokeFX.SetActive(true);
        anim.Play("Running");
        agent.enabled = true;
        cc.enabled = true;
    }

    /// <summary>
    /// Pitch is 1.1 for the cry, and ppBark resets it to 1. The pup starts shrinking 2.5 s in,
    /// shrinks over 1 s, and is then destroyed.
    /// </summary>
    IEnumerator ppOutofGame(float totalTime, Material skinOrignal, Material skinTarget)
    {
        //Do cool jump effect - Make him flip backwards so viewer can see his back fur
        agent.isStopped = true;
        aSource.pitch = 1.1f;
        aSource.PlayOneShot(soundCry);
        rb.isKinematic = false;
        agent.enabled = false;
        cc.enabled = false;

        rb.AddForce(0, 2000, 3000);

        GameControl.control.playerHits++;
        GameControl.control.playerHitType[2]++;
        GameControl.control.increaseScore("pepper_angry", true);

        StartCoroutine(PupDisappear(2.5f, 1.0f));

        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            float pupLerpValue = Mathf.Lerp(skinB_blend, skinA_blend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(skinOrignal, skinTarget, pupLerpValue);
            yield return null;
        }
        rend.material.Lerp(skinOrignal, skinTarget, skinA_blend); //just to make sure it's done

    }
    /// <summary>
    /// Fires a shot from startPosition toward the point under the mouse. When the SphereCast
    /// misses, posForce keeps its last value (zero before any hit) and hit.point is the zero
    /// vector.
    /// </summary>
    public void launchRegularShot()
    {
        GameControl.control.playerShots++;
        int shotType = 0;

        //Using Raycast to find location of mouse, and then adjust input from mouse to the object launcher appropriately
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.SphereCast(ray, 0.5f, out hit))
        {
            posForce = (hit.point - startPosition).normalized;
        }

        //Make new game object
        GameObject latestObject = Instantiate(objectShots[shotType], startPosition, Quaternion.identity);
        // Parented to the pup, so destroying the pup also destroys a shot still in flight.
        latestObject.transform.parent = this.transform;
        //Rotate appropriately so the shot always comes forward
        Vector3 lookDir = hit.point - latestObject.transform.position;
        latestObject.transform.rotation = Quaternion.LookRotation(lookDir);
        // These turns only set how the shot looks. Its direction comes from posForce.
        latestObject.transform.rotation = latestObject.transform.rotation * Quaternion.AngleAxis(270.0f, Vector3.up);
        latestObject.transform.rotation = latestObject.transform.rotation * Quaternion.AngleAxis(90.0f, Vector3.right);


        //Add Force to the shot
        currentShotRB = latestObject.GetComponent<Rigidbody>();
        // Without gravity the shot flies straight.
        currentShotRB.useGravity = false;
        // ForceMode.Force applied once acts for one physics step. With the default 0.02 s step,
        // 30000 gives a speed of 600 divided by the shot's mass, in units per second.
        currentShotRB.AddForce(posForce * speed);

        // Removed after 1.5 s whether or not it hit.
        Destroy(latestObject, 1.5f);

    }
    void MyCollisionEnter(Collision collision)
    {
    }
    public void startShake()
    {

        // shakeLength serves as both the fade-in and the fade-out time.
        CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);
    }

    IEnumerator destroyme(float time)
    {
        yield return new WaitForSeconds(time);

        Destroy(this.gameObject);

    }

    /// <summary>
    /// After waiting time, shrinks the pup to a tenth of its x scale over totalTime, then destroys
    /// it.
    /// </summary>
    IEnumerator PupDisappear(float time, float totalTime)
    {
        yield return new WaitForSeconds(time);
        Vector3 startScale = this.transform.localScale;
        float endScale = startScale.x / 10;
        float fxEndScale = hitParticleFX1.transform.localScale.x / 10;

        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
            this.transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);
            yield return null;
        }
        this.transform.localScale = new Vector3(endScale, endScale, endScale); // just to make sure it's done

        StartCoroutine(destroyme(0));
    }

}
