using UnityEngine;

/// <summary>
/// Level boss bowl. Only while bowlActive, the first hit from layer 11 breaks it into its child
/// pieces and scores once.
/// </summary>
public class saladbowl : MonoBehaviour {

	public bool bowlExploded = false; // only break once.
	public bool bowlActive = false; // is the level boss active?
	public GameObject bowlObj; // the bowl.

	private Rigidbody bowlBody; // ref to the bowl

	private GameObject[] lettuceObjs; // the lettuce leaves that make up the bowl.

	public string pointType = "bowl"; // the type of point increase this gives.

	// sound efx
	public AudioClip[] soundFx;
	private AudioSource aSource;

	void Start (){
		bowlBody = bowlObj.GetComponent<Rigidbody>();
		// store down the children
		lettuceObjs = new GameObject[bowlObj.transform.childCount];
		// Children are cached here, so pieces parented to the bowl after Start are never released.
		for(int i=0;i<bowlObj.transform.childCount;i++){
			lettuceObjs[i] = bowlObj.transform.GetChild(i).gameObject;
		}
		aSource = GetComponent<AudioSource>();
	}

	void OnCollisionEnter(Collision collision){
		if(bowlActive){
			// if hit by the right object, break into parts
			if(collision.gameObject.layer==11){
				if(!bowlExploded){
					// Set before the effects so repeated collisions cannot score or play the sound
					// again.
					bowlExploded = true;
					// make it explode into parts
					for(int i=0;i<lettuceObjs.Length;i++){
						lettuceObjs[i].GetComponent<Rigidbody>().isKinematic = false;
						lettuceObjs[i].GetComponent<BoxCollider>().enabled = true;
						// The radius of 500 from the first contact point reaches every piece. The
						// bowl body below gets a radius of 10.
						lettuceObjs[i].GetComponent<Rigidbody>().AddExplosionForce(10f, collision.contacts[0].point, 500);
					}
					// give it a downward force
					bowlBody.GetComponent<Rigidbody>().AddExplosionForce(10f, collision.contacts[0].point, 10);

					aSource.PlayOneShot(soundFx[0]);

					GameControl.control.increaseScore(pointType,true);
				}
			}
		}
	}

}
