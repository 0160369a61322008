/*
 * Bridges Unity and the Android activity in both directions. Outgoing requests go through
 * SendMessageToAndroid as an integer code from SendAndroid plus a string payload, while flag
 * queries call methods on the activity cached by Init. Incoming JSON arrives at
 * recieveMessageFromAndroid, which reads its type and msg fields and lets Dowork route them to the
 * listener registered through the matching init method. One component, named MarReceive and kept
 * across scene loads, is shared through the static instance. On other platforms every Android call
 * is skipped, so requests do nothing and flag queries return false.
 */
using System;
using UnityEngine;
using LitJson;

public class MarReceive : MonoBehaviour
{
    /// <summary>
    /// 这个token是android java对象
    /// </summary>
    protected AndroidJavaObject _aJavaObject;

    public bool isLogin = false;
    /// <summary>
    /// Set in Awake; GetInstance falls back to finding the object by name when this is still null.
    /// </summary>
    public static MarReceive instance;
    /// <summary>
    /// Each listener field holds the last object registered through its init method; registering
    /// again replaces the earlier one.
    /// </summary>
    private ADListener adListener;
    private LoginListener loginListener;
    private PayListener payListener;
    private GiftListener giftListener;
    private QueryGameDataListener QueryGameDataListener;
    public static MarReceive GetInstance()
    {
        if (instance == null)
        {
            // Relies on Awake having renamed the object to "MarReceive".
            GameObject receiverObject = GameObject.Find("MarReceive");
            instance = receiverObject != null ? receiverObject.GetComponent<MarReceive>() : null;

            if (instance == null)
            {
                instance = new MarReceive();
            }
        }

        return instance;
    }
    private void Awake()
    {
        // The rename is what GetInstance looks up with GameObject.Find.
        this.gameObject.name = "MarReceive";
        instance = this;
        // Keeps the registered listeners and the cached activity alive across scene changes.
        DontDestroyOnLoad(this);
        Init();



    }

