/*
 * Reports true when a newly created WWW request has no error set.
 */
using UnityEngine;

public class InternetReachability
{
    public static bool TestConnection()
    {
        WWW www = new WWW("www.google.com");
        return www.error == null;
    }
}
