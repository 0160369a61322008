/*
 * Packs an event ID and a name into a JSON object and hands the JSON text to MarReceive's
 * custom-event call. The most recently awakened instance becomes the persistent shared instance.
 */
using LitJson;
using UnityEngine;

public class UmengAdd : MonoBehaviour {
    public static UmengAdd instance;
    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }
    public void UmengSet(string eventID, string eventName)
    {
        JsonData data = new JsonData();
        data["eventID"] = eventID;
        data["eventName"] = eventName;
        MarReceive.GetInstance().UmCustomEvent(data.ToJson());
    }
}
