/*
 * Follows this object's Toggle: when on, it moves the TransformSmoothFollow slider to list target
 * 1 and shows onObj; when off, it moves to target 0 and shows offObj.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleSlider : MonoBehaviour
    {
        private Toggle toggle;

        [SerializeField]
        TransformSmoothFollow slider;
        [SerializeField]
        GameObject onObj, offObj;

        void Awake()
        {
            toggle = GetComponent<Toggle>();
            // Only changes made after Awake reach the handler; the toggle's starting value is not
            // applied to the slider or the objects.
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(bool state)
        {
            slider.SetTargetFromList(state ? 1 : 0);
            onObj?.SetActive(state);
            offObj?.SetActive(!state);
        }
    }
}
