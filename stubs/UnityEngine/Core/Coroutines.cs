// Stand-in for Unity's coroutines (Coroutine, WaitForSeconds, WaitForEndOfFrame), written for this project: headless, not Unity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool endOfFrame;
        internal Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>Runs the routine until its next yield; a nested IEnumerator runs at once, as in Unity.</summary>
        internal void Step()
        {
            waitingFor = null;
            endOfFrame = false;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    // Unity logs the thrown exception itself; this stub logs a formatted error
                    // with its type, message and stack trace.
                    Debug.LogError($"{e.GetType().Name}: {e.Message} (coroutine of {owner.GetType().Name})\n{e.StackTrace}");
                    Coroutines.Finish(this);
                    return;
                }

                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) Coroutines.Finish(this);
                    continue;
                }

                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case Coroutine other when other.done:
                        continue;
                    case Coroutine other:
                        waitingFor = other;
                        return;
                    case WaitForSeconds wait:
                        resumeFrame = Time.frameCount + 1;
                        resumeTime = Time.time + wait.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        endOfFrame = true;
                        return;
                    default:
                        resumeFrame = Time.frameCount + 1;
                        resumeTime = 0f;
                        return;
                }
            }
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> Running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            Running.Add(co);
            co.Step();
            return co;
        }

        public static void Finish(Coroutine co)
        {
            co.done = true;
            Running.Remove(co);
            foreach (Coroutine waiter in Running.Where(w => w.waitingFor == co).ToArray())
                if (!waiter.done) waiter.Step();
        }

        public static void Stop(Coroutine co)
        {
            if (co == null || co.done) return;
            co.done = true;
            Running.Remove(co);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in Running.Where(c => c.owner == (object)owner).ToArray()) Stop(co);
        }

        public static void Clear() => Running.Clear();

        public static void ResumeFrame()
        {
            foreach (Coroutine co in Running.ToArray())
            {
                if (co.done || co.endOfFrame || co.waitingFor != null) continue;
                if (Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime) co.Step();
            }
        }

        public static void ResumeEndOfFrame()
        {
            foreach (Coroutine co in Running.Where(c => c.endOfFrame).ToArray())
                if (!co.done) co.Step();
        }
    }
}
