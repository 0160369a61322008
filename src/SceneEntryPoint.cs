using UnityEngine;

/// <summary>
/// Marks the root object that a state looks for in a freshly loaded scene.
/// </summary>
public class SceneEntryPoint : MonoBehaviour
{
}
