// Stand-in for Unity's coroutine and Invoke machinery: yield instructions and their scheduling in the frame loop.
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

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator e;
        internal string name;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public static partial class Engine
    {
        sealed class Inv
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public float rate;
            public bool dead;
        }

        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Inv> invokes = new List<Inv>();

        // Runs the routine to its first yield at once, as Unity does.
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name)
        {
            if (e == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, e = e, name = name };
            routines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.e.MoveNext()) { co.done = true; return; }
            }
            catch (Exception ex) { co.done = true; Debug.LogError(ex); return; }
            object y = co.e.Current;
            co.wait = y;
            co.frame = Time.frameCount;
            if (y is WaitForSeconds w) co.until = Time.t + w.seconds;
            else if (y is IEnumerator nested) co.wait = StartRoutine(co.owner, nested, null);
        }

        // After Update: routines waiting on null, seconds, an operation or another routine.
        // At the end of the frame: routines waiting on WaitForEndOfFrame.
        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done) continue;
                if (Object.Dead(co.owner)) { co.done = true; continue; }
                object w = co.wait;
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : w is WaitForEndOfFrame ? false
                    : w is WaitForSeconds ? Time.t >= co.until - 1e-5
                    : w is AsyncOperation op ? op.isDone
                    : w is Coroutine c ? c.done
                    : co.frame < Time.frameCount;
                if (ready) Advance(co);
            }
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in routines) if (co.owner == owner && which(co)) co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate)
        {
            invokes.Add(new Inv { owner = owner, name = name, due = Time.t + delay, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (Inv i in invokes) if (i.owner == owner && i.name == name) i.dead = true;
        }

        // Fires every call due on scaled time; one may fire more than once a frame.
        static void FireInvokes()
        {
            foreach (Inv i in invokes.ToArray())
                while (!i.dead && i.due <= Time.t + 1e-5)
                {
                    if (Object.Dead(i.owner)) { i.dead = true; break; }
                    i.due += Math.Max(i.rate, 0.001);
                    if (!Call(i.owner, i.name))
                        Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                }
        }
    }
}
