/*
 * Scripts a pot-and-cat scene in step with ComingSoon_CatWalk. Start finds the current level from
 * the scene name when none is set, starts background track 5 with a volume fade, and runs the
 * opening pot sequence. That sequence pauses the cat agent and ends by setting cat stage 1. Update
 * then polls the shared static ComingSoon_CatWalk.catStage: stage 6 shows the fire, and stage 7
 * starts the lid-popping sequence once. The lid-popping sequence launches the lid and Tom with
 * physics forces and sets cat stage 8.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class ComingSoon_Pot : MonoBehaviour {
    public Animator animPot;

    public Animator animCat;
    public Animation potShake;

    public NavMeshAgent agentCat;
    public GameObject fire;

    public Rigidbody lid;
    public bool fireStarted;
    public bool launchLid;
    AudioSource aSource;
    public AudioClip fxLidPop;
    public AudioClip fxTomYeow;
    public int potStage;

    public GameObject Tom;

    void Start() {
        string sceneName = SceneManager.GetActiveScene().name;
        // A negative currentLevel means no level is set, so the first levelList entry whose scene
        // name matches the active scene supplies the index; with no match it stays unchanged.
        if (GameControl.control.currentLevel < 0) {
            for (int i = 0; i < ScreenManager.control.levelList.Count; i++) {
                if (ScreenManager.control.levelList[i].levelSceneName == sceneName) {
                    GameControl.control.currentLevel = i;
                    break;
                }
            }
        }

        GameControl.control.currentTrack = 5;
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();

        StartCoroutine(GameControl.control.audioVolumeUp(.75f, 4));
        GameControl.control.bgmSource.pitch = 1f;

        potStage = 0;

        animPot = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();
        StartCoroutine(startme());
    }

    void Update() {
        // catStage is checked every frame, so stage 6 keeps setting the fire active, and stage 7
        // needs fireStarted so the second sequence starts only once while Update keeps seeing 7.
        if (ComingSoon_CatWalk.catStage == 6) {
            fire.SetActive(true);
        }
        else if (ComingSoon_CatWalk.catStage == 7) {
            if (!fireStarted) {
                fireStarted = true;
                StartCoroutine(startme_two());
            }
        }
    }

    void idleme() {
        animPot.Play("Pot Idle");
    }

    /// <summary>
    /// Each call moves the lid toward (0, 10, 0) by deltaTime * 10 of the remaining distance, about
    /// a sixth per frame at 60 fps, and clears launchLid once the lid is above y 9.
    /// </summary>
    void runLaunchLid() {
        Vector3 desiredPosition = new Vector3(0, 10, 0);

        if (lid.transform.position.y > 9) {
            launchLid = false;
        }
        else {
            lid.transform.position = Vector3.Lerp(lid.transform.position, desiredPosition, Time.deltaTime * 10);
        }
    }

    IEnumerator startme() {
        potStage = 1;
        yield return new WaitForSeconds(1f);
        animPot.Play("Pot Shake");
        yield return new WaitForSeconds(2f);
        animPot.Play("Pot Peek 1");
        yield return new WaitForSeconds(1f);
        animPot.Play("Pot Peek 2");
        yield return new WaitForSeconds(1f);
        animPot.Play("Pot Peek 3");

        // The agent is halted while the cat plays LookLeft and resumed when Walk starts, so the
        // cat stands still during the one-second look.
        agentCat.isStopped = true;
        animCat.Play("LookLeft");

        yield return new WaitForSeconds(1f);
        animPot.Play("Pot Shake");
        animCat.Play("Walk");

        agentCat.isStopped = false;
        yield return new WaitForSeconds(1f);
        // Setting cat stage 1 hands control to the cat script once the opening has run for about 6
        // seconds.
        ComingSoon_CatWalk.nextCatStage(1);
    }

    IEnumerator startme_two() {
        potStage = 2;
        yield return new WaitForSeconds(1.2f);
        // Layer -1 and normalized time 0 restart Pot Shake from its beginning on each call. The
        // waits shrink from 1.2 s to 0.3 s, so the shakes come faster, and the lid pops 4.6 s
        // after the sequence starts.
        animPot.Play("Pot Shake", -1, 0);
        yield return new WaitForSeconds(1f);
        animPot.Play("Pot Shake", -1, 0);
        yield return new WaitForSeconds(0.8f);
        animPot.Play("Pot Shake", -1, 0);
        yield return new WaitForSeconds(0.6f);
        animPot.Play("Pot Shake", -1, 0);
        yield return new WaitForSeconds(0.4f);
        animPot.Play("Pot Shake", -1, 0);
        yield return new WaitForSeconds(0.3f);
        animPot.Play("Pot Shake");
        yield return new WaitForSeconds(0.3f);
        animPot.Play("Pot Idle");
        // Disabling the Animator stops it from posing the pot, and clearing isKinematic hands the
        // lid to physics before the upward force is applied.
        animPot.enabled = false;

        lid.isKinematic = false;
        aSource.PlayOneShot(fxLidPop);

        lid.AddForce(Vector3.up * 1000);
        yield return new WaitForSeconds(.5f);
        aSource.PlayOneShot(fxTomYeow);

        Tom.GetComponent<Rigidbody>().isKinematic = false;
        Vector3 launchVector = new Vector3(100, 500, 0);
        // Tom is launched half a second after the lid pops, up and along +x, once its Rigidbody is
        // made dynamic.
        Tom.GetComponent<Rigidbody>().AddForce(launchVector);

        ComingSoon_CatWalk.nextCatStage(8);
    }
}
