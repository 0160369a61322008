/*
 * Grants a daily coin bonus: on Start it shows the bonus window if a new day has begun since the
 * stored reward date and NewGame reports this is not the first game, and the OK button adds the
 * coins, saves, stores today's date and closes the window.
 */
using MusicRacer.PlayerInfo;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusUI : MonoBehaviour
{
    private int rewardAmount = 1000;
    [SerializeField] private Text rewardAmountText;
    [SerializeField] private GameObject bonusWindow;
    [SerializeField] private Button okBtn;

    public bool IsRewardAwaible()
    {
        DateTime lastDate;

        // The date is stored as "year/month/day"; no stored value means no reward was ever taken,
        // so one is available. Non-numeric parts make int.Parse throw.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LastRewardDay")))
        {
            string[] stringDate = PlayerPrefs.GetString("LastRewardDay").Split('/');
            int[] intDate = new int[stringDate.Length];

            for (int i = 0; i < stringDate.Length; i++)
            {
                intDate[i] = int.Parse(stringDate[i]);
            }

            lastDate = new DateTime(intDate[0], intDate[1], intDate[2]);
        }
        else
        {
            return true;
        }

        // The parsed date has a midnight time, so adding one day makes the reward available from
        // the start of the next local calendar day, not 24 hours after claiming.
        lastDate = lastDate.AddDays(1);

        return DateTime.Now >= lastDate;
    }

    private void Awake()
    {
        okBtn.onClick.AddListener(TakeReward);
    }

    private void TakeReward()
    {
        SaveState stateData = new SaveState();
        stateData.SavestateString("LastRewardDay", (DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day));

        PlayerPrefs.SetString("LastRewardDay", (DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day));
        PlayerPrefs.Save();

        PlayerStorage.CurrData.coins += rewardAmount;

        PlayerStorage.SaveLocal();

        bonusWindow.SetActive(false);
    }

    private void Start()
    {
        if (IsRewardAwaible() && NewGame.instance.IsNotFirstGame())
        {
            ShowReward();
        }
    }

    private void ShowReward()
    {
        rewardAmountText.text = "+" + rewardAmount.ToString();
        bonusWindow.SetActive(true);
    }
}
