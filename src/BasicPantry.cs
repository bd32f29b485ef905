/*
 * Reacts to collisions on a pantry prop. A hit from an object tagged LauncherObject plays a random
 * clip through SoundControl and can push nearby rigidbodies outward. The first such hit on a
 * points-enabled prop adds to GameControl's score and can spawn a scaled chaos-point effect.
 * Colliders on layer 11 can trigger a particle effect.
 */
using UnityEngine;

public class BasicPantry : MonoBehaviour
{
    public AudioClip[] soundFX;
    public bool points;
    /// <summary>
    /// Set on the first scoring launcher hit and never cleared here, so each prop scores at most
    /// once however many times it is struck.
    /// </summary>
    private bool objectHit = false;

    public bool areThereSpecialFx;
    public bool istantiateAtCollisionPoint;
    public GameObject particleFx;

    [Header("ExplosionEffect")]
    [Space(10)]
    public bool explodeOnHit;
    public float explodeOffsetZ;
    public bool setCollisionFXToCharacters;

    public GameObject ChaosPointFX;
    public string pointValue = "basic_object";
    public float explodePower = 10000f;
    public float explodeRadius = 3f;
    public float explodeUpforce = 3f;
    public float ChaosPointScale = 2.0f;

    /// Fire when an object collides with the Pantry Item. OnCollisionEnter is a standard collision method.
    void OnCollisionEnter(Collision collision)
    {
        // Play a sound when touched by the launcher object
        if (collision.gameObject.CompareTag("LauncherObject"))
        {
            SoundControl.control.playRandomSoundFX(soundFX, 1);

            if(explodeOnHit)
                myExplosion();
        }

        if(setCollisionFXToCharacters && collision.gameObject.CompareTag("Tom"))
        {
            SoundControl.control.playRandomSoundFX(soundFX, 1);
        }

        // if the pantry item awards points and is hit by a launcher object
        if (points && collision.gameObject.CompareTag("LauncherObject") && !objectHit)
        {
            // Points
            objectHit = true;
            GameControl.control.playerHitType[1]++;
            GameControl.control.increaseScore(pointValue, true);

            if (ChaosPointFX)
            {
                // get the position and rotation of the collision
                ContactPoint cP = collision.contacts[0];
                // The effect ignores the surface normal: it always appears at the first contact
                // point, spun 180 degrees about Y.
                Quaternion rotation = Quaternion.Euler(0, 180, 0);
                Vector3 position = cP.point;

                // generate the effect
                GameObject fx = Instantiate(ChaosPointFX, position, rotation);
                fx.transform.localScale = fx.transform.localScale * ChaosPointScale;
                Destroy(fx, 1.5f);
            }
        }
        if (areThereSpecialFx)
        {
            // if it generates an effect at collision point
            if (istantiateAtCollisionPoint)
            {
                // Returns from the whole handler; nothing follows this block, so for colliders on
                // other layers only this effect is skipped.
                if (collision.gameObject.layer != 11) return;
                ContactPoint cP = collision.contacts[0];
                // Offsets the spawn 0.2 units off the surface along the contact normal, and the
                // rotation below points the effect's forward axis along that normal.
                Vector3 instantiatePoint = new Vector3(0.2f * cP.normal.x, 0.2f * cP.normal.y, 0.2f * cP.normal.z);
                Vector3 newPoint = cP.point + instantiatePoint;
                Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, cP.normal);

                Instantiate(particleFx, newPoint, rotation);
            } else if (collision.gameObject.layer == 11)
            {
                particleFx.SetActive(true);
            }
        }
    }

    private void myExplosion()
    {
        Vector3 explosionPos = transform.position;
        explosionPos += new Vector3(0f, 0f, explodeOffsetZ);
        // The centre is the prop's position shifted along world Z. A rigidbody with several
        // colliders inside the sphere gets the force once per collider, and the prop's own body
        // can be pushed too.
        Collider[] colliders = Physics.OverlapSphere(explosionPos, explodeRadius);

        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();

            if (rb != null)
                rb.AddExplosionForce(explodePower, explosionPos, explodeRadius, explodeUpforce);
        }
    }
}
