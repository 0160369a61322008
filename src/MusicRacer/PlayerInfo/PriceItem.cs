/*
 * Asset created from the editor's Assets menu, one per purchasable item. itemName is the key
 * stored in PlayerData's unlock lists, cost is charged by PlayerStore, and achievement_id is
 * reported by AchievementsManager.
 */
using UnityEngine;

namespace MusicRacer.PlayerInfo
{
	[CreateAssetMenu(fileName = "PriceItem", menuName = "PriceItem", order = 999)]
	public class PriceItem : ScriptableObject
	{
		public ItemType itemType;
		public string itemName;
		public string itemAlias;
		public int cost;
		public string  achievement_id;
		public string speed;
		public string acceleration;
		public float controllability;
		public float bitMultiplayer;
		public string ADID;
		public bool IsAD;
		public int MoreADNum;
	}
}
