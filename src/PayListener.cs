/*
 * Abstract component that receives purchase results forwarded from Android.
 */
using UnityEngine;

public abstract class PayListener : MonoBehaviour
{
    public abstract void PayResult(int code, string productId, string orderId);
}
