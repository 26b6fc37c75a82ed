// A stand-in for the Unity engine: UI controls, their events and the event system, as far as the
// game's scripts and the example call them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action itsCalls;

        public void AddListener(Action theCall) => itsCalls += theCall;

        public void Invoke() => itsCalls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        Action<T0> itsCalls;

        public void AddListener(Action<T0> theCall) => itsCalls += theCall;

        public void Invoke(T0 theValue) => itsCalls?.Invoke(theValue);
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }

        public Sprite pressedSprite { get; set; }

        public Sprite disabledSprite { get; set; }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new();

        public SpriteState spriteState { get; set; }
    }

    public class Dropdown : Selectable
    {
        GameObject itsList;
        int itsValue;

        public class OptionData
        {
            public OptionData(string theText)
            {
                text = theText;
            }

            public string text { get; }
        }

        public List<OptionData> options { get; } = new();

        public RectTransform template { get; set; }

        public UnityEvent<int> onValueChanged { get; } = new();

        /// <summary>
        /// A change of value, kept within the entries, is told to the listeners.
        /// </summary>
        public int value
        {
            get => itsValue;
            set
            {
                var theBefore = itsValue;
                SetValueWithoutNotify(value);
                if (itsValue != theBefore) onValueChanged.Invoke(itsValue);
            }
        }

        public void SetValueWithoutNotify(int theValue)
        {
            // With no options Mathf.Clamp gets a maximum of -1 and throws, unlike Unity, where a
            // dropdown without options keeps its value.
            itsValue = Mathf.Clamp(theValue, 0, options.Count - 1);
        }

        /// <summary>
        /// Opens the list, a copy of the template under the dropdown.
        /// </summary>
        public void Show()
        {
            if (itsList || !interactable) return;
            itsList = Instantiate(template.gameObject, transform);
            itsList.name = "Dropdown List";
            itsList.SetActive(true);
        }

        public void Hide()
        {
            // The list is destroyed at once here; Unity's Hide fades it out and destroys it after
            // a short delay.
            Destroy(itsList);
        }
    }

    public class Slider : Selectable
    {
        float itsValue;

        public float maxValue { get; set; } = 1;

        public UnityEvent<float> onValueChanged { get; } = new();

        public float value
        {
            get => itsValue;
            set
            {
                var theBefore = itsValue;
                SetValueWithoutNotify(value);
                if (itsValue != theBefore) onValueChanged.Invoke(itsValue);
            }
        }

        public void SetValueWithoutNotify(float theValue)
        {
            itsValue = Math.Clamp(theValue, 0, maxValue);
        }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new(1, 1, 1, 1);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        /// <summary>
        /// True where an active UI element's area lies under the pointer.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            var thePoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            foreach (var theComponent in Engine.itsComponents)
            {
                // Any active element's area counts here; Unity counts only what its raycasters
                // hit, such as graphics set as raycast targets.
                if (theComponent is RectTransform theArea && theArea.gameObject.activeInHierarchy && Engine.Covers(theArea, theArea.sizeDelta, thePoint)) return true;
            }
            return false;
        }
    }
}
