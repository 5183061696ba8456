// Stand-in for Unity's UI package (UnityEngine.UI): the widgets' values, with nothing drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        float fill = 1;
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0, 1); }
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Dropdown : Component
    {
        public int value;
    }

    /// <summary>A child added lies to the right of its living siblings, by width, with no gaps.</summary>
    public class HorizontalLayoutGroup : Component { }
}
