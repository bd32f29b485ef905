// Stand-in for the TextMesh Pro text asset: a text component holding a string and a colour.
using UnityEngine;

namespace TMPro
{
    /// <summary>A text component: <see cref="text"/> is what it shows, <see cref="color"/> its tint.</summary>
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
