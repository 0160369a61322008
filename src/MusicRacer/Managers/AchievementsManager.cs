/*
 * Reports platform achievements for characters and levels the player has already unlocked. Awake
 * authenticates the local user through Unity's Social API. On success, CheckAchievements loads the
 * achievement list and starts one CheckList coroutine per category. Each coroutine matches
 * unlocked names from PlayerStorage.CurrData against a PriceItem list and reports full progress
 * for every matching achievement not yet completed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using MusicRacer.Characters;
using MusicRacer.PlayerInfo;
using System;

namespace MusicRacer.Managers
{
	public class AchievementsManager : SingletonMonoBeh<AchievementsManager>
	{
		public List<PriceItem> allCharacters;
		public List<PriceItem> allLevels;

		public void CheckAchievements()
		{
			Social.LoadAchievements((IAchievement[] achievements) => 
			{
				StartCoroutine(CheckList(achievements, PlayerStorage.CurrData.unlockedCharacters, allCharacters));
				StartCoroutine(CheckList(achievements, PlayerStorage.CurrData.unlockedLevels, allLevels));
				
			});
		}

		void Awake()
		{
			Debug.Log("ACH_START");
			Social.localUser.Authenticate(success =>
			{
				if (success)
				{
					CheckAchievements();
				}
			});
		}

		IEnumerator CheckList(IAchievement[] achievements, List<string> list, List<PriceItem> target)
		{
			yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(0, 1));
			List<string> idToAchieve = new List<string>();
			HashSet<string> achievedID = new HashSet<string>();
			for (int i = 0; i < achievements.Length; i++)
			{
				if (achievements[i].completed)
				{
					achievedID.Add(achievements[i].id);
				}
			}

			for (int i = 0; i < target.Count; i++)
			{
				for (int j = 0; j < list.Count; j++)
				{
					// An item qualifies when its itemName is among the unlocked names and its
					// achievement_id is not in the completed set. For example, unlocked {A, B},
					// with A's achievement completed and C locked, yields only B's id. The break
					// stops a name listed twice from adding the same id twice.
					if (target[i].itemName == list[j] && !achievedID.Contains(target[i].achievement_id))
					{
						idToAchieve.Add(target[i].achievement_id);
						break;
					}
				}
			}
			
			for (int i = 0; i < idToAchieve.Count; i++)
			{
				// Reports go out half a real-time second apart, and the callback ignores whether
				// each report succeeded.
				yield return new WaitForSecondsRealtime(0.5f);
				Social.ReportProgress(idToAchieve[i], 100.0, (bool x) => 
				{
				});
			}
		}


	}
}
