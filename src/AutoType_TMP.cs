/*
 * TextMeshPro counterpart of AutoType. TypeText divides time by the string's length, taken before
 * literal \n sequences become newlines, and runs SetText on the TMP_Text. SetText waits
 * startDelay, then appends one character per step, pausing linebreakDuration after each '!' and
 * characterDelay after any other character.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI; public class AutoType_TMP : MonoBehaviour { 
    public static void TypeText(TMPro.TMP_Text textElement, string text, float time, float linebreakDuration, float startDelay)
    {
        float delay = time / text.Length;
        text = text.Replace("\\n", "\n");
        textElement.StartCoroutine(SetText(textElement, text, delay, linebreakDuration, startDelay));
    }
    public static IEnumerator SetText(TMPro.TMP_Text textElement, string text, float characterDelay, float linebreakDuration, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        for (int i = 0; i < text.Length; i++)
        {
            textElement.text = textElement.text + text[i];
            if (text[i] == '!') { yield return new WaitForSeconds(linebreakDuration); }
            else {
                yield return new WaitForSeconds(characterDelay);
            }
        }
    }

    public void stopText()
    {
        Debug.Log("stopText called");
        StopCoroutine("SetText");
    }
}
