/*
 * Runs a one-shot intro target: a click while the game status is 5 fires a single projectile from
 * the launcher position toward the point under the cursor. When that projectile (tagged
 * LauncherObject) collides, the hit is scored, the camera shakes, sound and particles play, and
 * the intro object spins. A coroutine then shrinks the character and its hit particle, detaches
 * and shows a disappear effect, and destroys the parent object. The private imHit and activeFlag
 * flags keep the shot and the hit handling to once each per instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PomohAltIntro : MonoBehaviour
{
	[Header("Handle")]
	public GameObject maskObj;
	public GameObject introObj;
	Animator introAnim;
	Animator pomohAnim;

	AudioSource source;

	[Header("SFX")]
	public AudioClip[] soundHit;

	[Header("Shots")]
	public GameObject[] objectShots;
	Rigidbody currentShotRB;
	Vector3 posForce;

	[Header("Start Position")]
	public Transform objectlauncher;
	public Vector3 startPosition;
	public float speed = 30000.0f;

	public bool imHit = false;

	[Header("Particle FX")]
	public GameObject hitParticleFX1;
	public GameObject hitParticleFX2;

	bool activeFlag = false;

	[Header("Cam Shake")]
	public GameObject disappearFX;
	public float shakeMagnitude = 0.2f;
	public float shakeRoughness = 0.5f;
	public float shakeLength = 0.5f;
	public float lifeAfterHit = 1.5f;

	private void Start()
	{
		// Cached once, so every shot starts from where the launcher was at Start, even if it moves
		// later.
		startPosition = objectlauncher.position;
		introAnim = introObj.GetComponent<Animator>();
		pomohAnim = GetComponent<Animator>();
		source = GetComponent<AudioSource>();
	}

	void OnMouseDown()
	{
		// activeFlag is private and never cleared, so each instance fires at most one shot; a time
		// scale of zero (paused) also blocks the click.
		if (GameControl.control.gameStatus == 5 && !imHit && !activeFlag && Time.timeScale > 0)
		{
			activeFlag = true;

			launchRegularShot();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("LauncherObject") && !imHit)
		{
			// imHit is set in the same block, so later collisions with launcher objects are
			// ignored.
			GameControl.control.gameStatus = 1;

			startShake();
			imHit = true;

			GameControl.control.playerHits++;
			GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;
			GameControl.control.increaseScore("tomato_normal", true);
			Level02Control.control.targetHit++;

			introAnim.speed = 2;
			pomohAnim.Play("HandsUp");
			introAnim.Play("Spin");
			// Any exception from the mask animation is swallowed, so sound, particles and the
			// disappear sequence still run.
			try {
				Canvas_Mask.mask.runAnimation("Level02_IntroExpand", 1f, 1f);
			}
			catch {}
		
			source.clip = soundHit[Random.Range(0, soundHit.Length)];
			source.Play();

			ContactPoint contact = collision.contacts[0];
			// Turns the particle's up axis to the surface normal at the first contact point.
			Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
			Vector3 pos = contact.point;

			GameObject hitParticleFX2b = Instantiate(hitParticleFX2, pos, rot);
			Destroy(hitParticleFX2b, lifeAfterHit);
			// With the default lifeAfterHit of 1.5, PomohDisappear waits 1.0 s and then shrinks
			// for 0.5 s, so the shrink ends as the spawned particle is destroyed.
			StartCoroutine(PomohDisappear(lifeAfterHit, 0.5f));
			Destroy(maskObj, 2);
			
			hitParticleFX1.SetActive(true);
			
			ChefPortrait.Instance.Ahh();
			ChefPortrait2.Instance.Ahh();
		}
	}

	IEnumerator PomohDisappear(float delayStart, float totalTime)
	{
		//Start movement delayed by x seconds
		yield return new WaitForSeconds(delayStart - totalTime);

		Vector3 startScale = transform.localScale;
		float endScale = startScale.x / 10;

		float hitParticleFX1Scale = hitParticleFX1.transform.localScale.x / 10;

		float startTime = Time.time;
		while (Time.time < startTime + totalTime)
		{
			float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
			// The start value is reread from the particle each frame, so it shrinks toward a tenth
			// of its size faster than the linear shrink of the body.
			float hitParticleScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, hitParticleFX1Scale, (Time.time - startTime) / totalTime);
			transform.localScale = new Vector3(scale, scale, scale);
			hitParticleFX1.transform.localScale = new Vector3(hitParticleScale, hitParticleScale, hitParticleScale);
			yield return null;
		}
		transform.localScale = new Vector3(endScale, endScale, endScale);
		// StartCoroutine runs PomohDisappearFX up to its first yield at once, so disappearFX is
		// detached and its timed Destroy is set before the parent is destroyed.
		StartCoroutine(PomohDisappearFX(0.8f));

		Destroy(transform.parent.gameObject);
	}

	IEnumerator PomohDisappearFX(float totalTime)
	{
		// Detaching keeps the effect alive when the parent is destroyed; it then removes itself
		// after totalTime.
		disappearFX.transform.parent = null;
		disappearFX.transform.rotation = Quaternion.Euler(Vector3.zero);
		disappearFX.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

		disappearFX.SetActive(true);
		Destroy(disappearFX, totalTime);
		yield return null;
	}

	public void startShake()
	{
		EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);
	}

	public void launchRegularShot()
	{
		GameControl.control.playerShots++;

		int currentShotModel = 0;

		Vector3 m = Input.mousePosition;
		m.z = 20;
		m = Camera.main.ScreenToWorldPoint(m);

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		// posForce changes only when the sphere cast hits something; on a miss it keeps its
		// earlier value.
		if (Physics.SphereCast(ray, 0.5f, out hit, Mathf.Infinity))
		{
			posForce = (hit.point - startPosition).normalized;
		}

		GameObject currentShot = Instantiate(objectShots[currentShotModel], startPosition, Quaternion.identity);

		currentShot.transform.parent = transform;

		Vector3 objectlaunchdir = hit.point - currentShot.transform.position;
		currentShot.transform.rotation = Quaternion.LookRotation(objectlaunchdir);
		// The two extra rotations are multiplied on the right, so they turn the shot about its own
		// up and right axes after it faces the target.
		currentShot.transform.rotation = currentShot.transform.rotation * Quaternion.AngleAxis(270, Vector3.up);
		currentShot.transform.rotation = currentShot.transform.rotation * Quaternion.AngleAxis(90, Vector3.right);

		currentShotRB = currentShot.GetComponent<Rigidbody>();
		currentShotRB.useGravity = false;

		// With gravity off, the shot flies straight; a normalized direction times the default
		// speed of 30000 gives a force of that size for one physics step.
		currentShotRB.AddForce(posForce * speed);

		Destroy(currentShot, 0.5f);
	}

	void MyCollisionEnter(Collision collision)
	{
	}
}
