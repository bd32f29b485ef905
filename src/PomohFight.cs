/*
 * Drives a fighting pair behind two doors through a state machine in Update. Until a door's
 * rigidbody stops being kinematic, it waits; then the fight sound starts and the pair sways side
 * to side. It is sent flying toward endPosition either by activateTrigger or by a trigger hit from
 * a launcher object, and it is destroyed once it passes zBoundary. startTime is the clock for the
 * flight and the volume ramp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PomohFight : MonoBehaviour
{
    public GameObject PomohLeft;
    public GameObject PomohRight;
    public ParticleSystem fightFX;
    AudioSource aSource;
    public AudioClip fightSound;

    public GameObject Door1;
    public GameObject Door2;

    public bool am_i_hit = false;
    public bool are_we_seen = false;
    public bool doorsBlown = false;

    float startTime;
    Vector3 startPosition;
    float distancePosition;

    /// <summary>
    /// Width of the side-to-side sway, centred on the start x.
    /// </summary>
    public float xRange = 8f;
    public float duration = 2f;
    public string pointValue = "tomato_normal";

    public Vector3 endPosition = new Vector3(0,0,-40);
    public float zBoundary = -22;

    // Use this for initialization
    void Start ()
    {
        PomohLeft.GetComponent<Animator>().speed = 1.3f;
        PomohLeft.GetComponent<Animator>().Play("Flail");
        PomohRight.GetComponent<Animator>().speed = 1.5f;
        PomohRight.GetComponent<Animator>().Play("Flail");
        aSource = GetComponent<AudioSource>();

        startPosition = transform.position;
        distancePosition = Vector3.Distance(startPosition, endPosition);
    }

    // Update is called once per frame
    void Update ()
    {
        // A door counts as blown open once its rigidbody is no longer kinematic.
        if (are_we_seen == false)
        {
            //If a door has been blown open, start the fight sound
            if (Door1.GetComponent<Rigidbody>().isKinematic == false ||
                Door2.GetComponent<Rigidbody>().isKinematic == false)
            {
                aSource.volume = 0.25f;
                aSource.clip = fightSound;
                aSource.Play();
                are_we_seen = true;
            }
        }
        else if (am_i_hit == false)
        {
            if (doorsBlown == false)
            {
                // PingPong over duration, divided by duration, runs 0 to 1 and back; with duration
                // 2 and xRange 8, x moves between startX − 4 and startX + 4 over 4 seconds.
                float pingpong = Mathf.PingPong(Time.time, duration) / duration;
                transform.position = new Vector3((pingpong * xRange) - xRange / 2.0f + startPosition.x, transform.position.y, transform.position.z);
            }
            else
            {
                //At this point Pomoh is sent flying
                float distCovered = (Time.time - startTime)*2*6;
                // Both flight branches move 12 units per second; Lerp clamps the fraction at 1, so
                // the pair stops at endPosition (z −40), which is past the −22 boundary, so
                // destruction is reached.
                float fracJourney = distCovered / distancePosition;

                transform.position = Vector3.Lerp(startPosition, endPosition, fracJourney);                       
                transform.Rotate(Vector3.left * Time.deltaTime * 250);

                // The volume climbs from 0.25 to full in half the time the flight takes.
                float smoothVolume = Mathf.Lerp(0.25f, 1f, (Time.time - startTime)*3*8 / distancePosition);
                aSource.volume = smoothVolume;

                if (transform.position.z < zBoundary)
                {
                    StartCoroutine(destroyme(0));
                }
            }
        }
        else
        {
            //At this point Pomoh is sent flying
            float distCovered = (Time.time - startTime) * 1* 12;
            float fracJourney = distCovered / distancePosition;            

            transform.position = Vector3.Lerp(startPosition, endPosition, fracJourney);
            transform.Rotate(Vector3.left * Time.deltaTime * 250);

            float smoothVolume = Mathf.Lerp(0.25f, 1f, (Time.time - startTime) * 2 * 12 / distancePosition);
            aSource.volume = smoothVolume;

            if (transform.position.z < zBoundary)
            {
                StartCoroutine(destroyme(0));
            }
        }        
    }

    public void activateTrigger()
    {
        are_we_seen = true;
        doorsBlown = true;
        var main = fightFX.main;
        main.startSize = 10;
        // Starts the flight clock that the doors-blown branch of Update reads.
        startTime = Time.time;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("LauncherObject") && am_i_hit == false)
        {
            am_i_hit = true;
            GameControl.control.increaseScore(pointValue, true);
            var main = fightFX.main;
            main.startSize = 10;

            // If the doors already launched the pair, startTime is kept, so the flight continues
            // without a jump.
            if (doorsBlown == false)
            {
                startTime = Time.time;
            }            
        }
    }

    IEnumerator destroyme(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
