// Stand-in for the Unity engine: UI controls (Selectable, Button, InputField, Slider, Scrollbar) as plain data.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        /// <summary>The listeners a click calls (the host presses a button through onClick.Invoke()).</summary>
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    /// <summary>A slider over the default range 0..1; a change of value calls the onValueChanged listeners.</summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }
}
