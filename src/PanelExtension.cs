/*
 * Keeps a continue prompt hidden while the panel is shown. After waitTime seconds it activates the
 * prompt and fades its image and icon from transparent white to opaque over about fadeTime
 * seconds. Any left or right mouse press restarts that wait from zero, so the prompt only appears
 * once the player stops clicking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelExtension : MonoBehaviour
{
    public GameObject continueImage;
    public GameObject continueIcon;
    public float waitTime = 2.0f;
    public float fadeTime = 2.5f;

    /// <summary>
    /// Held so Update can stop this exact coroutine instance before starting a fresh one.
    /// </summary>
    private IEnumerator buttonRoutine;
    private Color colorAlpha0 = new Color(1, 1, 1, 0);

    void Start()
    {
        continueImage.GetComponent<Image>().color = colorAlpha0;
        continueIcon.GetComponent<Image>().color = colorAlpha0;
        continueImage.SetActive(false);

        buttonRoutine = showContinueButton(waitTime);
        StartCoroutine(buttonRoutine);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            // If the screen is touched early, reset the routine
            StopCoroutine(buttonRoutine);
            continueImage.SetActive(false);
            continueImage.GetComponent<Image>().color = colorAlpha0;
            continueIcon.GetComponent<Image>().color = colorAlpha0;

            buttonRoutine = showContinueButton(waitTime);
            StartCoroutine(buttonRoutine);
        }
    }

    IEnumerator showContinueButton(float time)
    {
        yield return new WaitForSeconds(time);
        continueImage.SetActive(true);
        float alpha = continueImage.GetComponent<Image>().color.a;

        // t grows by deltaTime / fadeTime per frame, so with fadeTime 2.5 the fade spans roughly
        // 2.5 seconds of scaled time.
        for (float t = 0f; t < 1; t += Time.deltaTime / fadeTime)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, 1, t));
            continueImage.GetComponent<Image>().color = newColor;
            continueIcon.GetComponent<Image>().color = newColor;
            yield return null;
        }
    }
}
