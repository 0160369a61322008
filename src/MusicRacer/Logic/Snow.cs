/*
 * Every sixth frame, shows or hides the ParticleSystem object from the SnowOn preference, which
 * counts as on when unset.
 */
using MusicRacer.Characters;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MusicRacer.Logic
{
public class Snow : MonoBehaviour
{
    public GameObject ParticleSystem;
    int framesCounter;

    void Update()
    {
        if (framesCounter++ > 4)
        {
            ParticleSystem.SetActive(PlayerPrefs.GetInt("SnowOn", 1)==1);
            framesCounter = 0;
        }
    }
}
}
