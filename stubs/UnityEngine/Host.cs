// Stand-in for the Unity engine's player loop. This is the host's part: a program or a test
// calls Host.Step(dt) to advance one frame; scenes are built by the SceneBuilder hook that the
// host sets, and prefabs come from the PrefabLoader hook. Nothing is drawn, heard or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static readonly List<Component> tickers = new List<Component>();
		static readonly List<Action> later = new List<Action>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int deferDepth;
		static string sceneToLoad;
		static AsyncOperation sceneOperation;
		static float fixedAccumulator;
		internal static float levelLoadTime;

		/// <summary>Builds the named scene's objects; none set gives an empty scene.</summary>
		public static Action<string> SceneBuilder;

		/// <summary>Returns the prefab or asset at a Resources path; none set gives null.</summary>
		public static Func<string, Type, Object> PrefabLoader;

		/// <summary>Exceptions thrown by game callbacks, logged as the engine does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		class InvokeCall
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeat;
		}

		/// <summary>Destroys every object and clears time, input and hooks, for a fresh start.</summary>
		public static void Reset()
		{
			// Scripts may make objects while they are torn down; those go too.
			for (int i = 0; i < 10 && objects.Any(o => !o.destroyed); i++)
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null)
						DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			pending.Clear();
			tickers.Clear();
			later.Clear();
			routines.Clear();
			invokes.Clear();
			doomed.Clear();
			Errors.Clear();
			deferDepth = 0;
			sceneToLoad = null;
			sceneOperation = null;
			fixedAccumulator = 0;
			levelLoadTime = 0;
			// The frame count goes on, as it does for the whole life of a player.
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			SceneBuilder = null;
			PrefabLoader = null;
			Input.Clear();
			Screen.width = 960;
			Screen.height = 640;
			QualitySettings.SetQualityLevel(5);
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.loadedLevelName = "";
			Application.loadedLevel = 0;
			Application.openedURLs.Clear();
			WWW.Redirect = null;
			FyberPlugin.Fyber.calls.Clear();
			FyberPlugin.Fyber.NoFill = false;
			AdsLib.AdsLibManager.Reset();
			BurstlyBinding.Reset();
			OffersBinding.calls.Clear();
			GameAnalyticsSDK.GameAnalytics.events.Clear();
			GameCenterBinding.Reset();
			FacebookBinding.Reset();
			UnityEngine.Purchasing.UnityPurchasing.Reset();
			IABAndroid.purchasesStarted.Clear();
		}

		/// <summary>Makes an object outside the scene, as a prefab asset is: it gets no messages.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.asset = true;
			return go;
		}

		/// <summary>Runs build with the messages held back, then wakes what it made, as a scene load does.</summary>
		public static void Deferred(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				deferDepth--;
			}
			if (deferDepth == 0)
				WakePending();
		}

		/// <summary>Loads a scene now: what is not kept is destroyed and SceneBuilder makes the new one.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad && !go.asset)
					DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel++;
			levelLoadTime = Time.time;
			Deferred(() =>
			{
				if (SceneBuilder != null)
					SceneBuilder(name);
			});
		}

		internal static void RequestScene(string name, AsyncOperation op)
		{
			sceneToLoad = name;
			sceneOperation = op;
		}

		/// <summary>Runs a plug-in's callback on the next frame, as native SDKs answer later.</summary>
		internal static void Later(Action a) { later.Add(a); }

		/// <summary>Advances one frame by dt seconds of real time.</summary>
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			// No cap is put on the step here, unlike Unity, which limits Time.deltaTime to
			// Time.maximumDeltaTime, so one long step runs every FixedUpdate that fits into it.
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();

			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isOn && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					IEnumerator r = Call(mb, "Start", null, true) as IEnumerator;
					if (r != null)
						StartRoutine(mb, r, "Start");
				}

			float frameDelta = Time.deltaTime;
			fixedAccumulator += frameDelta;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				// Only deltaTime is switched for the fixed steps, and Time.time keeps the frame's
				// value inside FixedUpdate, unlike Unity, where Time.time returns Time.fixedTime
				// when it is read from FixedUpdate.
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
			}
			Time.deltaTime = frameDelta;

			Broadcast("Update");
			foreach (Component c in tickers.ToArray())
				if (!c.destroyed && c.gameObject.activeInHierarchy)
					((IFrameTicker)c).Tick(Time.deltaTime);
			tickers.RemoveAll(c => c.destroyed);
			Action[] due = later.ToArray();
			later.Clear();
			foreach (Action a in due)
				a();
			ResumeRoutines(false);
			RunInvokes();
			Broadcast("LateUpdate");
			ResumeRoutines(true);

			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				if (d.Value <= Time.time)
				{
					doomed.Remove(d);
					DestroyNow(d.Key);
				}

			if (sceneToLoad != null)
			{
				string name = sceneToLoad;
				AsyncOperation op = sceneOperation;
				sceneToLoad = null;
				LoadScene(name);
				if (op != null)
					op.isDone = true;
			}
			Input.EndFrame();
		}

		/// <summary>Steps frames of dt until the time has passed.</summary>
		public static void Run(float seconds, float dt = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-6f; t += dt)
				Step(dt);
		}

		/// <summary>Sends OnApplicationPause, as the device does when the app goes to the background.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isOn)
					Call(mb, "OnApplicationPause", paused);
		}

		/// <summary>Sends OnApplicationQuit to every script.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.awoken)
					Call(mb, "OnApplicationQuit", null);
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isOn && mb.started && !mb.destroyed)
					Call(mb, message, null);
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed).ToArray(); }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			if (c is IFrameTicker)
				tickers.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			behaviours.Add(mb);
			if (deferDepth > 0)
			{
				mb.pendingInit = true;
				pending.Add(mb);
			}
			else
				Sync(mb);
		}

		static void WakePending()
		{
			while (pending.Count > 0)
			{
				MonoBehaviour[] wake = pending.ToArray();
				pending.Clear();
				foreach (MonoBehaviour mb in wake)
					mb.pendingInit = false;
				foreach (MonoBehaviour mb in wake)
					Sync(mb);
			}
		}

		// Brings a script's messages in line with its object's state: Awake on first activation,
		// OnEnable and OnDisable as it turns on and off; coroutines end with the object.
		static void Sync(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.pendingInit)
				return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
				if (mb.destroyed)
					return;
				active = mb.gameObject.activeInHierarchy;
			}
			bool on = active && mb.enabled && mb.awoken;
			if (on && !mb.isOn)
			{
				mb.isOn = true;
				Call(mb, "OnEnable", null);
			}
			else if (!on && mb.isOn)
			{
				mb.isOn = false;
				Call(mb, "OnDisable", null);
			}
			if (!mb.gameObject.activeInHierarchy)
				StopRoutines(mb, r => true);
		}

		internal static void Refresh(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants())
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is MonoBehaviour)
						Sync((MonoBehaviour)c);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is MonoBehaviour)
				Sync((MonoBehaviour)b);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[key] = m;
			return m;
		}

		internal static bool Call(Component c, string name, object arg)
		{
			bool found;
			Call(c, name, arg, out found);
			return found;
		}

		static object Call(Component c, string name, object arg, bool unused)
		{
			bool found;
			return Call(c, name, arg, out found);
		}

		static object Call(Component c, string name, object arg, out bool found)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			found = m != null;
			if (m == null)
				return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Report(Exception e) { Errors.Add(e); }

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, root = routine, method = method };
			co.stack.Push(routine);
			routines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0)
				{
					Finish(co);
					return;
				}
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (!moved)
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.wait = y;
				co.frame = Time.frameCount;
				if (y is WaitForSeconds)
					co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			routines.Remove(co);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.wait;
			if (w is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= co.resumeAt;
			if (w is Coroutine)
				return ((Coroutine)w).done;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			// Any other yielded value, a WaitForFixedUpdate among them, resumes on a later frame
			// with the routines resumed after Update, unlike Unity, which resumes a
			// WaitForFixedUpdate after the next FixedUpdate.
			return co.frame < Time.frameCount;
		}

		static void ResumeRoutines(bool endOfFrame)
		{
			foreach (Coroutine co in routines.ToArray())
				if (!co.done && !co.owner.destroyed && Ready(co, endOfFrame))
					Advance(co);
		}

		internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in routines.ToArray())
				if (co.owner == (object)owner && match(co))
					Finish(co);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeCall { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeCall i in invokes.ToArray())
			{
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.at > Time.time || !invokes.Contains(i))
					continue;
				if (i.repeat > 0)
					i.at += i.repeat;
				else
					invokes.Remove(i);
				Call(i.owner, i.method, null);
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj != null)
				doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				Transform[] all = go.transform.SelfAndDescendants().ToArray();
				foreach (Transform t in all)
					foreach (Component c in t.gameObject.components.ToArray())
						Retire(c);
				foreach (Transform t in all)
				{
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
					return;
				Retire(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void Retire(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed)
			{
				if (mb.isOn)
				{
					mb.isOn = false;
					Call(mb, "OnDisable", null);
				}
				if (mb.awoken)
					Call(mb, "OnDestroy", null);
				StopRoutines(mb, r => true);
				CancelInvokes(mb, null);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}
	}
}
