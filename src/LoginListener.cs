using UnityEngine;
/// <summary>
/// Base for SDK callback receivers: init success or failure, login success or failure, logout and
/// account switch. Subclasses implement all six.
/// </summary>
public abstract class LoginListener : MonoBehaviour
{
	/// <summary>
	/// 返回：SDK初始化是否成功
	/// </summary>
	public abstract void InitSDKSuccessful();
	/// <summary>
	/// 返回：SDK未初始化
	/// </summary>
	public abstract void InitSDKFail();
	/// <summary>
	/// 返回：登录成功
	/// </summary>
	public abstract void LoginSuccess();
	/// <summary>
	/// 返回：登录失败
	/// </summary>
	public abstract void LoginFail();
	/// <summary>
	/// 返回：登出成功
	/// </summary>
	public abstract void LoginOut();
	/// <summary>
	/// 返回：切换账号
	/// </summary>
	public abstract void onSwitchAccount();
}
