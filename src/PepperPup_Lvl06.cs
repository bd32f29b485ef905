/*
 * Scripts a dog in level 6. After startDelay it barks twice, moves the Projectile transform along
 * a simulated arc to TargetWaypoint, then snaps itself to that spot in a fast Stand animation
 * before idling. Once Level06Control reports the tables flipped, its first collision makes it cry
 * with a particle effect. A floor contact or a four-second fallback then hands it from physics to
 * a NavMeshAgent that loops through the points array.
 */
using System.Collections;
using UnityEngine;

public class PepperPup_Lvl06 : MonoBehaviour
{
    private Animator anim;
    private AudioSource aSource;
    public AudioClip[] soundHit;
    public AudioClip[] soundBark;
    public AudioClip[] soundCry;
    public AudioClip soundWhimper;
    public Transform Projectile;
    public Transform ProjectileStart;
    public Transform TargetWaypoint;
    public Vector3 targetCoordinates;

    public bool runonce = false;
    /// <summary>
    /// runonce guards the first post-flip reaction and runonce2 the handover in part2, so each runs
    /// at most once whichever path triggers it first.
    /// </summary>
    public bool runonce2 = false;

    public bool imdead = false;
    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;

    // runaway
    public Transform[] points;
    private int destPoint = 0;
    private UnityEngine.AI.NavMeshAgent agent;

    public float startDelay = 1f;
    public float artificalGravity = 10f;
    private float launchAngle = 60f;
    public float setStandSpeed = 3f;
    public float timeGotoIdle = 5.5f;

    private void Start()
    {
        //get audio source
        aSource = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        targetCoordinates = TargetWaypoint.position;
        StartCoroutine(SimulateProjectile(startDelay));
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (Level06Control.control.tablesFlipped == true && !runonce)
        {
            runonce = true;
            anim.Play("Idle");
            // do potion effect
            hitParticleFX1.SetActive(true);
            aSource.PlayOneShot(soundCry[Random.Range(0, soundCry.Length)]);
            // If no floor contact arrives within four seconds of this collision, failsaferunaway
            // starts the run-away itself.
            Invoke("failsaferunaway", 4f);
        }

        if(Level06Control.control.tablesFlipped == true && collision.transform.CompareTag("Floor") && !runonce2)
        {
            runonce2 = true;
            Invoke("part2", 1f);
        }
    }
    void failsaferunaway()
    {
        if (!runonce2)
        {
            runonce2 = true;
            part2();
        }
    }
    private void Update()
    {
        // Runs the route round once part2 has handed the dog to its agent.
        if (agent.isActiveAndEnabled && !agent.pathPending && agent.remainingDistance < 1f)
            GotoNextPoint();
    }
    void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;
        
        agent.destination = points[destPoint].position;
        // Advances and wraps the index: with three points the agent is sent to 0, 1, 2, 0 and so
        // on, each time it comes within 1 unit of the current one.
        destPoint = (destPoint + 1) % points.Length;
    }
    void part2()
    {
        hitParticleFX1.SetActive(false);
        // Play whimper
        aSource.PlayOneShot(soundWhimper);
        anim.Play("Running");
        // Physics is switched off and the capsule collider disabled before the agent is enabled,
        // so the NavMeshAgent rather than the rigidbody moves the dog from here on.
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<CapsuleCollider>().enabled = false;
        agent.enabled = true;
        GetComponent<CharacterController>().enabled = true;
        GotoNextPoint();
    }


    IEnumerator SimulateProjectile(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        aSource.clip = soundBark[Random.Range(0, soundBark.Length)];
        aSource.Play();
        yield return new WaitForSeconds(1f);
        aSource.clip = soundBark[Random.Range(0, soundBark.Length)];
        aSource.Play();

        // Move projectile to the position of throwing object + add some offset if needed.
        Projectile.position = ProjectileStart.position + new Vector3(0, 0, 0.0f);

        // Calculate distance to target
        float target_Distance = Vector3.Distance(Projectile.position, targetCoordinates);

        // Calculate the velocity needed to throw the object to the target at specified angle.
        float velocitySquared = target_Distance / (Mathf.Sin(2 * launchAngle * Mathf.Deg2Rad) / artificalGravity);

        // Extract the X  Y componenent of the velocity
        float Vx = Mathf.Sqrt(velocitySquared) * Mathf.Cos(launchAngle * Mathf.Deg2Rad);
        // From v² = d * g / sin(2θ): with d = 10, gravity 10 and 60 degrees, sin 120° ≈ 0.866
        // gives v ≈ 10.75, Vx ≈ 5.37, Vy ≈ 9.31 and a flight time of about 1.86 s.
        float Vy = Mathf.Sqrt(velocitySquared) * Mathf.Sin(launchAngle * Mathf.Deg2Rad);

        // Calculate flight time.
        float flightDuration = target_Distance / Vx;

        // Face projectile from current position to target position to have it face the target
        Projectile.rotation = Quaternion.LookRotation(targetCoordinates - Projectile.position);

        float elapse_time = 0;

        while (elapse_time < flightDuration)
        {
            // Translate moves along the projectile's own axes, which LookRotation aimed at the
            // target, while the vertical speed drops by gravity times elapsed time.
            Projectile.Translate(0, (Vy - (artificalGravity * elapse_time)) * Time.deltaTime, Vx * Time.deltaTime);

            elapse_time += Time.deltaTime;

            yield return null;
        }
        // Snaps this dog, not the projectile, to the target point facing 180 degrees about Y once
        // the flight time has passed.
        transform.position = targetCoordinates;
        transform.eulerAngles = new Vector3(0, 180, 0);
        anim.Play("Stand");
        anim.speed = setStandSpeed;
        Invoke("idleme", timeGotoIdle);

        yield return null;
    }
    void idleme()
    {
        anim.speed = 1;
        anim.Play("Idle");
    }
    /// <summary>
    /// The imdead check lets only the first call wait and destroy; setting runonce also blocks the
    /// post-flip collision reaction in the meantime.
    /// </summary>
    IEnumerator destroyme(float time)
    {
        if (!imdead)
        {
            runonce = true;
            imdead = true;
            yield return new WaitForSeconds(time);
            Debug.Log("(" + name + ") I'm dead");
            GameControl.control.availableTargets--;
            Destroy(gameObject);
        }
        else
            yield return null;
    }
}
