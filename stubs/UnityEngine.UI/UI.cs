// Stand-in for Unity's UI package and event system: components that keep what the code sets (text,
// sprite, colour, slider value clamped to its range, button state). Nothing is drawn; the host prints the texts.
using UnityEngine;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
        public bool blocksRaycasts = true, interactable = true;
    }
}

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

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float _value;
        public float minValue, maxValue = 1f;
        public float value { get => _value; set => _value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
        public float spacing;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        /// <summary>Set by the host to the button it presses.</summary>
        public GameObject currentSelectedGameObject;
        public void SetSelectedGameObject(GameObject go) => currentSelectedGameObject = go;
        void Awake() { current = this; }
        /// <summary>Device state: whether the pointer lies over a UI element.</summary>
        public bool pointerOverUI;
        public bool IsPointerOverGameObject() => pointerOverUI;
    }
}
