// Stand-in for Unity: UnityEvent/UnityAction, the UI controls (Selectable, Button, Slider, Graphic, Text, Image,
// GraphicRaycaster), TextMeshPro's text, TextMesh, Sprite, and the host's click on a UI control. Not Unity's code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Runtime listeners only; like Unity's AddListener ones they are not copied by Instantiate.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
                try { call(); } catch (System.Exception e) { Debug.LogException(e); }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
                try { call(arg0); } catch (System.Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        /// <summary>
        /// Changing minValue, maxValue or wholeNumbers re-clamps the value without firing
        /// onValueChanged in this stub. Unity's Slider runs the same re-clamp with the callback on,
        /// so its listeners hear a value that the new range moved.
        /// </summary>
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, false); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, false); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, false); } }
        public float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }

        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] Sprite m_Sprite;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    /// <summary>
    /// An empty component in this stub: it casts no rays, and Host.PressBlocked only checks whether
    /// one on the control or a parent is disabled. In Unity it raycasts pointer events against the
    /// canvas's graphics.
    /// </summary>
    public class GraphicRaycaster : MonoBehaviour { }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine
{
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Sprite : Object { }

    public static partial class Host
    {
        /// <summary>
        /// The host's click on a UI control: a Button, or with a value a Slider, on an active object of that name.
        /// A taken click runs at the next frame, before the Updates. Returns null when taken, else the reason.
        /// </summary>
        public static string Press(string objectName, float? value = null)
        {
            RunStarts(); // Unity checks a click in the frame's Update, after the Starts
            var controls = LiveObjects().Where(g => g.name == objectName)
                .Select(g => value.HasValue ? (Selectable)g.GetComponent<Slider>() : g.GetComponent<Button>())
                .Where(c => c != null).ToList();
            if (controls.Count == 0) return "no active control named " + objectName;
            string reason = null;
            foreach (var control in controls)
            {
                reason = PressBlocked(control);
                if (reason != null) continue;
                if (control is Button button) QueuePress(() => { if (button != null) button.onClick.Invoke(); });
                else { var slider = (Slider)control; QueuePress(() => { if (slider != null) slider.value = value.Value; }); }
                return null;
            }
            return reason;
        }

        static string PressBlocked(Selectable control)
        {
            if (!control.enabled || !control.interactable) return control.name + " is not interactable";
            for (var t = control.transform; t != null; t = t.parent)
                if (t.gameObject.components.OfType<GraphicRaycaster>().Any(r => !r.destroyed && !r.enabled))
                    return control.name + " is blocked by a disabled GraphicRaycaster";
            return null;
        }

        public static Sprite NewSprite(string name) => new Sprite { name = name };
    }
}
