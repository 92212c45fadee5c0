// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		/// <summary>
		/// An unknown method name or a method that returns no IEnumerator gives null here with
		/// nothing logged, where Unity logs that the coroutine couldn't be started.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
		}
		public void StopCoroutine(IEnumerator routine) { Engine.coroutines.ForEach(c => { if (c.owner == this && c.root == routine) c.done = true; }); }
		public void StopCoroutine(string methodName) { Engine.coroutines.ForEach(c => { if (c.owner == this && c.name == methodName) c.done = true; }); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { Engine.coroutines.ForEach(c => { if (c.owner == this) c.done = true; }); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation { target = this, name = methodName, due = Time.time + time, repeat = repeatRate, seq = Engine.invokeSeq++ });
		}
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == this && i.name == methodName); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == this); }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string name;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal float waitUntil;
		internal int frame = -1;
		internal WWW www;
		internal Coroutine waitFor;

		internal bool Ready { get { return !endOfFrame && Time.time >= waitUntil && (www == null || www.Wait()) && (waitFor == null || waitFor.done); } }

		// Runs the routine up to its next yield and records what it waits for.
		internal void Advance()
		{
			frame = Time.frameCount;
			endOfFrame = false; www = null; waitFor = null;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e) { Engine.LogException(e); done = true; return; }
				if (done) return;
				if (!more) { stack.Pop(); if (stack.Count == 0) done = true; continue; }
				object y = top.Current;
				if (y is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForEndOfFrame) endOfFrame = true;
				else if (y is WWW) www = (WWW)y;
				else if (y is Coroutine) waitFor = (Coroutine)y;
				else if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				return;
			}
		}
	}
}
