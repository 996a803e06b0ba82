// Stand-in for UnityEngine.MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time) { Scene.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scene.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Scene.CancelInvokes(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal volatile bool done;
        internal Coroutine() { }

        internal bool Ready()
        {
            if (done) return false;
            if (owner.destroyed) { done = true; return false; }
            object w = wait;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine c) return c.done;
            if (Time.frameCount <= frame) return false;
            if (w is WaitForSeconds) return Time.time >= resumeAt;
            // Any yield not handled above, WaitForFixedUpdate included, resumes on the first later
            // frame in this stub, whereas Unity resumes WaitForFixedUpdate after the next physics
            // step.
            return true;
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested.
        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); done = true; return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                wait = y;
                frame = Time.frameCount;
                if (y is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool finished;
        public bool isDone { get { return finished; } internal set { finished = value; } }
    }
}
