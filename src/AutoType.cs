/*
 * Types a string into a UI Text one character at a time, appending to any text already there, with
 * a coroutine started on the Text itself. The per-character delay is time over length, measured
 * before literal \n becomes a newline: 2 s for 40 characters gives 0.05 s. After each '!' it waits
 * linebreakDuration instead.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI; public class AutoType : MonoBehaviour { 
    public static void TypeText(Text textElement, string text, float time, float linebreakDuration, float startDelay)
    {
        float delay = time / text.Length;
        text = text.Replace("\\n", "\n");
        textElement.StartCoroutine(SetText(textElement, text, delay, linebreakDuration, startDelay));
    }
    public static IEnumerator SetText(Text textElement, string text, float characterDelay, float linebreakDuration, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        for (int i = 0; i < text.Length; i++)
        {
            textElement.text = textElement.text + text[i];
            if (text[i] == '!') { yield return new WaitForSeconds(linebreakDuration); }
            else { 
            yield return new WaitForSeconds(characterDelay);
            }        }
    }

    public void stopText()
    {
        Debug.Log("stopText called");
        StopCoroutine("SetText");
    }
}
