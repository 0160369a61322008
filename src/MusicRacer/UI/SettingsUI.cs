/*
 * Fades the settings panel in and out through a StateMachine whose single State is a MenuState,
 * and swaps the main menu canvas and the settings button at the same time. ToggleMenu reads the
 * target alpha of the current state to decide the direction. A finished fade-out clears the state,
 * so the next toggle shows the panel again. Awake must create the machine before ToggleMenu or
 * Update run.
 */
using MusicRacer.Managers;
using StateMachines;
using UnityEngine;

namespace MusicRacer.UI
{
    public class SettingsUI : MonoBehaviour
    {
        [SerializeField] private CanvasGroup group;
        [SerializeField] private float lerpSpeed;
        [SerializeField] private StartMenuUIModule startMenuUIModule;
        public GameObject mainMenuCanvas;
        public GameObject settingsBtn;
        StateMachine menuStateMachine;

        public void ToggleMenu()
        {
            // A fade-out that has finished clears the state to null and lands here.
            if (menuStateMachine.State == null)
            {
                ShowMenu();
            }
            else
            {
                MenuState state = (MenuState) menuStateMachine.State;
                // The direction is decided by target alpha, not current alpha, so a toggle can
                // reverse a fade midway.
                if (state.targetAlpha == 0f)
                {
                    ShowMenu();
                }
                else if (state.targetAlpha == 1f)
                {
                    HideMenu();
                }
            }
            // Ads are requested on every toggle, in either direction.
            ADmangaer.instance.ShowBanner();
            ADmangaer.instance.ShowIntertitial();
        }

        void ShowMenu()
        {
            // The panel is activated and made to take input up front, because the fade-in state
            // changes only alpha.
            group.gameObject.SetActive(true);
            group.interactable = true;
            group.blocksRaycasts = true;
            menuStateMachine.State = new MenuState(group, 1, lerpSpeed, true);
            mainMenuCanvas.SetActive(false);
            settingsBtn.SetActive(true);
        }

        public void HideMenu()
        {
            menuStateMachine.State = new MenuState(group, 0, lerpSpeed, false);
            mainMenuCanvas.SetActive(true);
            settingsBtn.SetActive(false);
            MarReceive.instance.UmCustomEvent("MainUI_show");
            Debug.Log("进入主界面");
        }

        public void Exit() {
            MarReceive.instance.Exit();
        }

        void Awake()
        {
            menuStateMachine = new StateMachine();
        }

        void Start()
        {
            // The panel starts fully transparent, so the first ShowMenu fades it up from 0.
            group.alpha = 0;
        }

        void Update()
        {
            menuStateMachine.UpdateMachine();
        }

        private class MenuState : IState
        {
            public StateMachine Owner { get; set; }
            public CanvasGroup group;
            public float targetAlpha;
            public float lerpSpeed;

            /// <summary>
            /// True for a fade-in, which the deactivate check below leaves alone.
            /// </summary>
            bool fadingIn = true;

            public MenuState(CanvasGroup group, float targetAlpha, float lerpSpeed, bool fadingIn)
            {
                this.group = group;
                this.targetAlpha = targetAlpha;
                this.lerpSpeed = lerpSpeed;
                this.fadingIn = fadingIn;
            }

            public void Enter()
            {
            }

            public int Exit()
            {
                return 0;
            }

            public void UpdateState()
            {
                // Each frame Lerp moves alpha by the fraction lerpSpeed*deltaTime of the remaining
                // gap. With lerpSpeed 5 at 50 fps that fraction is 0.1, so a fade-out from 1 drops
                // below 0.015 after 40 frames.
                group.alpha = Mathf.Lerp(group.alpha, targetAlpha, lerpSpeed * Time.deltaTime);
                // Below 0.015 a fading-out panel counts as hidden. It is switched off and the state
                // cleared.
                if (group.alpha < 0.015f && !fadingIn)
                {
                    group.interactable = false;
                    group.blocksRaycasts = false;
                    group.gameObject.SetActive(false);
                    Owner.State = null;
                }
            }
        }
    }
}
