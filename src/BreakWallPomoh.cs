/*
 * A target that lobs Projectile at targetCoordinates when it spawns, then waits to be hit. Start
 * adds it to GameControl.control.availableTargets and begins the throw. The first LauncherObject
 * collision scores a normal tomato, plays effects and frees the rigidbody to be knocked away.
 * destroyme and PomohDisappear then shrink it, remove it from the count and destroy it.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI; public class BreakWallPomoh : MonoBehaviour {
    public Transform Projectile;
    public Transform ProjectileStart;

    public Vector3 targetCoordinates;

    private AudioSource aSource;
    private Animator myanimation;

    public float artificalGravity = 10.0f;
    public float launchAngle = 60;

    public AudioClip soundFx;     public AudioClip soundFx2;     public GameObject hitParticleFX1;     public GameObject hitParticleFX2;
    private Vector3 startScale;
    private bool am_i_hit;
    private bool imdead;
void Start () {
        startScale = transform.localScale;
        aSource = GetComponent<AudioSource>();
        myanimation = GetComponent<Animator>();
        myanimation.Play("Excited");
        // Decremented in PomohDisappear; BreakableWall explodes once this total is 3 or fewer
        // during play.
        GameControl.control.availableTargets = GameControl.control.availableTargets + 1;
        StartCoroutine(SimulateProjectile());
    }

    // Update is called once per frame
    void Update () {
		
	}

    private IEnumerator SimulateProjectile()
    {

        Projectile.position = ProjectileStart.position + new Vector3(0, 0, 0);
        float target_Distance = Vector3.Distance(Projectile.position, targetCoordinates);

        // Range equation solved for speed squared, v² = d·g / sin(2θ). With d = 10, θ = 60 and g =
        // 10, sin 120° ≈ 0.866 gives about 115.5, so speed ≈ 10.75. launchAngle must stay strictly
        // between 0 and 90 so that sin(2θ) is not zero.
        float velocitySquared = target_Distance / (Mathf.Sin(2 * launchAngle * Mathf.Deg2Rad) / artificalGravity);

        // The example splits into Vx ≈ 5.37 forward and Vy ≈ 9.31 upward.
        float Vx = Mathf.Sqrt(velocitySquared) * Mathf.Cos(launchAngle * Mathf.Deg2Rad);
        float Vy = Mathf.Sqrt(velocitySquared) * Mathf.Sin(launchAngle * Mathf.Deg2Rad);

        // Forward speed is constant, so the flight lasts distance over Vx, about 1.86 s in the
        // example.
        float flightDuration = target_Distance / Vx;

        // Aims the projectile's local Z axis at the target, since Translate below moves in local
        // space.
        Projectile.rotation = Quaternion.LookRotation(targetCoordinates - Projectile.position);

        float elapse_time = 0;
        aSource.pitch = 1.3f;
        aSource.PlayOneShot(soundFx);

        while (elapse_time < flightDuration)
        {
            // Upward speed falls by gravity times elapsed time, which bends the path into an arc;
            // the loop ends on time, not on arrival.
            Projectile.Translate(0, (Vy - (artificalGravity * elapse_time)) * Time.deltaTime, Vx * Time.deltaTime);

            elapse_time += Time.deltaTime;

            yield return null;
        }

        transform.eulerAngles = new Vector3(0, 180, 0);
        yield return new WaitForSeconds(0.1f);

        yield return null;
    }

    void OnCollisionEnter(Collision collision)
    {

        // am_i_hit lets only the first launcher contact score.
        if (collision.gameObject.CompareTag("LauncherObject") && !am_i_hit)
        {
            am_i_hit = true;
            GameControl.control.playerHits = GameControl.control.playerHits + 1;
            GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato] = GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato] + 1;
            GameControl.control.increaseScore("tomato_normal", true);
            ContactPoint contact = collision.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;
            GameObject hitParticleFX2b = Instantiate(hitParticleFX2, pos, rot);
            Destroy(hitParticleFX2b, 1.5f);
            hitParticleFX1.SetActive(true);
            aSource.pitch = 0.9f;
            aSource.PlayOneShot(soundFx2);

            GetComponent<Rigidbody>().isKinematic = false;
            // Clearing isKinematic first lets the body react to this push.
            GetComponent<Rigidbody>().AddForce(3000f, 2000, 2000);
            StartCoroutine(destroyme(1.5f));
        }
    }

    private IEnumerator destroyme(float time)
    {
        // imdead keeps a second call from scheduling another disappearance.
        if (!imdead) {
            imdead = true;
            yield return new WaitForSeconds(time);

            StartCoroutine(PomohDisappear(.6f)); }
        else { yield return null; }
    }

    private IEnumerator PomohDisappear(float totalTime)
    {
        startScale = transform.localScale;
        float endScale = startScale.x / 10;
        float fxEndScale = hitParticleFX1.transform.localScale.x / 10;
        float startTime = Time.time;
        while (Time.time < (startTime + totalTime))
        {

            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            // Lerps from the particle's current scale each frame rather than its start, so it
            // shrinks faster than the body.
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);

            transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);
            yield return null;
        }

        transform.localScale = new Vector3(endScale, endScale, endScale);

        GameControl.control.availableTargets = GameControl.control.availableTargets - 1;
        Destroy(this.gameObject);
    }
}
