/*
 * Builds an end-of-session summary from GameControl.control.CurrentSessionData and types it
 * through AutoType_TMP on this object's TMP_Text. Ratings, KOs, the three attack counts and chaos
 * scores are summed over every entry except the last. The star maximum counts three for each of
 * those entries with levelType 0. Damage is chaos times 1.34, shown with thousands separators and
 * no decimals. Rank comes from stars over that maximum: 10 of 12 is about 0.83, so Sous Chef. With
 * no levelType 0 entries the ratio is NaN, which fails every test and gives Chef-in-Training.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;using UnityEngine.UI; public class AutoType_ComingSoon : MonoBehaviour { string text = string.Empty; public float typeDuration = 2.0f; public float linebreakDuration = 2.0f; public float startDelay = 1.0f; float starCount; int koCount; int throwCount; float chaosCount; int validStarCount;
	 // Use this for initialization
	void Start () {

        for (int i=0; i<(GameControl.control.CurrentSessionData.Count-1); i++)
        {if (GameControl.control.CurrentSessionData[i].levelType == 0) { validStarCount++; }
            starCount = starCount + GameControl.control.CurrentSessionData[i].Rating;
            koCount = koCount + GameControl.control.CurrentSessionData[i].HitsKO;
            throwCount = throwCount + (GameControl.control.CurrentSessionData[i].Attacks00 + GameControl.control.CurrentSessionData[i].Attacks01 + GameControl.control.CurrentSessionData[i].Attacks02);
            chaosCount = chaosCount + GameControl.control.CurrentSessionData[i].ChaosScore;        }
        text = "Stars:  "+ starCount +"/"+(validStarCount*3) + " \nVeggie KO Count:  " + koCount + " \nObjects Thrown:  " + throwCount + " \nKitchen Damage:  $" + string.Format("{0:n0}", (chaosCount*1.34)) + " \nRank:  ";
        if ((starCount/(validStarCount * 3))>0.9f) { text = text + "Chef de Cuisine"; } 
           else if ((starCount / (validStarCount * 3)) > 0.75f) { text = text + "Sous Chef"; }
        else if ((starCount / (validStarCount * 3)) > 0.6f) { text = text + "Line Chef"; }
        else { text = text + "Chef-in-Training"; }
        AutoType_TMP.TypeText(GetComponent<TMPro.TMP_Text>(), text, typeDuration, linebreakDuration, startDelay); 
    }

}
