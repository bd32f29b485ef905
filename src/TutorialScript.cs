/*
 * Runs a scripted tutorial level. On start it records the current level in session and save data,
 * starts background music, then steps through numbered tutorial steps. Each step is a
 * sequenceIndex coroutine that shows text typed by AutoText, toggles entries of objectList, and
 * then either arms the continue button through activateButton or waits for gameplay events. A step
 * can be advanced in three ways: runButton (the button, or any click in Update while
 * waitingForUser), MyCollisionEnter for target hits in steps 5 and 7, and actionWeaponButtonPress
 * in step 6. The fields currentSequence, nextSequence, waitingForUser, waitingForAction and
 * routineActive carry this state between the handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class TutorialScript : MonoBehaviour
{
    /// <summary>
    /// Pointer id passed to IsPointerOverGameObject, set every frame in Update: 0 (the first
    /// finger) when any touch exists, -1 (the mouse) otherwise.
    /// </summary>
    public int pointerId;

    /// <summary>
    /// currentSequence is the step that sequenceIndex last started; nextSequence is where the next
    /// advance goes, normally index + 1.
    /// </summary>
    public int currentSequence;
    public int nextSequence;

    string txt;
    public Text textBox;
    /// <summary>
    /// Total seconds for typing one message; AutoText spreads this evenly over the characters.
    /// </summary>
    public float typeDuration = 1.5f;
    /// <summary>
    /// Pause that AutoText makes after each '!' in place of the per-character delay.
    /// </summary>
    public float linebreakDuration;
    public float startDelay = 0.25f;

    /// <summary>
    /// Set by sequenceIndex to typeDuration + 0.5 normally and 0 in fast mode; it delays both the
    /// continue button and the clearing of routineActive.
    /// </summary>
    float buttonDelay;
    public GameObject buttonContinue;

    /// <summary>
    /// Coroutine handles kept so that Update and later steps can stop what is running; each one
    /// holds only the latest instance started.
    /// </summary>
    IEnumerator sequenceInst;
    IEnumerator textInst;
    IEnumerator buttonInst;

    /// <summary>
    /// True from the start of a step until buttonDelay has passed; a click in that window replays
    /// the step in fast mode.
    /// </summary>
    public bool routineActive;

    /// <summary>
    /// Set once the continue button is shown, so that any later click advances the step.
    /// </summary>
    public bool waitingForUser;

    /// <summary>
    /// Together with waitingForActionTotal, this counts the hits or weapon presses a step needs
    /// before it advances by itself.
    /// </summary>
    public bool waitingForAction;
    public int waitingForActionTotal;

    public AudioClip objectiveFX;

    /// <summary>
    /// Entries are addressed by fixed index in the steps: 1 and 2 go with the pause and score
    /// texts, 3 and 4 are bouncing prompts, 5–7 and 9 are animated by activateTarget, and 8 is
    /// shown after a delay.
    /// </summary>
    public GameObject[] objectList;
    public GameObject[] objectShots;
    Rigidbody currentShotRB;
    /// <summary>
    /// Launcher position captured in Start; launchReflectShot spawns and aims its shot from here.
    /// </summary>
    public Vector3 startPosition;
    public Transform objectlauncher;
    public GameObject autolaunchbutton;
    /// <summary>
    /// autolaunchActive turns true one second into step 7; autolaunched stops a second auto shot.
    /// </summary>
    bool autolaunchActive;
    bool autolaunched;

    public GameObject TomRun;

    // Start is called before the first frame update
    void Start()
    {
        //Set Current Level Details
        string currentLevelScene;
        // A negative currentLevel means no index is set yet, so the active scene's name is looked
        // up in levelList; if no entry matches, the index stays negative while the name is still
        // used below.
        if (GameControl.control.currentLevel < 0) //Set current level
        {
            currentLevelScene = SceneManager.GetActiveScene().name;
            for (int i=0; i<ScreenManager.control.levelList.Count; i++)
            {
                if (ScreenManager.control.levelList[i].levelSceneName == currentLevelScene)
                {
                    GameControl.control.currentLevel = i;
                    break;
                }
            }
        }
        else //Get current level name
        {
            // With an index already set, the scene name comes from levelList instead of the active
            // scene.
            currentLevelScene = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
        }
        GameControl.control.currentLevelName = currentLevelScene;

        //Load current level score
        bool sceneInList = false;
        // The loop does not break, so duplicate session entries with this name are all marked
        // unlocked.
        for (int i=0; i<GameControl.control.CurrentSessionData.Count; i++)
        {
            if (GameControl.control.CurrentSessionData[i].levelSceneName == currentLevelScene)
            {
                GameControl.control.CurrentSessionData[i].Unlocked = true;
                sceneInList = true;
            }
        }
        // A level reached for the first time gets a new unlocked entry, which means the FindIndex
        // below always finds a match.
        if (!sceneInList) //Add if not in list
        {
            SaveData newData = new SaveData();
            newData.Level = GameControl.control.currentLevel;
            newData.levelSceneName = currentLevelScene;
            newData.Unlocked = true;
            GameControl.control.CurrentSessionData.Add(newData);
        }

        //Save after update
        int currentSceneIndex = GameControl.control.CurrentSessionData.FindIndex(d => d.levelSceneName == currentLevelScene);
        int saveSceneIndex = 0;
        // The session entry and the save file's entry are both matched by scene name, and the
        // save's entry is replaced or appended.
        SaveFile SaveFileTemp = SaveFile.Load();
        // An empty save list skips the lookup and appends directly; otherwise a negative result
        // from getSceneIndex counts as not found.
        if (SaveFileTemp.SaveDataList.Count > 0)
        {
            saveSceneIndex = SaveFileTemp.getSceneIndex(currentLevelScene);
            if (saveSceneIndex >= 0) 
            {
                SaveFileTemp.SaveDataList[saveSceneIndex] = GameControl.control.CurrentSessionData[currentSceneIndex];
            }
            else
            {
                SaveFileTemp.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
            }
        }
        else
        {
            SaveFileTemp.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
        }
        // The save is written before the tutorial starts, so the level stays unlocked even if the
        // player quits partway.
        SaveFileTemp.Save();

         //Boss BGM
        GameControl.control.currentTrack = 2;
        // Track index 2 is loaded and played, and the volume ramp coroutine from GameControl runs
        // on this component.
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();
        StartCoroutine(GameControl.control.audioVolumeUp(0.5f, 4f));
        GameControl.control.bgmSource.pitch = 1f; //Set pitch back to normal

        //Start Sequence
        startPosition = objectlauncher.position;
        // The reference is stored so that Update can stop this step if the player taps while it is
        // typing.
        sequenceInst = sequenceIndex(0, false);
        StartCoroutine(sequenceInst);
    }

    // Update is called once per frame
    void Update()
    {
        //For UI touch raycasting
        if (Input.touchCount > 0) 
        {
            pointerId = 0;
        }
        else 
        {
            pointerId = -1;
        }

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) 
        {
            // Clicks are ignored while the time scale is 0.
            if (Time.timeScale != 0)
            {
                if (waitingForUser)
                {
                    // Over UI, a click advances unless the selected object is named PauseButton or
                    // ScreenshotButton, so those two work without skipping text; with nothing
                    // selected, or off the UI, the click advances.
                    if (EventSystem.current.IsPointerOverGameObject(pointerId))
                    {
                        //Just show text if clicking something else
                        if (EventSystem.current.currentSelectedGameObject != null) 
                        {
                            if (EventSystem.current.currentSelectedGameObject.name != "PauseButton" && EventSystem.current.currentSelectedGameObject.name != "ScreenshotButton")
                            {
                                runButton(nextSequence);
                            }
                        }
                        else
                        {
                            runButton(nextSequence);
                        }
                    }
                    else
                    {
                        runButton (nextSequence);
                    }
                }
                else if (routineActive)
                {
                    //Full text if tapped while typing
                    StopCoroutine(sequenceInst);
                    // All three coroutines are stopped so no half-typed text keeps appending to
                    // the box when the step is replayed.
                    StopCoroutine(textInst);
                    StopCoroutine(buttonInst);
                    routineActive = false;
                    // The same step is run again with fast set, which writes the full text at once
                    // and uses a button delay of 0.
                    sequenceInst = sequenceIndex(currentSequence, true);
                    StartCoroutine(sequenceInst);
                }
            }
        }
    }

    /// <summary>
    /// Sets up one tutorial step and then waits buttonDelay before clearing routineActive. Steps
    /// 0–4 advance by the continue button, steps 5–7 by gameplay actions, and step 8 ends the
    /// tutorial. A fast replay runs the whole case again, so its object toggles and target
    /// animations happen a second time.
    /// </summary>
    public IEnumerator sequenceIndex(int index, bool fast = false)
    {
        routineActive = true;
        currentSequence = index;
        nextSequence = index + 1;

        if (fast) 
        {
            buttonDelay = 0f;
        }
        else
        {
            buttonDelay = typeDuration + 0.5f;
        }

        switch (index)
        {
        case 0: 
            // Step 0 sets nextSequence to 3, so the button moves on to 3 and the pause and score
            // steps (1 and 2) run only if sequenceIndex is called with those indices.
            nextSequence = 3;
            textBox.text = string.Empty;
            txt = "Welcome to the practice kitchen Chef!";
            if (fast) 
            {
                textBox.text = txt;
            }
            else
            {
                textInst = AutoText(textBox, txt, typeDuration, linebreakDuration, startDelay);
                StartCoroutine(textInst);
            }
            // The target index is passed by value now, so the button keeps pointing at this step's
            // successor even if nextSequence changes later.
            buttonInst = activateButton(nextSequence, buttonDelay);
            StartCoroutine(buttonInst);
            break;                                                  
        case 1:
            //deactivate last
            StopCoroutine(textInst);
            StopCoroutine(buttonInst);
            // The box is cleared after the old coroutines are stopped, because AutoText appends to
            // whatever text is already there.
            textBox.text = string.Empty;

            //Pause
            objectList[1].SetActive(true);

            txt = "Press the \"PAUSE\" button to restart a level or go back to the menu screen.";
            if (fast) 
            {
                textBox.text = txt;
            }
            else
            {
                textInst = AutoText(textBox, txt, typeDuration, linebreakDuration, startDelay);
                StartCoroutine(textInst);
            }
            buttonInst = activateButton(nextSequence, buttonDelay);
            StartCoroutine(buttonInst);
            break;
        case 2:
            //deactivate last
            StopCoroutine(textInst);
            StopCoroutine(buttonInst);
            textBox.text = string.Empty;
            objectList[1].SetActive(false);

            //Score
            objectList[2].SetActive(true); 

            txt = "Your score is displayed here. It will increase as you play.";
            if (fast) 
            {
                textBox.text = txt;
            }
            else
            {
                textInst = AutoText(textBox, txt, typeDuration, linebreakDuration, startDelay);
                StartCoroutine(textInst);
            }
            buttonInst = activateButton(nextSequence, buttonDelay);
            StartCoroutine(buttonInst);
            break;

        case 3:
            //deactivate last
            StopCoroutine(textInst);
            StopCoroutine(buttonInst);
            textBox.text = string.Empty;
            objectList[2].SetActive(false);
            //Stop the Vegetables
            txt = "Stop the Vegetables by throwing whatever you have on hand at them.";
            if (fast) 
            {
                textBox.text = txt;
            }
            else
            {
                textInst = AutoText(textBox, txt, typeDuration, linebreakDuration, startDelay);
                StartCoroutine(textInst);
            }
            // Enemy 1
            StartCoroutine(activateTarget(5, "Raise"));
            buttonInst = activateButton(nextSequence, buttonDelay);
            StartCoroutine(buttonInst);
            break;
        case 4:
            buttonContinue.SetActive(false);
            //deactivate last
            StopCoroutine(textInst);
            textBox.text = string.Empty;
            objectList[4].SetActive(false);
            //Fork Weapon mode
            WeaponSwitch.Instance.weapon = new int[1];
            WeaponSwitch.Instance.weapon[0] = 1; //Fork Index
            WeaponSwitch.Instance.Animate();
            txt = "You are currently using the FORK.";
            if (fast) 
            {
                textBox.text = txt;
            }
            else
            {
                textInst = AutoText(textBox, txt, typeDuration, linebreakDuration, startDelay);
                StartCoroutine(textInst);
            }
            // The counters are reset so that a hit landing during this step does not count toward
            // the next one.
            waitingForAction = false;
            waitingForActionTotal = 0;
            buttonInst = activateButton(nextSequence, buttonDelay);
            StartCoroutine(buttonInst);
            break;
        case 5:
            buttonContinue.SetActive(false);
            //deactivate last
            StopCoroutine(textInst);
            textBox.text = string.Empty;
            objectList[3].SetActive(false);
            // After 0.2 s this sets gameStatus to 4 and applies the fork again, so shooting is
            // enabled only once the step is under way.
            StartCoroutine(buttonActivationDelay());

            objectList[4].SetActive(true);
            objectList[4].GetComponent<Animator>().Play("BounceLoop");

            txt = "Tap to throw the FORK. Clear the cans to reach the target!";
            if (fast) 
            {
                textBox.text = txt;
            }
            else
            {
                textInst = AutoText(textBox, txt, typeDuration, linebreakDuration, startDelay);
                StartCoroutine(textInst);
            }
            // No continue button is armed here; MyCollisionEnter advances to step 6 after one hit.
            waitingForAction = true;
            waitingForActionTotal = 1; 
            break;
        case 6:
            // The objective sound is skipped on fast replays, so it plays only once per step.
            if (!fast) SoundControl.control.playSoundFX(objectiveFX, 1);

            buttonContinue.SetActive(false);
            //deactivate last
            StopCoroutine(textInst);
            textBox.text = string.Empty;
            objectList[4].SetActive(false);

            //Change Weapon to LETTUCE
            WeaponSwitch.Instance.weapon = new int[1];
            // The lettuce is put in the list without calling Animate; the step waits for
            // actionWeaponButtonPress to move on.
            WeaponSwitch.Instance.weapon[0] = 2; //Lettuce Index
            objectList[3].SetActive(true);
            objectList[3].GetComponent<Animator>().Play("BounceLoop");

            txt = "Good Job! \nNow tap the weapon icon to switch to the LETTUCE.";
            if (fast) 
            {
                textBox.text = txt;
            }
            else
            {
                textInst = AutoText(textBox, txt, typeDuration, linebreakDuration, startDelay);
                StartCoroutine(textInst);
            }
            waitingForAction = true;
            waitingForActionTotal = 1;
            // After 1.5 s target 5 plays Lower, and after the one-second animDelay it is tagged
            // InactiveTarget.
            StartCoroutine(activateTarget(5, "Lower", 1.5f));
            break;
        case 7:
            buttonContinue.SetActive(false);
            //deactivate last
            StopCoroutine(textInst);
            textBox.text = string.Empty;
            objectList[3].SetActive(false);
            // Targets 7 and 6 rise 1 s and 1.2 s in, and their tags turn active immediately on
            // each Raise.
            StartCoroutine(activateTarget(6, "Raise", 1.2f));
            StartCoroutine(activateTarget(7, "Raise", 1f));
            autolaunchbutton.SetActive(true);
            // The auto-launch button is visible at once but tutorialAutoLaunch ignores presses
            // until this one-second delay ends.
            StartCoroutine(autoLaunchActiveDelay(1f)); //allow autolaunch after 1 sec

            StartCoroutine(delayObjectActivation(objectList[8], 1.7f));

            txt = "Aim for the right target and the LETTUCE will bounce to hit both.";
            if (fast) 
            {
                textBox.text = txt;
            }
            else
            {
                textInst = AutoText(textBox, txt, typeDuration, linebreakDuration, startDelay);
                StartCoroutine(textInst);
            }
            waitingForAction = true;
            // Two hits are needed, so MyCollisionEnter must be called twice before step 8 starts.
            waitingForActionTotal = 2;
            break;
        case 8:
            if (!fast) SoundControl.control.playSoundFX(objectiveFX, 1);

            autolaunchbutton.SetActive(false);
            buttonContinue.SetActive(false);
            //deactivate last
            StopCoroutine(textInst);
            textBox.text = string.Empty;
            objectList[8].SetActive(false);

            txt = "Great! \nYou are ready for the Salad Hunt!";
            if (fast) 
            {
                textBox.text = txt;
            }
            else
            {
                textInst = AutoText(textBox, txt, typeDuration, linebreakDuration, startDelay);
                StartCoroutine(textInst);
            }
            //Start
            StartCoroutine(activateTarget(9, "Lower", 1.5f));
            StartCoroutine(finishTutorial(2f));
            break;
        default:
            break;
        }

        // In fast mode buttonDelay is 0, so routineActive clears almost at once and further clicks
        // stop replaying the step.
        yield return new WaitForSeconds(buttonDelay);
        routineActive = false;
    }

    /// <summary>
    /// Waits, then replaces any earlier onClick listeners so that the button triggers only this
    /// step's target, and finally marks the tutorial as waiting for the user.
    /// </summary>
    IEnumerator activateButton(int index, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        buttonContinue.GetComponent<Button>().onClick.RemoveAllListeners();
        buttonContinue.GetComponent<Button>().onClick.AddListener(delegate {runButton(index);});
        buttonContinue.SetActive(true);

        waitingForUser = true;
        yield return null;
    }
    public void runButton(int index)
    {
        // waitingForUser is cleared first so that Update does not treat later clicks as another
        // advance while the next step types.
        waitingForUser = false;
        StartCoroutine(sequenceIndex(index, false));
        buttonContinue.SetActive(false);
    }

    /// <summary>
    /// Enables the Animator, plays anim and, for Raise, tags the first child ActiveTarget at once.
    /// After animDelay the Animator is disabled, leaving the object in its last pose, and any
    /// non-Raise animation tags the child InactiveTarget.
    /// </summary>
    IEnumerator activateTarget(int objIndex, string anim, float startDelay = 0f, float animDelay = 1f, float endDelay = 0f)
    {
        yield return new WaitForSeconds(startDelay);
        objectList[objIndex].GetComponent<Animator>().enabled = true;
        objectList[objIndex].GetComponent<Animator>().Play(anim);
        if (anim == "Raise") objectList[objIndex].transform.GetChild(0).gameObject.tag = "ActiveTarget";

        yield return new WaitForSeconds(animDelay);
        objectList[objIndex].GetComponent<Animator>().enabled = false;
        if (anim != "Raise") objectList[objIndex].transform.GetChild(0).gameObject.tag = "InactiveTarget";

        yield return new WaitForSeconds(endDelay);
    }

    IEnumerator AutoText(Text textElement, string text, float time, float linebreakDuration, float startDelay)
    {
        // The per-character delay comes from the length before replacement. For example, "Welcome
        // to the practice kitchen Chef!" has 37 characters, so 1.5 s gives about 0.04 s each, with
        // a linebreakDuration pause after the final '!'.
        float characterDelay = time/text.Length;
        text = text.Replace("\\n", "\n");

        yield return new WaitForSeconds(startDelay);
        //Type the text
        for (int i = 0; i < text.Length; i++)
        {
            // Characters are appended one at a time, so the caller must clear the box first.
            textElement.text += text[i];
            if (text[i] == '!')
            {
                yield return new WaitForSeconds(linebreakDuration);
            }
            else
            {
                yield return new WaitForSeconds(characterDelay);
            }
        }
        yield break;
    }

    /// <summary>
    /// After startDelay it sets gameStatus to 1 and availableTargets to 0, then one second later
    /// activates TomRun.
    /// </summary>
    IEnumerator finishTutorial(float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        //Set game status to playing
        GameControl.control.gameStatus = 1;

        //Control - Set Available Targets to 0
        GameControl.control.availableTargets = 0;

        //Salad Day
        yield return new WaitForSeconds(1);
        TomRun.SetActive(true);
            
        yield return null;
    }

    public void tutorialAutoLaunch() 
    {
        // This fires only once, and only after autoLaunchActiveDelay has run; the button is hidden
        // two seconds later through Invoke by method name.
        if (autolaunchActive == true && autolaunched == false)
        {
            autolaunchActive = false;
            autolaunched = true;
            launchReflectShot();
            Invoke("deactivateAutoLaunchButton", 2);
        }
    }
    public void deactivateAutoLaunchButton()
    {
        autolaunchbutton.SetActive(false);
    }

    IEnumerator autoLaunchActiveDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        autolaunchActive = true;
    }

    IEnumerator buttonActivationDelay()
    {
        yield return new WaitForSeconds(0.2f);
        //Set game status to Tutorial
        GameControl.control.gameStatus = 4;

        //Fork Weapon mode
        WeaponSwitch.Instance.weapon = new int[1];
        WeaponSwitch.Instance.weapon[0] = 1; //Fork Index
        WeaponSwitch.Instance.Animate();
    }

    IEnumerator delayObjectActivation(GameObject myObj, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);
        myObj.SetActive(true);
        myObj.GetComponent<Animator>().Play("BounceLoop");
    }

    void launchReflectShot()
    {
        // The auto shot counts toward the player's shot totals like a manual one.
        GameControl.control.playerShots += 1;
        GameControl.control.playerShotType[1] += 1; //Increment SaladLauncher Shots for Score

        // Get shot settings from weapon switch class scriptObj
        int indexFirst = 1;

        //Get Tap Vector
        Vector3 forceDirection = Vector3.zero;

        // The aim point is fixed, and the direction is normalized so that the force magnitude
        // alone sets the launch strength.
        Vector3 tapPosition = new Vector3(6.5f, 17f, -7f); //Aim at Reflect Target
        forceDirection = (tapPosition - startPosition).normalized;

        //Spawn the Object Shot
        GameObject myObj = Instantiate(objectShots[indexFirst], startPosition, Quaternion.identity);
        myObj.transform.parent = this.transform;

        //Rotation
        Vector3 distance = tapPosition - myObj.transform.position;
        // The shot is first faced toward the aim point, then turned about its own up and right
        // axes.
        myObj.transform.rotation = Quaternion.LookRotation(distance);
        myObj.transform.rotation = myObj.transform.rotation * Quaternion.AngleAxis(270, Vector3.up);
        myObj.transform.rotation = myObj.transform.rotation * Quaternion.AngleAxis(90, Vector3.right);

        //Apply force to object shot rigidbody aimed at tap position
        currentShotRB = myObj.GetComponent<Rigidbody>();
        // Gravity is off so the shot flies straight; AddForce uses the default force mode,
        // applying 18000 along the direction for one physics step.
        currentShotRB.useGravity = false;
        currentShotRB.AddForce(forceDirection * 18000);
    }

    public void MyCollisionEnter()
    {
        // Each hit on a target counts down the hits that steps 5 and 7 wait for. Other steps
        // ignore it.
        if (waitingForAction && (currentSequence == 5 || currentSequence == 7))
        {
            waitingForActionTotal -= 1;
            // Example: step 7 sets the total to 2, so the first hit leaves 1 and the second
            // reaches 0 and starts step 8; later hits are ignored because waitingForAction is then
            // false.
            if (waitingForActionTotal == 0)
            {
                waitingForAction = false;
                sequenceInst = sequenceIndex(nextSequence, false);
                StartCoroutine(sequenceInst);
            }
        }
    }  

    public void actionWeaponButtonPress()
    {
        // Only step 6 reacts to a weapon press; other steps ignore it even while waiting for an
        // action.
        if (waitingForAction)
        {
            switch (currentSequence)
            {
                case 6: //Select Lettuce
                    waitingForAction = false;
                    waitingForActionTotal -= 1;
                    sequenceInst = sequenceIndex(nextSequence, false);
                    StartCoroutine(sequenceInst);
                    break;
            }
        }
    }
}
