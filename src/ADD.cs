/*
 * Adds 5000 coins to the current player data and saves it locally.
 */
using MusicRacer;
using MusicRacer.PlayerInfo;
using UnityEngine;

public class ADD : MonoBehaviour
{
    public void addcoins() {
        PlayerStorage.CurrData.coins += 5000;
        PlayerStorage.SaveLocal();
    }
}
