// Stand-in for UnityEngine's coroutine types: yield instructions, Coroutine (the runner) and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            // The deadline is fixed when the object is made, so a cached instance that is yielded
            // again no longer waits; Unity's sets it on the first keepWaiting check and resets
            // once done, so an instance can be reused.
            until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object wait;
        private int frame;
        private float since;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool AtEndOfFrame => wait is WaitForEndOfFrame;

        internal bool Ready
        {
            get
            {
                if (Time.frameCount <= frame)
                {
                    return false;
                }
                switch (wait)
                {
                    case WaitForEndOfFrame _: return false;
                    case WaitForSeconds w: return Time.time >= since + w.seconds;
                    case CustomYieldInstruction c: return !c.keepWaiting;
                    case AsyncOperation op: return op.isDone;
                    case Coroutine co: return co.done;
                    default: return true;
                }
            }
        }

        internal void Resume()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                wait = top.Current;
                if (wait is IEnumerator nested && !(wait is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                frame = Time.frameCount;
                since = Time.time;
                return;
            }
            stack.Clear();
            done = true;
        }
    }
}
