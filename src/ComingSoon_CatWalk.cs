using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The cat's walk in the coming-soon scene, in stages. Stage 0 walks in to wayPoints[0] until
/// ComingSoon_Pot starts stage 1. Stages 1 to 5 each walk to wayPoints[stage] and move on at
/// arrival (a stage without a waypoint is passed at once). Stage 6 stops at the stove, which lights
/// the fire, and after fireDelay stage 7 sets off the pot. ComingSoon_Pot sets stage 8 after the
/// lid pops, and the cat walks back to wayPoints[0].
/// </summary>
public class ComingSoon_CatWalk : MonoBehaviour {
    public static int catStage;

    public Transform[] wayPoints;
    public float fireDelay = 2f;

    NavMeshAgent agent;
    Animator anim;
    int stageStarted = -1;

    void Start() {
        catStage = 0;
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
    }

    public static void nextCatStage(int stage) {
        catStage = stage;
    }

    void Update() {
        if (catStage != stageStarted) {
            stageStarted = catStage;
            startStage();
        }
        else if (catStage >= 1 && catStage <= 5 && !agent.pathPending && agent.remainingDistance < 0.5f) {
            nextCatStage(catStage + 1);
        }
    }

    void startStage() {
        if (catStage <= 5) {
            if (catStage < wayPoints.Length) {
                agent.destination = wayPoints[catStage].position;
            }
            else if (catStage > 0) {
                nextCatStage(catStage + 1);
            }
        }
        else if (catStage == 6) {
            agent.isStopped = true;
            anim.Play("LookLeft");
            StartCoroutine(lightFire());
        }
        else if (catStage == 8) {
            agent.isStopped = false;
            anim.Play("Walk");
            if (wayPoints.Length > 0) {
                agent.destination = wayPoints[0].position;
            }
        }
    }

    IEnumerator lightFire() {
        yield return new WaitForSeconds(fireDelay);
        nextCatStage(7);
    }
}
