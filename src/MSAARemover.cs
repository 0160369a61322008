/*
 * While enabled, listens for every scene load and turns off MSAA on each active camera found at
 * that moment; OnDisable unsubscribes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class MSAARemover : MonoBehaviour
{
    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoadedHandler;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoadedHandler;
    }

    private void OnSceneLoadedHandler(Scene scene, LoadSceneMode mode)
    {
        Camera[] cameras = FindObjectsOfType<Camera>();
        foreach(var c in cameras)
        {
            c.allowMSAA = false;
        }
    }
}
