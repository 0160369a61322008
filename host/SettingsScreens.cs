/*
 * Builds from code the Menu scene's settings panel and the objects that live across scenes in the
 * Main scene. Small helpers create a named child object with its component and localized label.
 * They share one naming rule: a row is an object named after its component type, and its dropdown,
 * toggle or value text takes that name minus its last two characters. All references are set
 * through Wire.Set by field name, so renaming a field on a row type fails at run time, not at
 * compile time.
 */
using System;
using System.IO;
using System.Linq;
using Cinemachine;
using Kino;
using Lean.Localization;
using MusicRacer.Effects;
using MusicRacer.Logic;
using MusicRacer.Managers;
using MusicRacer.UI;
using UIUtils;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MusicRacer.Host
{
    /// <summary>
    /// The settings panel with its rows (Menu scene), and what lives across scenes (Main scene): the
    /// localization with its phrases, the FPS counter and the short loading screen.
    /// </summary>
    public static partial class Scenes
    {
        // The phrases in the order of the per-language files in Localization/ (LanguageSaverLoader's format).
        static readonly string[] TextPhrases =
        {
            "SETTINGS", "QUALITY", "BLOOM", "BLUR", "CAMERA SHAKE", "CAMERA DISTANCE", "CONTROL", "FPS LIMIT", "VSYNC",
            "RESOLUTION", "ORIENTATION", "LANGUAGE", "SNOW", "VIBRATION", "SOUND EFFECTS", "SHOW FPS", "PERSONALIZED ADS",
            "EXIT", "VERY HIGH", "HIGH", "MEDIUM", "LOW", "MINIMAL", "TAPS", "SWIPE", "TILT", "30 FPS", "NO LIMIT",
            "LANDSCAPE", "PORTRAIT", "ENGLISH", "RUSSIAN", "GERMAN", "FRENCH", "THAI", "CHINESE", "SPANISH", "PORTUGUESE",
            "LOADING", "LEVELS WILL BE CREATED ON THE BASIS OF YOUR MUSIC, THE GAME NEEDS ACCESS TO VIEWING MUSIC ON THE DEVICE",
        };

        static partial void BuildMainSettings()
        {
            var localization = Wire.Add<LeanLocalization>("LeanLocalization");
            string folder = Path.Combine(AppContext.BaseDirectory, "Localization");
            // Each *.txt file name in the Localization folder next to the app counts as a
            // language, and every phrase gets one translation per language before the loader fills
            // them in. A missing folder throws a DirectoryNotFoundException.
            var languages = Directory.GetFiles(folder, "*.txt").Select(Path.GetFileNameWithoutExtension).ToArray();
            foreach (var name in TextPhrases)
            {
                var phrase = new LeanPhrase { Name = name };
                foreach (var language in languages)
                    phrase.AddTranslation(language);
                localization.Phrases.Add(phrase);
            }
            // The phrases whose translation is an asset (a flag sprite, a font) come after the texts.
            var flag = new LeanPhrase { Name = "FLAG" };
            var font = new LeanPhrase { Name = "FONT" };
            foreach (var language in languages)
            {
                // Each language gets its own 1×1 sprite and blank font, named Flag_<language> and
                // Font_<language>. Named returns the same asset, so it can be assigned in one
                // expression.
                flag.AddTranslation(language).Object = Named(Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), "Flag_" + language);
                font.AddTranslation(language).Object = Named(new Font(), "Font_" + language);
            }
            localization.Phrases.Add(flag);
            localization.Phrases.Add(font);
            var phrases = localization.gameObject.AddComponent<LanguageSaverLoader>();
            // The path must be set before Load, and it is the same folder the language list was
            // read from.
            phrases.path = folder;
            phrases.Load();

            var fpsCounter = Wire.Add<Canvas>("FPSCounter");
            // The counter sits on its own Canvas, and its text child is handed over through the
            // counter's text field.
            Wire.Set(fpsCounter.gameObject.AddComponent<FPSCounter>(), "text", Wire.Add<Text>("FpsText", fpsCounter.transform));

            var loading = Wire.Add<LoadingScreenSimple>("LoadingScreenSimple");
            var loadingObject = new GameObject("LoadingObject");
            loadingObject.transform.SetParent(loading.transform, false);
            Wire.Set(loading, "loadingObject", loadingObject);
            // GetComponent<Text> relies on the localized component bringing a Text with it.
            // Localized has already set that text to LOADING, the phrase name.
            Wire.Set(loading, "message_txt", Localized<LeanLocalizedTextArgs>(loadingObject.transform, "LoadingMessage", "LOADING").GetComponent<Text>());

            // The watches are lambdas read later, so they report live values. The last two capture
            // loadingObject and the counter's Canvas, whose enabled flag is what they show.
            Game.Watch("language", () => LeanLocalization.CurrentLanguage);
            Game.Watch("quality level", () => QualitySettings.GetQualityLevel() + " " + QualityManager.CurrQuality);
            Game.Watch("vSyncCount", () => QualitySettings.vSyncCount.ToString());
            Game.Watch("targetFrameRate", () => Application.targetFrameRate.ToString());
            Game.Watch("resolution", () => Screen.width + "x" + Screen.height);
            Game.Watch("orientation", () => Screen.orientation + (Screen.autorotateToPortrait ? " autorotate portrait" : " autorotate landscape"));
            Game.Watch("short loading screen", () => loadingObject.activeSelf ? "on" : "off");
            Game.Watch("FPS counter", () => fpsCounter.enabled ? "shown" : "hidden");
        }

        static partial void BuildSettings()
        {
            // A StartMenuUIModule must already be in the scene. If it is missing, null is stored
            // into startMenuUIModule and the GetComponentInParent call below throws.
            var menu = Object.FindObjectOfType<StartMenuUIModule>();
            var canvas = Wire.Add<Canvas>("SettingsCanvas");
            var group = Wire.Add<CanvasGroup>("SettingsPanel", canvas.transform);
            var portrait = group.gameObject.AddComponent<CanvasPositionByOrientation>();
            var panel = (RectTransform)group.transform;
            // Landscape size. The portrait entry swaps width and height to 1080 by 1920, with unit
            // scale and no rotation.
            panel.sizeDelta = new Vector2(1920, 1080);
            portrait.portraitTransform = new CanvasPositionByOrientation.RectTransformClass { size = new Vector2(1080, 1920), scale = Vector3.one, rotation = Quaternion.identity, isDataWrited = true };
            var settings = Wire.Add<SettingsUI>("SettingsUI", canvas.transform);
            Wire.Set(settings, "group", group);
            Wire.Set(settings, "lerpSpeed", 5f);
            Wire.Set(settings, "startMenuUIModule", menu);
            settings.mainMenuCanvas = menu.GetComponentInParent<Canvas>().gameObject;
            // Two buttons call the same ToggleMenu: a back button inside the settings canvas,
            // hidden at first, and a Settings button added to the main menu.
            settings.settingsBtn = Button("SettingsBackButton", canvas.transform, settings.ToggleMenu).gameObject;
            settings.settingsBtn.SetActive(false);
            Button("SettingsButton", menu.mainMenuTransform, settings.ToggleMenu);
            var title = Localized<LeanLocalizedText>(panel, "SettingsTitle", "SETTINGS");
            // The title's font follows the FONT phrase, whose translations are the per-language
            // fonts made in BuildMainSettings.
            Wire.Set(title.gameObject.AddComponent<LeanLocalizedTextFont>(), "phraseName", "FONT");

            // Options are phrase names, not display text. The caption component translates
            // whichever one is chosen.
            Dropdown<LeanLocalizedDropdownLabel>(Row<QualityUI>(panel, settings, "QUALITY"), "HIGH", "MEDIUM", "LOW", "MINIMAL");
            Dropdown<LeanLocalizedDropdownLabel>(Row<BloomUI>(panel, settings, "BLOOM"), "HIGH", "LOW");
            Dropdown<LeanLocalizedDropdownLabel>(Row<CameraShakeUI>(panel, settings, "CAMERA SHAKE"), "VERY HIGH", "HIGH", "MEDIUM", "LOW");
            Dropdown<LeanLocalizedDropdownLabel>(Row<ControlUI>(panel, settings, "CONTROL"), "TAPS", "SWIPE", "TILT");
            Dropdown<LeanLocalizedDropdownLabel>(Row<FpsLimitUI>(panel, settings, "FPS LIMIT"), "30 FPS", "NO LIMIT");
            Dropdown<LeanLocalizedDropdownLabel>(Row<OrientationUI>(panel, settings, "ORIENTATION"), "LANDSCAPE", "PORTRAIT");
            var language = Row<LanguageUI>(panel, settings, "LANGUAGE");
            // The language dropdown uses the text variant with LANGUAGE as its fallback. The row
            // shows the flag twice, as a UI image and as a sprite renderer, both driven by the
            // FLAG phrase.
            Wire.Set(Dropdown<LeanLocalizedDropdownText>(language, "ENGLISH", "RUSSIAN", "GERMAN", "FRENCH", "THAI", "CHINESE", "SPANISH", "PORTUGUESE"), "fallbackText", "LANGUAGE");
            Localized<LeanLocalizedImage>(language.transform, "LanguageFlag", "FLAG");
            Localized<LeanLocalizedSpriteRenderer>(language.transform, "LanguageFlagSprite", "FLAG");
            Stepper(Row<CameraDistanceUI>(panel, settings, "CAMERA DISTANCE"));
            Stepper(Row<ResolutionScalingUI>(panel, settings, "RESOLUTION"));
            Toggle(Row<VsyncUI>(panel, settings, "VSYNC"));
            Toggle(Row<SnowUI>(panel, settings, "SNOW"));
            Toggle(Row<VibrationUI>(panel, settings, "VIBRATION"));
            Toggle(Row<SoundEffectsUI>(panel, settings, "SOUND EFFECTS"));
            Toggle(Row<ShowFpsUI>(panel, settings, "SHOW FPS"));
            Toggle(Row<PersonalizedAdsUI>(panel, settings, "PERSONALIZED ADS"));
            Toggle(Row<BlurUI>(panel, settings, "BLUR"));
            Localized<LeanLocalizedText>(Button("ExitButton", panel, settings.Exit).transform, "ExitLabel", "EXIT");
        }

        /// <summary>What a level scene holds for the settings: the snow, and a decoration the low qualities drop.</summary>
        static void LevelSettings()
        {
            var snow = Wire.Add<Snow>("Snow");
            snow.ParticleSystem = Wire.Add<ParticleSystem>("SnowParticles", snow.transform).gameObject;
            Wire.Add<QualityDisabler>("Reflections").targetQuality = new[] { "QualityLow", "QualityMinimal" };
        }

        /// <summary>The race camera's bloom with its setters, and the lens that follows the orientation.</summary>
        static void RaceCameraSettings(Camera camera, CinemachineVirtualCamera vcam)
        {
            var bloom = camera.gameObject.AddComponent<Bloom>();
            camera.gameObject.AddComponent<BloomSetter>();
            // CamQualitySetter receives the Bloom added two lines above, so the Bloom must exist
            // before this line runs.
            camera.gameObject.AddComponent<CamQualitySetter>().bloomEffect = bloom;
            vcam.gameObject.AddComponent<VirtualCameraControlByOrientation>().virtualCamera = vcam;
        }

        static T Named<T>(T asset, string name) where T : Object
        {
            asset.name = name;
            return asset;
        }

        static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction click)
        {
            var button = Wire.Add<Button>(name, parent);
            button.onClick.AddListener(click);
            return button;
        }

        /// <summary>A row: its component on an object of the type's name, under a label showing the phrase.</summary>
        static T Row<T>(Transform panel, SettingsUI settings, string phrase) where T : MonoBehaviour
        {
            var row = Wire.Add<T>(typeof(T).Name, panel);
            // Only SettingsElemUI rows get settingsUI. Setting it on any other row would throw a
            // MissingFieldException.
            if (row is SettingsElemUI)
                Wire.Set(row, "settingsUI", settings);
            // The label is named after the type too, e.g. QualityUILabel.
            Localized<LeanLocalizedText>(row.transform, typeof(T).Name + "Label", phrase);
            return row;
        }

        static string Prefix(Component row)
        {
            // Drops the last two characters, so QualityUI gives Quality and its dropdown becomes
            // QualityDropdown. A name shorter than two characters throws.
            return row.name.Substring(0, row.name.Length - 2);
        }

        /// <summary>A Dropdown named after the row whose options are phrase names; its caption shows the option's translation.</summary>
        static T Dropdown<T>(Component row, params string[] options) where T : LeanLocalizedBehaviour
        {
            var dropdown = Wire.Add<Dropdown>(Prefix(row) + "Dropdown", row.transform);
            dropdown.options = options.Select(o => new Dropdown.OptionData(o)).ToList();
            // T must come with a Text, which becomes the caption. An empty options list makes
            // options[0] throw.
            dropdown.captionText = Wire.Add<T>(Prefix(row) + "Caption", dropdown.transform).GetComponent<Text>();
            dropdown.captionText.text = options[0];
            // The row type must declare a field named dropdown, just as Toggle and Stepper need
            // toggle and valueText.
            Wire.Set(row, "dropdown", dropdown);
            return Wire.Set(dropdown.captionText.GetComponent<T>(), "text", dropdown.captionText);
        }

        static void Toggle(Component row)
        {
            Wire.Set(row, "toggle", Wire.Add<Toggle>(Prefix(row) + "Toggle", row.transform));
        }

        static void Stepper(Component row)
        {
            Wire.Set(row, "valueText", Wire.Add<Text>(Prefix(row) + "Value", row.transform));
        }

        /// <summary>A localized component with its phrase; a text it requires starts with the phrase name, its fallback.</summary>
        static T Localized<T>(Transform parent, string name, string phrase) where T : LeanLocalizedBehaviour
        {
            var localized = Wire.Set(Wire.Add<T>(name, parent), "phraseName", phrase);
            var text = localized.GetComponent<Text>();
            // Image and sprite-renderer variants have no Text and are left as they are. Text
            // variants show the phrase name at first.
            if (text != null)
                text.text = phrase;
            return localized;
        }
    }
}
