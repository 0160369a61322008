/*
 * Base component for receiving a redeem result: prop count, prop type and message.
 */
using UnityEngine;

public abstract class GiftListener : MonoBehaviour {
	public abstract void onRedeemResult (int propNumber, string propType, string msg);
}
