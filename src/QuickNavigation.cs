/*
 * Mirrors the four start-menu selection flags onto checkmark objects and enables the start button,
 * whose click runs StartMenuUIModule's RunRace, only when all four are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickNavigation : SingletonMonoBeh<QuickNavigation>
{
    public GameObject characterCheck, levelCheck, trackCheck, modeCheck;
    public Button startButton;

    void Awake()
    {
        startButton.onClick.AddListener(SingletonMonoBeh<MusicRacer.UI.StartMenuUIModule>.Instance.RunRace);
    }

    /// <summary>
    /// Reads the static flags only when called, so it has to run after a selection changes for the
    /// checkmarks and button to stay current.
    /// </summary>
    public void UpdateInfo()
    {
        characterCheck.SetActive(MusicRacer.Logic.StartMenuLogic.isCharacterSelected);
        levelCheck.SetActive(MusicRacer.Logic.StartMenuLogic.isLevelSelected);
        trackCheck.SetActive(MusicRacer.Logic.StartMenuLogic.isTrackSelected);
        modeCheck.SetActive(MusicRacer.Logic.StartMenuLogic.isModeSelected);

        startButton.interactable =
            MusicRacer.Logic.StartMenuLogic.isCharacterSelected && MusicRacer.Logic.StartMenuLogic.isLevelSelected &&
            MusicRacer.Logic.StartMenuLogic.isTrackSelected && MusicRacer.Logic.StartMenuLogic.isModeSelected;
    }
}
