/*
 * Runs the revive offer after a race failure. ShowScreen pauses the music and starts a five-second
 * unscaled countdown that hides the window when it expires. A rewarded video (TryRevive) or 500
 * coins (CoinsRevive) instead resume the race: time scale and volume are restored, the race is
 * marked clear, and the end screen gives way to the pause menu. ReviveAllowed swaps the countdown
 * for the continue button.
 */
using MusicRacer.Logic;
using MusicRacer.UI.Modules.SplineCarModules;
using System;
using UnityEngine;
using UnityEngine.UI;
using MusicRacer;
using MusicRacer.PlayerInfo;

public class ReviveScreenUI : MonoBehaviour
{
    [SerializeField] private GameObject continueBtn;
    [SerializeField] private Animator windowAnimator;
    [SerializeField] private Animator no_thanks_btn;
    [SerializeField] private Text countDownLabel;
    [SerializeField] private GameObject videoTipText;

    [SerializeField]
    private GameObject PauseMenu_canvas;
    private Transform ParentCodeNotEnough;
    private GameObject CodeNoteEnougtPrefab;

    private GameObject CodeNotEnough;
    private static ReviveScreenUI _instance;

    public static ReviveScreenUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ReviveScreenUI>();
            }
            return _instance;
        }
    }

    private float countDownTimer = 5;
    private bool isTimerActive;
    public bool isScreenShown;
    private bool isReviveAllowed;

    private void Awake()
    {
        _instance = this;
        // Loads the coin-shortage panel prefab from Resources and parents one hidden copy under
        // the "ReviveScreen" child; CoinsRevive shows it when coins run short.
        CodeNotEnough = Resources.Load<GameObject>("CodeNotEnough");
        ParentCodeNotEnough = transform.Find("ReviveScreen").transform;
        CodeNoteEnougtPrefab = GameObject.Instantiate(CodeNotEnough, ParentCodeNotEnough);
        this.CodeNoteEnougtPrefab.transform.localPosition = Vector3.zero;
        this.CodeNoteEnougtPrefab.SetActive(false);
    }
    public void ShowScreen()
    {
        // Guards against a second call restarting the countdown or pausing again while the window
        // is up.
        if (isScreenShown)
        {
            return;
        }


        MusicRacer.Logic.MusicalLevelJudge judge = SplineCarUIModule.instance.SplineCarObj.LevelLogic.Judge;
        windowAnimator.gameObject.SetActive(true);
        windowAnimator.SetTrigger("show");

        isReviveAllowed = false;
        // Pausing the audio and zeroing the target volume silences the track during the offer;
        // Revive sets the volume back to 1.
        judge.Logic.AudioPlayerObj.Pause();
        judge.volumeSetter.TargetVolume = 0;

        ShowCancelButton();

        continueBtn.SetActive(true);
        countDownLabel.gameObject.SetActive(true);
        videoTipText.SetActive(true);
        countDownLabel.text = "";
        countDownTimer = 5;
        isScreenShown = true;
        isTimerActive = true;

        MarReceive.instance.UmCustomEvent("FailureUI_Show");
    }

    public void HideScreen()
    {
        windowAnimator.SetTrigger("hide");
        DeactivateCanvas();
        isScreenShown = false;
        isTimerActive = false;
    }

    private void Update()
    {
        if (isTimerActive)
        {
            // Unscaled time keeps the countdown running even while Time.timeScale is lowered or
            // zero, which Revive later sets back to 1.
            countDownTimer -= Time.unscaledDeltaTime;
            if (countDownTimer <= 0)
            {
                // Running out only hides the window; no revive happens.
                HideScreen();
            }
            else
            {
                // Rounding up makes the label read "5" with 4.2 seconds left and "1" until the
                // timer reaches zero.
                countDownLabel.text = Mathf.CeilToInt(countDownTimer).ToString();
            }
        }
    }

    private void Revive()
    {
        Time.timeScale = 1f;
        MusicRacer.Logic.MusicalLevelJudge judge = SplineCarUIModule.instance.SplineCarObj.LevelLogic.Judge;
        judge.IsClearRace = true;
        judge.volumeSetter.TargetVolume = 1;

        HideScreen();
        EndScreenUI.instance.HideEndScreen();
        PauseUI.instance.ShowPauseMenu();

        if (SplineCarUIModule.instance.SplineCarObj.LevelLogic.GameMode == "LevelMode_Hard")
        {
            MarReceive.instance.UmCustomEvent("HardReviveVideoUI_Vclick");
        }
    }

    public void ReviveAllowed()
    {
        DebugOnScreen.Debuger.Log("Revive Allowed");
        // With no continue button assigned, the revive happens at once instead of waiting for a
        // click.
        if (continueBtn == null)
        {
            Revive();
            return;
        }
        continueBtn.SetActive(true);
        isReviveAllowed = true;
        if (videoTipText != null)
        {
            videoTipText.SetActive(false);
        }
        if (countDownLabel != null)
        {
            countDownLabel.gameObject.SetActive(false);
        }
        if (no_thanks_btn != null)
        {
            no_thanks_btn.gameObject.SetActive(false);
        }
        // Stopping the timer keeps the countdown from hiding the window while the player decides.
        isTimerActive = false;
    }

    public void TryRevive()
    {
        // Hidden first so the button cannot be clicked again while the video plays; Revive runs
        // only from the ad manager's reward callback.
        continueBtn.SetActive(false);

        void rewardCallback()
        {
            this.Revive();
        }
        ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowReward, "", rewardCallback);
    }

    public void CoinsRevive()
    {
        try
        {
            // Costs 500 coins, deducted and saved before the revive runs; with fewer coins the
            // shortage panel appears instead.
            if (MusicRacer.PlayerInfo.PlayerStorage.CurrData.coins >= 500)
            {
                MusicRacer.PlayerInfo.PlayerStorage.CurrData.coins -= 500;
                MusicRacer.PlayerInfo.PlayerStorage.SaveLocal();
                TryCoinsRevive();
            }
            else
            {
                Debug.Log("弹出金币不足的面板");
                this.CodeNoteEnougtPrefab.SetActive(true);
            }
        }
        catch (Exception e)
        {
            this.CodeNoteEnougtPrefab.SetActive(true);
            Debug.Log("弹出金币不足的面板:" + e);
        }

    }

    private void TryCoinsRevive()
    {
        // Repeats Revive's steps but logs a coin-specific analytics event in hard mode.
        void reward()
        {
            Time.timeScale = 1f;
            MusicRacer.Logic.MusicalLevelJudge judge = SplineCarUIModule.instance.SplineCarObj.LevelLogic.Judge;
            judge.IsClearRace = true;
            judge.volumeSetter.TargetVolume = 1;

            HideScreen();
            EndScreenUI.instance.HideEndScreen();
            PauseUI.instance.ShowPauseMenu();

            if (SplineCarUIModule.instance.SplineCarObj.LevelLogic.GameMode == "LevelMode_Hard")
            {
                MarReceive.instance.UmCustomEvent("HardReviveCoinUI_Vclick");
            }
        }
        reward();
    }



    public void DeactivateCanvas()
    {
        windowAnimator.gameObject.SetActive(false);
        // Hides both the window and the "no thanks" button; ShowCancelButton reactivates the
        // latter and fires its "show" trigger.
        no_thanks_btn.gameObject.SetActive(false);
    }

    public void ShowCancelButton()
    {
        no_thanks_btn.gameObject.SetActive(true);
        no_thanks_btn.SetTrigger("show");
    }
}
