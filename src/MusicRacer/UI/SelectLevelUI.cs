/*
 * Drives the level-selection screen: a horizontal gallery of levels and a panel that buys the
 * centred level, unlocks it with a rewarded ad or selects it. LevelsGallery keeps the current
 * index, slides its container toward it each frame and raises OnGalleryMovedEvent on each move.
 * SelectLevelUI listens to that event to relabel the level and choose which of the select, buy or
 * ad buttons to show. Ownership and purchases go through PlayerStore. The chosen index is stored
 * in PlayerPrefs under LastSelectedLevel, so the gallery reopens on it at Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIUtils;
using MusicRacer.Managers;
using SoundUtils;
using DebugOnScreen;
using MusicRacer.PlayerInfo;
using System;

namespace MusicRacer.UI
{
    /// <summary>
    /// Show and Hide do nothing, so moving the gallery changes no level visuals beyond the
    /// container slide.
    /// </summary>
    [System.Serializable]
    public class LevelGalleryItem : SimpleGalleryItemBase
    {
        [SerializeField]
        private PriceItem priceItem;
        [SerializeField]
        private MonoBehaviour levelStatePrefab;

        /// <summary>
        /// Back-reference set for each item by LevelsGallery.Init.
        /// </summary>
        public LevelsGallery Gallery { get; set; }
        public PriceItem PriceItemObj => priceItem;
        public MonoBehaviour LevelStatePrefab => levelStatePrefab;

        public override void Show()
        {
        }

        public override void Hide()
        {
        }
    }

    public class LevelsGallery : SimpleGallery
    {
        public System.Action OnGalleryMovedEvent;

        public List<LevelGalleryItem> items;
        public Transform container;
        public float lerpSpeed;
        public float spacing;

        [SerializeField]
        private GameObject prevButton;
        [SerializeField]
        private GameObject nextButton;


        /// <summary>
        /// Index of the centred item. It starts at 0 and changes only through MoveTo, which keeps
        /// it within 0..Length-1.
        /// </summary>
        public int CurrentIndex { get; private set; }
        public int Length => items.Count;

        public void Init()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Gallery = this;
            }
        }


        /// <summary>
        /// rd.Next(0, 4) returns 0 to 3, so an interstitial is requested on about one move in four.
        /// The banner and the analytics event follow every move, including one clamped at the last
        /// item.
        /// </summary>
        public void MoveNext()
        {

            System.Random rd = new System.Random();
            int x = rd.Next(0, 4);
            if (x == 3)
            {
                ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowInterstitial, "YOUR_INTERSTITIAL_PLACEMENT_ID", null);
            }
            MoveTo(CurrentIndex + 1);
            ADmangaer.instance.ShowBanner();
            MarReceive.instance.UmCustomEvent("ScreenUI_show");

        }


        public void MoveBack()
        {
            System.Random rd = new System.Random();
            int x = rd.Next(0, 4);
            if (x == 3)
            {
                ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowInterstitial, "YOUR_INTERSTITIAL_PLACEMENT_ID", null);
            }
            MoveTo(CurrentIndex - 1);
            ADmangaer.instance.ShowBanner();
            MarReceive.instance.UmCustomEvent("ScreenUI_show");
        }


        //переходит к gallery item по индексу в gallery
        public void MoveTo(int index)
        {
            // Out-of-range requests are clamped rather than rejected: with 5 items, MoveTo(7)
            // lands on 4 and MoveTo(-1) on 0. The old item is hidden before CurrentIndex changes,
            // and listeners run before the arrow buttons are updated.
            int newIndex = Mathf.Clamp(index, 0, Length - 1);
            items[CurrentIndex].Hide();
            CurrentIndex = newIndex;
            items[CurrentIndex].Show();
            OnGalleryMovedEvent?.Invoke();

            // The previous arrow is hidden on the first item and the next arrow on the last.
            prevButton.SetActive(CurrentIndex > 0);
            nextButton.SetActive(CurrentIndex < Length - 1);
        }


        private void Awake()
        {
            Init();
        }


        /// <summary>
        /// Eases the container toward x = spacing * CurrentIndex; with spacing 10 and index 3 the
        /// target is 30. Each frame closes lerpSpeed * deltaTime of the remaining gap, for example
        /// 5 * 0.02 = 10% at 50 fps.
        /// </summary>
        private void Update()
        {
            Vector3 containerLocalPosition = container.localPosition;
            containerLocalPosition = Vector3.Lerp(containerLocalPosition, Vector3.right * spacing * CurrentIndex, lerpSpeed * Time.deltaTime);
            container.localPosition = containerLocalPosition;
        }
    }

    public class SelectLevelUI : SingletonMonoBeh<SelectLevelUI>
    {
        [SerializeField]
        private StartMenuUIModule uiModule;

        [SerializeField]
        private LevelsGallery gallery;
        [SerializeField]
        private Text itemNameLabel;
        [SerializeField]
        private Text costLabel;
        [SerializeField]
        private Text ADtext;

        [SerializeField]
        private GameObject buyButton;
        [SerializeField]
        private GameObject selectButton;
        [SerializeField]
        private GameObject ADButton;
        [SerializeField]
        private GameObject CodeNotEnough;
        [SerializeField]
        private GameObject GetNewScene;

        /// <summary>
        /// Chooses uniformly among the levels that pass CheckLevel and selects one without moving
        /// the gallery. At least one level must pass, because the list is indexed at a random
        /// position in 0..Count-1.
        /// </summary>
        public void SelectRandomLevel()
        {
            List<int> enoughLevels = new List<int>();
            for (int i = 0; i < gallery.items.Count; i++)
            {
                if (PlayerStore.Instance.CheckLevel(gallery.items[i].PriceItemObj))
                    enoughLevels.Add(i);
            }
            SelectLevel(enoughLevels[UnityEngine.Random.Range(0, enoughLevels.Count)]);
        }

        /// <summary>
        /// TryBuyLevel decides the outcome: a failed purchase opens the not-enough popup and a
        /// successful one opens the new-scene popup. The panel is refreshed either way, so a newly
        /// owned level switches to the select button.
        /// </summary>
        public void BuyCurrentLevel()
        {
            var index = gallery.CurrentIndex;
            if (!PlayerStore.Instance.TryBuyLevel(gallery.items[index].PriceItemObj))
            {
                CodeNotEnough.SetActive(true);
            }
            else
            {
                GetNewScene.SetActive(true);
            }

            UpdateLevelStoreInfo();
        }


        /// <summary>
        /// Two specific item aliases get their own rewarded placements; every other level uses the
        /// default one.
        /// </summary>
        public void ShowAdCurrenLevel()
        {
            var index = gallery.CurrentIndex;
            switch (gallery.items[index].PriceItemObj.itemAlias)
            {
                case "天空":
                    ShowAD("YOUR_REWARDED_PLACEMENT_ID_1");
                    break;
                case "探索者":
                    ShowAD("YOUR_REWARDED_PLACEMENT_ID_2");
                    break;
            
                default:
                    ShowAD("YOUR_REWARDED_PLACEMENT_ID");
                    break;
             

            }
            }
        /// <summary>
        /// The index is captured before the ad starts, so the reward goes to the level centred when
        /// the ad was requested, even if the gallery moved while it played.
        /// </summary>
        public void ShowAD(string ID)
        {
            int ind = gallery.CurrentIndex;

            ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowReward, ID, () =>
            {
                PlayerStore.Instance.TryShowAdLevel(gallery.items[ind].PriceItemObj);
                UpdateLevelStoreInfo();
            });
        }

        /// <summary>
        /// The index is written both through SaveState and to PlayerPrefs. Only the PlayerPrefs
        /// copy is read back here, by MoveToLastSelectedLevel and SelectPreviousLevel.
        /// </summary>
        private void SelectLevel(int index)
        {
            uiModule.SelectLevel(gallery.items[index].LevelStatePrefab);

            SaveState saver = new SaveState();
            saver.SavestateInt("LastSelectedLevel", index);


            PlayerPrefs.SetInt("LastSelectedLevel", index);
            PlayerPrefs.Save();
        }
        /// <summary>
        /// Stores the centred level the same way as SelectLevel, and adds an analytics event with
        /// the level alias, a banner and an interstitial.
        /// </summary>
        public void SelectCurrentLevel()
        {
            var index = gallery.CurrentIndex;


            uiModule.SelectLevel(gallery.items[index].LevelStatePrefab);
            SaveState saver = new SaveState();
            saver.SavestateInt("LastSelectedLevel", index);

            UmengAdd.instance.UmengSet("changjing_1", gallery.items[index].PriceItemObj.itemAlias);

            PlayerPrefs.SetInt("LastSelectedLevel", index);
            PlayerPrefs.Save();
            ADmangaer.instance.ShowBanner();
            ADmangaer.instance.ShowIntertitial();
            Debug.Log("选择场景");
        }


        public void MoveToLastSelectedLevel()
        {
            int index = 0;
            index = PlayerPrefs.GetInt("LastSelectedLevel", 0);
            gallery.MoveTo(index);
        }


        /// <summary>
        /// Starts the stored level without moving the gallery; index 0 is used when none is stored.
        /// </summary>
        public void SelectPreviousLevel()
        {
            int index = PlayerPrefs.GetInt("LastSelectedLevel", 0);
            uiModule.SelectLevel(gallery.items[index].LevelStatePrefab);
        }


        /// <summary>
        /// Subscribing before MoveToLastSelectedLevel makes that first move fill in the labels and
        /// buttons.
        /// </summary>
        private void Start()
        {
            gallery.OnGalleryMovedEvent += UpdateLevelStoreInfo;
            MoveToLastSelectedLevel();
        }



        /// <summary>
        /// Three exclusive button states. An owned level shows only Select, an unowned ad level
        /// shows only the ad button, and any other unowned level shows Buy with its cost. A null
        /// PlayerStore counts as not owned.
        /// </summary>
        private void UpdateLevelStoreInfo()
        {
            int index = gallery.CurrentIndex;
            PriceItem priceItem = gallery.items[index].PriceItemObj;
            itemNameLabel.text = priceItem.itemAlias;

            if (PlayerStore.Instance != null && PlayerStore.Instance.CheckLevel(priceItem))
            {
                ADButton.SetActive(false);
                buyButton.SetActive(false);
                selectButton.SetActive(true);


            }
            else
            {
                if (priceItem.IsAD)
                {
                    ADButton.SetActive(true);
                    buyButton.SetActive(false);
                    selectButton.SetActive(false);
                }

                else
                {

                    costLabel.text = priceItem.cost.ToString();
                    buyButton.SetActive(true);
                    selectButton.SetActive(false);
                    ADButton.SetActive(false);
                }
            }
        }
    }
}
