/*
 * Describes a purchasable donation with an ID, a price label and an optional limited-time offer.
 * Init is a coroutine that downloads a JSON DonateDataClass holding an active flag and a last sale
 * date, and isAvailable combines these. Buy hands the ID to DonateUI to start payment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DonationItem : MonoBehaviour
{


    [SerializeField]
    private int donateID = 4;
    public int DonateID
    {
        get { return donateID; }
    }

    [SerializeField]
    private string dataUrl = @"http://donations.example/cybertruck-data.txt";
    /// <summary>
    /// DonateUI strips the "$" and parses this as an invariant-culture decimal to build the price
    /// in cents.
    /// </summary>
    public string priceText = "2.99$";

    [SerializeField]
    private bool _isLimitedOffer;

    public bool isAvailable
    {
        get
        {
            bool limitSalesDate = false;
            DateTime today = DateTime.Now;

            // Adding one day keeps the offer open through the whole last sale day, until the
            // midnight after lastSalesDay. Before Init sets lastSalesDay it holds
            // default(DateTime), so the span is negative.
            TimeSpan loadedTimeSpan = this.lastSalesDay - today;

            loadedTimeSpan = loadedTimeSpan.Add(new TimeSpan(1 ,0,0,0));

            if (loadedTimeSpan.TotalSeconds > 0)
            {
                limitSalesDate = true;
            }

            if (!isLimitedOffer)
            {
                limitSalesDate = true;
            }

            // Items that are not limited offers are always available; limited ones need both the
            // downloaded isActive flag and an unexpired date.
            return (loadedData.isActive || !isLimitedOffer) && limitSalesDate;
        }
    }

    public bool isLimitedOffer
    {
        get { return _isLimitedOffer;}
    }

    [Serializable]
    public class DonateDataClass
    {
        public bool isActive;
        public int year;
        public int month;
        public int day;
    }

    DonateDataClass loadedData = new DonateDataClass();

    private DateTime _loadedTime;
    public DateTime loadedTime
    {
        get
        {
            return _loadedTime;
        }
    }

    DateTime lastSalesDay;


    [Space(10), Header("JSON Part")]
    [SerializeField]
    private DonateDataClass limitDateToJson;
    [SerializeField]
    private string jsonResult;

    public IEnumerator Init()
    {
        using (UnityWebRequest request = UnityWebRequest.Get(dataUrl))
        {
            yield return request.SendWebRequest();
            // On a failed request the coroutine stops early, leaving loadedData with isActive
            // false and lastSalesDay unset.
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
                yield break;
            }
            loadedData = JsonUtility.FromJson<DonateDataClass>(request.downloadHandler.text);
        }
        lastSalesDay = new DateTime(loadedData.year, loadedData.month, loadedData.day);
        _loadedTime = DateTime.Now;
    }

    public void Buy()
    {
        DonateUI.instance.ClickOnDonate(donateID);
    }

    public void BuildLimitDate()
    {
        // Serializes the inspector-edited limitDateToJson into jsonResult, in the same shape Init
        // parses.
        jsonResult = JsonUtility.ToJson(limitDateToJson);
    }
}
