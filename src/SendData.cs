/*
 * Reports impression and click events by posting a code to a server. The server's address is
 * downloaded from a text URL and cached in a static field.
 */
using System.Net;
using System.Net.Http;

using UnityEngine;

public class SendData
{
    public static string serverIpUrl = "http://galsalor.example/serverIp.txt";
    public static int serverPort = 1234;
    static string ip = string.Empty;
    public static void Impression(string uniqueCode)
    {
        // Any failure in downloading or posting is swallowed by the empty catch.
        try
        {
            // The address is fetched only when the cache is empty, so an empty download makes the
            // next call fetch again.
            if (string.IsNullOrEmpty(ip))
            {
                using (WebClient client = new WebClient())
                {
                    ip = client.DownloadString(serverIpUrl);
                }
            }

            HttpPostGet.Post($"http://{ip}:{serverPort}/GalsaLor_News/Impression/", uniqueCode);
        }
        catch { }
    }
    public static void Click(string uniqueCode)
    {
        try
        {
            if (string.IsNullOrEmpty(ip))
            {
                using (WebClient client = new WebClient())
                {
                    ip = client.DownloadString(serverIpUrl);
                }
            }
            HttpPostGet.Post($"http://{ip}:{serverPort}/GalsaLor_News/Click/", uniqueCode);
        }
        catch { }
    }
}
