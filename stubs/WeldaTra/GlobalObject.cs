// Stand-in for WeldaTra BuzzThree's GlobalObject<T>: a singleton component made on first use and kept across scenes.
using UnityEngine;

namespace WeldaTra.BuzzThree
{
    public class GlobalObject<T> : MonoBehaviour where T : GlobalObject<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
