/*
 * Describes one page as read from the downloaded JSON: targeting filters, content, button layout
 * and actions, and display limits, with defaults set by the field initializers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Updates
{
    [Serializable]
    public class PageClass
    {
        /// <summary>
        /// PlayerPrefs key for the show count, and with "Open" appended, for the opened flag; also
        /// the id that SendData reports.
        /// </summary>
        public string uniqueCode;
        /// <summary>
        /// A non-empty using value must equal the user's value and a non-empty blocked value must
        /// differ from it; null or empty means no filter, and the same holds for the lists.
        /// </summary>
        public string usingLanguage;
        public string usingCountry;
        public string usingCity;
        public List<string> usingIPs;
        public List<string> usingDeviceIDs;
        public string blockedLanguage;
        public string blockedCountry;
        public string blockedCity;
        public List<string> blockedIPs;
        public List<string> blockedDeviceIDs;
        
        public string title;
        public string description;
        public string imageUrl;
        public ButtonPositionEnum confirmButtonPosition = ButtonPositionEnum.Bottom;
        public ButtonActionEnum[] confirmButtonAction = new[]
        {
            ButtonActionEnum.OpenUrl,
            ButtonActionEnum.ClosePage
        };
        public ButtonPositionEnum cancelButtonPosition;
        public ButtonActionEnum[] cancelButtonAction = new[]
        {
            ButtonActionEnum.ClosePage
        };
        
        public string confirmButtonActionUrl;
        public string cancelButtonActionUrl;

        public string confirmButtonText;
        public string cancelButtonText;
        
        /// <summary>
        /// Seconds before the cancel button appears.
        /// </summary>
        public float showCancelButtonDelay = 3;
        /// <summary>
        /// With 5, the page is skipped once its stored show count reaches 5.
        /// </summary>
        public int maxTimesPageShown = 5;
    }
}
