// Stand-in for Unity's uGUI components (headless, nothing drawn): they hold their state; events are plain listener lists.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();
        public void AddListener(Action call) => calls.Add(call);
        public void RemoveListener(Action call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> calls = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => calls.Add(call);
        public void RemoveListener(Action<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }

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
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool m_isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get => m_isOn; set { if (m_isOn == value) return; m_isOn = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float m_value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public virtual float value
        {
            get => m_value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        string m_text = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public string text { get => m_text; set { if (m_text == value) return; m_text = value ?? ""; onValueChanged.Invoke(m_text); } }
    }
}
