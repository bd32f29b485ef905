/*
 * Reacts to the first launcher object entering the lamp's trigger by spawning an optional effect,
 * enlarged by ChaosPointScale and removed after 1.5 s, then telling PomohSwing to release the
 * lamp.
 */
using UnityEngine;

public class PomohSwing_Lamp : MonoBehaviour
{
	public PomohSwing PomohSwing;

	private bool lampHit;

    public GameObject ChaosPointFX;
	public float ChaosPointScale = 2;

    // Start is called before the first frame update
    void Start()
    {
        
    }

	private void OnTriggerEnter(Collider other) 
	{
		//Collision Handling
		if(!lampHit && other.gameObject.CompareTag("LauncherObject"))
		{
			lampHit = true;

			//Chaos Point of Effect
			if (ChaosPointFX)
			{
				Quaternion rot = Quaternion.Euler(0, 180, 0);
				Vector3 pos = this.transform.position;

				GameObject ChaosPointFXb = Instantiate(ChaosPointFX, pos, rot);
				ChaosPointFXb.transform.localScale = ChaosPointFXb.transform.localScale * ChaosPointScale;
				
				Destroy(ChaosPointFXb, 1.5f);
			}

			PomohSwing.LampColliderAction();
		}
	}
}
