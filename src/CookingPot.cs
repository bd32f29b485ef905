/*
 * Runs a cooking pot's intro animation on Start. When CookingPot_PopLid is called, a short shake
 * sequence pops the lid and launches Tom with physics. The launch switches on the particle objects
 * and sets tomActive on Tom's ComingSoon_Tom, so launcher hits on Tom count from then on. Half a
 * second later the pot itself becomes a solid dynamic body.
 */
using System.Collections;
using UnityEngine;

public class CookingPot : MonoBehaviour {
    public Animator animPot;

    public GameObject pot;

    public GameObject fire;

    public Rigidbody lid;
    public bool fireStarted;
    public bool launchLid;
    AudioSource aSource;
    public AudioClip fxLidPop;
    public AudioClip fxTomYeow;
    public int potStage;
    public GameObject Tom;
    public GameObject pe1;
    public GameObject pe2;
    /// <summary>
    /// Applied to Tom's Rigidbody in a single AddForce call at launch.
    /// </summary>
    public Vector3 launchVector = new Vector3(-250, 2000, -250);

    void Start() {
        potStage = 0;

        animPot = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();
        StartCoroutine(startme());
    }

    void idleme() {
        animPot.Play("Pot Idle");
    }

    void runLaunchLid() {
        Vector3 desiredPosition = new Vector3(0, 10, 0);

        if (lid.transform.position.y > 9) {
            launchLid = false;
        }
        else {
            lid.transform.position = Vector3.Lerp(lid.transform.position, desiredPosition, Time.deltaTime * 10);
        }
    }

    /// <summary>
    /// Plays the shake and then the three peek states 1.5 s apart, leaving the pot on Peek 3.
    /// </summary>
    IEnumerator startme() {
        potStage = 1;
        yield return new WaitForSeconds(1.5f);
        animPot.Play("Pot Shake");
        yield return new WaitForSeconds(1.5f);
        animPot.Play("Pot Peek 1");
        yield return new WaitForSeconds(1.5f);
        animPot.Play("Pot Peek 2");
        yield return new WaitForSeconds(1.5f);
        animPot.Play("Pot Peek 3");

        yield return new WaitForSeconds(1f);
    }

    public void CookingPot_PopLid() {
        StartCoroutine(startme_two());
    }

    IEnumerator startme_two() {
        // Shakes restart from the beginning at 0.6 s and 0.4 s intervals, so the lid pops 1.3 s
        // after CookingPot_PopLid is called.
        animPot.Play("Pot Shake", -1, 0);
        yield return new WaitForSeconds(0.6f);
        animPot.Play("Pot Shake", -1, 0);
        yield return new WaitForSeconds(0.4f);
        animPot.Play("Pot Shake");
        yield return new WaitForSeconds(0.3f);
        animPot.Play("Pot Idle");
        // With the Animator disabled it no longer poses the pot, so the lid can move under physics
        // once isKinematic is cleared.
        animPot.enabled = false;

        lid.isKinematic = false;
        aSource.PlayOneShot(fxLidPop);

        lid.AddForce(Vector3.up * 1000);
        yield return new WaitForSeconds(.5f);
        aSource.PlayOneShot(fxTomYeow);

        Tom.GetComponent<Rigidbody>().isKinematic = false;
        Tom.GetComponent<Rigidbody>().AddForce(launchVector);
        // Only pe1 is checked, and both particle objects are switched on when it is assigned.
        if (pe1) {
            pe1.SetActive(true);
            pe2.SetActive(true);
        }

        // Tom must carry a ComingSoon_Tom component; setting tomActive here lets launcher hits
        // count even before Tom lands.
        Tom.GetComponent<ComingSoon_Tom>().tomActive = true;

        yield return new WaitForSeconds(0.5f);

        // Making the pot's Rigidbody dynamic and its BoxCollider solid lets the pot fall and
        // collide 0.5 s after Tom is launched.
        pot.GetComponent<Rigidbody>().isKinematic = false;
        pot.GetComponent<BoxCollider>().isTrigger = false;

    }
}