    // Update is called once per frame
    void Update()
    {
        // On Android, both the Escape and Menu keys ask the Android side to exit.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            instance.Exit();
        }
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Menu))
        {
            instance.Exit();
        }
    }




    public void initADListener(ADListener adListener)
    {
        this.adListener = adListener;
    }

    public void initLoginListener(LoginListener loginListener)
    {
        this.loginListener = loginListener;
    }

    public void initPayListener(PayListener payListener)
    {
        this.payListener = payListener;
    }
    public void initGiftListener(GiftListener giftListener)
    {
        this.giftListener = giftListener;
    }

    public void initQueryGameDataListener(QueryGameDataListener QueryGameDataListener)
    {
        this.QueryGameDataListener = QueryGameDataListener;
    }

    /// <summary>
    /// 供Android调用的API,消息回调
    /// </summary>
    public void recieveMessageFromAndroid(String data)
    {

        // The payload must be a JSON object with "type" and "msg"; int.Parse throws if type's text
        // is not an integer.
        JsonData jd = JsonMapper.ToObject(new JsonReader(data));
        int msgType = int.Parse(jd["type"].ToString());
        string retMsg = jd["msg"].ToString();
        Dowork(msgType, retMsg);
    }

    /// <summary>
    /// Each case assumes its listener was registered first; otherwise the call throws a
    /// NullReferenceException. Type codes with no case here, such as FromAndroid.Exit, do nothing.
    /// </summary>
    public void Dowork(int Type, string msg)
    {
        switch (Type)
        {
            //InitSDK回调
            case FromAndroid.InitSDKSuccessful:
                Debug.Log("Unity InitSDKSuccessful ================================= MSRSDK ======================== 调用成功");
                loginListener.InitSDKSuccessful();

                break;
            case FromAndroid.InitSDKFail:
                Debug.Log("Unity InitSDKFail ================================= MSRSDK =============================== 调用失败");
                loginListener.InitSDKFail();

                break;
            //登录回调
            case FromAndroid.LoginSuccess:
                Debug.Log("Unity LoginSuccess=================================MSRSDK===============================调用成功");
                loginListener.LoginSuccess();


                break;
            case FromAndroid.LoginFail:
                Debug.Log("Unity LoginFail====================================MSRSDK===============================调用失败");
                loginListener.LoginFail();


                break;


            //支付回调
            case FromAndroid.PayResult:
                // For pay results msg is itself JSON text; for example msg
                // {"payResult":0,"productId":"p1","orderId":"o9"} becomes PayResult(0, "p1",
                // "o9").
                JsonData PayData = JsonMapper.ToObject(new JsonReader(msg));
                int payResult = int.Parse(PayData["payResult"].ToString());
                string productId = PayData["productId"].ToString();
                string orderId = PayData["orderId"].ToString();

                payListener.PayResult(payResult, productId, orderId);

                break;
            //激励道具发放回调
            case FromAndroid.onRedeemResult:
                JsonData giftData = JsonMapper.ToObject(new JsonReader(msg));
                // Here propNumber is cast directly, so it must arrive as a JSON integer, unlike
                // payResult, which is parsed from text.
                int propNumber = (int)giftData["propNumber"];
                string propType = giftData["propType"].ToString();
                string gitfmsg = giftData["msg"].ToString();

                giftListener.onRedeemResult(propNumber, propType, gitfmsg);

                break;
            case FromAndroid.onResourceResult:


                // The resource reply is passed on as raw text with no parsing.
                this.QueryGameDataListener.onResourceResult(msg);

                break;
            //激励视频回调
            case FromAndroid.onResult:
                // The reward-video reply is forwarded unparsed to the ad listener.
                adListener.RewardVideo(msg);

                break;
        }
    }

    public void Login()
    {
        SendMessageToAndroid(SendAndroid.Login, "");
        Debug.Log("Unity调用登录");
    }

    /// <summary>
    /// Packs the arguments into a JSON object with keys Price, ProductId, ProductName and
    /// ProductDesc; for example Pay(600, "p1", "Gems", "x") sends code 2 with
    /// {"Price":600,"ProductId":"p1","ProductName":"Gems","ProductDesc":"x"}.
    /// </summary>
    public void Pay(int Price, string ProductId, string ProductName, string ProductDesc)
    {
        JsonData data = new JsonData();

        data["Price"] = Price;
        data["ProductId"] = ProductId;
        data["ProductName"] = ProductName;
        data["ProductDesc"] = ProductDesc;


        string sendmsg = data.ToJson();

        SendMessageToAndroid(SendAndroid.Pay, sendmsg);
    }
    //道具下发完成回调 orderId
    public void setPropDeliveredComplete(String orderId)
    {
        SendMessageToAndroid(SendAndroid.payOK, orderId);
    }
    public void Gift(string msg)
    {

        SendMessageToAndroid(SendAndroid.Gift, msg);
    }
    public void ShowBanner(string msg)
    {

        SendMessageToAndroid(SendAndroid.BannerAD, msg);
    }
    public void HideBanner()

    {


        SendMessageToAndroid(SendAndroid.HideBanner, "");
    }
    public void ShowSplash()

    {


        SendMessageToAndroid(SendAndroid.ShowSplash, "");
    }
    public void ShowInters()
    {
        // Off Android, or before Init has found the activity, the flag reads false, so no request
        // is sent.
        if (getIntersFlag())
            SendMessageToAndroid(SendAndroid.ShowInterVideo, "");
    }
    public void ShowReward()
    {
        if (getVideoFlag())
            SendMessageToAndroid(SendAndroid.ShowRewardedVideo, "");
    }

    public void Exit()
    {
        SendMessageToAndroid(SendAndroid.Exit, "");
    }

    public void queryGameData(string Url)
    {

        SendMessageToAndroid(SendAndroid.queryGameData, Url);
    }
    public void Openforum()
    {

        SendMessageToAndroid(SendAndroid.OpenMoment, "");
    }

    public bool getBigNativeFlag()
    {
        return CallMethod<bool>("getBigNativeFlag");
    }
    public bool getIntersFlag()
    {
        return CallMethod<bool>("getIntersFlag");
    }
    public bool getVideoFlag()
    {
        return CallMethod<bool>("getVideoFlag");
    }

    public void showBigNative()
    {

        SendMessageToAndroid(SendAndroid.showBigNative, "");
    }
    public void hideBigNative()
    {

        SendMessageToAndroid(SendAndroid.hideBigNative, "");
    }
    public void checkBigNative()
    {

        SendMessageToAndroid(SendAndroid.checkBigNative, "");
    }
    public void OpenMoreGame()
    {

        SendMessageToAndroid(SendAndroid.OpenMoreGame, "");
    }
    public bool isSupportExit()
    {
        return CallMethod<bool>("isSupportExit");
    }

    /// <summary>
    /// 向Android发送消息
    /// </summary>
    public void SendMessageToAndroid(int Type, String msg)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("ReciveMessageFromUnity", new object[] { Type, msg });
        }
    }

    public void UmCustomEvent(String Event)
    {
        SendMessageToAndroid(SendAndroid.UmCustomEvent, Event);
    }
    /// <summary>
    /// 调用java方法
    /// </summary>
    /// <param name="name">方法名</param>
    public void CallMethod(string name, params object[] agrus)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (_aJavaObject == null)
            {
                Debug.LogError("android java object is null, current platform : " + Application.platform);
                return;
            }

            if (agrus.Length > 0)
            {
                _aJavaObject.Call(name, agrus);
            }
            else
            {
                _aJavaObject.Call(name);
            }
            Debug.Log("Call java method : " + name + " , agrus : " + agrus);
        }

    }

    /// <summary>
    /// Returns default(T), false for the bool flags, off Android or when Init could not fetch the
    /// activity.
    /// </summary>
    public T CallMethod<T>(string name, params object[] agrus)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (_aJavaObject == null)
            {
                Debug.LogError("android java object is null, current platform : " + Application.platform);
                return default(T);
            }

            Debug.Log("Call java method : " + name + " , agrus : " + agrus);
            return _aJavaObject.Call<T>(name, agrus);
        }

        return default(T);
    }

    /// <summary>
    /// Must run before the CallMethod overloads can reach Java; Awake calls it.
    /// </summary>
    public void Init()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            var jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _aJavaObject = jClass.GetStatic<AndroidJavaObject>("currentActivity");

            if (_aJavaObject == null)
            {
                Debug.LogError("Can not fetch the android java object");
            }
        }
    }

    /// <summary>
    /// @Name: 收到的事件枚举
    /// </summary>
    public class FromAndroid
    {

        public const int InitSDKSuccessful = 0;     //初始化成功回调
        public const int InitSDKFail = 1;           //初始化失败回调
        public const int LoginSuccess = 2;          //登录成功回调
        public const int LoginFail = 3;             //登录失败回调
        public const int Exit = 4;                  //退出回调
        public const int PayResult = 5;             //支付回调
        public const int onRedeemResult = 6;        //激励道具发放回调
        public const int onResult = 7;              //激励视频回调
        public const int onResourceResult = 8;      //获取跨平台游戏资源回调

    }

    /// <summary>
    /// @Name: 发送事件枚举
    /// </summary>
    public class SendAndroid
    {
        public const int InitSDK = 0;               //sdk初始化
        public const int Login = 1;                 //登录
        public const int Pay = 2;                   //支付
        public const int ShowInterVideo = 3;        //插屏
        public const int BannerAD = 4;              //banner
        public const int ShowRewardedVideo = 5;     //激励视频
        public const int Gift = 6;                  //礼物
        public const int payOK = 7;
        public const int Exit = 8;                  //退出
        public const int ShowSplash = 11;           //闪屏
        public const int queryGameData = 12;        //游戏资源
        public const int OpenMoment = 13;
        public const int HideBanner = 14;           //关闭banner
        public const int getBigNativeFlag = 15;     //详情按钮是否启用
        public const int hideBigNative = 16;        //关闭详情按钮
        public const int checkBigNative = 17;       //检测详情按钮是否展示
        public const int OpenMoreGame = 18;         //更多游戏
        public const int showBigNative = 19;        //展示详情按钮
        public const int UmCustomEvent = 20;        //自定义事件打点

    }

}
