/*
 * Releases chosen kinematic rigidbodies in a sphere around exSource and pushes them outward with
 * Unity's explosion force. Before that it can disable an animator, a script and one object, and
 * enable another. The blast runs when myExplosion is called directly, or when activateExplosion is
 * set, which Update picks up on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosiveScript : MonoBehaviour
{
	public Transform exSource;
	public float exPower = 50f;
	public float exRadius = 3.0f;
	public float exUpforce = 1.0f;
	public List<GameObject> effectedObjects;

	public bool exploded;
	public bool activateExplosion;

	public AudioClip exFx;
	private AudioSource aSource;

	public Transform newParent;

	public bool deactivateAnimator;
	public bool deactivateScript;
	public bool deactivateObject;
	public bool activateObject;
	public Animator anim2deactivate;
	public MonoBehaviour script2deactivate;
	public GameObject object2deactivate;
	public GameObject object2activate;

	// Use this for initialization
	void Start()
	{
		aSource = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update()
	{
		if (activateExplosion)
		{
			// Cleared before the call, so each setting of the flag fires exactly one blast.
			activateExplosion = false;
			myExplosion();
		}
	}

	public void myExplosion()
	{
		if (deactivateAnimator)
		{
			anim2deactivate.enabled = false;
		}
		if (deactivateScript)
		{
			script2deactivate.enabled = false;
		}
		if (deactivateObject)
		{
			object2deactivate.SetActive(false);
		}
		if (activateObject)
		{
			object2activate.SetActive(true);
		}

		Vector3 explosionPos = exSource.transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, exRadius);
		bool playONCE = false;
		foreach (Collider hit in colliders)
		{
			// Only bodies listed in effectedObjects are touched, and only while they are still
			// kinematic, so a second blast leaves pieces that were already released alone.
			if (effectedObjects.Contains(hit.gameObject))
			{
				Rigidbody rb = hit.GetComponent<Rigidbody>();
				if (rb.isKinematic)
				{
					hit.transform.SetParent(newParent);
					rb.useGravity = true;
					rb.isKinematic = false;
					rb.AddExplosionForce(exPower, explosionPos, exRadius, exUpforce);
					// The sound plays for the first body released in this blast only.
					if (exFx && !playONCE)
					{
						aSource.PlayOneShot(exFx);
					}
					playONCE = true;
				}
			}
		}
		exploded = true;
	}
}
