/*
 * Downloads a page list, picks the first page the current user may see, and spawns a Page prefab
 * for it. Start runs Init, which returns early in the editor, in debug builds, when offline or
 * when no URL is set. Otherwise Init fetches the text and hands it to UnpackData, which parses it
 * and calls TryDisplay. TryDisplay raises the chosen page's show count before showing it, and
 * DisplayAllowed reads that count together with the "Open" flag that Page sets on confirm.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

namespace Updates
{
    public class UpdatesController : SingletonMonoBeh<UpdatesController>
    {
        [SerializeField] private string dataUrl = "http://news.example/updates/data.txt";
        private PagesDataClass pagesData;
        private UserData userData;

        [SerializeField] private Page pagePrefab;

        
        private void Start()
        {
            StartCoroutine(Init());
        }
        
        /// <summary>
        /// Loads the controller prefab from Resources only when Instance is null, so repeated calls
        /// don't add a second controller.
        /// </summary>
        public static void Instantiate()
        {
            if (Application.isEditor) return;
            
            if (Debug.isDebugBuild) return;
            
            if (Instance == null)
            { 
                Instantiate(Resources.Load("Updates/UpdatesController"));
            }
        }
    
        public IEnumerator Init(bool testMode = false)
        {
            if (Application.isEditor) yield break;
            if (Debug.isDebugBuild) yield break;
            if(Application.internetReachability == NetworkReachability.NotReachable) yield break;
            if(string.IsNullOrEmpty(dataUrl)) yield break;
            
            using (UnityWebRequest webRequest =
                UnityWebRequest.Get(dataUrl))
            {
                // Request and wait for the desired page.
                yield return webRequest.SendWebRequest();
                // Only isNetworkError stops here; any other response text goes on to UnpackData,
                // whose parse and null checks decide whether anything is shown.
                if (webRequest.isNetworkError)
                {
                    Debug.Log(webRequest.error);
                    yield break;
                }

                UnpackData(webRequest.downloadHandler.text);
            }
        }

        /// <summary>
        /// An empty string leaves data null and is logged; a parser exception returns with no log.
        /// </summary>
        private void UnpackData(string dataString)
        {
            PagesDataClass data = null;
            try
            {
                if (!string.IsNullOrEmpty(dataString))
                    data = JsonUtility.FromJson<PagesDataClass>(dataString);
            }
            catch
            {
                return;
            }

            if (data == null)
            {
                Debug.Log("Unpacking news data error");
                return;
            }

            pagesData = data;
            TryDisplay();
        }

        /// <summary>
        /// The break shows at most one page per call. A page with count 4 and max 5 passes, its
        /// count becomes 5 and it is shown; on the next run 5 &gt;= 5 skips it and the next page is
        /// tried. Any exception, such as pagesData still being null, ends the call with nothing
        /// shown.
        /// </summary>
        public void TryDisplay()
        {
            try
            {
                userData = UserData.GetData();
                foreach (var page in pagesData.pages)
                {
                    if (DisplayAllowed(page, userData))
                    {
                        var pref = new SaveState();
                        // SaveState is written before PlayerPrefs changes, so both GetInt calls
                        // read the same old value and both stores receive the same count.
                        pref.SavestateInt(page.uniqueCode, PlayerPrefs.GetInt(page.uniqueCode) + 1);
                        PlayerPrefs.SetInt(page.uniqueCode, PlayerPrefs.GetInt(page.uniqueCode) + 1);
                        PlayerPrefs.Save();
                        Display(page);
                        break;
                    }
                }
            }
            catch
            {
                
            }
        }

        private void Display(PageClass page)
        {
            Instantiate(pagePrefab).Init(page);
        }

        /// <summary>
        /// Each check is a veto, and the page passes only if none of them returns false. String
        /// filters compare exactly; language is an enum name such as "English".
        /// </summary>
        private bool DisplayAllowed(PageClass page, UserData user)
        {
            if (String.IsNullOrEmpty(page.usingLanguage) == false &&
                page.usingLanguage != user.language) 
                return false;
            
            if (String.IsNullOrEmpty(page.blockedLanguage) == false && 
                page.blockedLanguage == user.language) 
                return false;
            
            if (String.IsNullOrEmpty(page.usingCountry) == false &&
                page.usingCountry != user.country) 
                return false;
            
            if (String.IsNullOrEmpty(page.blockedCountry) == false && 
                page.blockedCountry == user.country) 
                return false;
            
            if (String.IsNullOrEmpty(page.usingCity) == false &&
                page.usingCity != user.city) 
                return false;
            
            if (String.IsNullOrEmpty(page.blockedCity) == false && 
                page.blockedCity == user.city) 
                return false;

            // Null or empty lists impose no restriction.
            if (page.blockedIPs != null && 
                page.blockedIPs.Count > 0 && 
                page.blockedIPs.Contains(user.ip)) 
                return false;
            
            if (page.blockedDeviceIDs != null && 
                page.blockedDeviceIDs.Count > 0 && 
                page.blockedDeviceIDs.Contains(user.deviceID)) 
                return false;

            if (page.usingIPs != null && 
                page.usingIPs.Count > 0 && 
                page.usingIPs.Contains(user.ip) == false) 
                return false;
            
            if (page.usingDeviceIDs != null && 
                page.usingDeviceIDs.Count > 0 && 
                page.usingDeviceIDs.Contains(user.deviceID) == false) 
                return false;

            // Reject once the show count reaches the limit, or once the page was confirmed.
            if (PlayerPrefs.GetInt(page.uniqueCode, 0) >= page.maxTimesPageShown)
                return false;
            
            if (PlayerPrefs.GetInt(page.uniqueCode + "Open", 0) == 1)
                return false;
            
            return true;
        }
    }
}
