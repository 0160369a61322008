/*
 * Index 1, the default, sets a 1000 frame-rate target, and any other index sets 30. Start sets the
 * dropdown before adding the listener, then calls the handler once itself so the stored limit
 * applies at startup.
 */
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class FpsLimitUI : MonoBehaviour
    {
        [SerializeField] private Dropdown dropdown;

        void Start()
        {
            int currValue = PlayerPrefs.GetInt("FpsLimit", 1);
            dropdown.value = currValue;
            dropdown.onValueChanged.AddListener(OnValueChanged);
            OnValueChanged(currValue);
        }

        void OnValueChanged(int value)
        {
            SaveState save = new SaveState();
            save.SavestateInt("FpsLimit", value);
            PlayerPrefs.SetInt("FpsLimit", value);
            PlayerPrefs.Save();

            if(value == 1)
            {
                Application.targetFrameRate = 1000;
            }
            else
            {
                Application.targetFrameRate = 30;
            }
        }
    }
}
