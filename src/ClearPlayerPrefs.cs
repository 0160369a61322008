using UnityEngine;
/// <summary>
/// CLEAR ALL PLAYERPREFS
/// </summary>
public class ClearPlayerPrefs
{
    public static void Clear()
    {
        // Deletes every key, including the saved orientation. Save writes the deletion to disk at
        // once.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
