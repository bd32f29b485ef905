/*
 * Spawns spawnCount copies of prefabObject one unit above this object, each turned 180 degrees
 * about Y and given these wayPoints through its TomBaseScript. spawnInitialDelay applies only
 * while count still equals spawnCount. Each call then waits spawnTimer and starts the next with
 * one fewer. A spawnCount of zero still spawns one, since the count is checked after spawning.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI; public class BreakWallSpawn : MonoBehaviour {
    public GameObject prefabObject;
    public int spawnCount=1;
    public float spawnInitialDelay = 0.0f;
    public float spawnTimer = 1f;
public Transform[] wayPoints;
    public TomBaseScript TomBaseScript;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(spawnPrefab(spawnCount));
    }

    // Update is called once per frame
    void Update()
    {
    }

    private IEnumerator spawnPrefab(int count)
    {
        if (count == spawnCount) { 
        yield return new WaitForSeconds(spawnInitialDelay);
                }
        count = count - 1;
        Vector3 thisPosition = this.transform.position + new Vector3(0,1f,0);

        GameObject currentModel = Instantiate(prefabObject, thisPosition, Quaternion.identity);
        currentModel.transform.rotation = Quaternion.Euler(0, 180, 0);
        currentModel.GetComponent<TomBaseScript>().wayPoints = wayPoints;

        yield return new WaitForSeconds(spawnTimer);

        if (count > 0) { 
        StartCoroutine(spawnPrefab(count));}
    }

}
