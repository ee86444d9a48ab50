// Stand-in for UnityEditor.Events.UnityEventTools: how a scene or prefab gets a persistent listener
// (the player makes its content as the editor would have saved it).
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.m_PersistentCalls.Add(new PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name });
        }
    }
}
