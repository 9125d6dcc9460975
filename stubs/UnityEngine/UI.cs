// Stand-in for Unity's uGUI components (headless, nothing drawn): they hold their state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        // Art is missing: placeholder sprites have no pixel size, so the size is kept.
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        // Unset, it is the Graphic on the same object, as the editor assigns it.
        public Graphic targetGraphic { get; set; }
        public Image image { get => (targetGraphic ?? (targetGraphic = GetComponent<Graphic>())) as Image; set => targetGraphic = value; }
        public Animator animator => GetComponent<Animator>();
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        float m_value;
        public virtual float value { get => m_value; set => m_value = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        string m_text = "";
        public string text { get => m_text; set => m_text = value ?? ""; }
    }
}
