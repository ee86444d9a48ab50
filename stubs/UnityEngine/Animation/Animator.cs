// Stand-in for UnityEngine.Animator and Avatar: the animator keeps the state it was last told to
// play; nothing is animated.
namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        internal string m_state;
        public void Play(string stateName) => m_state = stateName;
        public void Update(float deltaTime) { }
    }

    public partial class Avatar : Object { }
}
