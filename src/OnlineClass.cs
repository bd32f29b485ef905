/*
 * Posts game data to a remote stats script and pulls back event details and event high scores,
 * writing the results into the GameControl singleton. Each public WWW method starts a coroutine
 * that builds a WWWForm with a request field naming the operation, posts it over HTTPS when Active
 * is true, and logs any error. With Active false, the event fetches fall back to locally loaded
 * EventFile and HighscoreFile data when useOfflineData is set. In that case the tier cut-offs are
 * computed here from the sorted scores by interpolated percentiles, which getTierRanking then maps
 * the event high score onto.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

public class OnlineClass : MonoBehaviour
{
    /// <summary>
    /// Single instance kept across scene loads; other scripts reach the uploader through this
    /// static.
    /// </summary>
    public static OnlineClass control;

    public bool useOfflineData = false;
    public TextAsset offlineEventData;

    // Online Options
    public bool Active = true;
    private string siteURL = "www.game-stats.example/connect.php";

    /// <summary>
    /// Static, so Awake replaces the bare name with a path under the persistent data folder before
    /// any fetch writes to it.
    /// </summary>
    private static string eventFilename = "event.txt";

    private void Awake()
    {
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            // The method does not return after this, so a duplicate still rewrites the static
            // filename and runs the initialisation below.
            Destroy(gameObject);
        }
        eventFilename = Application.persistentDataPath + "/event.txt";
        NPBinding.Twitter.Initialise();
    }

    public void WWWSendForm(string playdata)
    {
        StartCoroutine(WWWSend(playdata));
    }

    public void WWWSendSessionForm(int SessionIndex)
    {
        StartCoroutine(WWWSendSession(SessionIndex));
    }

    public void WWWGetEvent()
    {
        // Both requests start at once and nothing orders their replies, so either may update
        // GameControl first.
        StartCoroutine(WWWGetEventData());
        StartCoroutine(WWWGetEventHighscores());
    }

    public void WWWGetEventHighscore()
    {
        StartCoroutine(WWWGetEventHighscores());
    }

    public void WWWSendEventForm()
    {
        StartCoroutine(WWWSendEvent());
    }

    public IEnumerator WWWSend(string playdata)
    {
        WWWForm formData = new WWWForm();
        formData.AddField("submit", "submit");
        formData.AddField("request", "stats");
        formData.AddField("playdata", playdata); 
 
        // When inactive the form is still built but never sent; the coroutine just waits one frame
        // and ends.
        if (Active)
        {
            // Post form and wait for return
            WWW wwwReturn = new WWW("https://" + siteURL, formData);
            yield return wwwReturn;

            if (!string.IsNullOrEmpty(wwwReturn.error))
            {
                Debug.Log(wwwReturn.error);
            }
            else
            {
                Debug.Log("Connection Successful: " + wwwReturn.text);
            }
        }
        else
            yield return null;
    }

    public IEnumerator WWWSendSession(int SessionIndex)
        {
            WWWForm formData = new WWWForm();
            formData.AddField("submit", "submit");
            formData.AddField("request", "stats");

            // Add one field per variable in the stats class to be sent
            foreach (FieldInfo item in GameControl.control.CurrentSessionData[SessionIndex].GetType().GetFields())
            {
                // Every public field of the session object is posted under its own field name as
                // its ToString text, so adding a field to that class adds a form field; a null
                // field value throws here.
                string itemString = item.GetValue(GameControl.control.CurrentSessionData[SessionIndex]).ToString();
                formData.AddField(item.Name, itemString);
            }

            // Add tracking fields
            formData.AddField("deviceid", GameControl.control.idDevice);
            formData.AddField("deviceos", SystemInfo.operatingSystem);
            formData.AddField("devicemodel", SystemInfo.deviceModel);
            formData.AddField("localtime", System.DateTime.Now.ToString());
     
            if (Active)
            {
                // Post form and wait for return
                WWW wwwReturn = new WWW("https://" + siteURL, formData);
                yield return wwwReturn;

                if (!string.IsNullOrEmpty(wwwReturn.error))
                {
                    Debug.Log(wwwReturn.error);
                }
                else
                {
                    Debug.Log("Connection Successful: " + wwwReturn.text);
                }
            }
            else
                yield return null;
        }

    public IEnumerator WWWGetEventData()
    {
        // Create the form for requesting event data
        WWWForm formData = new WWWForm();
        formData.AddField("submit", "submit");
        formData.AddField("request", "event");

        if (Active)
        {
            // Post form and wait for generic create event return
            WWW wwwReturn = new WWW("https://" + siteURL, formData);
            yield return wwwReturn;

            if (!string.IsNullOrEmpty(wwwReturn.error))
            {
                // if is was an error
                Debug.Log(wwwReturn.error);
            }
            else
            {
                // The raw reply is saved to the event file before EventFile.Load runs.
                File.WriteAllText(eventFilename, wwwReturn.text);
                Debug.Log("Event Updated Successfully");

                // load into session class
                EventFile eventData = EventFile.Load();
                // The list is emptied before refilling, so it mirrors the loaded entries rather
                // than appending to old ones.
                GameControl.control.EventSessionData.Clear();
                for (int i = 0; i < eventData.EventDataList.Count; i++)
                {
                    GameControl.control.EventSessionData.Add(eventData.EventDataList[i]);
                }

                // Only the first entry's eventId is compared with the stored one; when it differs,
                // the new id is recorded and resetEventData is called.
                if (GameControl.control.EventSessionData[0].eventId != GameControl.control.eventLastId)
                {
                    GameControl.control.eventLastId = GameControl.control.EventSessionData[0].eventId;
                    GameControl.control.resetEventData();
                }
            }
        }
        else if (useOfflineData)
        {
            // load into session class
            EventFile eventData = EventFile.Load();
            // Offline, the list is only rebuilt when its count differs from the file's, so
            // same-length data already in memory is kept as is.
            if (GameControl.control.EventSessionData.Count != eventData.EventDataList.Count)
            {
                GameControl.control.EventSessionData.Clear();
                for (int i = 0; i < eventData.EventDataList.Count; i++)
                {
                    GameControl.control.EventSessionData.Add(eventData.EventDataList[i]);
                }
            }

            // Indexing entry 0 needs at least one event entry; an empty list throws
            // ArgumentOutOfRangeException.
            if (GameControl.control.EventSessionData[0].eventId != GameControl.control.eventLastId)
            {
                GameControl.control.eventLastId = GameControl.control.EventSessionData[0].eventId;
                GameControl.control.resetEventData();
            }
        }
        else
            yield return null;
    }

    public IEnumerator WWWGetEventHighscores()
    {
        // Create the form for requesting event high scores
        WWWForm formData = new WWWForm();
        formData.AddField("submit", "submit");
        formData.AddField("request", "eventHighscores");
        formData.AddField("deviceid", GameControl.control.idDevice);

        if (Active)
        {
            // Post form and wait for generic create event return
            WWW wwwReturn = new WWW("https://" + siteURL, formData);
            yield return wwwReturn;

            if (!string.IsNullOrEmpty(wwwReturn.error))
            {
                // if is was an error
                Debug.Log(wwwReturn.error);
            }
            else
            {
                Debug.Log("Event High Scores Retrieved:" + wwwReturn.text);
                // The reply is expected as at least 19 comma-separated integers: 9 tier cut-offs
                // followed by 10 scores. Fewer tokens make the indexing throw, and a non-numeric
                // token makes int.Parse throw.
                string[] returnString = wwwReturn.text.Split(',');

                GameControl.control.eventHighscores.Clear();
                for (int i = 0; i < 9; i++)
                {
                    // eventTiers[0] receives the first token, which getTierRanking treats as the
                    // Tier 10 threshold.
                    GameControl.control.eventTiers[i] = int.Parse(returnString[i]);
                }
                for (int i = 9; i < 9 + 10; i++)
                {
                    // The 10 scores are appended in reply order with no sorting here.
                    GameControl.control.eventHighscores.Add(int.Parse(returnString[i]));
                }
            }
        }
        else if (useOfflineData)
        {
            // load local copy
            HighscoreFile eventScores = HighscoreFile.Load();
            GameControl.control.eventHighscores.Clear();
            for (int i = 0; i < eventScores.HighscoreDataList.Count; i++)
            {
                GameControl.control.eventHighscores.Add(eventScores.HighscoreDataList[i].score);
            }

            // Sort then Reverse leaves the scores highest first; CalculateTiers re-sorts them
            // ascending and reverses again, so they end descending.
            GameControl.control.eventHighscores.Sort();
            GameControl.control.eventHighscores.Reverse();
            CalculateTiers();
        }
        else
            yield return null;
    }

    public IEnumerator WWWSendEvent()
    {
        // Create the form for sending the event score
        WWWForm formData = new WWWForm();
        formData.AddField("submit", "submit");
        formData.AddField("request", "eventSubmitscore");
        formData.AddField("score", GameControl.control.playerScore.ToString());
        formData.AddField("time", GameControl.control.elapsedTime.ToString());
        // Uses the same first event entry as the event fetch, so EventSessionData must already
        // hold at least one entry.
        formData.AddField("eventid", GameControl.control.EventSessionData[0].eventId.ToString());
        formData.AddField("playername", GameControl.control.playerName);
        formData.AddField("deviceid", GameControl.control.idDevice);
        formData.AddField("deviceos", SystemInfo.operatingSystem);
        formData.AddField("devicemodel", SystemInfo.deviceModel);
        formData.AddField("localtime", System.DateTime.Now.ToString());
 
        if (Active)
        {
            // Post form and wait for return
            WWW wwwReturn = new WWW("https://" + siteURL, formData);
            yield return wwwReturn;

            if (!string.IsNullOrEmpty(wwwReturn.error))
            {
                Debug.Log(wwwReturn.error);
            }
            else
            {
                Debug.Log("Connection Successful: " + wwwReturn.text);
            }
        }
        else
            yield return null;
    }

    /// <summary>
    /// Walks the nine cut-offs from highest to lowest and returns the first tier whose threshold
    /// the stored event high score reaches, writing the matching number into eventRank as a side
    /// effect. With cut-offs 900, 800 and so on down to 100, a score of 850 fails 900 and passes
    /// 800, giving Tier 9. A score of 50 gives Tier 1, and a score of 0 or below gives Unranked
    /// with rank 0.
    /// </summary>
    public string getTierRanking()
    {
        float score = GameControl.control.eventHighscore;
        string tierRanking;

        // The first threshold reached wins, so the checks depend on eventTiers running from
        // highest to lowest.
        if (score >= GameControl.control.eventTiers[0])
        {
            tierRanking = "Tier 10";
            GameControl.control.eventRank = 10;
        }
        else if (score >= GameControl.control.eventTiers[1])
        {
            tierRanking = "Tier 9";
            GameControl.control.eventRank = 9;
        }
        else if (score >= GameControl.control.eventTiers[2])
        {
            tierRanking = "Tier 8";
            GameControl.control.eventRank = 8;
        }
        else if (score >= GameControl.control.eventTiers[3])
        {
            tierRanking = "Tier 7";
            GameControl.control.eventRank = 7;
        }
        else if (score >= GameControl.control.eventTiers[4])
        {
            tierRanking = "Tier 6";
            GameControl.control.eventRank = 6;
        }
        else if (score >= GameControl.control.eventTiers[5])
        {
            tierRanking = "Tier 5";
            GameControl.control.eventRank = 5;
        }
        else if (score >= GameControl.control.eventTiers[6])
        {
            tierRanking = "Tier 4";
            GameControl.control.eventRank = 4;
        }
        else if (score >= GameControl.control.eventTiers[7])
        {
            tierRanking = "Tier 3";
            GameControl.control.eventRank = 3;
        }
        else if (score >= GameControl.control.eventTiers[8])
        {
            tierRanking = "Tier 2";
            GameControl.control.eventRank = 2;
        }
        else if (score > 0)
        {
            tierRanking = "Tier 1";
            GameControl.control.eventRank = 1;
        }
        else
        {
            tierRanking = "Unranked";
            GameControl.control.eventRank = 0;
        }

        return tierRanking;
    }

    public void CalculateTiers()
    {
        // Index 0 gets the 90th percentile and each later index ten points lower, down to the 10th
        // at index 8, so the cut-offs run from highest to lowest.
        GameControl.control.eventTiers[0] = Mathf.RoundToInt(Percentile(GameControl.control.eventHighscores, 0.9f));
        GameControl.control.eventTiers[1] = Mathf.RoundToInt(Percentile(GameControl.control.eventHighscores, 0.8f));
        GameControl.control.eventTiers[2] = Mathf.RoundToInt(Percentile(GameControl.control.eventHighscores, 0.7f));
        GameControl.control.eventTiers[3] = Mathf.RoundToInt(Percentile(GameControl.control.eventHighscores, 0.6f));
        GameControl.control.eventTiers[4] = Mathf.RoundToInt(Percentile(GameControl.control.eventHighscores, 0.5f));
        GameControl.control.eventTiers[5] = Mathf.RoundToInt(Percentile(GameControl.control.eventHighscores, 0.4f));
        GameControl.control.eventTiers[6] = Mathf.RoundToInt(Percentile(GameControl.control.eventHighscores, 0.3f));
        GameControl.control.eventTiers[7] = Mathf.RoundToInt(Percentile(GameControl.control.eventHighscores, 0.2f));
        GameControl.control.eventTiers[8] = Mathf.RoundToInt(Percentile(GameControl.control.eventHighscores, 0.1f));
        // Percentile leaves the list sorted ascending, so this reversal puts the scores back
        // highest first.
        GameControl.control.eventHighscores.Reverse();
    }

    /// <summary>
    /// Returns the value at a fraction between 0 and 1 of the sorted data, interpolating linearly
    /// between the two neighbouring ranks. It sorts the caller's list in place, and an empty list
    /// throws on indexing.
    /// </summary>
    public float Percentile(List<int> dataArray, float percentile)
    {
        dataArray.Sort();
 
        int length = dataArray.Count;
        // r is a 1-based rank: with 5 scores and 0.9, r = 4 * 0.9 + 1 = 4.6, so rank 4 and
        // fraction 0.6 give data[3] + 0.6 * (data[4] - data[3]).
        float r = ((length - 1) * percentile) + 1;
 
        // r is exactly 1 for a single score or a fraction of 0, and equals the count for a
        // fraction of 1; those ends return the smallest or largest value without reading a
        // neighbour.
        if (r == 1)
        {
            return dataArray[0];
        }
        else if (r == length)
        {
            return dataArray[length - 1];
        }
        else
        {
            int rank = (int)r;
            float fraction = r - rank;
            return dataArray[rank - 1] + (fraction * (dataArray[rank] - dataArray[rank - 1]));
        }
    }
}
