/*
 * Shows the stats of the car selected in CharactersGallery and sells upgrades for it. Each stored
 * upgrade adds a fixed step to base speed, acceleration, control and bit multiplier, clipped at
 * the max constants. UpdateParameters writes the texts and the static fill targets that Update
 * eases the bars toward. UpgradeActiveCar charges coins, raises the per-car count and refreshes.
 * Static methods reach fields through the singleton Instance, and stateEnum makes triggers fire
 * only on a view change.
 */
using MusicRacer;
using PlayerInfo = MusicRacer.PlayerInfo;
using MusicRacer.UI;
using UnityEngine;
using UnityEngine.UI;

public class ParametersController : SingletonMonoBeh<ParametersController>
{
    public class ParameterUpgradesValuesClass
    {
        public int[] speed;
        public int[] accel;
        public int[] control;
        public int[] bits;
        public int[] upgradePrice;
    }


    private readonly ParameterUpgradesValuesClass parameterUpgradesValues = 
        new ParameterUpgradesValuesClass { speed = new[] { 0, 3, 5, 10, 12, 15}, accel = new [] { 0, 7, 10, 15, 17, 20 }, control = new int[] { 0, 2, 3, 5, 7, 10 }, bits = new int[] { 0, 10, 15, 25, 35, 50 }, upgradePrice = new int[] { 5, 7, 10, 15, 20 } };

    /// <summary>
    /// Which panel view the animator shows; ShowParams and ShowLogo check it before firing a
    /// trigger.
    /// </summary>
    public enum StateEnum
    {
        Logo,
        Parameters
    }

    [SerializeField]
    private Animator animator;


    /// <summary>
    /// Passed to Animator.SetTrigger, so each must match a trigger parameter in the animator
    /// controller.
    /// </summary>
    private const string showParamsTrigger = "ShowParams";
    private const string showLogoTrigger = "ShowLogo";

    [SerializeField]
    private Text maxSpeedTxt, accelTxt, controlTxt, bitsTxt;
    [SerializeField]
    private Image speedValueImg, accelValueImg, controlValueImg, bitsValueImg;
    [SerializeField]
    private Image speedUpgradeImg, accelUpgradeImg, controlUpgradeImg, bitsUpgradeImg;

    [SerializeField]
    private GameObject upgradeBtn, MoneyNO;

    [SerializeField]
    private Text upgradePriceTxt;

    /// <summary>
    /// Target fill fractions: value over cap, and value plus bonus over cap. They are static, so
    /// all instances share them; UpdateParameters writes them and Update eases the images toward
    /// them.
    /// </summary>
    private static float speedValueWanted, accelValueWanted, controlValueWanted,  bitsValueWanted,
            speedUpgradeWanted, accelUpgradeWanted, controlUpgradeWanted, bitsUpgradeWanted;

    /// <summary>
    /// Prefix of the PlayerPrefs key holding a car's upgrade count; the item name is appended, so
    /// each car keeps its own count.
    /// </summary>
    private const string prefs_CarUpgradePrefix = "UpgradeAmount";

    /// <summary>
    /// Selected car's control and bit multiplier including upgrades; only SetCurrentParameters
    /// assigns them.
    /// </summary>
    public static float currentControllability;
    public static float currentBitMultiplayer;

    /// <summary>
    /// Caps for the bars and the bonuses: each bar shows value / cap, and bonuses are clipped at
    /// the cap.
    /// </summary>
    private const float maxSpeed = 230,
        maxAccel = 180;

    private const float maxControl = 2.75f;

    private const float maxBitsMult = 5.25f;

    private int n;
    /// <summary>
    /// First term of the price progression; q is its ratio.
    /// </summary>
    private const int b1 = 350;
    /// <summary>
    /// Number of levels the range from zero to a cap is split into by GetUpgradeNum.
    /// </summary>
    private const int size = 50;
    private const float q = 1.075f;
    public StateEnum stateEnum;

    #region Unity Methods
    /// <summary>
    /// Resetting to Logo makes the next ShowParams call fire its trigger.
    /// </summary>
    public void OnEnable()
    {
        // The animator starts again on the logo whenever the panel is enabled.
        stateEnum = StateEnum.Logo;
    }
    #endregion

    #region Main Methods

