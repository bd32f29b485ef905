using System.Collections;
using UnityEngine;

/// <summary>
/// Menu crate. A click blows it apart, then after startDelay it calls ScreenManager.toIntro and
/// destroys itself 1 s later.
/// </summary>
public class crate_explosion_menu : MonoBehaviour {
	AudioSource aSource;

	public AudioClip[] soundFx;
	
	public Rigidbody[] crateSides;
	public Rigidbody explosionSource;
	
	public bool destroyAfterBreak = true;
	
	public string pointValue = "cabinet_door";
	public float exPower = 5000f;
	public float exRadius = 100f;
	public float exUpforce;
	
	GameObject manager;
	public float startDelay = 0.5f;
	
	public GameObject[] messageCanvas;
	private bool activeMessageCanvas;

	private void Start() {
		for(int i = 0; i < crateSides.Length; i++) {
			crateSides[i] = crateSides[i].GetComponent<Rigidbody>();
		}
		
		explosionSource = explosionSource.GetComponent<Rigidbody>();
		
		aSource = GetComponent<AudioSource>();
	}
	
	void OnMouseDown() {
		
		//Dont respond to mouse down since lock / s are active
		activeMessageCanvas = false;
		
		// Any active canvas in messageCanvas blocks the click.
		for(int i = 0; i < messageCanvas.Length; i++) {
			
			if(messageCanvas[i].activeInHierarchy) {
				activeMessageCanvas = true;
			}
		}
		
		//Run is notlocked and no active messages are present
		if(!GameControl.control.buttonLock && !activeMessageCanvas) {
			// The lock is set here so later clicks are ignored, and this script never clears it.
			GameControl.control.buttonLock = true;

			// SET THE EPICENTER OFFSET
			Vector3 exOffset = new Vector3(0f,2f,0f);
				// The offset is taken from the crate's own position.
				aSource.PlayOneShot(soundFx[1]);
				
			//Explode outer sides of crate
			for(int i = 0; i < crateSides.Length; i++) {
				crateSides[i].useGravity = true;
				crateSides[i].isKinematic = false;
					
				//Offsetting the explosion only on the outer sides so the targets arent affected
				explosionSource.isKinematic = false;
				crateSides[i].AddExplosionForce(exPower, transform.position + exOffset, exRadius, exUpforce);
			}
			
			//Explode inner sides of crate
			explosionSource.AddExplosionForce(exPower, transform.position + exOffset, exRadius, exUpforce);

			// With destroyAfterBreak off, toIntro is never called from here.
			if (destroyAfterBreak) {
				StartCoroutine(destroyme(startDelay));
			}
		}
	}
	
	private IEnumerator destroyme(float time) {
		
		yield return new WaitForSeconds(time);
		
		//Start the game
		manager = GameObject.Find("ScreenManager");
		manager.GetComponent<ScreenManager>().toIntro();
		
		yield return new WaitForSeconds(1);
        Destroy(this.gameObject);
    }
}
