/*
 * Pause-menu state set by PauseUI.ShowPauseMenu. Enter pauses the level logic and activates the
 * menu canvas. Each UpdateState eases the canvas alpha toward 1 on unscaled time and reapplies the
 * saved camera distance through SplineCarUIModule.UpdateCameraDistance. Exit only returns 0.
 */
using MusicRacer.Logic;
using MusicRacer.UI.Modules.SplineCarModules;
using UnityEngine;

namespace MusicRacer.UI.Modules.SplineCarModules {
    public class ShownMenu : StateMachines.IState
		{
			public StateMachines.StateMachine Owner { get; set; }
			public CanvasGroup CanvasGroupObj { get; set; }
			public float AlphaLerpSpeed { get; set; }
			public MusicalLevelLogic Logic { get; set; }
			public PauseUI Menu { get; set; }

			public ShownMenu(PauseUI menu, MusicalLevelLogic logic, CanvasGroup canvasGroupObj, float alphaLerpSpeed)
			{
				Menu = menu;				
				CanvasGroupObj = canvasGroupObj;
				AlphaLerpSpeed = alphaLerpSpeed;
				Logic = logic;
			}

			public void Enter()
			{
				Logic.Pause();
				CanvasGroupObj.gameObject.SetActive(true);
			}

			public int Exit()
			{
				return 0;
			}

			public void UpdateState()
			{
				CanvasGroupObj.alpha = Mathf.Lerp(CanvasGroupObj.alpha, 1f, AlphaLerpSpeed * Time.unscaledDeltaTime);
				Menu.module.UpdateCameraDistance();
			}
		}
}
