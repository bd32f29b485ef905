// Stand-in for Unity's UI and event-system components: plain state, nothing is drawn or raycast.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Dropdown : MonoBehaviour
    {
        public int value;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // Set by the host: whether the pointer is over a UI object.
        public bool pointerOverGameObject;

        public GameObject currentSelectedGameObject { get; private set; }

        public static EventSystem current => FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverGameObject;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return pointerOverGameObject;
        }
    }
}
