// Stand-in for the Unity engine: Animator as plain state (parameters and the current state's name); nothing animates.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string name;

        public AnimatorStateInfo(string name)
        {
            this.name = name;
        }

        public bool IsName(string name)
        {
            return this.name == name;
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized]
        private Dictionary<string, int> ints;
        [NonSerialized]
        private string state;

        private Dictionary<string, int> Ints => ints ??= new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            Ints[name] = value;
        }

        public int GetInteger(string name)
        {
            return Ints.TryGetValue(name, out int value) ? value : 0;
        }

        /// <summary>Switches to the state at once (no blending here).</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }
    }
}
