// Stand-in for UnityEngine.UI's Selectable, Button, Toggle, Slider, Dropdown and InputField: values kept, Unity's events raised.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable = true;

        public bool IsInteractable()
        {
            // Every ancestor's CanvasGroup is checked here, while Unity stops the walk at a group
            // with ignoreParentGroups set, so a nested group can allow interaction in Unity but
            // not in this stub.
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return interactable;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // The pointer button is not checked here; Unity's Button and Toggle respond only to
            // the left button.
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        [SerializeField] private bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(on);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        /// <summary>
        /// Setting minValue here leaves value unclamped; Unity's minValue setter clamps value again
        /// and notifies if it changed.
        /// </summary>
        public float minValue;
        [SerializeField] private float max = 1f;
        [SerializeField] private float current;

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, max);
                if (current != clamped)
                {
                    current = clamped;
                    onValueChanged.Invoke(current);
                }
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData() { }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        [SerializeField] private int selected;

        public int value
        {
            get => selected;
            set
            {
                if (value == selected || options.Count == 0)
                {
                    return;
                }
                selected = Mathf.Clamp(value, 0, options.Count - 1);
                if (captionText != null)
                {
                    captionText.text = options[selected].text;
                }
                onValueChanged.Invoke(selected);
            }
        }
    }

    public class InputField : Selectable
    {
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        [SerializeField] private string content = "";

        public string text
        {
            get => content;
            set
            {
                string next = value ?? "";
                if (content != next)
                {
                    content = next;
                    onValueChanged.Invoke(content);
                }
            }
        }
    }
}
