/*
 * Changes and queries the player's unlocks in PlayerStorage.CurrData. Start adds the default
 * character, level and music names to the unlocked lists where missing, without saving. Coin
 * purchases check the balance against PriceItem.cost, deduct it, record the item's name and save.
 * The ad variants record the name with no cost check, and the Check methods are plain membership
 * tests on the same lists.
 */
using UnityEngine;
using System.Collections.Generic;
using MusicRacer.PlayerInfo;

namespace MusicRacer.PlayerInfo
{
    public class PlayerStore : SingletonMonoBeh<PlayerStore>
    {
        public List<PriceItem> defaultCharacters;
        public List<PriceItem> defaultLevels;
        public List<string> defaultMusic;



        /// <summary>
        /// Returns true only when the character wasn't owned and the coins cover the cost. For
        /// example, 150 coins and cost 100 leave 50 and save, while 90 coins return false and
        /// change nothing.
        /// </summary>
        public bool TryBuyCharacter(PriceItem characterItem)
        {
            PlayerData data = PlayerStorage.CurrData;

            if (!data.unlockedCharacters.Contains(characterItem.itemName) && data.coins >= characterItem.cost)
            {
                data.coins -= characterItem.cost;
                data.unlockedCharacters.Add(characterItem.itemName);
                PlayerStorage.SaveLocal();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlocks with no coin check; an already-owned character makes this do nothing, and no
        /// result is returned.
        /// </summary>
        public void TryshowAdCharacter(PriceItem characterItem)
        {
            PlayerData data = PlayerStorage.CurrData;

            if (!data.unlockedCharacters.Contains(characterItem.itemName))
            {
                data.unlockedCharacters.Add(characterItem.itemName);
                PlayerStorage.SaveLocal();
            }
        }

        /// <summary>
        /// Only starts the donation purchase; this method changes no player data itself.
        /// </summary>
        public void TryBuyDonateCharacter(UI.CharacterGalleryItem characterGalleryItem)
        {
            if (!PlayerStorage.CurrData.unlockedCharacters.Contains(characterGalleryItem.PriceItemObj.itemName))
            {
                characterGalleryItem.DonationItem.Buy();
            }
        }

        /// <summary>
        /// Same rules as TryBuyCharacter, applied to unlockedLevels.
        /// </summary>
        public bool TryBuyLevel(PriceItem levelItem)
        {
            PlayerData data = PlayerStorage.CurrData;

            if (!data.unlockedLevels.Contains(levelItem.itemName) && data.coins >= levelItem.cost)
            {
                data.coins -= levelItem.cost;
                data.unlockedLevels.Add(levelItem.itemName);
                PlayerStorage.SaveLocal();
                return true;
            }
            return false;
        }

        public bool TryBuySong(PriceItem songItem)
        {
            PlayerData data = PlayerStorage.CurrData;

            // Only the coin balance is tested before the name is added.
            if (data.coins >= songItem.cost)
            {
                data.coins -= songItem.cost;
                data.unlockedCloudMusic.Add(songItem.itemName);
                PlayerStorage.SaveLocal();
                return true;
            }
            return false;
        }


        public void TryShowAdLevel(PriceItem levelItem)
        {
            PlayerData data = PlayerStorage.CurrData;

            if (!data.unlockedLevels.Contains(levelItem.itemName))
            {
                data.unlockedLevels.Add(levelItem.itemName);
                PlayerStorage.SaveLocal();
            }
        }




        public bool CheckCharacter(PriceItem characterItem)
        {
            return PlayerStorage.CurrData.unlockedCharacters.Contains(characterItem.itemName);
        }

        public bool CheckLevel(PriceItem levelItem)
        {
            return PlayerStorage.CurrData.unlockedLevels.Contains(levelItem.itemName);
        }

        public bool CheckMusic(string title)
        {
            return PlayerStorage.CurrData.unlockedCloudMusic.Contains(title);
        }

		
		/// <summary>
		/// Reading CurrData here triggers the lazy load if nothing has loaded it yet. The defaults
		/// are added in memory only and reach the file when a later SaveLocal runs.
		/// </summary>
		void Start () 
		{
            PlayerData data = PlayerStorage.CurrData;
			
            for (int i = 0; i < defaultCharacters.Count; i++)
			{
				if (!data.unlockedCharacters.Contains(defaultCharacters[i].itemName))
				{
					data.unlockedCharacters.Add(defaultCharacters[i].itemName);
				}

			}
	

			for (int i = 0; i < defaultLevels.Count; i++)
			{
				if (!data.unlockedLevels.Contains(defaultLevels[i].itemName))
				{
					data.unlockedLevels.Add(defaultLevels[i].itemName);
				}
			}

			for (int i = 0; i < defaultMusic.Count; i++)
			{
				if (!data.unlockedCloudMusic.Contains(defaultMusic[i]))
				{
					data.unlockedCloudMusic.Add(defaultMusic[i]);
				}
			}
		}

		public void ReStoreData()
		{
			
		}
    }
}
