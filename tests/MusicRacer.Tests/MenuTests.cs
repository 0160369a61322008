/*
 * Drives the start menu through its public methods: browsing and buying cars, buying levels, video
 * unlocks, the daily bonus, upgrades, paint, the one-time windows and the two ways into a race.
 * Private panels and buttons are read by name through Wire.Get, and stored results through Saved,
 * PlayerStorage and PlayerPrefs. A test may call Boot again to check what a new start keeps.
 * Game.Run and RunUntil advance time so that timed effects, ads and downloads finish before the
 * asserts.
 */
using System;
using System.IO;
using System.Linq;
using MusicRacer.Characters;
using MusicRacer.Effects;
using MusicRacer.Host;
using MusicRacer.Logic;
using MusicRacer.Managers;
using MusicRacer.PlayerInfo;
using MusicRacer.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MusicRacer.Tests
{
    public class MenuTests : GameTest
    {

        /// <summary>
        /// Reads the named member of owner as a GameObject; the cast throws if the member holds
        /// anything else.
        /// </summary>
        static GameObject Field(object owner, string name) => (GameObject)Wire.Get(owner, name);

        [Fact]
        public void BrowsingDissolvesOneCarOutAndTheNextInAndADragSpinsThePodium()
        {
            Boot();
            LoadedDonationCar();
            var cars = CharactersGallery.Instance;
            var first = cars.items[0].Character_current;
            cars.MoveNext();
            // MoveNext starts the outgoing car's dissolve at once; 1.1 s later that car is gone,
            // and the next car stands on the podium without dissolving.
            Assert.True(first.DisplaceEffectObj.dissolveState);
            Game.Run(1.1f);
            // This uses == rather than Assert.Null because a destroyed Unity object compares equal
            // to null while the reference itself stays set.
            Assert.True(first == null);
            var shown = cars.items[1].Character_current;
            Assert.Same(cars.podium, shown.transform.parent);
            Assert.False(shown.DisplaceEffectObj.dissolveState);

            cars.MoveBack();
            // From index 1, one step back reaches 0, and the next step wraps to 4, the donation
            // car that LoadedDonationCar made available.
            cars.MoveBack();
            Assert.Equal(4, cars.CurrentIndex);

            var before = cars.podium.rotation;
            // A 300-unit horizontal drag on PodiumDrag must turn the podium.
            Script.Do("drag 300 0 PodiumDrag");
            Assert.NotEqual(before, cars.podium.rotation);
        }

        [Fact]
        public void BuyingSpendsThePriceAndSavesTheUnlockOrShowsTheNotEnoughPanel()
        {
            Boot();
            var cars = CharactersGallery.Instance;
            var garage = SelectCharacterUI.Instance;
            // addcoins leaves 5000 coins, as the first assert shows: Car_1 costs 3000 and leaves
            // 2000, which is short of car 3's price.
            Object.FindObjectOfType<ADD>().addcoins();

            cars.MoveTo(1);
            garage.BuyCurrentCharacter();
            Assert.Equal(5000 - 3000, PlayerStorage.CurrData.coins);
            Assert.True(Field(garage, "selectButton").activeSelf);

            cars.MoveTo(3);
            garage.BuyCurrentCharacter();
            Assert.True(Field(garage, "CodeNotEnough").activeSelf);
            Assert.True(Field(garage, "buyButton").activeSelf);

            var levels = (LevelsGallery)Wire.Get(SelectLevelUI.Instance, "gallery");
            levels.MoveTo(1);
            SelectLevelUI.Instance.BuyCurrentLevel();
            // Level 1 costs 1000 of the remaining 2000, and level 13 is then out of reach.
            levels.MoveTo(13);
            SelectLevelUI.Instance.BuyCurrentLevel();
            Assert.True(Field(SelectLevelUI.Instance, "CodeNotEnough").activeSelf);

            // The saved data must match: 1000 coins left, and only Car_1 and Retro unlocked
            // besides the defaults Car_0 and Horizon. Except drops the defaults whether or not
            // they are listed.
            var saved = Saved;
            Assert.Equal(1000, saved.coins);
            Assert.Equal(new[] { "Car_1" }, saved.unlockedCharacters.Except(new[] { "Car_0" }));
            Assert.Equal(new[] { "Retro" }, saved.unlockedLevels.Except(new[] { "Horizon" }));
        }

        [Fact]
        public void TheCarUnlocksOnItsLastRewardedVideo()
        {
            Boot();
            CharactersGallery.Instance.MoveTo(2);
            var car = CharactersGallery.Instance.items[2].PriceItemObj;
            // Car 2 takes three rewarded videos. The count kept under its itemAlias reads 2 after
            // the first video and 1 after the second, with the car still locked. The third video
            // unlocks it and shows the select button.
            for (int left = 2; left > 0; left--)
            {
                SelectCharacterUI.Instance.ShowAdCurrentCharacter();
                Game.Run(0.1f);
                Assert.Equal(left, PlayerPrefs.GetInt(car.itemAlias));
                Assert.False(PlayerStore.Instance.CheckCharacter(car));
            }
            SelectCharacterUI.Instance.ShowAdCurrentCharacter();
            Game.Run(0.1f);
            Assert.Contains(car.itemName, Saved.unlockedCharacters);
            Assert.True(Field(SelectCharacterUI.Instance, "selectButton").activeSelf);
        }

        [Fact]
        public void TheDailyBonusPaysOnceADayAfterTheFirstGame()
        {
            Boot();
            var bonus = Object.FindObjectOfType<DailyBonusUI>();
            // Before any game is finished, the bonus window stays shut; SetNotFirst and Save make
            // the next boot count as a return visit.
            Assert.False(Field(bonus, "bonusWindow").activeSelf);
            Object.FindObjectOfType<CloseNeGamess>().SetNotFirst();
            PlayerPrefs.Save();

            Boot();
            bonus = Object.FindObjectOfType<DailyBonusUI>();
            Assert.True(Field(bonus, "bonusWindow").activeSelf);
            // Tapping ok pays 1000 coins and closes the window.
            UnityEngine.EventSystems.UIInput.Tap(GameObject.Find("okBtn"));
            Assert.Equal(1000, Saved.coins);
            Assert.False(Field(bonus, "bonusWindow").activeSelf);

            // A third boot on the same day shows no window. Moving LastRewardDay back one day,
            // written as an unpadded year/month/day, makes the reward due again.
            Boot();
            Assert.False(Field(Object.FindObjectOfType<DailyBonusUI>(), "bonusWindow").activeSelf);
            var yesterday = DateTime.Now.AddDays(-1);
            PlayerPrefs.SetString("LastRewardDay", yesterday.Year + "/" + yesterday.Month + "/" + yesterday.Day);
            Assert.True(Object.FindObjectOfType<DailyBonusUI>().IsRewardAwaible());
        }

        [Fact]
        public void AnUpgradeCostsByTheCarsTierAndRaisesItsStats()
        {
            Boot();
            var parameters = ParametersController.Instance;
            // 2000 coins pay for the first upgrade at 1486 and leave 514, which is below the 1598
            // the next tier costs. So the second upgrade below is refused, shows MoneyNO and
            // leaves the coins unchanged.
            PlayerStorage.CurrData.coins = 2000;

            // Racer's stat tiers 26, 25, 21, 9 give tier 21: floor(350 * 1.075^20).
            parameters.UpgradeActiveCar();
            Assert.Equal(2000 - 1486, Saved.coins);
            Assert.Equal(1, PlayerPrefs.GetInt("UpgradeAmountCar_0"));
            Assert.Equal("120 <color=lime>(+5)</color>", ((Text)Wire.Get(parameters, "maxSpeedTxt")).text);
            Assert.Equal("1598", ((Text)Wire.Get(parameters, "upgradePriceTxt")).text);
            // The static current values are read after SetCurrentParameters and compared to three
            // decimal places.
            ParametersController.SetCurrentParameters();
            Assert.Equal(1.255f, ParametersController.currentControllability, 3);
            Assert.Equal(1.105f, ParametersController.currentBitMultiplayer, 3);

            parameters.UpgradeActiveCar();
            Assert.True(Field(parameters, "MoneyNO").activeSelf);
            Assert.Equal(514, PlayerStorage.CurrData.coins);

            // Painting hides the panel, whose animator comes back on the logo: the next switch shows the stats.
            parameters.SwitchView();
            var colors = Object.FindObjectOfType<SelectColorUI>();
            colors.ToggleLabels();
            colors.ToggleLabels();
            parameters.SwitchView();
            Assert.Equal(ParametersController.StateEnum.Parameters, parameters.stateEnum);
        }

        [Fact]
        public void APaintedColourReachesTheCarAndSurvivesANewStart()
        {
            Boot();
            var picker = (UIUtils.ColorPickerSimple)Wire.Get(Object.FindObjectOfType<SelectColorUI>(), "bodyColorPicker");
            // As the expected colour shows, both sliders move in fifteenths: value 15 is full
            // brightness, and hue 5 is 5/15 = 1/3 of the wheel, which is green at full saturation.
            picker.ValueSlider.value = 15;
            picker.HueSlider.value = 5;
            var green = Color.HSVToRGB(5 / 15f, 1, 1);
            Assert.Equal(green, BodyColor());

            Boot();
            // After a new boot and half a second, the shown car must carry the saved colour again.
            Game.Run(0.5f);
            Assert.Equal(green, BodyColor());

            // The opened picker holds the saved colour: a brightness step keeps its hue; hue step 0 is an opaque grey.
            var colors = Object.FindObjectOfType<SelectColorUI>();
            picker = (UIUtils.ColorPickerSimple)Wire.Get(colors, "bodyColorPicker");
            colors.ShowPickerForBody();
            picker.ValueSlider.value = 10;
            // The colours are compared as strings, so float differences below the printed
            // precision do not fail the check.
            Assert.Equal(Color.HSVToRGB(5 / 15f, 1, 10 / 15f).ToString(), BodyColor().ToString());
            picker.HueSlider.value = 0;
            Assert.Equal(Color.HSVToRGB(0, 0, 10 / 15f).ToString(), BodyColor().ToString());
        }

        [Fact]
        public void TheConsentAndFirstGameWindowsCloseForGoodAndNoAdsHidesItsButton()
        {
            Boot();
            var overlay = Object.FindObjectOfType<CloseNeGamess>().gameObject;
            // SetConsent(0) closes the consent window, and SetNotFirst then hides the first-game
            // overlay within 0.1 s.
            Object.FindObjectOfType<GDPRConsentUI>().SetConsent(0);
            Assert.False(Field(Object.FindObjectOfType<GDPRConsentUI>(), "window").activeSelf);
            overlay.GetComponent<CloseNeGamess>().SetNotFirst();
            Game.Run(0.1f);
            Assert.False(overlay.activeSelf);
            var noAds = Object.FindObjectOfType<NoAdsUI>();
            Assert.True(Field(noAds, "button").activeSelf);
            // Setting noAds on the live player data hides the No Ads button within 0.3 s, with no
            // call to NoAdsUI.
            PlayerStorage.CurrData.noAds = true;
            Game.Run(0.3f);
            Assert.False(Field(noAds, "button").activeSelf);

            // After saving and a new boot, the consent window stays closed and the first-game
            // overlay no longer exists at all.
            PlayerPrefs.Save();
            Boot();
            Assert.False(Field(Object.FindObjectOfType<GDPRConsentUI>(), "window").activeSelf);
            Assert.Null(Object.FindObjectOfType<CloseNeGamess>());
        }

        [Fact]
        public void QuickStartRacesTheShownCarOnAnOwnedLevelToADownloadedTrack()
        {
            // The cloud track is written under the music folder before Boot; the race later plays
            // it from the path the game keeps under Data/CloudMusic.
            Scenes.MusicFolder = Data + "-music";
            Wav.ClickTrack(Path.Combine(Scenes.MusicFolder, "Cloud", "GoldenHour.mp3"), 10, 1, 2, 3, 4, 5, 6, 7, 8);
            Boot();
            var download = CloudMusicLibrary.Instance.cloudMusicLibrary.Find(t => t.filename == "GoldenHour");
            RunUntil(() => download.isLoaded);
            CharactersGallery.Instance.MoveTo(2);
            PlayerStore.Instance.TryshowAdCharacter(CharactersGallery.Instance.items[2].PriceItemObj);

            // No level, track or mode has been chosen here, yet StartGameFast must race the shown
            // car, Car_2, on Horizon in standard mode with the downloaded track.
            StartMenuUIModule.Instance.StartGameFast();
            Game.Run(1);
            var race = MusicalLevelLogic.instance;
            Assert.IsType<MusicalLevelState>(MainManager.MainStateMachine.State);
            Assert.Equal("Car_2", ((SplineCar)race.Character).Codename);
            Assert.Equal("Horizon", race.gameObject.scene.name);
            Assert.Equal("LevelMode_Standard", race.GameMode);
            Assert.Equal(Path.Combine(Data, "CloudMusic", "GoldenHour.mp3"), race.State.trackInfo.path);
        }

        [Fact]
        public void ANewPlayerRacesFromTheLevelsPathWithTheDefaultCarWithoutVisitingTheGarage()
        {
            Scenes.MusicFolder = Data + "-music";
            Wav.ClickTrack(Path.Combine(Scenes.MusicFolder, "Cloud", "GoldenHour.mp3"), 10, 1, 2, 3, 4);
            Boot();
            RunUntil(() => CloudMusicLibrary.Instance.cloudMusicLibrary[0].isLoaded);

            // Level, track and mode are chosen on the levels path only; since the garage was never
            // opened, the race uses Car_0.
            SelectLevelUI.Instance.SelectCurrentLevel();
            CloudMusicLibrary.Instance.ClickMusicElement(0);
            SelectModeUI.Instance.SelectMode("LevelMode_Standard");
            StartMenuUIModule.Instance.RunRace();
            Game.Run(1);
            Assert.Equal("Car_0", ((SplineCar)MusicalLevelLogic.instance.Character).Codename);
        }

        [Fact]
        public void TheDonationCarShowsWhileItsOfferRunsAndOnlyAPaidAnswerUnlocksIt()
        {
            Boot();
            var cars = CharactersGallery.Instance;
            var car = LoadedDonationCar();
            // From the first car, one step back wraps to the donation car at index 4, which is
            // priced in money rather than coins.
            cars.MoveBack();
            Assert.Equal(4, cars.CurrentIndex);
            Assert.Equal("2.99$", ((Text)Wire.Get(SelectCharacterUI.Instance, "costLabel")).text);

            SelectCharacterUI.Instance.BuyCurrentCharacter();
            Game.Run(0.1f);
            // Without a paid answer, the purchase request still goes out, logged as activity
            // message 2 with the price in cents (299 for 2.99$). The car stays locked, and no
            // message 7 appears.
            Assert.Contains("Activity message 2: {\"Price\":299,\"ProductId\":\"4\",\"ProductName\":\"Volt\",\"ProductDesc\":\"Car_4\"}", Logs);
            Assert.False(PlayerStore.Instance.CheckCharacter(car.PriceItemObj));
            Assert.DoesNotContain(Logs, l => l.StartsWith("Activity message 7"));

            // PayResultCode is static and shared across tests, so it is reset in finally even if
            // the purchase throws.
            AndroidStandIns.Activity.PayResultCode = MarReceive.SendAndroid.payOK;
            try
            {
                SelectCharacterUI.Instance.BuyCurrentCharacter();
                Game.Run(0.1f);
            }
            finally
            {
                AndroidStandIns.Activity.PayResultCode = -1;
            }
            Assert.Contains(car.PriceItemObj.itemName, Saved.unlockedCharacters);
            Assert.True(Field(SelectCharacterUI.Instance, "selectButton").activeSelf);
            // The text after the 20-character prefix "Activity message 7: " is the order id. The
            // last pay answer must carry it as an escaped orderId inside a JSON string.
            string order = Logs.Single(l => l.StartsWith("Activity message 7: ")).Substring(20);
            Assert.Contains("\\\"orderId\\\":\\\"" + order + "\\\"", Logs.Last(l => l.StartsWith("Activity pay answer")));
        }

        /// <summary>
        /// Runs until the donation car's offer, active and dated ahead on a fresh data folder, is loaded.
        /// </summary>
        static CharacterGalleryItem LoadedDonationCar()
        {
            var car = CharactersGallery.Instance.items[4];
            RunUntil(() => car.DonationItem.isAvailable);
            return car;
        }

        static Color BodyColor()
        {
            // Reads _MainCol from the material of the ColoredCarBody under the car the gallery
            // currently shows.
            var car = CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].Character_current;
            return car.GetComponentInChildren<ColoredCarBody>().MeshRendererColorSetter.MeshRenderer.material.GetColor("_MainCol");
        }
    }
}
