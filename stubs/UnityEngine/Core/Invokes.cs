// Part of the engine stand-in: the timers of MonoBehaviour.Invoke and InvokeRepeating.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Invokes
    {
        sealed class Entry { public MonoBehaviour owner; public string method; public double due; public float repeat; }

        static readonly List<Entry> s_entries = new List<Entry>();

        public static void Clear() => s_entries.Clear();

        public static void Add(MonoBehaviour owner, string method, float time, float repeat) =>
            s_entries.Add(new Entry { owner = owner, method = method, due = Time.timeAsDouble + time - Time.Tolerance, repeat = repeat });

        public static void Cancel(MonoBehaviour owner, string method) =>
            s_entries.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));

        public static bool Has(MonoBehaviour owner, string method) =>
            s_entries.Any(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));

        public static void Run()
        {
            foreach (var e in s_entries.OrderBy(e => e.due).ToList())
            {
                if (!s_entries.Contains(e) || e.due > Time.timeAsDouble) continue;
                if (Object.IsNull(e.owner)) { s_entries.Remove(e); continue; }
                if (e.repeat > 0f) e.due += e.repeat; else s_entries.Remove(e);
                var m = Messages.Find(e.owner.GetType(), e.method, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                else Messages.Invoke(m, e.owner, null);
            }
        }
    }
}
