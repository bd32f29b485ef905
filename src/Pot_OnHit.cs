/*
 * Plays the pot's sound on every collision with a launcher object, and only on the first one also
 * adds the pot_normal score.
 */
using UnityEngine;

public class Pot_OnHit : MonoBehaviour
{
    AudioSource aSource;
    bool runOnce;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "LauncherObject" && runOnce == false)
        {
            aSource = GetComponent<AudioSource>();
            aSource.Play();
            runOnce = true;
            GameControl.control.increaseScore("pot_normal", true);
        }
        else if (collision.gameObject.tag == "LauncherObject")
        {
            aSource = GetComponent<AudioSource>();
            aSource.Play();
        }
    }
}
