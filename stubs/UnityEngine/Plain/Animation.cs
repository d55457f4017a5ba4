// Stand-in for UnityEngine animation (Animator, AnimatorStateInfo, Animation, clips, controllers): plain, keeps the states and parameters set on it and animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
    }

    public partial class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
    }

    public partial struct AnimationInfo
    {
        public AnimationClip clip { get; set; }
        public float weight { get; set; }
    }

    public partial struct AnimatorStateInfo
    {
        internal string m_Name;

        public int nameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        public bool IsName(string name)
        {
            return name == m_Name || Animator.StringToHash(name) == nameHash;
        }
    }

    public partial class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        AnimatorStateInfo m_State;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // A stable hash (FNV-1a) of a state or parameter name.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name)
                h = (h ^ c) * 16777619;
            s_Names[(int)h] = name;
            return (int)h;
        }

        /// <summary>
        /// The normalized time defaults to 0 here; Unity's default is negative infinity.
        /// </summary>
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string name;
            s_Names.TryGetValue(stateNameHash, out name);
            m_State = new AnimatorStateInfo { m_Name = name, nameHash = stateNameHash, normalizedTime = normalizedTime };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Ignores layerIndex and never advances: normalizedTime stays as Play set it and
            // length stays 0, unlike Unity's running state.
            return m_State;
        }

        public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
        {
            return new AnimationInfo[0];
        }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public bool GetBool(string name)
        {
            bool v;
            return m_Bools.TryGetValue(name, out v) && v;
        }

        public int GetInteger(string name)
        {
            int v;
            return m_Ints.TryGetValue(name, out v) ? v : 0;
        }

        public float GetFloat(string name)
        {
            float v;
            return m_Floats.TryGetValue(name, out v) ? v : 0f;
        }
    }

    public partial class Animation : Behaviour
    {
        string m_Playing;

        public bool Play(string animation)
        {
            m_Playing = animation;
            // Returns true even for a name with no clip; Unity returns false when the animation
            // cannot be played.
            return true;
        }

        public bool IsPlaying(string name)
        {
            return m_Playing == name;
        }

        public void Stop()
        {
            m_Playing = null;
        }
    }
}
