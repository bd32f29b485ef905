/*
 * Animates a sprite effect in two stages: it grows toward targetScaleMultiplier times its start
 * scale, then shrinks toward targetFinalMulitplier times it while fading its colour toward
 * targetFinalAlpha. A coroutine started in Start destroys the object after lifeTime seconds,
 * whatever stage it has reached.
 */
using UnityEngine;
using System.Collections;

public class touchPointFX : MonoBehaviour {
    
    

    /// <summary>
    /// Stage 0 grows, 1 shrinks and fades, 2 passes straight to 3, where Update does nothing.
    /// </summary>
    private int animStage;

    // in sec
    public float expandSpeed = 4.0f;
    public float shrinkSpeed = 3.0f;

    public float targetScaleMultiplier = 2.0f;
    public float targetFinalMulitplier = 0.1f;

    public float lifeTime = 5.0f;

    private Vector3 startScale;
    private Vector4 spriteColor;
    private SpriteRenderer sRenderer;
    private float targetFinalAlpha;


    void Start()
    {
        sRenderer = GetComponent<SpriteRenderer>();
        startScale = transform.localScale;
        StartCoroutine(destroyme(lifeTime));
        // Keeps the sprite's RGB with alpha targetFinalAlpha, which is not set here, so it holds
        // the float default of 0 and the sprite fades toward transparent.
        spriteColor = new Vector4(sRenderer.color.r,sRenderer.color.g,sRenderer.color.b,targetFinalAlpha);
    }

    // Update is called once per frame
    void Update ()
    {
        switch (animStage)
        {
            case 0:
                // Each frame the lerp covers a fraction of the remaining gap, so it approaches the
                // target without reaching it; hence the 95% check.
                transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScaleMultiplier, Time.deltaTime * expandSpeed);
                
                // With startScale 1 and multiplier 2, this switches once y passes 1.9, then snaps
                // to exactly 2.
                if (transform.localScale.y > startScale.y * targetScaleMultiplier * 0.95f)
                {
                    animStage = 1;
                    Vector3 newScale = new Vector3(startScale.x * targetScaleMultiplier, startScale.y * targetScaleMultiplier, startScale.z * targetScaleMultiplier);
                    transform.localScale = newScale;
                }
                break;
            case 1:
                transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetFinalMulitplier, Time.deltaTime * shrinkSpeed);
                sRenderer.color = Vector4.Lerp(sRenderer.color,spriteColor, Time.deltaTime * shrinkSpeed);
                // The lerp approaches from above, so with startScale 1 and multiplier 0.1 it ends
                // below 0.105 and snaps to 0.1.
                if (transform.localScale.y < startScale.y * targetFinalMulitplier * 1.05f){
                    animStage = 2;
                    Vector3 newScale = new Vector3(startScale.x * targetFinalMulitplier, startScale.y * targetFinalMulitplier, startScale.z * targetFinalMulitplier);
                    transform.localScale = newScale;
                }    
                break;
            case 2:
                animStage = 3;
                break;
        }
    }

    IEnumerator destroyme(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
}
