// Stand-in for Unity's yield instructions (YieldInstruction, Coroutine, WaitForSeconds,
// WaitForSecondsRealtime, WaitUntil, WaitWhile, WaitForEndOfFrame, WaitForFixedUpdate,
// CustomYieldInstruction, AsyncOperation), which the coroutine runner of EngineLoop reads.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal double m_resumeAt;
        internal int m_frame;
        internal bool m_done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_waitUntil = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // Time.Tolerance is taken off the end time here; Unity's WaitForSecondsRealtime
                // waits the full waitTime.
                if (m_waitUntil < 0) m_waitUntil = Time.realtimeSinceStartupAsDouble + waitTime - Time.Tolerance;
                bool wait = Time.realtimeSinceStartupAsDouble < m_waitUntil;
                if (!wait) m_waitUntil = -1;
                return wait;
            }
        }
        public override void Reset() => m_waitUntil = -1;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    /// <summary>An operation that EngineLoop completes on a later frame (scene loads and unloads).</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_completed;
        internal Action m_work;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        /// <summary>
        /// Nothing reads priority here, while Unity uses it to order pending asynchronous
        /// operations.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_completed += value; }
            remove { m_completed -= value; }
        }

        internal AsyncOperation(Action work)
        {
            m_work = work;
            // progress starts at 0.9 and jumps to 1 on completion, where Unity's rises as the load
            // runs.
            progress = 0.9f;
            EngineLoop.AtNextFrame(Step);
        }

        public AsyncOperation() { }

        void Step()
        {
            if (!allowSceneActivation) { EngineLoop.AtNextFrame(Step); return; }
            m_work?.Invoke();
            Complete();
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            var c = m_completed;
            m_completed = null;
            c?.Invoke(this);
        }
    }
}
