/*
 * Drives the in-level pause menu through a small state machine. ShowPauseMenu enters ShownMenu,
 * which pauses the level, and HidePauseMenu enters HiddenMenu, which counts down before unpausing.
 * Update ticks the machine each frame. OnApplicationPause opens the menu automatically unless the
 * restart flag is set or the end or revive screen is showing.
 */
using MusicRacer.Characters;
using MusicRacer.UI.Modules.SplineCarModules;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI.Modules.SplineCarModules
{
	public class PauseUI : MonoBehaviour
	{
		public SplineCarUIModule module;
		[SerializeField] CanvasGroup menuCanvasGroup;
		[SerializeField] float alphaLerpSpeed;

		[SerializeField] GameObject timerGameObject;
		[SerializeField] Text timerLabel;
		[SerializeField] GameObject pauseButton;
		[SerializeField] GameObject pauseCinematicButton;

		StateMachines.StateMachine stateMachine;
		
		/// <summary>
		/// Static, so it keeps its value across scene loads. Restart sets it and ShowPauseMenu
		/// clears it, and while it is set OnApplicationPause won't open the menu.
		/// </summary>
		public static bool restartaadsshow;

		static PauseUI _instance;
		public static PauseUI instance 
		{
			get 
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<PauseUI>();
				}
				return _instance;
			}
		}

					
		public void ShowPauseMenu()
		{
			restartaadsshow = false;
			var state = new ShownMenu(this, module.SplineCarObj.LevelLogic, menuCanvasGroup, alphaLerpSpeed);
			stateMachine.State = state;
			ADmangaer.instance.ShowBanner();
			ADmangaer.instance.ShowIntertitial();
		}

		public void HidePauseMenu()
		{
			// A timer of 3 counted down at speed 2 gives 1.5 real seconds before play resumes.
			var state = new HiddenMenu(module.SplineCarObj.LevelLogic, menuCanvasGroup, alphaLerpSpeed, timerGameObject, 3, timerLabel, 2);
			stateMachine.State = state;
			ADmangaer.instance.ShowBanner();
		}

		public void Restart()
		{
			restartaadsshow = true;
			module.SplineCarObj.LevelLogic.Restart();
			
		}


		public void RestartNoAds()
		{
			module.SplineCarObj.LevelLogic.Restart();
		}

		public void GoToMenu()
		{
			module.SplineCarObj.LevelLogic.UnPause();
			module.SplineCarObj.LevelLogic.GoToMenu();
			
			ADmangaer.instance.ShowIntertitial();
		}

		public void ScreenshotMode()
		{
			module.ScreenshotMenuUIObj.OpenMenu();
		}

		private void Awake()
		{
			// Created in Awake so it exists before the first Update. Alpha 0 keeps the menu
			// invisible until ShownMenu fades it in.
			stateMachine = new StateMachines.StateMachine();
			menuCanvasGroup.alpha = 0;
		}

		private void Start()
		{
			if (module.SplineCarObj.LevelLogic.GameMode == "LevelMode_Cinematic") {
				pauseButton.SetActive(true);
				pauseCinematicButton.SetActive(true);	
					
			}
				
		}

		private void Update()
		{
			stateMachine.UpdateMachine();
		}

		private void OnApplicationPause(bool pause)
		{		
					if (pause && !restartaadsshow && !EndScreenUI.instance.endScreenIsShown && !ReviveScreenUI.instance.isScreenShown)
						{
							ShowPauseMenu();

						}
		}
	}
}
