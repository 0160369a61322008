/*
 * Tests of the race screen drive a booted game through the UI it shows while racing. Each test
 * goes through StartRace, which boots, lets the test change stored prefs or player data, writes a
 * click track and races Vega in one mode. The tests then press controls, read private fields
 * through Wire.Get, advance simulated time with Game.Run, and check the car, the audio player's
 * clock, Time.timeScale and the saved coins.
 */
using System.IO;
using System.Linq;
using MusicRacer.Characters;
using MusicRacer.Effects;
using MusicRacer.Host;
using MusicRacer.Logic;
using MusicRacer.PlayerInfo;
using MusicRacer.UI;
using MusicRacer.UI.Modules.SplineCarModules;
using SoundUtils;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace MusicRacer.Tests
{
    public class RaceScreenTests : GameTest
    {
        /// <summary>
        /// Both are read from the singletons on every use, so after a restart or a new race they
        /// give that race's objects.
        /// </summary>
        SplineCarUIModule Module => SplineCarUIModule.instance;
        MusicalLevelLogic Logic => MusicalLevelLogic.instance;

        /// <summary>
        /// Races Vega in the mode to a click track with a click every second, after setUp changes what the boot left.
        /// </summary>
        void StartRace(string mode, float songSeconds = 20, System.Action setUp = null)
        {
            Boot();
            // setUp runs after Boot and before the race starts, so the race reads what it changed.
            setUp?.Invoke();
            // One click per whole second except 0 and the last; for 20 s that gives clicks at 1,
            // 2, …, 19. The cast truncates, so 12.5 s gives 11 clicks.
            var clicks = Enumerable.Range(1, (int)songSeconds - 1).Select(i => (float)i).ToArray();
            StartRace("Vega", mode, Wav.ClickTrack(Path.Combine(Data, "song.wav"), songSeconds, clicks));
            // A short run lets the race scene start before a test acts on it.
            Game.Run(0.4f);
        }

        [Fact]
        public void TapsMoveTheCarOneLanePerTapStopAtTheEdgeAndWaitForTheSong()
        {
            StartRace("LevelMode_Standard");
            var taps = Object.FindObjectOfType<TapsJoystickControl>();
            var car = Module.SplineCarObj;
            float Target() => (float)Wire.Get(car, "slideTarget");

            taps.PointerDownRight();
            // A tap straight after the start leaves the target at 0; steering only answers once
            // the 4 s below have passed.
            Assert.Equal(0f, Target());
            Game.Run(4);
            taps.PointerDownRight();
            // One lane is 14 units wide, and a second right press at 14 leaves it there, so the
            // lanes are -14, 0 and 14.
            Assert.Equal(14f, Target());
            taps.PointerDownRight();
            Assert.Equal(14f, Target());
            taps.PointerDownLeft();
            taps.PointerDownLeft();
            taps.PointerDownLeft();
            // From 14, three left presses go to 0 and then -14, and the third stops at the edge.
            Assert.Equal(-14f, Target());
            Game.Run(1);
            // Within a second the offset has slid to within a tenth of the target.
            Assert.InRange((float)Wire.Get(car, "slideOffset"), -14.01f, -13.9f);
        }

        [Fact]
        public void ANewPlayerWithNoStoredSchemeSteersByTheTapsThatTheTutorialShows()
        {
            // With all prefs deleted there is no stored scheme, so the race must pick taps and
            // show their tutorial.
            StartRace("LevelMode_Standard", setUp: PlayerPrefs.DeleteAll);
            Assert.True(((GameObject)Wire.Get(Module.ControlUIObj, "tapsTutorial")).activeSelf);
            Assert.True(Object.FindObjectOfType<TapsJoystickControl>().isTaps);
        }

        [Fact]
        public void ASwipeMovesOneLaneAndATapUnderTheThresholdLeavesNoPressForTheNextTap()
        {
            // The ControlCurrent pref selects swipe steering for this race.
            StartRace("LevelMode_Standard", setUp: () => PlayerPrefs.SetString("ControlCurrent", "ControlSwipe"));
            Game.Run(4);
            float Target() => (float)Wire.Get(Module.SplineCarObj, "slideTarget");
            Script.Do("drag 50 0");
            Assert.Equal(14f, Target());

            // A 5-pixel drag stays under the swipe threshold, and the click after it must not turn
            // into a lane change, so the target stays at 14.
            Script.Do("drag 5 0");
            Input.mousePosition = new Vector3(100, 960, 0);
            Input.SimulateMouseButton(0, true);
            Game.Run(0.1f);
            Input.SimulateMouseButton(0, false);
            Game.Run(0.1f);
            Assert.Equal(14f, Target());
        }

        [Fact]
        public void PauseHoldsTheSongTimeAndResumeCountsDownThenContinuesIt()
        {
            StartRace("LevelMode_Standard");
            // Six seconds puts the race past its countdown, so the song clock is running when the
            // pause comes.
            Game.Run(6);
            var player = Logic.AudioPlayerObj;
            Module.PauseUIObj.ShowPauseMenu();
            float held = player.Time_sec;
            Game.Run(2);
            Assert.Equal(held, player.Time_sec);
            // While paused the song clock stands still and the game's time scale is zero.
            Assert.Equal(0f, Time.timeScale);

            Module.PauseUIObj.HidePauseMenu();
            Game.Run(1.4f);
            // Hiding the menu starts a countdown first: 1.4 s later the clock still has not moved.
            Assert.Equal(held, player.Time_sec);
            Game.Run(1.1f);
            // At 2.5 s after hiding, the clock has moved about 1 s, so the song resumed about 1.5
            // s after the menu closed.
            Assert.InRange(player.Time_sec, held + 0.9f, held + 1.1f);
            Assert.Equal(1f, Time.timeScale);

            // The app losing or regaining focus reaches the audio player: pause(false) keeps it
            // playing, pause(true) pauses it.
            Engine.SendApplicationPause(false);
            Game.Run(1);
            Assert.False(player.IsPaused());
            Engine.SendApplicationPause(true);
            Game.Run(1);
            Assert.True(player.IsPaused());
        }

        [Fact]
        public void TheEndScreenShowsTheRaceAndPaysItsTripledCoinsIntoTheSavedData()
        {
            // A 12 s song, so the 15 s run below reaches the end screen.
            StartRace("LevelMode_Standard", 12);
            // The coins held before the race, to be compared with the saved total afterwards.
            int coins = PlayerStorage.CurrData.coins;
            var end = Module.EndScreenUIObj;
            Game.Run(15);
            Assert.True(end.endScreenIsShown);
            var judge = Logic.Judge;
            int stars = ((GameObject[])Wire.Get(end, "stars")).Count(s => s.activeSelf);
            Assert.Equal(judge.GetStarsCount(), stars);
            // The label reads the score, then " / ", then the most crystals the level placed times
            // the score cost.
            Assert.Equal(judge.Scores + " / " + Logic.ContentGenerator.MaxCrystalsCount * judge.ScoreCost, ((UnityEngine.UI.Text)Wire.Get(end, "beatsCountValue")).text);

            end.TryMultiply();
            Game.Run(0.1f);
            end.GoToMenu();
            // The payout is score plus combo, tripled, times currentBitMultiplayer; for example 10
            // score and 4 combo at multiplier 1 give 42 coins.
            int paid = (int)((judge.Scores + judge.Combo) * 3 * ParametersController.currentBitMultiplayer);
            Assert.True(paid > 0);
            Assert.Equal(coins + paid, Saved.coins);
        }

        [Fact]
        public void ABlackBodyColourLeavesTheCarsGlowBlack()
        {
            // The first car's body colour is stored under its codename plus "_bodyColor"; here it
            // is set to black before the race builds the car.
            StartRace("LevelMode_Standard", setUp: () => PlayerStorage.CurrData.charactersInfo[Scenes.Cars[0].Codename + "_bodyColor"] = "000000");
            var body = Module.SplineCarObj.GetComponentInChildren<ColoredCarBody>().GetComponent<MeshRenderer>();
            // The glow takes the body colour, so black stays black with alpha 0.9.
            Assert.Equal(new Color(0, 0, 0, 0.9f), body.material.GetColor("_BackEmissionCol"));
        }

        [Fact]
        public void AHardCrashIsRevivedFor500CoinsOrShowsTheNotEnoughPanel()
        {
            StartRace("LevelMode_Hard");
            var revive = ReviveScreenUI.instance;
            // The car is never steered in Hard mode, so the test waits until the revive screen
            // appears; the song is paused while it shows.
            RunUntil(() => revive.isScreenShown);
            Assert.True(Logic.AudioPlayerObj.IsPaused());

            // 499 is one coin short of the 500 price: the not-enough panel opens and the revive
            // screen stays.
            PlayerStorage.CurrData.coins = 499;
            revive.CoinsRevive();
            Assert.True(revive.transform.Find("ReviveScreen/CodeNotEnough(Clone)").gameObject.activeSelf);
            Assert.True(revive.isScreenShown);

            // With 600 coins the revive costs 500, leaving 100 saved, and the screen closes.
            PlayerStorage.CurrData.coins = 600;
            revive.CoinsRevive();
            Assert.Equal(100, Saved.coins);
            Assert.False(revive.isScreenShown);
            float held = Logic.AudioPlayerObj.Time_sec;
            // The race resumes through HidePauseMenu's countdown, and 2 s later the song clock is
            // running again.
            Module.PauseUIObj.HidePauseMenu();
            Game.Run(2);
            Assert.False(Logic.AudioPlayerObj.IsPaused());
            Assert.True(Logic.AudioPlayerObj.Time_sec > held);
        }

        [Fact]
        public void AReviveLeftAloneCountsDownFiveToOneAndClosesIntoTheEndScreen()
        {
            StartRace("LevelMode_Hard");
            var revive = ReviveScreenUI.instance;
            RunUntil(() => revive.isScreenShown);
            var label = (UnityEngine.UI.Text)Wire.Get(revive, "countDownLabel");
            Game.Run(0.1f);
            // Just after the screen opens the countdown shows 5, and four seconds later 1; the end
            // screen is not yet up.
            Assert.Equal("5", label.text);
            Game.Run(4);
            Assert.Equal("1", label.text);
            Assert.False(Module.EndScreenUIObj.endScreenIsShown);
            // One more second ends the countdown, which closes the revive screen and opens the end
            // screen.
            Game.Run(1);
            Assert.False(revive.isScreenShown);
            Assert.True(Module.EndScreenUIObj.endScreenIsShown);
        }

        [Fact]
        public void CinematicHidesTheHudAndADragOrbitsTheCamera()
        {
            StartRace("LevelMode_Cinematic");
            Game.Run(3);
            // In Cinematic mode the main HUD and the controls are hidden.
            Assert.False(Module.MainUIObj.gameObject.activeInHierarchy);
            Assert.False(Module.ControlUIObj.gameObject.activeInHierarchy);
            var before = Module.transform.rotation;
            // A drag over OrbitPanel turns the module's transform, which changes the camera's
            // view.
            Script.Do("drag 200 0 OrbitPanel");
            Assert.NotEqual(before, Module.transform.rotation);
        }
    }
}
