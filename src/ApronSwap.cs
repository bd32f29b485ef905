/*
 * Picks which apron material the renderer shows, reading and saving the choice on the shared
 * GameControl.control singleton. Material 0 is the default, and flag chefAprons[k] makes material
 * k+1 available. Start uses the saved customChefApronLogo when it is above zero. Otherwise it uses
 * the lowest unlocked material, because the scan runs downward and the smallest set index is
 * written last. A click advances to the next unlocked material or wraps to 0, but is ignored while
 * any messageCanvas object is active; with four materials, current 1 and only chefAprons[2] set,
 * it moves to 3. SetApron jumps straight to an index and saves it.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;using UnityEngine.UI; public class ApronSwap : MonoBehaviour {     public Material[] material;
    Renderer rend;
    public int currentMaterial;
    int materialListSize;
    public GameObject[] messageCanvas;
    bool activeMessageCanvas;

    void Start()
{
        materialListSize = material.Length;

        if(GameControl.control.customChefApronLogo > 0)
        {
            currentMaterial = GameControl.control.customChefApronLogo;
        } else
        {
            for (int i = materialListSize-2; i >= 0; i--)
            {
                if (GameControl.control.chefAprons[i]) { currentMaterial = i + 1; }
            }
        }
        

    rend = GetComponent<Renderer>();
    rend.enabled = true;
    rend.sharedMaterial = material[currentMaterial];
        }

    void OnMouseDown()
{

        activeMessageCanvas = false;         for (int j = 0; j < messageCanvas.Length; j++)
        {
            if (messageCanvas[j].activeInHierarchy) {
                activeMessageCanvas = true;
            }
        }
        if (!activeMessageCanvas)
        { 
        if (currentMaterial == materialListSize -1 ) { currentMaterial = 0; }
            else
            {
             for (int i = 0; i < (materialListSize - currentMaterial - 1); i++)
                {
                    if (GameControl.control.chefAprons[currentMaterial+i]) { 
                        currentMaterial = currentMaterial + i + 1;
                        break; }
                    else if (i == (materialListSize - currentMaterial - 2)) { currentMaterial = 0; break; }
                }
                
            
             }
             rend.sharedMaterial = material[currentMaterial];
            GameControl.control.customChefApronLogo = currentMaterial;

    }
}

    public void SetApron(int apronid)
    {
        currentMaterial = apronid;
        rend.sharedMaterial = material[apronid];
        GameControl.control.customChefApronLogo = apronid;
    }
}
