// Stand-in for the Unity engine: Animator as plain state (its parameters); nothing animates.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized]
        private Dictionary<string, int> ints;

        private Dictionary<string, int> Ints => ints ??= new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            Ints[name] = value;
        }

        /// <summary>Nothing animates, so there is no state to switch to.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
        }
    }
}
