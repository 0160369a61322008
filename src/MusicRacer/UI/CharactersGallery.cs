/*
 * Singleton carousel over the CharacterGalleryItem list that shows one item at a time and tracks
 * CurrentIndex. MoveNext and MoveBack wrap the index with FixIndex and skip donation-only cars
 * that are neither available nor owned. They update the ad counter text, hide the current car and
 * call MoveTo. MoveTo also skips such cars forward, shows the chosen item, raises
 * OnGalleryMovedEvent (which SelectCharacterUI uses to refresh its panel) and sets the prev and
 * next buttons. Awake starts the Init coroutine of each item that has donation data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using MusicRacer.Characters;
using MusicRacer.PlayerInfo;
namespace MusicRacer.UI
{
    public class CharactersGallery : SingletonMonoBeh<CharactersGallery>
    {
        public Action OnGalleryMovedEvent;
        public int CurrentIndex
        {
            get;
            private set;
        }
        public List<CharacterGalleryItem> items;
        public Transform podium;
        public int Length
        {
            get
            {
                return items.Count;
            }
        }

        public Text adtext;

        [SerializeField]
        GameObject prevButton;
        [SerializeField]
        GameObject nextButton;

        public void Init()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].DonationItem != null)
                {
                    StartCoroutine(items[i].DonationItem.Init());
                }
            }
        }
        public void MoveNext()
        {
            var nextIndex = FixIndex(CurrentIndex + 1);

            // check if available donation
            if (items[nextIndex].IsDonationItem &&
                !items[nextIndex].DonationItem.isAvailable &&
                !PlayerStore.Instance.CheckCharacter(items[nextIndex].PriceItemObj))
            {
                HideCurrent();
                // The index moves past the skipped car so the recursive call targets the one after
                // it. For example, at 2 with car 3 skipped, this sets 3 and the next pass moves to
                // FixIndex(4). The raw index can briefly equal Length, which HideCurrent's range
                // check tolerates.
                CurrentIndex = CurrentIndex + 1;
                MoveNext();
                return;
            }
            // For ad-unlocked cars this key holds the number of videos still needed, which
            // SelectCharacterUI.SetIsAD seeds. The text reads "N more ads to unlock the car".
            // Without the key, adtext keeps whatever it showed before.
            if (PlayerPrefs.HasKey(items[nextIndex].PriceItemObj.itemAlias))
            {
                adtext.text = "还需" + PlayerPrefs.GetInt(items[nextIndex].PriceItemObj.itemAlias) + "个广告解锁车辆";
            }
            HideCurrent();
            MoveTo(nextIndex);

            ADmangaer.instance.ShowBanner();
            MarReceive.instance.UmCustomEvent("CarChoose_show");
        }
        public void MoveBack()
        {
            var prevIndex = FixIndex(CurrentIndex - 1);

            // check if available donation
            if (items[prevIndex].IsDonationItem &&
                !items[prevIndex].DonationItem.isAvailable &&
                !PlayerStore.Instance.CheckCharacter(items[prevIndex].PriceItemObj))
            {
                HideCurrent();
                // Mirror of the forward skip: the index may briefly become -1, and FixIndex wraps
                // it on the recursive call.
                CurrentIndex = CurrentIndex - 1;
                MoveBack();
                return;
            }
            if (PlayerPrefs.HasKey(items[prevIndex].PriceItemObj.itemAlias))
            {
                adtext.text = "还需" + PlayerPrefs.GetInt(items[prevIndex].PriceItemObj.itemAlias) + "个广告解锁车辆";
            }
            HideCurrent();
            MoveTo(prevIndex);

            ADmangaer.instance.ShowBanner();
            MarReceive.instance.UmCustomEvent("CarChoose_show");
        }

        public void HideCurrent()
        {
            // Tolerates the -1 or Length values that the skip steps in MoveNext and MoveBack can
            // leave in CurrentIndex.
            if (CurrentIndex >= 0 && CurrentIndex < items.Count)
            {
                items[CurrentIndex].Hide();
            }
        }
        public bool IsCurrentPurchased()
        {
            return PlayerStore.Instance.CheckCharacter(items[CurrentIndex].PriceItemObj);
        }
        public void MoveTo(int index)
        {
            index = FixIndex(index);

            if (items[index].IsDonationItem &&
                !items[index].DonationItem.isAvailable &&
                !PlayerStore.Instance.CheckCharacter(items[index].PriceItemObj))
            {
                // Skipping always goes forward, and FixIndex wraps index + 1 on re-entry, so a
                // skipped last car leads to item 0.
                MoveTo(index + 1);
                return;
            }

            CurrentIndex = index;
            items[CurrentIndex].Show();

            OnGalleryMovedEvent?.Invoke();

            // The buttons reflect the position in the list and ignore wrap-around: both show in
            // the middle, and only next shows at index 0.
            prevButton.SetActive((CurrentIndex > 0));
            nextButton.SetActive(CurrentIndex < Length-1);                     
        }

        /// <summary>
        /// Wraps by a single length only. With Length 5, -1 gives 4 and 5 gives 0, but -6 gives -1
        /// and 10 gives 5, both still out of range.
        /// </summary>
        int FixIndex(int index)
        {
            var result = index;
            if (index < 0)
            {
                return Length + result;
            }

            if (index >= Length)
            {
                return result - Length;
            }

            return index;
        }
        private void Awake()
        {
            Init();
        }

        private void Update()
        {

            

        }



    }
}
