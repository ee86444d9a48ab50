// Stand-in for UnityEngine.ScriptableObject: a data object; CreateInstance sends Awake and OnEnable.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in Messages.TypesOf(asm))
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }

        public void SetDirty() { }

        internal override void OnDestroyInternal()
        {
            Messages.Call(this, "OnDisable");
            Messages.Call(this, "OnDestroy");
        }
    }
}
