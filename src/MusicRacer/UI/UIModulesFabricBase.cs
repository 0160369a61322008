/*
 * Abstract MonoBehaviour whose subclasses build a UIModuleBase from a model plus optional extra
 * arguments.
 */
using UnityEngine;

namespace MusicRacer.UI
{
    public abstract class UIModulesFabricBase : MonoBehaviour
    {
        public abstract UIModuleBase CreateModule(object model, params object[] args);
    }
}
