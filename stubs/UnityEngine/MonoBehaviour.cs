// Stand-in for Unity's MonoBehaviour: messages by name, Invoke, coroutines and their yield
// instructions, AsyncOperation.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string method, float time) => Engine.invokes.Add(new Engine.Invocation
            { target = this, method = method, due = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string method, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation
            { target = this, method = method, due = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == (object)this);
        public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == method);
        public bool IsInvoking(string method) => Engine.invokes.Any(i => i.target == (object)this && i.method == method);
        public bool IsInvoking() => Engine.invokes.Any(i => i.target == (object)this);

        public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
        public Coroutine StartCoroutine(string method) => StartCoroutine(method, null);
        public Coroutine StartCoroutine(string method, object value) =>
            Start((IEnumerator)Engine.Call(this, method, value == null ? null : new[] { value }, false), method);

        Coroutine Start(IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine, method = method };
            Engine.coroutines.Add(co);
            Engine.Resume(co);
            return co;
        }

        public void StopCoroutine(string method) => Engine.StopCoroutines(c => c.owner == (object)this && c.method == method);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.routine == routine);
        public void StopCoroutine(Coroutine co) => Engine.StopCoroutines(c => c == co);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == (object)this);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal object wait;
        internal int resumeFrame;
        internal double resumeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>
    /// Only progress and isDone are offered; Unity's AsyncOperation also has allowSceneActivation,
    /// priority and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
