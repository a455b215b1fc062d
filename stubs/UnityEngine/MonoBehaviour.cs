// Stand-in for Unity's MonoBehaviour: coroutines and Invoke, run by the frame loop in Engine.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartNamed(methodName, false, null); }
        public Coroutine StartCoroutine(string methodName, object value) { return StartNamed(methodName, true, value); }

        Coroutine StartNamed(string m, bool hasArg, object value)
        {
            var (method, n) = Engine.Lookup(GetType(), m, hasArg);
            if (method == null) { Debug.LogError("Coroutine '" + m + "' couldn't be started!"); return null; }
            var e = (IEnumerator)method.Invoke(this, n == 0 ? null : new[] { value });
            return Engine.StartRoutine(this, e, m);
        }

        public void StopCoroutine(string methodName) { Engine.StopRoutines(this, c => c.name == methodName); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
    }
}
