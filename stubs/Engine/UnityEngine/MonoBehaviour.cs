// Stand-in for UnityEngine.MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Scene.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Scene.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return new Coroutine { done = true }; }
            var e = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
            return Scene.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { Scene.StopCoroutines(this, c => c.method == methodName); }
        public void StopCoroutine(IEnumerator routine) { Scene.StopCoroutines(this, c => c.Holds(routine)); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { Scene.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Scene.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scene.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Scene.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { Scene.CancelInvokes(this, methodName); }
        public bool IsInvoking() { return Scene.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Scene.IsInvoking(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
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
        internal string method;
        internal Coroutine() { }

        internal bool Holds(IEnumerator e) { foreach (IEnumerator x in stack) if (ReferenceEquals(x, e)) return true; return false; }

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
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool finished;
        public bool isDone { get { return finished; } internal set { finished = value; } }
        public float progress { get { return finished ? 1f : 0f; } }
        public int priority;
        public bool allowSceneActivation = true;
    }
}
