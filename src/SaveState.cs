/*
 * Thin wrappers that store ints, floats and strings under a name through SaveGame and read strings
 * back.
 */
using BayatGames.SaveGameFree;
using UnityEngine;

public class SaveState
{
    public void SavestateInt(string name, int value)
    {
        SaveGame.Save<int>(name, value);
    }
    public void SavestateFloat(string name, float value)
    {
        SaveGame.Save<float>(name, value);
    }

    public void SavestateString(string name, string value)
    {
        Debug.Log(value + "SAVED");
        SaveGame.Save<string>(name, value);
    }
    /// <summary>
    /// value is passed to Load as the default it returns when nothing is saved under name.
    /// </summary>
    public string LoadstateString(string name, string value)
    {
        return SaveGame.Load<string>(name, value);
    }

}
