/*
 * Gives a MonoBehaviour type a lazily found static instance: the first Instance read searches
 * loaded objects for a T and caches it. A null result is not cached, so later reads search again
 * until one exists.
 */
using UnityEngine;

namespace GalsaLor.Modules.CodeUtils
{
    /// <summary>
    /// Исключительно для создания синглтонов MonoBehaviour
    /// </summary>
    public class SingletonMonoBeh<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T instance;
        public static T Instance
        {
            get
            {
                if (instance != null) return instance;
                instance = (T) FindObjectOfType(typeof(T));

                return instance;
            }
        }
    }
}
