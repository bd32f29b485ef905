/*
 * Gives feedback when a joint on this object breaks: it plays a random clip from soundFx and
 * scores pointType through GameControl. When ChaosPointFX is set, it also spawns that effect here,
 * turned 180 degrees about Y, scaled by ChaosPointScale and destroyed after 1.5 s.
 */
using UnityEngine;

public class BasicJointBreak : MonoBehaviour {

    public string pointType;     public AudioSource aSource;     public AudioClip[] soundFx;

    // Use this for initialization
    void Start()
    {
    }

    void OnJointBreak(float breakForce)
    {
        aSource.clip = soundFx[Random.Range(0, soundFx.Length)];
        aSource.Play();
                GameControl.control.increaseScore(pointType, true);
        
                          if (ChaosPointFX)
        {
            Quaternion newRotation = Quaternion.Euler(0, 180, 0);
            Vector3 centerPosition = transform.position;
            GameObject fx = Instantiate(ChaosPointFX, centerPosition, newRotation);
            fx.transform.localScale = fx.transform.localScale * ChaosPointScale;
            Destroy(fx, 1.5f);
        }

    }
    public GameObject ChaosPointFX;     public float ChaosPointScale = 2f;




    
}
