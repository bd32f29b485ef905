/*
 * Runs a tutorial tomato that, in its first Update, switches to NavMesh movement and walks a short
 * waypoint route. It removes itself when it reaches the end, or shrinks away after a launcher hit.
 * GameControl.availableTargets goes up in Start and down once, either in GotoNextPoint at the end
 * of the route or in PomohDisappear after a hit. A hit here only plays effects and sound; no score
 * is recorded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;


public class MoveToTutorial : MonoBehaviour
{

    public bool iniRun = false;




    public Transform[] points;
    private int destPoint = 0;
    private NavMeshAgent agent;
    private bool am_i_hit= false;
    private Rigidbody rb;
    public Animator myanimation;
    private CharacterController cc;
    private bool onFloor = false;
    public GameObject Iaminthisobject;
    private Vector3 startScale;
    public AudioClip soundhit;
    private AudioSource source;

    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;

    public string doorType = "DD";



    private bool runonce = false;


    void Start()
    {


        // Defers startRun to the first Update.
        iniRun = true;
        GameControl.control.availableTargets = GameControl.control.availableTargets + 1;


        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc=GetComponent<CharacterController>();
		myanimation = GetComponent<Animator>();
		source = GetComponent<AudioSource>();
		startScale = transform.localScale;

        // set autobraking on
        agent.autoBraking = true;

        // Without assigned waypoints, the route is WP1 then WP2, found by name.
        if (points.Length == 0)
        {
            AddWaypoints();
        }



	}



    void ClosestPoint()
    {

		float closestDist = 10000;
		int closestPoint = 0;
		bool useMe = false;


		for (int i = 0; i <= (points.Length - 1); ++i)
        {
			float dist = Vector3.Distance(transform.position,
										points[i].position);
			float diffHeight = (points[i].position.y - transform.position.y);
			// Only waypoints from 5 units below to 2 above the tomato qualify; if none do,
			// destPoint stays 0.
			if (diffHeight > -5 && diffHeight < 2) { useMe = true; }
			else { useMe = false; }

			if (dist < closestDist && useMe)
            {
                closestDist = dist;
                closestPoint = i;
            }
        }

        destPoint = closestPoint;
 

	}



    /// <summary>
    /// When the last waypoint becomes the destination, the object is counted out once and destroyed
    /// at once, without the shrink.
    /// </summary>
    void GotoNextPoint()
    {
        // Returns if no points have been set up
       if (points.Length == 0)
            return;


        // Set the agent to go to the currently selected destination.



        agent.destination = points[destPoint].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.


        if (destPoint == (points.Length - 1))
        {
            // With two points and closest index 0, the agent heads to WP1 and destPoint becomes 1.
            // Arriving within 3 units then sets WP2 as the destination and removes the object in
            // the same call. runonce stops the count dropping a second time.
            if (!runonce) GameControl.control.availableTargets = GameControl.control.availableTargets - 1;
            runonce = true;
            Destroy(this.gameObject);
		} else
        {
            destPoint = (destPoint + 1) % points.Length;
        }


	}


	// Update is called once per frame
	void Update()
    {

        // iniRun is public, so setting it true again reruns startRun in the next frame.
        if (iniRun)
        {
            iniRun = false;
            startRun();
        }



		if (onFloor)
        {
 


		    if (!am_i_hit){


                // Within 3 units of the current destination, once the path is computed, the next
                // waypoint is chosen.
                if (!agent.pathPending && agent.remainingDistance < 3f)
                {
                    GotoNextPoint();
                }



    
            }

            else if (am_i_hit)
            {
                if (!runonce)
                {
                 
                    // Hands the body to physics and turns off steering so the tomato can fall.
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    runonce = true;

                    source.clip = soundhit;
                    source.Play();

                    StartCoroutine(destroyme(2.0f));
                }

                // Spins at 300 degrees per second until PomohDisappear destroys it.
                transform.Rotate(Vector3.up * Time.deltaTime * 300f);

            }

        }

    }



    private void OnCollisionEnter(Collision collision)
    {


 

        // Only the first launcher contact counts; am_i_hit blocks repeats.
        if (collision.gameObject.tag == "LauncherObject" && !am_i_hit)
        {


            // Lets Update run the hit branch.
            onFloor = true;

            myanimation.Play("Excited");
			am_i_hit = true;

            //Drop4.4 extra effect
            ContactPoint contact = collision.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;
            var hitParticleFX2b = Instantiate(hitParticleFX2, pos, rot);
            Destroy(hitParticleFX2b, 1.5f);



            hitParticleFX1.SetActive(true);
                 

        }
    }



    void startRun()
    {
		onFloor = true;
		// Kinematic body with the agent enabled: navigation owns movement from here.
		rb.isKinematic = true;
		agent.enabled = true;
		cc.enabled = true;
        myanimation.Play("TomRun");
		// Picks the nearest reachable waypoint, then sends the agent there at once.
		ClosestPoint();
		GotoNextPoint();



    }


	void AddWaypoints()
	{


        points = new Transform[2];

        points[0] = GameObject.Find("WP1").transform;
        points[1] = GameObject.Find("WP2").transform;
    }



	IEnumerator destroyme(float time)
    {

        // Also stops Update from starting the hit setup again.
        runonce = true;
        yield return new WaitForSeconds(time);
        StartCoroutine(PomohDisappear(0.6f));
    }

    IEnumerator PomohDisappear(float totalTime)
    {
        startScale = transform.localScale;

        float endScale = startScale.x / 10;
        // The hit effect shrinks to a tenth along with the body.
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
        // Pairs with the increment in Start. A hit tomato stops calling GotoNextPoint, so the
        // route-end decrement cannot also run.
        GameControl.control.availableTargets = GameControl.control.availableTargets - 1;

        Destroy(this.gameObject);

    }



}
