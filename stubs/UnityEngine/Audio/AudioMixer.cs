// Stand-in for UnityEngine.Audio (AudioMixer, AudioMixerGroup, AudioMixerSnapshot): exposed
// parameters keep the values set on them; snapshots switch nothing, since nothing is heard.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { m_floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_floats.TryGetValue(name, out value);
    }

    public partial class AudioMixerGroup : Object { }

    public partial class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }
}
