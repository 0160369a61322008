/*
 * Abstract component that receives the raw resource-query reply text forwarded from Android.
 */
using UnityEngine;

public abstract class QueryGameDataListener : MonoBehaviour
{
    public abstract void onResourceResult(string msg);
}
