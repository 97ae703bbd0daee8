// Stand-in for the Unity engine's player loop: the frame step (Start, Update, tweens, invokes,
// coroutines, end of frame), scene loading through builders registered by name, and a full reset
// for tests. These members are the stand-in's own, for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<Transform> roots = new List<Transform>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingScene;
		static bool building;
		static bool endOfFrame;

		/// <summary>Runs after each frame's own work: the tween library's update.</summary>
		public static event Action LateTick;
		/// <summary>Exceptions thrown by the game's scripts, logged as Unity logs them.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		public static string LoadedScene { get; private set; }

		internal class Invocation { public MonoBehaviour owner; public string method; public float at; public float rate; }

		/// <summary>The root objects, in scene order.</summary>
		public static GameObject[] Roots() => roots.Select(t => t.gameObject).ToArray();

		public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

		/// <summary>Loads a scene now: drops every root not kept on load, builds, then wakes.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action builder)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
			foreach (Transform root in roots.ToArray())
				if (!root.gameObject.keepOnLoad) DestroyNow(root.gameObject);
			LoadedScene = name;
			building = true;
			try { builder(); } finally { building = false; }
			foreach (Transform root in roots.ToArray()) Activate(root.gameObject);
		}
		internal static void RequestScene(string name) => pendingScene = name;

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Step()
		{
			Time.Advance(1f / 60f);
			foreach (MonoBehaviour m in Running()) if (!m.started) { m.started = true; Call(m, "Start", null); }
			// No LateUpdate or FixedUpdate message is ever sent in this stub, unlike Unity's
			// player loop; LateTick only runs the tween update.
			foreach (MonoBehaviour m in Running()) if (m.started) Call(m, "Update", null);
			Guard(() => LateTick?.Invoke());
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i)) continue;
				if (!i.owner || !i.owner.gameObject.activeInHierarchy) { invokes.Remove(i); continue; }
				if (Time.time < i.at) continue;
				if (i.rate < 0) invokes.Remove(i); else i.at += Math.Max(i.rate, 1e-4f);
				Call(i.owner, i.method, null);
			}
			foreach (AsyncOperation op in loads.ToArray()) op.Tick();
			RunCoroutines();
			endOfFrame = true;
			RunCoroutines();
			endOfFrame = false;
			FlushDestroys();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
				foreach (AsyncOperation op in loads.ToArray()) if (op.scene == name) op.Finish();
				FlushDestroys();
			}
		}

		/// <summary>Runs frames for the given game-clock seconds (at 1/60 s a frame).</summary>
		public static void Run(float seconds)
		{
			for (int i = 0, n = Mathf.RoundToInt(seconds * 60); i < n && !QuitRequested; i++) Step();
		}

		/// <summary>Clears every object, coroutine, invoke, preference and clock.</summary>
		public static void Reset()
		{
			foreach (Transform root in roots.ToArray()) DestroyNow(root.gameObject);
			roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); loads.Clear();
			scenes.Clear(); Errors.Clear();
			pendingScene = null; LoadedScene = null; QuitRequested = false;
			Time.ResetClock();
			PlayerPrefs.DeleteAll();
			Application.Restore();
			Screen.SetResolution(1242, 2208, true);
			QualitySettings.SetQualityLevel(2, false);
			AudioListener.volume = 1;
			Random.InitState(0);
			DG.Tweening.DOTween.running.Clear();
			UnityHelper.Restore();
		}

		static IEnumerable<MonoBehaviour> Running() =>
			behaviours.ToArray().Where(m => m && m.enabled && m.gameObject.activeInHierarchy);

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.Ready(endOfFrame)) c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
		}
		internal static bool EndOfFramePhase => endOfFrame;

		internal static IEnumerable<GameObject> ActiveObjects()
		{
			var stack = new Stack<Transform>(roots.AsEnumerable().Reverse());
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				if (!t || !t.gameObject.activeSelf) continue;
				yield return t.gameObject;
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
		}

		internal static void Activate(GameObject g)
		{
			if (building || !g || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour m) || !m || !g.activeInHierarchy) continue;
				if (!m.awoken) { m.awoken = true; Call(m, "Awake", null); }
				if (m && m.enabled && !m.on && g.activeInHierarchy) { m.on = true; Call(m, "OnEnable", null); }
			}
			foreach (Transform t in g.transform.children.ToArray()) Activate(t.gameObject);
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour m) Switch(m, false);
			foreach (Transform t in g.transform.children.ToArray()) Deactivate(t.gameObject);
		}
		internal static void Switch(MonoBehaviour m, bool on)
		{
			if (m.on == on) return;
			m.on = on;
			Call(m, on ? "OnEnable" : "OnDisable", null);
		}

		static void FlushDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (o is GameObject g) DestroyNow(g);
				else if (o is Component c && c)
				{
					if (c is MonoBehaviour m) { Switch(m, false); behaviours.Remove(m); }
					c.gameObject.components.Remove(c);
					c.destroyed = true;
				}
				else o.destroyed = true;
			}
		}

		static void DestroyNow(GameObject g)
		{
			if (!g) return;
			if (g.activeInHierarchy) Deactivate(g);
			foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
			Transform p = g.transform.parent;
			if (p != null) p.children.Remove(g.transform); else roots.Remove(g.transform);
			// No OnDestroy message is sent here or in FlushDestroys, unlike Unity, which calls
			// OnDestroy on each script of a destroyed object.
			foreach (Component c in g.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour m) behaviours.Remove(m);
			}
			g.destroyed = true;
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition);
			return methods[(type, name)] = found;
		}

		/// <summary>Calls a message by name, without its argument when it takes none.</summary>
		internal static bool Call(MonoBehaviour m, string name, object arg)
		{
			MethodInfo mi = Find(m.GetType(), name);
			if (mi == null) return false;
			ParameterInfo[] ps = mi.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg == null || ps[0].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, ps[0].ParameterType) };
			Guard(() => mi.Invoke(m, args));
			return true;
		}

		/// <summary>Logs an exception of the game's code and goes on, as the engine does.</summary>
		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
				Errors.Add(e);
				Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		object waitFor;
		float resumeAt;
		int yieldFrame;
		bool yieldedAtEnd;

		internal void Advance()
		{
			bool more = false;
			Engine.Guard(() => more = routine.MoveNext());
			if (!more) { done = true; return; }
			waitFor = routine.Current;
			yieldFrame = Time.frameCount;
			yieldedAtEnd = Engine.EndOfFramePhase;
			if (waitFor is WaitForSeconds w) resumeAt = Time.time + w.seconds;
		}

		internal bool Ready(bool endOfFrame)
		{
			if (waitFor is WaitForEndOfFrame)
				return endOfFrame && (yieldFrame < Time.frameCount || !yieldedAtEnd);
			if (yieldFrame >= Time.frameCount) return false;
			switch (waitFor)
			{
				case WaitForSeconds _: return Time.time >= resumeAt;
				case CustomYieldInstruction c: return !c.keepWaiting;
				case AsyncOperation a: return a.isDone;
				case Coroutine c: return c.done;
				default: return true;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		bool requested;
		public float progress { get; private set; }
		public bool isDone { get; private set; }
		public bool allowSceneActivation = true;

		internal void Tick()
		{
			// Progress rises a fixed 0.05 each frame, not with any real loading as in Unity, so it
			// reaches 0.9 after roughly eighteen Ticks, and only then, with activation allowed, is
			// the scene requested.
			progress = Mathf.Min(0.9f, progress + 0.05f);
			if (progress >= 0.9f && allowSceneActivation && !requested) { requested = true; Engine.RequestScene(scene); }
		}
		internal void Finish() { progress = 1; isDone = true; Engine.loads.Remove(this); }
	}
}
