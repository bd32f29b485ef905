using System.Collections;
using UnityEngine;

/// <summary>
/// The game canvas mask. runAnimation plays one of its Animator states after a delay, at a speed.
/// </summary>
public class Canvas_Mask : MonoBehaviour
{
    public static Canvas_Mask mask;

    Animator anim;

    private void Awake()
    {
        mask = this;
        anim = GetComponent<Animator>();
    }

    public void runAnimation(string clip, float delay, float speed)
    {
        StartCoroutine(playAnimation(clip, delay, speed));
    }

    IEnumerator playAnimation(string clip, float delay, float speed)
    {
        yield return new WaitForSeconds(delay);
        anim.speed = speed;
        anim.Play(clip);
    }
}
