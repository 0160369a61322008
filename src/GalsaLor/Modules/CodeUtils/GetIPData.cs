/*
 * Fetches this machine's public IP address as plain text from an echo service and strips newline
 * characters; DataClass groups ip, country and continent fields.
 */
using System.Net;

namespace GalsaLor.Modules.CodeUtils
{
    public class GetIPData
    {
        public class DataClass
        {
            public  string   ip;
            public string country;
            public string continentCode;
        }
        
        public static string ipEchoUrl = "http://icanhazip.com";

        public static string GetIP()
        {
            return new WebClient().DownloadString(ipEchoUrl).Replace("\n", "");
        }
    }
}
