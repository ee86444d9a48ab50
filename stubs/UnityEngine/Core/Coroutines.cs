// Part of the engine stand-in: runs the coroutines of MonoBehaviours in the phases of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        static readonly List<Coroutine> s_running = new List<Coroutine>();

        public static void Clear() => s_running.Clear();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            c.m_stack.Push(routine);
            s_running.Add(c);
            Advance(c);
            return c;
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_running.Where(c => c.m_owner == owner && c.m_routine == routine).ToList()) Finish(c);
        }

        public static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_owner == owner) Finish(routine);
        }

        public static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var c in s_running.Where(c => c.m_owner == owner && c.m_methodName == methodName).ToList()) Finish(c);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_running.Where(c => ReferenceEquals(c.m_owner, owner)).ToList()) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_running.Remove(c);
        }

        public static void Run(Phase phase)
        {
            foreach (var c in s_running.ToList())
            {
                if (c.m_done) continue;
                if (Object.IsNull(c.m_owner)) { Finish(c); continue; }
                if (Ready(c, phase)) Advance(c);
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.m_wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Phase.Update && Time.timeAsDouble >= c.m_resumeAt && Time.frameCount > c.m_frame;
                // A coroutine waiting on another resumes only in an Update pass after that one is
                // done. If the awaited one ends in the same pass, the waiter resumes then only if
                // the waiter is visited after it in the running list, otherwise a frame later,
                // whereas Unity resumes it as the awaited coroutine ends.
                case Coroutine other: return phase == Phase.Update && other.m_done;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                default: return phase == Phase.Update && Time.frameCount > c.m_frame;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_done)
            {
                var top = c.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) when (!EngineLoop.ThrowExceptions)
                {
                    Debug.LogException(e, c.m_owner);
                    Finish(c);
                    return;
                }
                if (c.m_done) return;
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.m_stack.Push(nested); continue; }
                if (y is Coroutine other && other.m_done) continue;
                if (y is AsyncOperation op && op.isDone) continue;
                c.m_wait = y;
                c.m_frame = Time.frameCount;
                if (y is WaitForSeconds w) c.m_resumeAt = Time.timeAsDouble + w.m_Seconds - Time.Tolerance;
                return;
            }
        }
    }
}
