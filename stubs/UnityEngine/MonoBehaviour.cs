// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke, the yield
// instructions, and Time. The frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool isOn;
		internal bool pendingInit;

		/// <summary>
		/// useGUILayout starts false in this stub, while in Unity it starts true.
		/// </summary>
		public bool useGUILayout { get; set; }

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Host.StartRoutine(this, r as IEnumerator, methodName);
		}

		public void StopCoroutine(string methodName) { Host.StopRoutines(this, r => r.method == methodName); }
		public void StopCoroutine(IEnumerator routine) { Host.StopRoutines(this, r => r.root == routine); }
		public void StopCoroutine(Coroutine routine) { Host.StopRoutines(this, r => r == routine); }
		public void StopAllCoroutines() { Host.StopRoutines(this, r => true); }

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Host.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { Host.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return Host.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Host.IsInvoking(this, methodName); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress here is only ever 0 or 1, while Unity reports values in between as an operation
		/// runs.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - Host.levelLoadTime; } }
		public static int frameCount { get; internal set; }

		static float scale = 1;

		public static float timeScale
		{
			get { return scale; }
			set
			{
				if (value < 0)
					throw new ArgumentException("Time.timeScale is out of range.");
				scale = value;
			}
		}
	}
}
