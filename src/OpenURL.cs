/*
 * Passes a URL string to Application.OpenURL, callable from UI button events.
 */
using UnityEngine;
public class OpenURL : MonoBehaviour
{
    public void OnClick(string url)
    {
      Application.OpenURL(url);
    }
}
