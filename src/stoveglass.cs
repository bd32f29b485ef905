/*
 * Reacts to the first trigger entry by an object tagged LauncherObject: it counts the hit, adds
 * score, plays a random clip, shows a damage decal and, if assigned, spawns scaled particles.
 */
using UnityEngine;

public class stoveglass : MonoBehaviour {

	public GameObject damageDecal;

	// sound efx
	public AudioClip[] soundFx;
	private AudioSource aSource;
	public bool objectHit = false;
	public GameObject ChaosPointFX; // Chaos Effect
	public float ChaosPointScale = 2f;
	public string pointValue = "basic_object";

	void Start (){
		aSource = GetComponent<AudioSource>();
	}

	void OnTriggerEnter(Collider collider) {
		if(collider.gameObject.tag=="LauncherObject"){
			// objectHit latches on the first hit, so later entries score nothing.
			if(!objectHit){
                objectHit = true;
                GameControl.control.playerHitType[1]++;
				
				GameControl.control.increaseScore(pointValue,true);
				
				// play random sound fx
				aSource.PlayOneShot(soundFx[Random.Range(0,soundFx.Length)]);
				
				// active damage decal;
				damageDecal.SetActive(true);

				if(ChaosPointFX){
					Quaternion ROT = Quaternion.Euler(0f, 180f, 0f);
					Vector3 POS = collider.transform.position;
					GameObject Particles = Instantiate(ChaosPointFX,POS,ROT);
					// With the default scale of 2, a unit-scale prefab becomes 2 units; it is
					// destroyed after 1.5 seconds.
					Particles.transform.localScale = Particles.transform.localScale * ChaosPointScale;
					Destroy(Particles,1.5f);
				}
			}
		}
	}
}
