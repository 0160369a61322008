/*
 * Checks the settings panel end to end. It opens and closes the panel over the menu, sets every
 * row through Script commands, then reboots to prove the choices were stored and that the racing
 * scene applies them. It also switches the language, and it exports the phrases to one file per
 * language and reloads them after an edit. Checks read UI objects by their scene names, and
 * private fields through Wire.
 */
using System.IO;
using System.Linq;
using Kino;
using Lean.Localization;
using MusicRacer.Host;
using MusicRacer.Logic;
using MusicRacer.Managers;
using MusicRacer.UI;
using MusicRacer.UI.Modules.SplineCarModules;
using SoundUtils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MusicRacer.Tests
{
    public class SettingsTests : GameTest
    {
        /// <summary>
        /// Reads the Text on the active object with this name; the test fails with an exception if
        /// no active object has that name.
        /// </summary>
        static string TextOf(string name)
        {
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        [Fact]
        public void ThePanelOpensOverTheMenuClosesAndExitAsksTheActivity()
        {
            Boot();
            var menuCanvas = GameObject.Find("MenuCanvas");
            Script.Do("tap SettingsButton");
            Game.Run(1);
            Assert.False(menuCanvas.activeSelf);
            Assert.True(GameObject.Find("SettingsPanel").GetComponent<CanvasGroup>().alpha > 0.9f);

            Script.Do("tap SettingsBackButton");
            Game.Run(2);
            Assert.True(menuCanvas.activeSelf);
            // GameObject.Find sees only active objects, so null means the panel is either hidden
            // or destroyed after closing.
            Assert.Null(GameObject.Find("SettingsPanel"));

            Script.Do("tap SettingsUI.Exit");
            Assert.Contains("Activity message 8: ", Logs);

            // A slow fade-in stays open from its first frame.
            Boot();
            // With lerpSpeed lowered to 0.5 the fade is slower, so only alpha above 0.3 after one
            // second is required.
            Wire.Set(UnityEngine.Object.FindObjectOfType<SettingsUI>(), "lerpSpeed", 0.5f);
            Script.Do("tap SettingsButton");
            Game.Run(1);
            Assert.True(GameObject.Find("SettingsPanel").GetComponent<CanvasGroup>().alpha > 0.3f);
        }

        [Fact]
        public void EachRowKeepsItsChoiceAndTheGameAppliesIt()
        {
            Boot();
            // The counter is reset here because one of the scripted rows is expected to raise it
            // to exactly 1.
            PlayerPrefs.SetInt("TutorialsCount", 0);
            foreach (var line in new[] { "set QualityDropdown 2", "set BloomDropdown 1", "set CameraShakeDropdown 3", "set ControlDropdown 2",
                "set FpsLimitDropdown 0", "set OrientationDropdown 0", "tap CameraDistanceUI.ChangeValue 5", "tap ResolutionScalingUI.ChangeValue -0.35",
                "tap VsyncToggle", "tap SnowToggle", "tap VibrationToggle", "tap ShowFpsToggle", "tap PersonalizedAdsToggle", "tap BlurToggle" })
                Script.Do(line);
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialsCount"));
            Assert.Equal(0, PlayerPrefs.GetInt("SoundFXOn"));

            // The reboot proves that every choice is read back from storage rather than taken from
            // the previous panel state.
            Boot(2);
            Assert.Equal((1, "QualityLow", 2, 30), (QualitySettings.GetQualityLevel(), QualityManager.CurrQuality, QualitySettings.vSyncCount, Application.targetFrameRate));
            // The 50% resolution scale from the row above is expected to give a 540 by 960 screen.
            Assert.Equal((540, 960), (Screen.width, Screen.height));
            Assert.Equal((false, true), (Screen.autorotateToPortrait, Screen.autorotateToLandscapeLeft));
            Assert.Equal(new Vector2(1920, 1080), ((RectTransform)GameObject.Find("SettingsPanel").transform).sizeDelta);
            Assert.True(FPSCounter._instance.GetComponent<Canvas>().enabled);
            Assert.Equal(("3", "50%"), (TextOf("CameraDistanceValue"), TextOf("ResolutionScalingValue")));
            Assert.Equal(("ShakeLow", 1, 1), (PlayerPrefs.GetString("ShakeCurrent"), PlayerPrefs.GetInt("GDPR_Consent"), PlayerPrefs.GetInt("BlurOn")));

            // The click track lasts 20 seconds and clicks every 0.5 seconds from 0.5 to 19, which
            // is 38 clicks, so the 12 seconds run below falls inside the race.
            StartRace("Horizon", "LevelMode_Standard", Wav.ClickTrack(Path.Combine(Data, "song.wav"), 20, Enumerable.Range(1, 38).Select(i => i * 0.5f).ToArray()));
            Game.Run(12);
            var module = UnityEngine.Object.FindObjectOfType<SplineCarUIModule>();
            // Camera distance shows as 3, so the camera target must be the start target scaled by
            // 3.
            Assert.Equal((Vector3)Wire.Get(module, "startTargLocalPos") * 3, (Vector3)Wire.Get(module, "_targLocalPos"));
            Assert.Equal((1f, 40f), (UnityEngine.Object.FindObjectOfType<Bloom>().intensity, module.VirtualCamera.m_Lens.FieldOfView));
            Assert.NotNull(GameObject.Find("SnowParticles"));
            Assert.Null(GameObject.Find("TapsJoystickControl"));
            Assert.NotNull(GameObject.Find("AccelControl"));
            Assert.True(UnityEngine.Object.FindObjectOfType<MusicalLevelJudge>().CrystalsCount > 0);
            // Vibration was toggled off, so no vibrate line may appear during the race.
            Assert.DoesNotContain(Logs, l => l.StartsWith("Vibrate"));
            Assert.Null(GameObject.Find("Reflections"));
            // Reflections are absent at the low quality level and have to appear as soon as the
            // quality is raised, without a restart.
            QualityManager.SetQuality("QualityHigh", 0);
            Assert.NotNull(GameObject.Find("Reflections"));
        }

        [Fact]
        public void ALanguageSwitchTranslatesTheTextsAndSurvivesANewStart()
        {
            Boot();
            Assert.Equal(("Quality", "English"), (TextOf("QualityUILabel"), TextOf("LanguageCaption")));
            var phrases = UnityEngine.Object.FindObjectOfType<LeanLocalization>().Phrases;
            // Each language option is tried in turn, and every phrase must resolve to either
            // non-empty text or an object; the language and phrase name form the failure message.
            for (int i = 0; i < GameObject.Find("LanguageDropdown").GetComponent<Dropdown>().options.Count; i++)
            {
                Script.Do("set LanguageDropdown " + i);
                Assert.All(phrases, p => Assert.True(LeanLocalization.GetTranslation(p.Name) is { } t && (!string.IsNullOrEmpty(t.Text) || t.Object != null), LeanLocalization.CurrentLanguage + " " + p.Name));
            }

            // Option 1 is expected to be Russian, with its label, caption, flag sprite and the LOW
            // phrase all switched.
            Script.Do("set LanguageDropdown 1");
            Assert.Equal(("Качество", "Русский", "Низкое"), (TextOf("QualityUILabel"), TextOf("LanguageCaption"), LeanLocalization.GetTranslation("LOW").Text));
            Assert.Equal("Flag_Russian", GameObject.Find("LanguageFlag").GetComponent<Image>().sprite.name);

            Boot();
            Assert.Equal(("Качество", "Русский"), (TextOf("QualityUILabel"), TextOf("LanguageCaption")));
        }

        [Fact]
        public void ThePhrasesGoOutToOneFilePerLanguageAndComeBack()
        {
            Boot();
            var phrases = UnityEngine.Object.FindObjectOfType<LanguageSaverLoader>();
            string shipped = File.ReadAllText(Path.Combine(phrases.path, "Russian.txt"));
            // Redirecting the path sends Save to an empty folder, so the shipped files stay
            // untouched.
            phrases.path = Directory.CreateDirectory(Path.Combine(Data, "phrases")).FullName;
            phrases.Save();
            string saved = Path.Combine(phrases.path, "Russian.txt");
            // StartsWith allows the saved file to extend the shipped text, but not to change it.
            Assert.StartsWith(shipped, File.ReadAllText(saved));

            File.WriteAllText(saved, File.ReadAllText(saved).Replace("Качество", "Графика"));
            // An empty .meta file is written next to the edited file before Load is called.
            File.WriteAllText(saved + ".meta", "");
            phrases.Load();
            Script.Do("set LanguageDropdown 1");
            Assert.Equal("Графика", TextOf("QualityUILabel"));
        }
    }
}
