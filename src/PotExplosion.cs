/*
 * Each click on the pot pops its lid with a fixed force and, 0.6 s later, starts spawning prefab
 * models above the pot, each thrown with a random force and spin and paired with a random sound.
 * runCount is shared by every spawn chain, so the first click spawns runTimes models 0.4 s apart
 * and each later click spawns one more. Only the first click schedules wSwitch, 4 s later, which
 * sets the game status and animates the weapon switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PotExplosion : MonoBehaviour
{
    public bool popState;
    Rigidbody potCover;
    Vector3 popForce;

    public GameObject prefabModel1;
    Rigidbody currentModelRB;

    int runCount;
    public int runTimes = 1;

    //Sounds
    public AudioClip soundlid;
    public AudioClip[] soundclip;
    AudioSource source;    

    // Use this for initialization
    void Start ()
    {
        // GetComponentInChildren also searches this object, so the first rigidbody found,
        // including one on the pot itself, is treated as the lid.
        potCover = GetComponentInChildren<Rigidbody>();
        popForce = new Vector3(800, 2500, -800);
        source = GetComponent<AudioSource>();
    }

    void OnMouseDown()
    {
        Debug.Log("Pop!");
        potCover.AddForce(popForce);
        source.clip = soundlid;
        source.Play();

        StartCoroutine(waitforme(0.6f));

        if (popState == false)
        {
            popState = true;
            Invoke("wSwitch", 4);
        }
    }

    void wSwitch()
    {
        GameControl.control.gameStatus = 1;
        WeaponSwitch.Instance.Animate();
    }

    IEnumerator waitforme(float time)
    {
        yield return new WaitForSeconds(time);
        Vector3 potPosition = transform.position + new Vector3(0, 5, 0);
        GameObject currentModel = Instantiate(prefabModel1, potPosition, Quaternion.identity);

        Vector3 popForce = new Vector3(Random.Range(-1100f, 1100f), Random.Range(1000f, 1800f), Random.Range(-500f, 1200f)); 
        currentModel.transform.rotation = Quaternion.Euler(0, 180, 0);
        currentModelRB = currentModel.GetComponentInChildren<Rigidbody>();
        currentModelRB.AddForce(popForce);
        currentModelRB.AddTorque(transform.right * -500);

        // With runTimes 3, the first click yields Tom(0), Tom(1) and Tom(2) at 0.6, 1.0 and 1.4 s;
        // a second click yields Tom(3).
        currentModel.name = "Tom(" + runCount + ")";

        source.clip = soundclip[Random.Range(0, soundclip.Length)];
        source.Play();

        runCount++;

        if (runCount < runTimes)
        {
            StartCoroutine(waitforme(0.4f));
        }
    }
}
