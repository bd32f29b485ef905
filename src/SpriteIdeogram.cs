using System.Collections;
using UnityEngine;

/// <summary>
/// An icon shown over a character. runFade fades it out over the given seconds, then hides it
/// with its colour restored for the next time it is shown.
/// </summary>
public class SpriteIdeogram : MonoBehaviour
{
    SpriteRenderer sprite;
    Color startColor;

    private void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        startColor = sprite.color;
    }

    public void runFade(float seconds)
    {
        StopAllCoroutines();
        StartCoroutine(fade(seconds));
    }

    IEnumerator fade(float seconds)
    {
        Color color = startColor;
        float startTime = Time.time;
        while (Time.time < startTime + seconds)
        {
            color.a = Mathf.Lerp(startColor.a, 0, (Time.time - startTime) / seconds);
            sprite.color = color;
            yield return null;
        }
        sprite.color = startColor;
        gameObject.SetActive(false);
    }
}
