/*
 * Coordinates a character hanging from a lamp. Start holds the Dangle animation at speed 0 and
 * plays the swing sound. The trigger scripts on the character and on the lamp call
 * PomohColliderAction and LampColliderAction; each one detaches its object, makes its collider
 * solid and its rigidbody dynamic, and pushes it up and forward. When lifeLimit is on, Update
 * destroys the rig once lifeTimerSet seconds have passed.
 */
using UnityEngine;

public class PomohSwing : MonoBehaviour
{
	[Header("Pomoh Components")]
	public GameObject pomohObj;
	public Animator pomohAnim;
	public GameObject lampObj;

	Rigidbody pomohRB;
	Rigidbody lampRB;

	[Header("Pomoh VFX")]
	public AudioClip pomohSwingFx;
	public AudioClip pomohHitFx;
	public AudioClip lampHitFx;
	public GameObject hitParticleFX1;

	bool pomohHit, lampHit;

	AudioSource aSource;

	public bool lifeLimit = true;
	public float lifeTimer = 10f;
	public float lifeTimerSet = 10f;

    // Start is called before the first frame update
    void Start()
    {
		// Converts the duration into an absolute deadline: 10 at Time.time 3 gives 13, and
		// lifeTimer then holds the seconds left.
		lifeTimerSet = Time.time + lifeTimerSet;

		aSource = GetComponent<AudioSource>();
		pomohRB = pomohObj.GetComponent<Rigidbody>();
		pomohAnim = pomohAnim.GetComponent<Animator>();
		lampRB = lampObj.GetComponent<Rigidbody>();

		//Reset Everything
		pomohAnim.Play("Dangle");
		pomohAnim.speed = 0;

		//Pomoh starts swinging on start
		aSource.PlayOneShot(pomohSwingFx);
	}

	public void Update()
	{
		lifeTimer = lifeTimerSet - Time.time;
		if (lifeTimer <= 0 && lifeLimit == true)
		{
			Destroy(transform.gameObject);
		}
	}
	
	#region PomohActions

	public void PomohColliderAction()
	{
		if (pomohHit) return;
		Debug.Log("Swing_Pomoh_Hit");
		pomohHit = true;
		aSource.PlayOneShot(pomohHitFx);
		hitParticleFX1.SetActive(true);
		// Speed 1 again, after Start's hold of the Dangle pose.
		pomohAnim.speed = 1;
		pomohAnim.Play("Excited");
		// Once detached, the character is no longer destroyed with the rig when the life timer
		// runs out.
		pomohObj.transform.parent = null;
		pomohObj.GetComponent<CapsuleCollider>().isTrigger = false;
		pomohRB.isKinematic = false;
		pomohRB.AddForce(0, 1000, 3000);
	}

	#endregion

	#region Lamp Actions
	public void LampColliderAction()
	{
		// The hit sound plays on every call; only the first call releases the lamp.
		aSource.PlayOneShot(lampHitFx);
		if (lampHit) return;
		Debug.Log("Swing_Lamp_Hit");
		lampHit = true;
		lampObj.transform.parent = null;
		lampObj.GetComponent<BoxCollider>().isTrigger = false;
		lampRB.isKinematic = false;
		lampRB.AddForce(0, 1000, 3000);
	}
	#endregion
}
