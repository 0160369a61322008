/*
 * Pause-menu state set by PauseUI.HidePauseMenu. Enter resets the countdown and shows the timer
 * object. Each UpdateState fades the menu canvas toward 0 and subtracts unscaled time multiplied
 * by Speed from the timer. At zero or below, it hides the canvas, unpauses the level logic and
 * clears its owner's state.
 */
using MusicRacer.Logic;
using MusicRacer.UI.Modules.SplineCarModules;
using UnityEngine;
using UnityEngine.UI;
namespace MusicRacer.UI.Modules.SplineCarModules {
		public class HiddenMenu : StateMachines.IState
		{

			public StateMachines.StateMachine Owner { get; set; }
			public MusicalLevelLogic Logic { get; set; }
			public CanvasGroup CanvasGroupObj { get; set; }
			public float AlphaLerpSpeed { get; set; }

			public GameObject TimerGameObject { get; set; }
			public float TimerLen { get; set; }
			public Text TimerLabel { get; set; }
			public float Speed { get; set; }

			float timerCurr;

			public HiddenMenu(MusicalLevelLogic logic, CanvasGroup canvasGroupObj, float alphaLerpSpeed, GameObject timerGameObject, float timerLen, Text timerLabel, float speed)
			{
				Logic = logic;
				CanvasGroupObj = canvasGroupObj;
				AlphaLerpSpeed = alphaLerpSpeed;

				TimerGameObject = timerGameObject;
				TimerLen = timerLen;
				TimerLabel = timerLabel;
				Speed = speed;
			}

			public void Enter()
			{
				timerCurr = TimerLen;
				TimerGameObject.SetActive(true);
			}

			public int Exit()
			{
				TimerGameObject.SetActive(false);
				return 0;
			}

			public void UpdateState()
			{
				// Lerp moves alpha a fixed fraction toward 0 each frame; for example,
				// AlphaLerpSpeed 5 at 0.02 s removes 10% of what remains.
				CanvasGroupObj.alpha = Mathf.Lerp(CanvasGroupObj.alpha, 0f, AlphaLerpSpeed * Time.unscaledDeltaTime);
				timerCurr -= (Time.unscaledDeltaTime * Speed);
				// The {0:0} format rounds, so 2.6 left on the timer shows as 3.
				string sec_str = string.Format("{0:0}", timerCurr);
				TimerLabel.text = sec_str;
				if (timerCurr <= 0)
				{
					CanvasGroupObj.gameObject.SetActive(false);
					Logic.UnPause();
					// The constructor never sets Owner, so it must be assigned before the
					// countdown ends.
					Owner.State = null;
					return;
				}
			}
		}


}
