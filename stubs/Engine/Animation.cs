// Stand-in for Unity's animation components: they only remember the state played and the parameters set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;

        // Read-back for hosts and tests: the last state passed to Play or PlayInFixedTime.
        [field: System.NonSerialized]
        public string currentState { get; private set; }

        // Not copied by Instantiate: a clone starts with fresh parameters, as in Unity.
        [System.NonSerialized]
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [System.NonSerialized]
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            currentState = stateName;
        }

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            currentState = stateName;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return ints.TryGetValue(name, out value) ? value : 0;
        }
    }

    public class Animation : Behaviour
    {
    }
}
