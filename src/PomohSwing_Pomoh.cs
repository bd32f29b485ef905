/*
 * Reacts to the first launcher object entering the character's trigger by spawning an optional
 * enlarged hit effect, removed after 1.5 s, then telling PomohSwing to knock the character off.
 */
using UnityEngine;

public class PomohSwing_Pomoh : MonoBehaviour
{
	public PomohSwing PomohSwing;

	private bool pomohHit;

	public GameObject hitParticleFX2;
	public float ChaosPointScale = 2;

    // Start is called before the first frame update
    void Start()
    {
        
    }

	private void OnTriggerEnter(Collider other) 
	{
		//Collision Handling
		if(!pomohHit && other.gameObject.CompareTag("LauncherObject"))
		{
			pomohHit = true;

			//Chaos Point of Effect
			if (hitParticleFX2)
			{
				Quaternion rot = Quaternion.Euler(0, 180, 0);
				Vector3 pos = this.transform.position;

				GameObject hitParticleFX2b = Instantiate(hitParticleFX2, pos, rot);
				hitParticleFX2b.transform.localScale = hitParticleFX2b.transform.localScale * ChaosPointScale;
				
				Destroy(hitParticleFX2b, 1.5f);
			}

			PomohSwing.PomohColliderAction();
		}
	}
}
