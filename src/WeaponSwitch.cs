/*
 * Maps weapon codes to MyLauncher shot types and keeps a per-slot loadout with timers. Animate
 * reads the code at weaponIndex, sets MyLauncher's shot type, pushes the "Weapon" and "Status"
 * Animator values, and then advances weaponIndex, so the shown slot is always weaponIndex - 1.
 * checkStatus starts a timer for the shown slot, and weaponTimer restarts itself every 0.5 s while
 * counting weaponTime down. Other scripts reach it through the static Instance set in Awake,
 * replacing weapon and calling Animate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponSwitch : MonoBehaviour
{
    public static WeaponSwitch Instance; //for access
    Animator anim;
    public int[] weapon;
    /*weapon modes
    weapon[0] = not selected
    weapon[1] = normal shot (for testing if you want fork to charge)
    weapon[2] = reflect shot
    */
    public int weaponIndex;

    [System.Serializable]
    public class weaponClass 
    {
        public int weaponIndex;
        public int weaponStatus;
        public float weaponTime;

        public IEnumerator timerRoutine;

    }

    public weaponClass[] weaponLoadout;

    void Awake()
    {
        Instance = this; //instance
    }

    void Start()
    {
        // Six slots: -1, 1, 2 and then zeros. Codes -1 and 0 match no weapon branch and fall to
        // the default.
        weapon = new int[6];
        weapon[0] = -1; //No Icon
        weapon[1] = 1; //Fork
        weapon[2] = 2; //Lettuce

        anim = GetComponent<Animator>();
        // The loadout is sized from this six-slot list; replacing weapon later with a shorter
        // array leaves the loadout at six entries.
        reinitializeWeaponLoadout();
    }

    public void Animate ()
    {
        // The index wraps before use. With a one-element list, index 1 becomes 0.
        if(weaponIndex >= weapon.Length)
        {
            weaponIndex = 0;
        } 

        MyLauncher.machinegunMode = false; //Reset machinegun mode when alternating weapons
        // On the main menu no shot type is set and the index goes back to 0.
        if (GameControl.control.gameStatus == 0) //Main Menu
        {
            MyLauncher.shotType = MyLauncher.shotSelect.shotNone;
            weaponIndex = 0;
        }
        else if (weapon[weaponIndex] == 1)
        {
            //Officially fork weapons
            MyLauncher.shotType = MyLauncher.shotSelect.shotRegular;
        }
        else if (weapon[weaponIndex] == 2)
        {
            //Officially Lettuce
            MyLauncher.shotType = MyLauncher.shotSelect.shotReflect;
        }
        else if (weapon[weaponIndex] == 3)
        {
            MyLauncher.shotType = MyLauncher.shotSelect.shotArch;
        }
        else if (weapon[weaponIndex] == 4)
        {
            MyLauncher.shotType = MyLauncher.shotSelect.shotRegular3;
        }
        else if (weapon[weaponIndex] == 5)
        {
            //Officially Jackpot
            MyLauncher.machinegunMode = true;
            MyLauncher.shotType = MyLauncher.shotSelect.shotRegularX;
        }
        else if (weapon[weaponIndex] == 6)
        {
            //Radish Salad
            MyLauncher.shotType = MyLauncher.shotSelect.shotExploder;
        }
        else if (GameControl.control.gameStatus > 0)
        {
            //Only do a default weapon if game is active
            MyLauncher.shotType = MyLauncher.shotSelect.shotRegular;
            // Example: with the game active and weaponIndex 3 (code 0), the shot becomes regular
            // and the index resets to 0, so the Animator receives weapon[0] = -1 and the index
            // ends at 1.
            weaponIndex = 0;
        }
        MyLauncher.objectShotNF = 0; //Reset NonFork Shot Count
        anim.SetInteger("Weapon", weapon[weaponIndex]);

        //Reset Weapon Loadout status
        if (weaponLoadout[weaponIndex].weaponStatus == 1)
        {
            anim.SetInteger("Status", 1);
        }
        else
        {
            anim.SetInteger("Status", 0);
        }

        // After this increment, weaponIndex - 1 is the shown slot, and checkStatus and weaponTimer
        // compare against that value.
        weaponIndex += 1;
    }

    public void setStatus(int status, float speed = 1f)
    {
        anim.SetInteger("Status", status);
        anim.speed = speed;
    }

    /// <summary>
    /// Acts only when index is the slot currently shown; it sets Status from the slot and starts
    /// its timer.
    /// </summary>
    public void checkStatus(int index)
    {
        Debug.Log("Index:" + index + ", WeaponIndex:" + weaponIndex);
        if (index == weaponIndex - 1)
        {
            if (weaponLoadout[index].weaponStatus == 1)
            {
                anim.SetInteger("Status", 1);
            }
            else
            {
                anim.SetInteger("Status", 0);
            }

            //Start the Timer
            weaponLoadout[index].timerRoutine = weaponTimer(index);
            StartCoroutine(weaponLoadout[index].timerRoutine);
        }
    }

    IEnumerator weaponTimer(int index)
    {
        float tick = 0.5f;

        // -99 marks a slot with no timer, and such a slot is left untouched.
        if (weaponLoadout[index].weaponTime != -99) //ignore no timers
        {
            if (weaponLoadout[index].weaponTime <= 0)
            {
                //End Weapon Mode
                weaponLoadout[index].weaponTime = 0;
                weaponLoadout[index].weaponStatus = 0;
                if (index == weaponIndex - 1) anim.SetInteger("Status", 0);
            }
            else 
            {
                // Example: weaponTime 1.0 drops to 0.5 and then 0 over two ticks, and the next run
                // sees 0 and ends the mode with status 0. The Animator is updated only if this
                // slot is still the one shown.
                yield return new WaitForSeconds(tick);
                if (index == weaponIndex - 1) anim.SetInteger("Status", 1);
                weaponLoadout[index].weaponTime -= tick;
                weaponLoadout[index].weaponStatus = 1;
                weaponLoadout[index].timerRoutine = weaponTimer(index);
                StartCoroutine(weaponLoadout[index].timerRoutine);
            }
             
        }
    }

    /// <summary>
    /// Rebuilds one entry per weapon slot, each with status 0 and weaponTime -99.
    /// </summary>
    public void reinitializeWeaponLoadout()
    {
        weaponLoadout = new weaponClass[weapon.Length];
        for (int i=0; i<weaponLoadout.Length; i++) 
        {
            weaponLoadout[i] = new weaponClass();
            weaponLoadout[i].weaponIndex = i;
            weaponLoadout[i].weaponStatus = 0;
            weaponLoadout[i].weaponTime = -99;
        }
    }
}
