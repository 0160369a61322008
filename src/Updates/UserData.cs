/*
 * Snapshot of the current user's attributes that DisplayAllowed matches pages against, rebuilt on
 * every TryDisplay call.
 */
using System;
using GalsaLor.Modules.CodeUtils;
using UnityEngine;

namespace Updates
{
    public class UserData
    {
        public string ip;
        public string deviceID;
        public string language;
        public string country;
        public string city;

        public static UserData GetData()
        { 
            var user = new UserData();
            user.ip = GetIPData.GetIP();
            user.deviceID = DeviceID.Get();
            // The SystemLanguage enum name, such as "English", which is what page language filters
            // must match.
            user.language = Application.systemLanguage.ToString();
            user.country = "";
            user.country = user.country.Replace("\n", "");
            return user;
        }
    }
}
