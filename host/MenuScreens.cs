/*
 * Builds the Menu scene's screens when it loads. The car and level shop tables become PriceItem
 * lists, and the first of each seeds the PlayerStore defaults. Cameras and five panels go on one
 * canvas, then the garage and level screens and the pop-up windows are filled in. Named fields are
 * set through Wire.Set before Wire.Blanks is called on a component, and objects read back with
 * Wire.Get are hidden or moved after it. The level screen reads LevelStates and the garage reads
 * Cars, so level registration must come first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CloudFiles;
using MusicRacer.Characters;
using MusicRacer.Effects;
using MusicRacer.Logic;
using MusicRacer.PlayerInfo;
using MusicRacer.UI;
using UIUtils;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.Host
{
    /// <summary>
    /// The Menu scene's screens: start menu, garage, levels, modes, coins and the small windows, with
    /// the shop data the scene holds.
    /// </summary>
    public static partial class Scenes
    {
        // itemName (the car's Codename), alias shown, cost, speed, acceleration, controllability, bit multiplier, rewarded videos to unlock (0: bought with coins)
        static readonly (string name, string alias, int cost, string speed, string accel, float control, float bits, int videos)[] CarShop =
        {
            ("Car_0", "Racer", 0, "120", "90", 1.2f, 1f, 0),
            ("Car_1", "Cruiser", 3000, "140", "100", 1.4f, 1.5f, 0),
            ("Car_2", "Thunder", 0, "150", "110", 1.5f, 2f, 3),
            ("Car_3", "Phantom", 20000, "190", "150", 2f, 3f, 0),
            ("Car_4", "Volt", 0, "210", "170", 2.5f, 4f, 0),
        };

        // The car sold for money, through its limited offer; the offer file is served from <data>/DonationServer/.
        const string DonationCar = "Car_4";
        /// <summary>
        /// Created once and reused across builds; its folder is set again on every build.
        /// </summary>
        static FileServer donationServer;

        // itemName (the level), alias shown, cost, unlocked by a rewarded video
        static readonly (string name, string alias, int cost, bool video)[] LevelShop =
        {
            ("Horizon", "Horizon", 0, false),
            ("Retro", "Retro", 1000, false),
            ("Retro_2", "Retro II", 1500, false),
            ("Celestial", "天空", 0, true),
            ("Fireworks", "Fireworks", 2000, false),
            ("Colorful_", "Colorful", 2500, false),
            ("DistantLands", "Distant Lands", 3000, false),
            ("Legacy", "Legacy", 3500, false),
            ("Legacy_2", "Legacy II", 4000, false),
            ("New_Kyoto", "New Kyoto", 4500, false),
            ("Reborn", "Reborn", 5000, false),
            ("Seeker", "探索者", 0, true),
            ("Station", "Station", 6000, false),
            ("Vega", "Vega", 7000, false),
        };

        static partial void BuildMenuScreens()
        {
            // Registered as a resource and also copied, hidden, under the garage and level
            // screens.
            var codeNotEnough = Engine.CreatePrefab("CodeNotEnough", go => Wire.Add<Text>("NotEnoughText", go.transform).text = "Not enough coins");
            Engine.RegisterResource("CodeNotEnough", codeNotEnough);
            Engine.RegisterResource("PopUp/InfoWindow", Engine.CreatePrefab("InfoWindow", go =>
            {
                var window = Wire.Blanks(go.AddComponent<PopUpWindow>());
                // The OK button's click deactivates the window through a persistent listener
                // stored on the event.
                UnityEditor.Events.UnityEventTools.AddBoolPersistentListener(window.ok_btn.onClick, go.SetActive, false);
            }));

            // IsAD is set only when videos are needed, with MoreADNum as their count, so Car_2
            // needs three videos and costs 0. Achievement ids lowercase the name, e.g.
            // "achievement_car_0".
            var cars = CarShop.Select(c => new PriceItem
            {
                itemType = ItemType.Character, itemName = c.name, itemAlias = c.alias, cost = c.cost,
                achievement_id = "achievement_" + c.name.ToLowerInvariant(),
                speed = c.speed, acceleration = c.accel, controllability = c.control, bitMultiplayer = c.bits,
                IsAD = c.videos > 0, MoreADNum = c.videos, ADID = "YOUR_REWARDED_PLACEMENT_ID"
            }).ToList();
            // Levels keep only the video flag; "New_Kyoto" gets "achievement_new_kyoto".
            var levels = LevelShop.Select(l => new PriceItem
            {
                itemType = ItemType.Level, itemName = l.name, itemAlias = l.alias, cost = l.cost, IsAD = l.video,
                achievement_id = "achievement_" + l.name.ToLowerInvariant()
            }).ToList();

            var store = Wire.Add<PlayerStore>("PlayerStore");
            // The defaults are the first entries, Car_0 and Horizon, both costing 0.
            store.defaultCharacters = new List<PriceItem> { cars[0] };
            store.defaultLevels = new List<PriceItem> { levels[0] };
            store.defaultMusic = new List<string> { "Itro & Tobu - Cloud 9" };

            var cameraFollow = Wire.Add<Transform>("CameraFollow");
            // The menu camera is a child of CameraFollow, so moving that transform moves the view;
            // the UI camera starts inactive.
            var camera = Wire.Add<Camera>("MenuCamera", cameraFollow);
            var uiCamera = Wire.Add<Camera>("UICamera");
            uiCamera.gameObject.SetActive(false);
            var cameraControl = Wire.Add<UI1_CameraControl>("UI1_CameraControl");
            cameraControl.ui_camera = uiCamera;
            cameraControl.main_camera = camera;

            var canvas = Wire.Add<Canvas>("MenuCanvas");
            canvas.worldCamera = camera;
            var menu = Wire.Add<StartMenuUIModule>("StartMenuUIModule", canvas.transform);
            // FindObjectOfType returns a StartMenuLogic already in the scene, or null when none
            // exists, so that logic must be created before this runs.
            menu.logic = Object.FindObjectOfType<StartMenuLogic>();
            menu.cameraFollow = cameraFollow;
            // The panels sit 20 units apart on x, from MainMenu at 0 to Modes at 80.
            menu.mainMenuTransform = Panel("MainMenu", canvas, 0);
            menu.selectCharacterUI = Panel("Garage", canvas, 1);
            menu.selectLevelUI = Panel("Levels", canvas, 2);
            menu.trackSelectMode = Panel("Tracks", canvas, 3);
            menu.selectModeUI = Panel("Modes", canvas, 4);
            Wire.Add<Transform>("ModePanel", menu.selectModeUI).gameObject.SetActive(false);

            // Garage and levels are built after the panels they attach to exist.
            BuildGarage(menu, cars, codeNotEnough);
            BuildLevels(menu, levels, codeNotEnough);
            Wire.Set(Wire.Add<SelectModeUI>("SelectModeUI", menu.selectModeUI), "uiModule", menu);
            Wire.Blanks(Wire.Add<QuickNavigation>("QuickNavigation", menu.mainMenuTransform));

            Wire.Blanks(Wire.Add<InfoUI>("InfoUI", canvas.transform));
            Wire.Add<ADD>("ADD", canvas.transform);
            // windowPanel and Getmoney are read right after Wire.Blanks, so they must be set by
            // then.
            var donate = Wire.Blanks(Wire.Add<DonateUI>("DonateUI", canvas.transform));
            donate.windowPanel.SetActive(false);
            donate.Getmoney.SetActive(false);
            var bonus = Wire.Blanks(Wire.Add<DailyBonusUI>("DailyBonusUI", canvas.transform));
            // Moving the OK button under the bonus window means hiding the window hides the button
            // too.
            var bonusWindow = (GameObject)Wire.Get(bonus, "bonusWindow");
            ((Button)Wire.Get(bonus, "okBtn")).transform.SetParent(bonusWindow.transform, false);
            bonusWindow.SetActive(false);
            Wire.Add<JoinUsUI>("JoinUsUI", canvas.transform);
            Wire.Blanks(Wire.Add<NoAdsUI>("NoAdsUI", canvas.transform));
            Wire.Add<Text>("FirstGameHint", Wire.Add<CloseNeGamess>("FirstGameOverlay", canvas.transform).transform);
            Wire.Blanks(Wire.Add<GDPRConsentUI>("GDPRConsentUI"));
            // Wire.Set returns the component, so mainCanvas is set before Blanks runs on it.
            var rateUs = Wire.Set(Wire.Add<RateUsUI>("RateUsUI"), "mainCanvas", canvas.gameObject);
            Wire.Blanks(rateUs);
            ((GameObject)Wire.Get(rateUs, "window")).SetActive(false);
            menu.rateUsUI = rateUs;
        }

        /// <summary>
        /// Places 0 to 4 give x positions of 0, 20, 40, 60 and 80.
        /// </summary>
        static Transform Panel(string name, Canvas canvas, int place)
        {
            var panel = Wire.Add<Transform>(name, canvas.transform);
            panel.position = new Vector3(place * 20, 0, 0);
            return panel;
        }

        static void BuildGarage(StartMenuUIModule menu, List<PriceItem> cars, GameObject codeNotEnough)
        {
            var podium = Wire.Add<Rigidbody>("Podium", menu.selectCharacterUI);
            // An angular drag of 2 lets a spin die out; PodiumDrag turns the podium around y with
            // axis -0.05.
            podium.angularDrag = 2f;
            var drag = Wire.Add<PodiumDrag>("PodiumDrag", menu.selectCharacterUI);
            drag.Axis = new Vector3(0, -0.05f, 0);
            drag.Rigidbody = podium;

            var gallery = Wire.Add<CharactersGallery>("CharactersGallery", menu.selectCharacterUI);
            gallery.podium = podium.transform;
            gallery.items = cars.Select(item =>
            {
                var entry = new CharacterGalleryItem();
                // Each entry finds its car by a Codename equal to itemName; a missing car leaves
                // the prefab null.
                Wire.Set(entry, "character_prefab", Cars.Find(c => c.Codename == item.itemName));
                Wire.Set(entry, "priceItem", item);
                Wire.Set(entry, "showDelay", 0.3f);
                Wire.Set(entry, "destroyDelay", 1f);
                // Only Car_4 is marked donation-only and gets the limited offer; "dontationItem"
                // is set by name, so it must match the field as spelled.
                if (item.itemName == DonationCar)
                {
                    Wire.Set(entry, "isOnlyDonationItem", true);
                    Wire.Set(entry, "dontationItem", DonationOffer(menu.selectCharacterUI));
                }
                return entry;
            }).ToList();

            var parameters = Wire.Blanks(Wire.Add<ParametersController>("ParametersController", menu.selectCharacterUI));
            ((GameObject)Wire.Get(parameters, "MoneyNO")).SetActive(false);
            // The price label goes under the upgrade button, so they show together.
            Under(parameters, "upgradePriceTxt", "upgradeBtn");

            var select = Wire.Add<SelectCharacterUI>("SelectCharacterUI", menu.selectCharacterUI);
            Wire.Set(select, "uiModule", menu);
            Wire.Set(select, "characterGallery", gallery);
            // Each screen gets its own hidden copy of the not-enough prefab.
            Wire.Set(select, "CodeNotEnough", NotEnoughPanel(codeNotEnough, select.transform));
            Wire.Blanks(select);
            ((GameObject)Wire.Get(select, "GetNewCar")).SetActive(false);
            Under(select, "costLabel", "buyButton");
            Under(select, "Adtext", "AdButton");
            // The gallery writes to the same Adtext label the select screen owns.
            gallery.adtext = (Text)Wire.Get(select, "Adtext");
            Wire.Blanks(gallery);

            var colors = Wire.Add<SelectColorUI>("SelectColorUI", menu.selectCharacterUI);
            colors.selectCharacterUI = select;
            Wire.Set(colors, "uiModule", menu);
            Wire.Set(colors, "parametersUI", parameters.gameObject);
            Wire.Set(colors, "bodyLabel", ColorLabel("BodyLabel", menu.selectCharacterUI));
            Wire.Set(colors, "disksLabel", ColorLabel("DisksLabel", menu.selectCharacterUI));
            Wire.Set(colors, "bodyColorPicker", ColorPicker("Body", menu.selectCharacterUI));
            Wire.Set(colors, "diskColorPicker", ColorPicker("Disk", menu.selectCharacterUI));
            Wire.Blanks(colors);
        }

        /// <summary>
        /// The limited offer, with its offer file active and ending in 30 days unless the served folder has one.
        /// </summary>
        static DonationItem DonationOffer(Transform parent)
        {
            donationServer ??= new FileServer();
            donationServer.Folder = Path.Combine(Application.persistentDataPath, "DonationServer");
            string file = Path.Combine(donationServer.Folder, "cybertruck-data.txt");
            // The file is written only when absent, so an offer file already in the folder is kept
            // as it is.
            if (!File.Exists(file))
            {
                // The offer ends 30 days after the first build: it is active, with that day's
                // year, month and day.
                var lastDay = System.DateTime.Now.AddDays(30);
                Directory.CreateDirectory(donationServer.Folder);
                File.WriteAllText(file, JsonUtility.ToJson(new DonationItem.DonateDataClass { isActive = true, year = lastDay.Year, month = lastDay.Month, day = lastDay.Day }));
            }
            var offer = Wire.Add<DonationItem>("DonationItem", parent);
            // The offer reads its data by URL from the file server, not from disk.
            Wire.Set(offer, "dataUrl", donationServer.Url + "/cybertruck-data.txt");
            Wire.Set(offer, "_isLimitedOffer", true);
            return offer;
        }

        static ColoredPartLabel ColorLabel(string name, Transform parent)
        {
            var label = Wire.Add<ColoredPartLabel>(name, parent);
            // A TransformScaler is added next to each label and picker.
            label.gameObject.AddComponent<TransformScaler>();
            return Wire.Blanks(label);
        }

        static ColorPickerSimple ColorPicker(string part, Transform parent)
        {
            var picker = Wire.Add<ColorPickerSimple>(part + "ColorPicker", parent);
            picker.gameObject.AddComponent<TransformScaler>();
            picker.HueImage = Wire.Add<Image>(part + "HueImage", picker.transform);
            picker.ValueImage = Wire.Add<Image>(part + "ValueImage", picker.transform);
            picker.HueSlider = Wire.Add<Slider>(part + "HueSlider", picker.transform);
            picker.ValueSlider = Wire.Add<Slider>(part + "ValueSlider", picker.transform);
            // Runtime listeners connect the sliders to the picker's handlers.
            picker.HueSlider.onValueChanged.AddListener(picker.OnHueSliderChanged);
            picker.ValueSlider.onValueChanged.AddListener(picker.OnValueSliderChanged);
            return picker;
        }

        static void BuildLevels(StartMenuUIModule menu, List<PriceItem> levels, GameObject codeNotEnough)
        {
            var gallery = Wire.Blanks(Wire.Add<LevelsGallery>("LevelsGallery", menu.selectLevelUI));
            gallery.lerpSpeed = 5f;
            gallery.spacing = -10f;
            gallery.items = levels.Select(item =>
            {
                var entry = new LevelGalleryItem();
                Wire.Set(entry, "priceItem", item);
                // The LevelStates indexer throws KeyNotFoundException for an unregistered name, so
                // every LevelShop name must be in Levels.
                Wire.Set(entry, "levelStatePrefab", LevelStates[item.itemName]);
                return entry;
            }).ToList();

            var select = Wire.Add<SelectLevelUI>("SelectLevelUI", menu.selectLevelUI);
            Wire.Set(select, "uiModule", menu);
            Wire.Set(select, "gallery", gallery);
            Wire.Set(select, "CodeNotEnough", NotEnoughPanel(codeNotEnough, select.transform));
            Wire.Blanks(select);
            ((GameObject)Wire.Get(select, "GetNewScene")).SetActive(false);
            Under(select, "costLabel", "buyButton");
            Under(select, "ADtext", "ADButton");
        }

        /// <summary>
        /// Puts a label on the button it belongs to, so it shows only with that button.
        /// </summary>
        static void Under(Component owner, string label, string button)
        {
            ((Component)Wire.Get(owner, label)).transform.SetParent(((GameObject)Wire.Get(owner, button)).transform, false);
        }

        static GameObject NotEnoughPanel(GameObject prefab, Transform parent)
        {
            // Instantiate copies the prefab as a child of the screen, and the copy starts hidden.
            var panel = Object.Instantiate(prefab, parent);
            panel.SetActive(false);
            return panel;
        }
    }
}
