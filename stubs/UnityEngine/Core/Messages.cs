// Part of the engine stand-in: finds and calls a script's messages (Awake, Update ...) by reflection,
// private or public, declared on the class or a base class.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_cache = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The method of that name taking no argument, or else one argument, nearest the type.</summary>
        public static MethodInfo Find(Type type, string name, bool allowArg = true)
        {
            if (s_cache.TryGetValue((type, name, allowArg), out var found)) return found;
            MethodInfo best = null;
            for (var t = type; t != null && best == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) { best = m; break; }
                    if (n == 1 && allowArg && best == null) best = m;
                }
            }
            s_cache[(type, name, allowArg)] = best;
            return best;
        }

        public static bool Has(object target, string name) => Find(target.GetType(), name, false) != null;

        /// <summary>Calls the message if the target has it; logs an exception as Unity does. Returns what it returned.</summary>
        public static object Call(object target, string name)
        {
            var m = Find(target.GetType(), name, false);
            if (m == null) return null;
            return Invoke(m, target, null);
        }

        public static bool Send(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            Invoke(m, target, arg);
            return true;
        }

        public static object Invoke(MethodInfo m, object target, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (!EngineLoop.ThrowExceptions)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
                return null;
            }
        }

        public static IEnumerable<Type> TypesOf(Assembly asm)
        {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
        }
    }
}
