/*
 * Sends targetMessage to targetObject whenever a camera is about to render this object, provided
 * both are set.
 */
using UnityEngine;

public class VisibilityScript : MonoBehaviour
{
    public GameObject targetObject;
    public string targetMessage;

    void OnWillRenderObject(){
        if (targetObject && targetMessage != string.Empty) targetObject.SendMessage(targetMessage);
    }
}
