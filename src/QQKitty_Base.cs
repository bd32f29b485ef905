/*
 * Counts launcher hits on the kitty with a cooldown, raising playerHitType[3] and setting the
 * qqKittyHit animator flag, which ResetHitFlag clears.
 */
using UnityEngine;

public class QQKitty_Base : MonoBehaviour
{
    Animator qqAnimator;
    AudioSource aSource;

    public AudioClip[] qqHitFX;
    float invulnerabilityTimer;
    public float hitInvulnerabilityTime = 0.5f;
    // Use this for initialization
    void Start()
    {
        qqAnimator = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("LauncherObject") && (Time.time > invulnerabilityTimer))
        {
            // Hits within hitInvulnerabilityTime are ignored: a hit at t = 10 blocks others until
            // after t = 10.5.
            invulnerabilityTimer = Time.time + hitInvulnerabilityTime;
            GameControl.control.playerHitType[3]++;
            qqAnimator.SetBool("qqKittyHit", true);
            aSource.PlayOneShot(qqHitFX[Random.Range(0, qqHitFX.Length)]);
        }
    }

    public void ResetHitFlag()
    {
        qqAnimator.SetBool("qqKittyHit", false);
    }
}
