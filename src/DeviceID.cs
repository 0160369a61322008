/*
 * Returns Unity's per-device unique identifier string unchanged.
 */
using UnityEngine;
using System.Net.Http;
public class DeviceID
{
    public static string Get()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
