/*
 * Runs a breakable crate that reacts to trigger entries from objects tagged "LauncherObject". Each
 * hit plays a pitch-varied impact sound and removes one HP. When HP reaches zero, the side
 * rigidbodies are made dynamic and blown apart together with explosionSource. The crate then adds
 * score and a hit count, may spawn a scaled effect, may disable its NavMeshObstacle, and destroys
 * itself three seconds later if destroyAfterBreak is set.
 */
using System.Collections;
using UnityEngine;

public class crate_explosion : MonoBehaviour {
	AudioSource aSource;

	public AudioClip[] soundFx;
	
	public Rigidbody[] crateSides;
	public Rigidbody explosionSource;
	
	public float currentHP;
	public float totalHP = 2f;
	
	public bool destroyAfterBreak = true;
	private bool killFlag;
	
	public string pointValue = "cabinet_door";
	public float exPower = 50000f;
	public float exRadius = 1000f;
	public float exUpforce;
	
	public GameObject ChaosPointFX;
	public bool removeObstacle;
	public float ChaosPointScale = 2;

	private UnityEngine.AI.NavMeshObstacle navMO;

	private void Start() {
		currentHP = totalHP;
		
		for(int i = 0; i < crateSides.Length; i++) {
			// Each entry is replaced with the Rigidbody on the same object, so every slot must
			// already be assigned.
			crateSides[i] = crateSides[i].GetComponent<Rigidbody>();
		}
		
		explosionSource = explosionSource.GetComponent<Rigidbody>();
		
		aSource = GetComponent<AudioSource>();
		
		if(removeObstacle) {
			// navMO is fetched only when removeObstacle is set, and it is read only under the same
			// flag.
			navMO = GetComponent<UnityEngine.AI.NavMeshObstacle>();
		}
	}
	
	private void OnTriggerEnter(Collider collision) {
		
		// The name checks below depend on Unity adding "(Clone)" to instantiated objects' names.
		if(collision.gameObject.tag == "LauncherObject" && currentHP > 0) {
			// LOWER HP AMOUNT BASED ON DAMAGE
			if(collision.transform.name == "Fork(Clone)") {
				aSource.pitch = Random.Range(2f ,2.4f);
				aSource.PlayOneShot(soundFx[0]);
			} else {
				aSource.pitch = Random.Range(0.8f, 1.2f);
				aSource.PlayOneShot(soundFx[0]);
			}
			// With totalHP 2 a fork needs two hits (2 → 1 → 0), while a bowl drops HP to 2 - 1 -
			// 1000 = -999 in one hit.
			currentHP--;
			
			if(collision.transform.name == "Bowl(Clone)") {
				currentHP = currentHP - 1000f;
			}
			
			// SET THE EPICENTER OFFSET
			Vector3 exOffset = new Vector3(0f,0.5f,0f);
			
			//EXPLODE CRATE WHEN HP REACHES 0
			if(currentHP <= 0 && !killFlag) {
				// Setting killFlag first keeps the explosion and scoring to a single run, even
				// though HP can go further below zero.
				killFlag = true;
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
				
				GameControl.control.playerHitType[1]++;
				GameControl.control.increaseScore(pointValue, true);

				if(ChaosPointFX) { 
					Quaternion spawnRotation = Quaternion.Euler(0 , 180 , 0);
					// The effect spawns at the crate's position, turned 180° about y. It is scaled
					// by ChaosPointScale and removed after 1.5 s.
					Vector3 spawnPosition = GetComponent<Collider>().transform.position;
					GameObject fx = Instantiate(ChaosPointFX, spawnPosition, spawnRotation);
					fx.transform.localScale = fx.transform.localScale * ChaosPointScale;
					Destroy(fx, 1.5f);
				}
				
				if(removeObstacle) {
					navMO.enabled = false;
				}
				
				if (destroyAfterBreak) {
					StartCoroutine(destroyme(3f));
				}
			}
		}
    }
	
	private IEnumerator destroyme(float time) {
		yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
}
