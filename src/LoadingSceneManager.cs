/*
 * A singleton holder whose static call destroys its instance's game object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneManager : Singleton<LoadingSceneManager> 
{
	public static void UnloadLoadingScene()
	{
		Destroy (instance.gameObject);
	}
}
