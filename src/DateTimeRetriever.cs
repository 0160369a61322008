/*
 * Reads the current time from the Date header of an HTTP response as UTC, returned in local time.
 * If the request throws a WebException, it falls back to DateTime.Now.
 */
using UnityEngine;
using System.Net;
using System;

public static class DateTimeRetriever
{
    public static DateTime GetDateTime()
    {
        try {
            using (var response = WebRequest.Create("http://www.google.com").GetResponse()) {
                 return DateTime.ParseExact(response.Headers["date"], "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                     System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat,
                     System.Globalization.DateTimeStyles.AssumeUniversal);
            }
        }
        catch (WebException) {
        return DateTime.Now;
        }
    }
}