    /// <summary>
    /// Activating the object runs OnEnable first, which resets the state to Logo, so ShowParams
    /// then fires its trigger. While the object is active, the call toggles views, and the custom
    /// event is sent only on the switch from the logo.
    /// </summary>
    public void SwitchView()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
            ShowParams();
        }
        else
        {
            if (SingletonMonoBeh<ParametersController>.Instance.stateEnum == StateEnum.Logo)
            {
                ShowParams();
                MarReceive.instance.UmCustomEvent("CarUpgradeUI_show");
            }
            else
                ShowLogo();
        }
    }

    /// <summary>
    /// Refreshes values on every call but fires the trigger only on a view change, so repeated
    /// calls just update the numbers.
    /// </summary>
    public static void ShowParams()
    {
        UpdateParameters();
        if (SingletonMonoBeh<ParametersController>.Instance.stateEnum != StateEnum.Parameters)
        {
            SingletonMonoBeh<ParametersController>.Instance.animator.SetTrigger(showParamsTrigger);
        }
        SingletonMonoBeh<ParametersController>.Instance.stateEnum = StateEnum.Parameters;
    }

    /// <summary>
    /// Fires the logo trigger only when leaving the parameters view.
    /// </summary>
    public static void ShowLogo()
    {
        if (SingletonMonoBeh<ParametersController>.Instance.stateEnum != StateEnum.Logo)
        {
            SingletonMonoBeh<ParametersController>.Instance.animator.SetTrigger(showLogoTrigger);
        }
        SingletonMonoBeh<ParametersController>.Instance.stateEnum = StateEnum.Logo;
    }

    /// <summary>
    /// Every getter reads the item currently selected in CharactersGallery, so calling this after a
    /// selection change shows the new car.
    /// </summary>
    public static void UpdateParameters()
    {
        var mainSpeedValue = SingletonMonoBeh<ParametersController>.Instance.GetSpeedMainValue();
        var mainAccelValue = SingletonMonoBeh<ParametersController>.Instance.GetAccelMainValue();
        var mainControlValue = SingletonMonoBeh<ParametersController>.Instance.GetControlMainValue();
        var mainBitsValue = SingletonMonoBeh<ParametersController>.Instance.GetBitsMainValue();

        var upgradeValue = SingletonMonoBeh<ParametersController>.Instance.GetUpgNum();

        var upgradeSpeedValue = SingletonMonoBeh<ParametersController>.Instance.GetSpeedUpgValue();
        var upgradeAccelValue = SingletonMonoBeh<ParametersController>.Instance.GetAccelUpgValue();
        var upgradeControlValue = SingletonMonoBeh<ParametersController>.Instance.GetControlUpgValue();
        var upgradeBitsValue = SingletonMonoBeh<ParametersController>.Instance.GetBitsUpgValue();

        // With no upgrades the lime bonus suffix is left out. For example, base speed 180 with
        // three upgrades gives 13.8, rounded up, shown as 180 (+14).
        if (upgradeValue != 0)
        {
            SingletonMonoBeh<ParametersController>.Instance.maxSpeedTxt.text = $"{mainSpeedValue} <color=lime>(+{upgradeSpeedValue})</color>";
            SingletonMonoBeh<ParametersController>.Instance.accelTxt.text = $"{mainAccelValue} <color=lime>(+{upgradeAccelValue})</color>";
            SingletonMonoBeh<ParametersController>.Instance.controlTxt.text = $"{mainControlValue} <color=lime>(+{upgradeControlValue})</color>";
            SingletonMonoBeh<ParametersController>.Instance.bitsTxt.text = $"x{mainBitsValue} <color=lime>(+{upgradeBitsValue})</color>";
        }
        else
        {
            SingletonMonoBeh<ParametersController>.Instance.maxSpeedTxt.text = $"{mainSpeedValue}";
            SingletonMonoBeh<ParametersController>.Instance.accelTxt.text = $"{mainAccelValue}";
            SingletonMonoBeh<ParametersController>.Instance.controlTxt.text = $"{mainControlValue}";
            SingletonMonoBeh<ParametersController>.Instance.bitsTxt.text = $"x{mainBitsValue}";
        }


        // The caps are floats, so even the int stats divide as floats; 180 / 230 gives about 0.78.
        speedValueWanted = mainSpeedValue / maxSpeed;
        accelValueWanted = mainAccelValue / maxAccel;
        controlValueWanted = mainControlValue / maxControl;
        bitsValueWanted = mainBitsValue / maxBitsMult;

        speedUpgradeWanted = (mainSpeedValue + upgradeSpeedValue) / maxSpeed;
        accelUpgradeWanted = (mainAccelValue + upgradeAccelValue) / maxAccel;
        controlUpgradeWanted = (mainControlValue + upgradeControlValue) / maxControl;
        bitsUpgradeWanted = (mainBitsValue + upgradeBitsValue) / maxBitsMult;

        // The button appears only while some stat has room and the car's item name is unlocked.
        // The price uses the index UpgradeActiveCar charges: stored count plus base level.
        if (SingletonMonoBeh<ParametersController>.Instance.CanUpgrade() && PlayerInfo.PlayerStorage.CurrData.unlockedCharacters.Contains(CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.itemName))
        {
            SingletonMonoBeh<ParametersController>.Instance.upgradeBtn.SetActive(true);
            SingletonMonoBeh<ParametersController>.Instance.upgradePriceTxt.text = SingletonMonoBeh<ParametersController>.Instance.GetUpgradePrice(upgradeValue + SingletonMonoBeh<ParametersController>.Instance.GetMainUpgadeValue()).ToString();
        }
        else
        {
            SingletonMonoBeh<ParametersController>.Instance.upgradeBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Each frame closes deltaTime × 5 of the remaining gap, about 8% at 60 fps. Mathf.Lerp clamps
    /// t to 1, so a frame longer than 0.2 s snaps the bars.
    /// </summary>
    private void Update()
    {
        speedValueImg.fillAmount = Mathf.Lerp(speedValueImg.fillAmount, speedValueWanted, Time.deltaTime * 5);
        accelValueImg.fillAmount = Mathf.Lerp(accelValueImg.fillAmount, accelValueWanted, Time.deltaTime * 5);
        controlValueImg.fillAmount = Mathf.Lerp(controlValueImg.fillAmount, controlValueWanted, Time.deltaTime * 5);
        bitsValueImg.fillAmount = Mathf.Lerp(bitsValueImg.fillAmount, bitsValueWanted, Time.deltaTime * 5);

        speedUpgradeImg.fillAmount = Mathf.Lerp(speedUpgradeImg.fillAmount, speedUpgradeWanted, Time.deltaTime * 5);
        accelUpgradeImg.fillAmount = Mathf.Lerp(accelUpgradeImg.fillAmount, accelUpgradeWanted, Time.deltaTime * 5);
        controlUpgradeImg.fillAmount = Mathf.Lerp(controlUpgradeImg.fillAmount, controlUpgradeWanted, Time.deltaTime * 5);
        bitsUpgradeImg.fillAmount = Mathf.Lerp(bitsUpgradeImg.fillAmount, bitsUpgradeWanted, Time.deltaTime * 5);
    }

    public static void SetCurrentParameters()
    {
        currentControllability = SingletonMonoBeh<ParametersController>.Instance.GetControlMainValue() + SingletonMonoBeh<ParametersController>.Instance.GetControlUpgValue();
        currentBitMultiplayer = SingletonMonoBeh<ParametersController>.Instance.GetBitsMainValue() + SingletonMonoBeh<ParametersController>.Instance.GetBitsUpgValue();
    }

    /// <summary>
    /// Returns silently once all stats are capped. Coins are deducted before saving, so SaveLocal
    /// stores the reduced balance; PlayerPrefs.Save writes the new count at once. With too few
    /// coins only MoneyNO is shown.
    /// </summary>
    public void UpgradeActiveCar()
    {
        if (!CanUpgrade())
        {
            return;
        }

        var countUpgradeCount = GetUpgNum();
        var price = GetUpgradePrice(countUpgradeCount + GetMainUpgadeValue());
        if (PlayerInfo.PlayerStorage.CurrData.coins >= price)
        {
            PlayerInfo.PlayerStorage.CurrData.coins -= price;
            countUpgradeCount++;
            var storage = new SaveState();
            storage.SavestateInt(prefs_CarUpgradePrefix + CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.itemName, countUpgradeCount);
            PlayerPrefs.SetInt(prefs_CarUpgradePrefix + CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.itemName, countUpgradeCount);
            PlayerPrefs.Save();
            PlayerInfo.PlayerStorage.SaveLocal();

            UpdateParameters();
        }
        else
        {
            MoneyNO.SetActive(true);
        }
    }

    /// <summary>
    /// Instance wrapper so ShowParams can be wired to a UnityEvent in the inspector, which lists
    /// only instance methods.
    /// </summary>
    public void _ShowParams()
    {
        ShowParams();
    }

    public void _ShowLogo()
    {
        ShowLogo();
    }

    #endregion

    #region Utils Methods

    private static float CountPercentage(float value, float percentage)
    {
        return value * (percentage / 100);
    }

    /// <summary>
    /// Reduces to floor(value / maxValue × stepsCount); speed 180, cap 230 and 50 steps give 39.13,
    /// so level 39.
    /// </summary>
    private int GetUpgradeNum(float value, float maxValue, int stepsCount)
    {
        return Mathf.FloorToInt(((value / maxValue) * 100) / (100f / stepsCount));
    }

    /// <summary>
    /// Rounds the progression element down to whole coins.
    /// </summary>
    private int GetUpgradePrice(int num)
    {
        return Mathf.FloorToInt(GeometricProgression.GetElementValue(b1, q, num));
    }

    private int GetSpeedMainNum()
    {
        int speed = int.Parse(CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.speed);
        return GetUpgradeNum(speed, maxSpeed, size);
    }

    private int GetAccelMainNum()
    {
        int accel = int.Parse(CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.acceleration);
        return GetUpgradeNum(accel, maxAccel, size);
    }

    private int GetControlMainNum()
    {
        float control = CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.controllability;
        return GetUpgradeNum(control, maxControl, size);
    }

    private int GetBitsMainNum()
    {
        float bits = CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.bitMultiplayer;
        return GetUpgradeNum(bits, maxBitsMult, size);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so a never-upgraded car counts zero.
    /// </summary>
    private int GetUpgNum()
    {
        return PlayerPrefs.GetInt(prefs_CarUpgradePrefix + CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.itemName);
    }

    /// <summary>
    /// Adds 4.6 per upgrade, clipped at 230 and rounded up; base 220 with three upgrades gives
    /// 13.8, clipped to 10.
    /// </summary>
    private int GetSpeedUpgValue()
    {
        float upg = 4.6f * GetUpgNum();

        if (upg + GetSpeedMainValue() > maxSpeed)
        {
            upg = maxSpeed - GetSpeedMainValue();
        }

        return Mathf.CeilToInt(upg);
    }

    /// <summary>
    /// Same scheme as speed: 3.6 per upgrade, clipped at 180, rounded up.
    /// </summary>
    private int GetAccelUpgValue()
    {
        float upg = 3.6f * GetUpgNum();
        if (upg + GetAccelMainValue() > maxAccel)
        {
            upg = maxAccel - GetAccelMainValue();
        }

        return Mathf.CeilToInt(upg);
    }

    /// <summary>
    /// Adds 0.055 per upgrade, clipped at 2.75 and left unrounded; base 2.5 with six upgrades gives
    /// 0.33, clipped to 0.25.
    /// </summary>
    public float GetControlUpgValue()
    {
        float upg = 0.055f * GetUpgNum();

        if (upg + GetControlMainValue() > maxControl)
        {
            upg = maxControl - GetControlMainValue();
        }

        return upg;
    }

    /// <summary>
    /// Adds 0.105 per upgrade, clipped at 5.25 and left unrounded.
    /// </summary>
    public float GetBitsUpgValue()
    {
        float upg = 0.105f * GetUpgNum();

        if(upg + GetBitsMainValue() > maxBitsMult)
        {
            upg = maxBitsMult - GetBitsMainValue();
        }

        return upg;
    }

    private int GetSpeedMainValue()
    {
        return int.Parse(CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.speed);
    }

    private int GetAccelMainValue()
    {
        return int.Parse(CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.acceleration);
    }

    public float GetControlMainValue()
    {
        return CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.controllability;
    }

    public float GetBitsMainValue()
    {
        return CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.bitMultiplayer;
    }

    /// <summary>
    /// True while any stat, base plus bonus, is under its cap; checks stop at the first with room,
    /// in the order bits, control, acceleration, speed.
    /// </summary>
    private bool CanUpgrade()
    {
        if (GetBitsUpgValue() + GetBitsMainValue() < maxBitsMult)
        {
            return true;
        }
        else if(GetControlUpgValue() + GetControlMainValue() < maxControl)
        {
            return true;
        }
        else if(GetAccelUpgValue() + GetAccelMainValue() < maxAccel)
        {
            return true;
        }
        else if(GetSpeedUpgValue() + GetSpeedMainValue() < maxSpeed)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Average of the four base levels, rounded up, which offsets the price index. Levels 39, 40,
    /// 35 and 30 give 144 / 4 = 36.
    /// </summary>
    private int GetMainUpgadeValue()
    {
        return Mathf.CeilToInt((GetSpeedMainNum() + GetAccelMainNum() + GetControlMainNum() + GetBitsMainNum()) / 4f);
    }
    #endregion
}
