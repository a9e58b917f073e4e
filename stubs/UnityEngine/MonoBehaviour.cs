// Stand-in for UnityEngine's Behaviour and MonoBehaviour: enabled state, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool on = true, onEnabled, started;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (gameObject != null) EngineLoop.Touch(gameObject, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = EngineLoop.Call(this, methodName, value, value != null) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutine.Start(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(c => c.owner == this && c.root == routine);
        public void StopCoroutine(Coroutine routine) => Coroutine.Stop(c => c == routine);
        public void StopCoroutine(string methodName) => Coroutine.Stop(c => c.owner == this && c.method == methodName);
        public void StopAllCoroutines() => Coroutine.Stop(c => c.owner == this);

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add((this, methodName, Time.elapsed + time));
        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking() => EngineLoop.invokes.Exists(i => i.owner == this);
        public bool IsInvoking(string methodName) => EngineLoop.invokes.Exists(i => i.owner == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
