/*
 * Character-selection panel over CharactersGallery. It fills the name, price and ad-counter labels
 * for the car on show, and picks which of the buy, watch-ad or select buttons appears. It also
 * carries out buying, ad unlocks and selection. Awake subscribes UpdateCharacterStoreInfo to the
 * gallery's move event, moves to the car saved under LastSelectedCharacter, then seeds the ad
 * counters. Ad-unlocked cars keep a remaining-video count in PlayerPrefs under their itemAlias;
 * rewarded videos lower it, and reaching zero unlocks the car through PlayerStore. Selecting saves
 * the index and passes the prefab to StartMenuUIModule.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using MusicRacer.PlayerInfo;
using MusicRacer.Characters;
using UnityEngine.SocialPlatforms;

namespace MusicRacer.UI
{
    public class SelectCharacterUI : SingletonMonoBeh<SelectCharacterUI>
    {
        [SerializeField]
        StartMenuUIModule uiModule;
        [SerializeField]
        CharactersGallery characterGallery;
        public CharactersGallery CharacterGallery
        {
            get
            {
                return characterGallery;
            }
        }
        [SerializeField]
        Text characterNameLabel;
        [SerializeField]
        Text costLabel;
        [SerializeField]
        Text Adtext;

        [SerializeField]
        GameObject buyButton;
        [SerializeField]
        GameObject selectButton;

        [SerializeField]
        GameObject AdButton;


        [SerializeField]
        GameObject CodeNotEnough;
        [SerializeField]
        GameObject GetNewCar;


        private bool isDonation;
        private DonationItem donateItem;


        public System.Action OnCharacterSelected = () => { };
        public void BuyCurrentCharacter()
        {
            var  index =characterGallery.CurrentIndex;


            // Coin cars go through TryBuyCharacter, which shows CodeNotEnough on failure and
            // GetNewCar on success. Donation cars go to TryBuyDonateCharacter, and no popup is
            // raised here.
            if (!characterGallery.items[index].IsDonationItem)
            {
                if (!PlayerStore.Instance.TryBuyCharacter(characterGallery.items[index].PriceItemObj))
                {
                    CodeNotEnough.SetActive(true);
                }
                else
                {
                    GetNewCar.SetActive(true);
                }
            }
            else
            {
                PlayerStore.Instance.TryBuyDonateCharacter(characterGallery.items[index]);
            }

            // The refresh replaces the buy button with select once PlayerStore reports the car as
            // owned.
            UpdateCharacterStoreInfo();
        }

        public void ShowAdCurrentCharacter()
        {

            var index = characterGallery.CurrentIndex;

            ShowAD(characterGallery.items[index].PriceItemObj.ADID);
            
        }

        public void ShowAD(string ID)
        {
            // The index is captured now, so the reward callback credits the car that was on show
            // when the video started, even if the gallery has moved since.
            var ind = characterGallery.CurrentIndex;
            
            if(characterGallery.items[ind].PriceItemObj.IsAD)
            {
                ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowReward, ID, () =>
                {
                    
                    // Counter trace with 3 stored: the first reward stores 2, the second stores 1,
                    // and the third computes 0 and unlocks the car. The stored value is not
                    // lowered on that unlocking view.
                    int tem = PlayerPrefs.GetInt(characterGallery.items[ind].PriceItemObj.itemAlias) - 1;
                    if(tem<=0)
                    {
                        PlayerStore.Instance.TryshowAdCharacter(characterGallery.items[ind].PriceItemObj);
                
                        UpdateCharacterStoreInfo();
                    }
                    else
                    {
                        PlayerPrefs.SetInt(characterGallery.items[ind].PriceItemObj.itemAlias, tem);
                        UpdateCharacterStoreInfo();
                    }
                });
            }            
            else
            {
                // Cars not flagged IsAD unlock after a single rewarded video.
                ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowReward, ID, () =>
                {
                    PlayerStore.Instance.TryshowAdCharacter(characterGallery.items[ind].PriceItemObj);
                
                    UpdateCharacterStoreInfo();
                });
            }
        }
        public void SelectCharacter()
        {
            var index = characterGallery.CurrentIndex;
            uiModule.SelectCharacter(characterGallery.items[index].Character_prefab);

            var ss = new SaveState();
            // MoveToLastSelectedCharacter and SelectPreviousCharacter read this index back, so
            // reordering the items changes which car a saved index refers to.
            ss.SavestateInt("LastSelectedCharacter", index);
            PlayerPrefs.SetInt("LastSelectedCharacter", index);
            PlayerPrefs.Save();

            OnCharacterSelected.Invoke();

            UmengAdd.instance.UmengSet("car_1", characterGallery.items[index].PriceItemObj.itemAlias);

            ADmangaer.instance.ShowBanner();
            ADmangaer.instance.ShowIntertitial();
        }

        public void MoveToLastSelectedCharacter()
        {
            var index = 0;
            // The default of 0 starts a fresh install on the first car; MoveTo wraps the value and
            // skips unavailable donation cars.
            index = PlayerPrefs.GetInt("LastSelectedCharacter", 0);
            characterGallery.MoveTo(index);
        }

        public void SelectPreviousCharacter()
        {
            int index = PlayerPrefs.GetInt("LastSelectedCharacter", 0);
            // Unlike MoveTo, this read is used as a raw list index with no wrapping or skipping,
            // so the saved value must be a valid position in items.
            uiModule.SelectCharacter(characterGallery.items[index].Character_prefab);
        }

        private void Awake()
        {
            // Subscribing before the first move lets that MoveTo fill the labels and buttons
            // immediately.
            characterGallery.OnGalleryMovedEvent += UpdateCharacterStoreInfo;

            MoveToLastSelectedCharacter();

            SetIsAD();
        }

        
        /// <summary>
        /// Seeds a car's counter with MoreADNum only when it is flagged IsAD and has no key yet, so
        /// counting progress survives restarts. For example, MoreADNum 3 stores 3 on the first run
        /// and is then left alone.
        /// </summary>
        public void SetIsAD()
        {
            for (int i = 0; i < characterGallery.items.Count; i++)
            {
                if (!PlayerPrefs.HasKey(characterGallery.items[i].PriceItemObj.itemAlias)
                    && characterGallery.items[i].PriceItemObj.IsAD)
                {
                    PlayerPrefs.SetInt(characterGallery.items[i].PriceItemObj.itemAlias, characterGallery.items[i].PriceItemObj.MoreADNum);
                }
            }
        }
        

        /// <summary>
        /// For menu 0, if the car on show isn't owned, the gallery hides it and returns to the last
        /// selected car.
        /// </summary>
        void OnMenuSwiped(int menuNum)
        {
            if (menuNum == 0)
                if (characterGallery.IsCurrentPurchased()==false)
                {
                    characterGallery.HideCurrent();
                    MoveToLastSelectedCharacter();
                }
        }

        public void UpdateCharacterStoreInfo()
        {
            var chaGID = characterGallery.CurrentIndex;

            isDonation = characterGallery.items[chaGID].IsDonationItem;
            donateItem = CharacterGallery.items[chaGID].DonationItem;

            var priceItem = characterGallery.items[chaGID].PriceItemObj;

            characterNameLabel.text = priceItem.itemAlias.ToUpper();

            // Owned cars show only the select button. Otherwise, ad-unlock cars show the watch-ad
            // button with the remaining count. The rest show buy with the donation price text or
            // the coin cost. The PlayerStore.Instance null check sends every car to the unowned
            // branches.
            if (PlayerStore.Instance != null && PlayerStore.Instance.CheckCharacter(priceItem))
            {
                AdButton.SetActive(false);
                buyButton.SetActive(false);
                selectButton.SetActive(true);
            }
            else
            {
                if (priceItem.IsAD)
                {
                    AdButton.SetActive(true);
                    buyButton.SetActive(false);
                    selectButton.SetActive(false);
                    Adtext.text = "还需" + PlayerPrefs.GetInt(characterGallery.items[chaGID].PriceItemObj.itemAlias) + "个广告解锁车辆";
                }
                else
                {
                    costLabel.text = isDonation ? donateItem.priceText : priceItem.cost.ToString();
                    buyButton.SetActive(true);
                    AdButton.SetActive(false);
                    selectButton.SetActive(false);
                }
            }

            ParametersController.UpdateParameters();
        }


    }
}
