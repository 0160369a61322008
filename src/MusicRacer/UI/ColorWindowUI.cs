/*
 * Toggles a colour window by driving animation components. Showing moves toggle to its min end and
 * grows every colour variant to max; hiding does the reverse. isVisible remembers the last call so
 * ToggleWindow alternates, and because it starts false, the first toggle shows the window.
 */
using UnityEngine;

namespace MusicRacer.UI
{
    public class ColorWindowUI : MonoBehaviour
    {
        public TransformTranslator toggle;
        public TransformScaler[] colVariants;

        bool isVisible;

        public void ToggleWindow()
        {
            if (isVisible) HideWindow();
            else ShowWindow();
        }
        public void ShowWindow()
        {
            toggle.ToMin();
            if (colVariants != null)
            for (int i = 0; i < colVariants.Length; i++)
            {
                colVariants[i].ToMax();
            }
            
            isVisible = true;
        }
        public void HideWindow()
        {
            toggle.ToMax();
            if (colVariants != null)
                for (int i = 0; i < colVariants.Length; i++)
                {
                    colVariants[i].ToMin();
                }
            isVisible = false;
        }
    }
}
