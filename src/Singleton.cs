using UnityEngine;

/// <summary>
/// Base of a component with one static instance.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance;

    protected virtual void Awake()
    {
        instance = this as T;
    }
}
