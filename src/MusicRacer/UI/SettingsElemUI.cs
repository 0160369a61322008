/*
 * Base for settings controls: it holds a SettingsUI reference and a Refresh that does nothing
 * until it is overridden.
 */
using UnityEngine;

namespace MusicRacer.UI
{
    public class SettingsElemUI : MonoBehaviour
    {
        [SerializeField] protected SettingsUI settingsUI;

        public virtual void Refresh() { }
    }
}
