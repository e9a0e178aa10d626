// Stand-in for the Unity engine: UI controls (Button, Toggle, ToggleGroup, Slider, InputField); a tap is an OnPointerClick call.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        /// <summary>The target graphic as an Image, or the Image on this object when none is set.</summary>
        public Image image => targetGraphic != null ? targetGraphic as Image : GetComponent<Image>();

        public bool IsInteractable()
        {
            return interactable;
        }

        /// <summary>Makes this the event system's selected object.</summary>
        public void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A tap: selects the button and invokes onClick when it is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            Select();
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField]
        private bool m_IsOn;

        /// <summary>A change fires onValueChanged; turning on turns the group's other toggles off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        internal void Set(bool value, bool notify)
        {
            if (m_IsOn == value)
            {
                return;
            }
            // The one on toggle of a group that cannot be all off stays on.
            if (!value && group != null && group.IsActive() && !group.allowSwitchOff && !group.SwitchingOff)
            {
                return;
            }
            m_IsOn = value;
            if (value && group != null && group.IsActive())
            {
                group.NotifyToggleOn(this, notify);
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>A tap: flips isOn when the toggle is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            Select();
            isOn = !isOn;
        }

        protected virtual void OnEnable()
        {
            if (group != null)
            {
                group.RegisterToggle(this);
            }
        }

        protected virtual void OnDisable()
        {
            if (group != null)
            {
                group.UnregisterToggle(this);
            }
        }
    }

    /// <summary>Keeps at most one of its enabled toggles on.</summary>
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        [NonSerialized]
        private List<Toggle> toggles;
        [NonSerialized]
        internal bool SwitchingOff;

        private List<Toggle> Toggles => toggles ??= new List<Toggle>();

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
            {
                Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            SwitchingOff = true;
            try
            {
                foreach (Toggle other in Toggles.ToArray())
                {
                    if (other != toggle)
                    {
                        other.Set(false, sendCallback);
                    }
                }
            }
            finally
            {
                SwitchingOff = false;
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField]
        private float m_Value;

        /// <summary>Clamped to minValue..maxValue; a change fires onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField]
        private string m_Text = string.Empty;

        /// <summary>A change fires onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (v != m_Text)
                {
                    m_Text = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }
}
