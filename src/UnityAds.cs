/*
 * Keeps one persistent ads component that initializes Unity Ads in test mode where ads are
 * supported, then shows ads and records each result in unityAdStatus for other scripts to read.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    public static UnityAds control;

    public string gameId;
    public string placementId = "rewardedVideo";
    /// <summary>
    /// 0 until a result arrives; then 1 when finished, -1 when skipped and 2 when failed.
    /// </summary>
    public int unityAdStatus;

    void Start() 
    {
        //Persist
        if (control == null)
        { 
            // The first instance survives scene loads and becomes control; any later copy destroys
            // its own GameObject.
            DontDestroyOnLoad(gameObject);
            control = this;
        } 
        else if (control != this)
        { 
            Destroy(gameObject);
        } 

        gameId = "YOUR_GAME_ID";

        if (Advertisement.isSupported) 
        { 
            Advertisement.Initialize(gameId, true);
        } 
    }

    public void ShowRewardedVideo()
    {
        // ShowOptions is needed to see which Ad is supposed to show 
        var options = new ShowOptions { resultCallback = HandleShowResult };
        // This call always uses the "rewardedVideo" placement, whereas ShowAd uses the placementId
        // field.
        Advertisement.Show("rewardedVideo", options);
    }

    public void ShowAd()
    {
        var options = new ShowOptions { resultCallback = HandleShowResult }; 
        Advertisement.Show(placementId, options);
    }
     
    public void HandleShowResult(ShowResult result) 
    { 
        if (result == ShowResult.Finished) 
        { 
            Debug.Log("Video completed - Offer a reward to the player"); 
            unityAdStatus = 1;
        } 
        else if (result == ShowResult.Skipped) 
        { 
            Debug.LogWarning("Video was skipped - Do NOT reward the player"); 
            unityAdStatus = -1;
        } 
        else if (result == ShowResult.Failed) 
        { 
            Debug.LogError("Video failed to show"); 
            unityAdStatus = 2;
        } 
    }       
}
