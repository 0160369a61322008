/*
 * Drives the booted game through its online services and checks what each one leaves behind. Cloud
 * save is checked through player data, achievements and the news pop-up through the captured log
 * lines, and the back and menu keys and analytics events through the bridge messages. Each test
 * calls Boot before it touches any scene object and advances time with Game.Run or RunUntil, so
 * that asynchronous work can finish before the asserts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MusicRacer.Host;
using MusicRacer.Managers;
using MusicRacer.PlayerInfo;
using MusicRacer.UI;
using Updates;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MusicRacer.Tests
{
    public class ServicesTests : GameTest
    {
        [Fact]
        public void CloudSaveThenLoadRestoresThePlayerData()
        {
            Boot();
            PlayerStorage.CurrData.coins = 700;
            var cloud = Object.FindObjectOfType<CloudSaveUI>();
            // A load before any save must leave the local coins of 700 as they are.
            cloud.LoadFromCloud();
            Game.Run(0.5f);
            Assert.Equal(700, PlayerStorage.CurrData.coins);

            cloud.SaveToCloud();
            Game.Run(0.5f);
            // The coins and the unlocked level are changed after the save, so the load below has
            // to bring back the saved values.
            PlayerStorage.CurrData.coins = 50;
            PlayerStorage.CurrData.unlockedLevels.Add("Vega");
            cloud.LoadFromCloud();
            Game.Run(0.5f);

            Assert.Equal(700, PlayerStorage.CurrData.coins);
            Assert.DoesNotContain("Vega", PlayerStorage.CurrData.unlockedLevels);
            // The spinner flag is read through Wire because the field is not public; false means
            // the load finished.
            Assert.False(((UIUtils.CanvasGroupASetter)Wire.Get(cloud, "loaderSpinner")).state);
        }

        [Fact]
        public void AnUnlockedItemsAchievementIsReportedOnce()
        {
            Boot(1);
            Assert.True(((GameObject)Wire.Get(Object.FindObjectOfType<AchievementsUI>(), "button")).activeSelf);
            var cruiser = AchievementsManager.Instance.allCharacters.First(c => c.itemName == "Car_1");
            PlayerStore.Instance.TryshowAdCharacter(cruiser);

            // The two further boots repeat the startup reporting, yet each achievement must still
            // appear exactly once in the log.
            Boot(1);
            Boot(1);

            Assert.Single(Logs, "Social: achievement " + cruiser.achievement_id + " reported 100%");
            Assert.Single(Logs, l => l.StartsWith("Social: achievement achievement_car_0 "));
        }

        [Fact]
        public void TheNewsPopUpShowsTheAllowedPageAndReportsImpressionAndClick()
        {
            Directory.CreateDirectory(Path.Combine(Data, "NewsServer", "updates"));
            // The Spanish-only page does not match the current language and the page with
            // maxTimesPageShown 0 is used up, so news1 is the first page expected.
            File.WriteAllText(Path.Combine(Data, "NewsServer", "updates", "data.txt"), @"{""pages"":[
                {""uniqueCode"":""es"",""usingLanguage"":""Spanish"",""title"":""Hola""},
                {""uniqueCode"":""spent"",""maxTimesPageShown"":0,""title"":""Spent""},
                {""uniqueCode"":""news1"",""title"":""News 1"",""confirmButtonActionUrl"":""https://example.org/1"",""showCancelButtonDelay"":2},
                {""uniqueCode"":""news2"",""title"":""News 2""}]}");

            Boot(0);
            RunUntil(() => GameObject.Find("PageField") != null);
            Assert.Equal("News 1", GameObject.Find("PageTitle").GetComponent<Text>().text);
            Assert.Null(GameObject.Find("cancelTopBtn"));
            // news1 sets showCancelButtonDelay to 2, so the cancel button stays hidden until 2.1
            // seconds have passed.
            Game.Run(2.1f);
            Assert.NotNull(GameObject.Find("cancelTopBtn"));
            UIInput.Tap(GameObject.Find("confirmBottomBtn"));
            RunUntil(() => Logs.Any(l => l.EndsWith("/Click/ news1")));
            Game.Run(0.5f);
            Assert.Contains(Logs, l => l.EndsWith("/Impression/ news1"));
            Assert.Contains("OpenURL https://example.org/1", Logs);
            Assert.Null(Object.FindObjectOfType<Page>());

            // After news1 has been shown and clicked, the next start is expected to show news2.
            Boot(0);
            RunUntil(() => GameObject.Find("PageField") != null);
            Assert.Equal("News 2", GameObject.Find("PageTitle").GetComponent<Text>().text);
        }

        [Fact]
        public void BackAndMenuKeysSendExitAndAnalyticsEventsReachTheBridge()
        {
            Boot();
            Input.SimulateKeyDown(KeyCode.Escape);
            Game.Run(0.1f);
            Input.SimulateKeyDown(KeyCode.Menu);
            Game.Run(0.1f);
            UmengAdd.instance.UmengSet("car_1", "Racer");

            // Escape and Menu each add one identical line, giving a count of 2.
            Assert.Equal(2, Logs.Count(l => l == "Activity message 8: "));
            Assert.Contains("Activity message 20: {\"eventID\":\"car_1\",\"eventName\":\"Racer\"}", Logs);
        }
    }
}
