using UnityEngine;

public class Flour_Sack : MonoBehaviour {

    public AudioClip soundFX;
    public GameObject impactFX;


    /// Fire when an object collides with the Pantry Item. OnCollisionEnter is a standard collision method.
    void OnCollisionEnter(Collision collision)
    {
        // Play a sound when touched by the launcher object
        if (collision.gameObject.CompareTag("LauncherObject"))
        {
            // Sound
            SoundControl.control.playSoundFX(soundFX, 1);

            // get the position and rotation of the collision
            ContactPoint cP = collision.contacts[0];
            // The effect's back (-Z) axis is aligned with the contact normal.
            Quaternion rotation = Quaternion.FromToRotation(Vector3.back, cP.normal);
            // There is no once-guard, so every launcher hit plays the sound and spawns an effect
            // that lasts 5 s.
            Vector3 position = cP.point;

            // generate the effect

            GameObject fx = Instantiate(impactFX, position, rotation);
            Destroy(fx, 5f);
        }
    }
}
