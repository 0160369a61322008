/*
 * Serializable record of a player's progress: coin balance, ad and gift fields, and lists of
 * unlocked level, character and music names, which PlayerStore and AchievementsManager match
 * against PriceItem.itemName.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MusicRacer.PlayerInfo 
{
	[System.Serializable]
	public class PlayerData
	{
		[System.Serializable]
		public class Dict_string : SerializableDictionary<string, string>{ }
		
		public int coins;
		public long lastGiftDayTicks;
		public bool noAds;
		public List<string> unlockedLevels = new List<string>();		
		public List<string> unlockedCharacters = new List<string>();		
		public List<string> unlockedCloudMusic = new List<string>();
		public Dict_string charactersInfo = new Dict_string();
		public Dict_string favTracks = new Dict_string();
	}
}
