// Stand-in for Unity's UI (UnityEngine.UI and UnityEngine.Events): Image, Text, Button and Slider, plain components
// with the state the game sets and reads. Written from how the game calls them; not Unity's code.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction listener in m_listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Something drawn in a RectTransform; with raycastTarget a touch on it reaches the event system.
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Slider : MonoBehaviour
    {
        public float minValue = 0;
        public float maxValue = 1;
        private float m_value;

        public float value
        {
            get { return m_value; }
            set { m_value = value < minValue ? minValue : (value > maxValue ? maxValue : value); }
        }
    }

    /// <summary>
    /// A click on an interactable button calls its onClick listeners.
    /// </summary>
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
            {
                onClick.Invoke();
            }
        }
    }
}
