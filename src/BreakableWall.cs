/*
 * Breaks a wall apart once. It frees and blows outward the bricks listed in effectedObjects that
 * lie within exRadius of exSource and are still kinematic. Update triggers this when
 * activateExplosion is set. It also triggers during gameStatus 1, once elapsedTime passes 5
 * seconds and GameControl.control.availableTargets is 3 or fewer. Before the blast, the listed
 * scripts and animators are disabled and the listed objects are switched off or on.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;public class BreakableWall : MonoBehaviour{
    public float exPower = 50f;
    public float exRadius = 3f;
    public float exUpforce = 1f;
    public bool exploded;
    public List<GameObject> effectedObjects = new List<GameObject>();
    public bool activateExplosion;
    public Transform exSource;     public AudioClip exFx;     AudioSource aSource;

    public Transform newParent;     public Animator[] anim2deactivate;     public MonoBehaviour[] script2deactivate;     public GameObject[] object2deactivate;           public GameObject[] object2activate;     // Use this for initialization
    void Start()
    {
        aSource = GetComponent<AudioSource>();
        
    }

    // Update is called once per frame
    void Update()
    {
        // The exploded check inside lets this condition stay true on later frames without
        // repeating the blast.
        if (activateExplosion||(GameControl.control.availableTargets <= 3 && GameControl.control.gameStatus == 1 && GameControl.control.elapsedTime>5f))
        {
            if (!exploded) {
                activateExplosion = false;
                myExplosion();
            }
        }
    }

    public void myExplosion()
    {
        if (script2deactivate.Length > 0) { for (int i = 0; i < script2deactivate.Length; i++) { script2deactivate[i].enabled = false; } }

        if (anim2deactivate.Length > 0)
        {
            for (int i = 0; i < anim2deactivate.Length; i++)
            {
                anim2deactivate[i].enabled = false;
            }
        }

        if (object2deactivate.Length > 0)
        {
            for (int i = 0; i < object2deactivate.Length; i++)
            {
                object2deactivate[i].SetActive(false);
            }
        }

        if (object2activate.Length > 0)
        {
            for (int i = 0; i < object2activate.Length; i++)
            {
                object2activate[i].SetActive(true) ;
            }
        }

        //explosion effect

        Vector3 explosionPos = exSource.transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, exRadius);
          bool hasPlayedSound = false;

        foreach (Collider hit in colliders)
        {
            // Only colliders whose GameObject is listed in effectedObjects are moved, and each of
            // those needs a Rigidbody.
            if (effectedObjects.Contains(hit.gameObject))
            {

                // get explosion on other objects
                Rigidbody rb = hit.GetComponent<Rigidbody>();


                // Bricks that are already dynamic are skipped, so calling myExplosion again leaves
                // them alone.
                if (rb.isKinematic == true)
                {
                    hit.transform.SetParent(newParent); //move bricks to their own null folder

                    rb.useGravity = true;
                    rb.isKinematic = false;
                    rb.AddExplosionForce(exPower, explosionPos, exRadius, exUpforce);

                    if (exFx && !hasPlayedSound)
                    {

                        aSource.PlayOneShot(exFx);
                        
                    }
                    // Set after the first brick is freed, so the clip plays at most once per
                    // explosion.
                    hasPlayedSound = true;
                }

            }
        }

        // Stops Update from calling this again.
        exploded = true;
    }

}
