using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chef's portrait on the game canvas. Ahh shows the startled face for ahhTime seconds.
/// </summary>
public class ChefPortrait2 : MonoBehaviour
{
    public static ChefPortrait2 Instance;

    public Sprite ahhSprite;
    public float ahhTime = 1f;

    Image portrait;
    Sprite normalSprite;

    private void Awake()
    {
        Instance = this;
        portrait = GetComponent<Image>();
        normalSprite = portrait.sprite;
    }

    public void Ahh()
    {
        StopAllCoroutines();
        StartCoroutine(showAhh());
    }

    IEnumerator showAhh()
    {
        portrait.sprite = ahhSprite;
        yield return new WaitForSeconds(ahhTime);
        portrait.sprite = normalSprite;
    }
}
