/*
 * Empty abstract base for UI modules; UIModulesFabricBase returns this type.
 */
using UnityEngine;

namespace MusicRacer.UI
{
    public abstract class UIModuleBase : MonoBehaviour
    {
    }
}
