// Stand-in for UnityEngine's Animator: it keeps its parameters (a trigger stays set) and animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

        public static int StringToHash(string name) => Shader.PropertyToID(name);

        public void SetTrigger(string name) => bools[StringToHash(name)] = true;
        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
        public void Play(int stateNameHash, int layer, float normalizedTime) { }
    }
}
