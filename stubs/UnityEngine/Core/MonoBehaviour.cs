// Stand-in for the Unity engine's MonoBehaviour and coroutines, written from the callers: StartCoroutine
// runs to the first yield, then the player loop resumes it (null: next frame; WaitForSeconds: scaled time;
// WaitForEndOfFrame: end of frame; a Coroutine or IEnumerator: when that one ends). Invoke by name.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!this || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopAllCoroutines() => Engine.coroutines.FindAll(c => c.owner == this).ForEach(c => c.Stop());

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.t + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.c == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.c == this && i.method == methodName);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Coroutine waiter;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;

        // Runs up to the next yield and records what it waits for.
        internal void Step()
        {
            while (!done)
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (done) return;
                if (!more)
                {
                    Stop();
                    var w = waiter;
                    waiter = null;
                    w?.Step();
                    return;
                }
                wait = routine.Current is IEnumerator nested ? owner.StartCoroutine(nested) : routine.Current;
                if (wait is Coroutine child)
                {
                    if (child.done) continue;
                    child.waiter = this;
                    return;
                }
                frame = Time.frameCount + (wait is WaitForEndOfFrame && !Engine.endOfFrame ? 0 : 1);
                if (wait is WaitForSeconds s) until = Time.t + s.seconds;
                return;
            }
        }

        // Resumes a coroutine in the after-Update pass (endOfFrame false) or the end-of-frame pass (true).
        internal bool Due(bool endOfFrame) => !done && Time.frameCount >= frame && (wait is WaitForEndOfFrame) == endOfFrame
            && wait is not Coroutine && (wait is not WaitForSeconds || Time.t >= until - 1e-6);

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }
}
