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
    }
}
