// Stand-in for Unity UI: buttons and toggles that the event system stand-in clicks.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        internal virtual void Press()
        {
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        internal override void Press() => onClick.Invoke();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override void Press() => isOn = !isOn;
    }
}
