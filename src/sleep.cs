using UnityEngine;

public class sleep : MonoBehaviour {
    Rigidbody rb;
	// Use this for initialization
	void Start () {
        rb = GetComponent<Rigidbody>();
        rb.sleepThreshold = 1.0f;
        // Sleep is forced again every frame, so the body stays at rest even after contacts wake
        // it.
        rb.Sleep();
        
	}
	
	// Update is called once per frame
	void Update () {
        rb.Sleep();
    }
}
