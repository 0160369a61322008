/*
 * Shows a highlight object while this button is selected in the Unity event system, and hides it
 * on deselection or when the component is disabled. A button marked as default takes the selection
 * on any frame where nothing is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalsaLor.Modules.Navigation
{
    public class ButtonSelectVisual : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField, Header("Выберите, если эта кнопка должна быть подсвечена изначально")]
        private bool defaultSelected;
        [SerializeField, Header("Объект, который активен если кнопка подсвечена"), Space]
        private GameObject highlightObject;
        private void Update()
        {
            // Checked every frame, so the selection comes back to this button whenever the event
            // system's selection is cleared.
            if(defaultSelected)
                if (EventSystem.current.currentSelectedGameObject == null) EventSystem.current.SetSelectedGameObject(this.gameObject);
        }

        public void OnSelect(BaseEventData eventData)
        {
            if (highlightObject != null) highlightObject.SetActive(true);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            if (highlightObject != null) highlightObject.SetActive(false);
        }

        /// <summary>
        /// OnDeselect ignores its argument, so null is fine here; this keeps the highlight from
        /// staying on while the button is disabled.
        /// </summary>
        public void OnDisable()
        {
            OnDeselect(null);
        }
    }
}
