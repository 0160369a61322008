/*
 * Holds a shared login flag and constant event-ID strings for screens being shown and for
 * rewarded-video clicks.
 */
using UnityEngine;

public static class UmEvent
{
    //登陆
    public static bool IsLogin;
    public const string MainUIShow = "MainUI_show";//主页显示
    /// <summary>
    /// Except for MainUIShow, each ID string repeats its constant's name exactly, so renaming a
    /// constant does not change the ID that is sent.
    /// </summary>
    public const string CardecorationUI_show = "CardecorationUI_show";
    public const string CarUpgradeUI_show = "CarUpgradeUI_show";
    public const string CarChoose_show = "CarChoose_show";
    public const string ScreenUI_show = "ScreenUI_show";
    public const string MusicChooseUI_Show = "MusicChooseUI_Show";
    public const string FailureUI_Show = "FailureUI_Show";
    public const string WinUI_Show = "WinUI_Show";
    //金币push结算界面点击视频并成功观看获得。
    public const string CoinUI_MoreCoin_Vclick = "CoinUI_MoreCoin_Vclick";
    //金币海量赢取进入游戏结算界面。
    public const string WinUI_MoreCoin_Vclick = "WinUI_MoreCoin_Vclick";
    //金币运行时挂掉点击视频并成功观看。
    public const string HardReviveCoinUI_Vclick = "HardReviveCoinUI_Vclick";
    //进入游戏界面运行时挂掉点击视频看广告功能并成功观看。
    public const string HardReviveVideoUI_Vclick = "HardReviveVideoUI_Vclick";
}
