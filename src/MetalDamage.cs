/*
 * Places a damage decal and plays a sound where a "LauncherObject" strikes this object, for at
 * most hitLimit hits. Each door flag that is set ties this to its matching door class being
 * closed.
 */
using UnityEngine;

public class MetalDamage : MonoBehaviour
{
    //each time this gameobject is hit by the launcher ball spawn a prefab at the point of contact
    public GameObject damageDecal;
    public Vector3 posOffSet;

    public Vector3 posRotation = new Vector3(0f, 0f, 0f);

    public Vector3 decalScale = new Vector3(0.2f, 0.2f, 0.2f);

    /// <summary>
    /// Each accepted hit uses up one unit. At 0, later hits leave no decal and play no sound.
    /// </summary>
    public int hitLimit = 2;

    public AudioClip soundFx;

    public bool detectDoorsDD;
    public bool detectDoorsSD;
    public bool detectDoorsDDL;


    void OnCollisionEnter(Collision collision)
    {
        // && binds tighter than ||. The test passes when any flagged door class reports closed, or
        // when no flag is set at all, so an unflagged object takes hits whatever the doors do.
        if (detectDoorsDD == true && Doors_DD.doorClosed == true || detectDoorsSD == true && Doors_SD.doorClosed == true
            || detectDoorsDDL == true && Doors_DD_Launcher.doorClosed == true
            || detectDoorsDD == false && detectDoorsSD == false && detectDoorsDDL == false)
        {
            if (collision.gameObject.CompareTag("LauncherObject") && hitLimit > 0)
            {
                hitLimit--;
                ContactPoint contact = collision.contacts[0];
                Vector3 position = contact.point + posOffSet;
                Quaternion rotation = Quaternion.Euler(posRotation.x, posRotation.y, posRotation.z);
                // The decal is parented to this object, so it moves with it, and its localScale is
                // relative to this object's scale.
                GameObject decal = Instantiate(damageDecal, position, rotation, this.transform);
                decal.transform.localScale = new Vector3(decalScale.x, decalScale.y, decalScale.z);
                SoundControl.control.playAdjustedSoundFX(soundFx, 2, 0.8f, 0.5f);
            }
        }
    }
}
