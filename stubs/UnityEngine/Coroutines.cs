// Stand-in for UnityEngine's coroutines: Coroutine, YieldInstruction, WaitForSeconds and WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal bool done, atEnd;
        internal int frame;
        internal double until;
        internal Coroutine inner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!owner.gameObject.activeInHierarchy || owner.gameObject.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, method = method };
            c.stack.Push(routine);
            running.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in running.FindAll(which)) c.done = true;
            running.RemoveAll(c => c.done);
        }

        bool Ready => !done && !atEnd && Time.frameCount >= frame && Time.elapsed >= until - 1e-6 && (inner == null || inner.done);

        // Runs the coroutines that wait for the frame (endOfFrame false) or for its end (true).
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
                if (endOfFrame ? !c.done && c.atEnd && Time.frameCount >= c.frame : c.Ready) c.Step();
            running.RemoveAll(c => c.done);
        }

        void Step()
        {
            atEnd = false; inner = null; until = 0;
            frame = Time.frameCount + 1;
            while (!done)
            {
                IEnumerator top = stack.Count > 0 ? stack.Peek() : null;
                bool more;
                try { more = top != null && top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); top = null; more = false; }
                if (top == null)
                {
                    // Finished: whoever yielded this coroutine goes on in the same frame.
                    done = true;
                    foreach (Coroutine w in running.ToArray()) if (w.inner == this && !w.done) w.Step();
                    return;
                }
                if (!more) { stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: until = Time.elapsed + w.seconds; return;
                    case WaitForEndOfFrame _: atEnd = true; frame = Time.frameCount + (EngineLoop.inEndOfFrame ? 1 : 0); return;
                    case Coroutine c: if (c.done) continue; inner = c; frame = 0; return;
                    case IEnumerator e: stack.Push(e); continue;
                    default: return;
                }
            }
        }
    }
}
