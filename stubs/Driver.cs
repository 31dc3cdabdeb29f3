// Part of the Unity engine stand-in: the driver that plays the engine's loop for the example and
// the tests. It keeps the scene list, loads scenes through their builders, runs the message
// lifecycle (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable), coroutines, Invoke and the
// physics, and turns clicks and drags on named objects into pointer input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Driver
	{
		internal struct Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<MonoBehaviour> awaiting = new List<MonoBehaviour>();
		static bool loading;
		static float fixedTime;
		static int frame;
		internal static string activeScene = "";
		internal static string pendingScene;

		// Runs after the scripts' Update each frame, with the frame's delta time (tweens use it).
		internal static event Action<float> AfterUpdate;

		public const float FrameTime = 1f / 60f;
		public static string ActiveScene { get { return activeScene; } }

		// Scenes are listed in build order; the builder makes the scene's objects as the engine
		// would load them.
		public static void RegisterScene(string name, Action build)
		{
			if (!sceneNames.Contains(name)) sceneNames.Add(name);
			builders[name] = build;
		}

		// A new start of the program: no objects, static fields of the scripts cleared (as the
		// engine's domain reload does), PlayerPrefs read from the given file.
		public static void Reset(string prefsFile)
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); awaiting.Clear();
			Physics2D.Reset();
			pendingScene = null; activeScene = ""; fixedTime = 0f;
			Time.time = 0f; Time.timeScale = 1f;
			Input.held = Input.released = false;
			TouchScreenKeyboard.current = null;
			AudioListener.volume = 1f;
			PlayerPrefs.Open(prefsFile);
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic || assembly.GetName().Name.StartsWith("System") || assembly.GetName().Name.StartsWith("Microsoft")) continue;
				Type[] types;
				try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
				foreach (Type type in types)
				{
					if (type.ContainsGenericParameters || !typeof(Component).IsAssignableFrom(type) || type.Assembly == typeof(Driver).Assembly) continue;
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
			OnReset?.Invoke();
		}

		// The other stand-ins forget their state here.
		internal static event Action OnReset;

		/// <summary>
		/// The scene is built at once here, while Unity's SceneManager.LoadScene finishes loading
		/// in the next frame.
		/// </summary>
		public static void LoadScene(string name)
		{
			pendingScene = name;
			LoadPending();
		}

		static void LoadPending()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			activeScene = name;
			loading = true;
			try { builders[name]?.Invoke(); }
			finally { loading = false; }
			List<MonoBehaviour> ready = new List<MonoBehaviour>(awaiting);
			awaiting.Clear();
			foreach (MonoBehaviour mb in ready)
				if (mb.destroyed || mb.awoken) continue;
				else if (mb.gameObject.activeInHierarchy) Wake(mb);
				else awaiting.Add(mb);
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (loading || !c.gameObject.activeInHierarchy) awaiting.Add(mb);
			else Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Send(mb, "Awake");
			if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
		{
			if (loading) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (nowActive)
				{
					if (!mb.awoken) { awaiting.Remove(mb); Wake(mb); }
					else if (mb.enabled) Send(mb, "OnEnable");
				}
				else
				{
					if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
					coroutines.RemoveAll(co => co.owner == (object)mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf && !child.destroyed) HierarchyActiveChanged(child.gameObject, nowActive);
		}

		internal static void Destroy(Object obj, bool now)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (now) DestroyNow(obj);
			else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		/// <summary>
		/// No OnDestroy message is sent when a script or its object goes, unlike Unity, which calls
		/// OnDestroy on each destroyed script that had awoken.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			if (go.activeInHierarchy)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed) Send(mb, "OnDisable");
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			go.transform.parent?.children.Remove(go.transform);
		}

		static MonoBehaviour[] Live()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed) live.Add(mb);
			return live.ToArray();
		}

		static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		// One frame of dt seconds of real time.
		public static void Step(float dt = FrameTime)
		{
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			frame++;

			foreach (MonoBehaviour mb in Live())
				if (!mb.started && Alive(mb)) { mb.started = true; Send(mb, "Start"); }

			fixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			// No cap applies to the fixed steps: a long Step runs one FixedUpdate and physics step
			// for every whole fixedDeltaTime it covers. Unity limits a frame's time to
			// Time.maximumDeltaTime.
			while (fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) Send(mb, "FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;

			foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) Send(mb, "Update");

			foreach (Invocation call in invokes.ToArray())
				if (call.due <= Time.time && invokes.Remove(call) && !call.owner.destroyed) Send(call.owner, call.method);

			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.resumeFrame <= frame && co.resumeAt <= Time.time) Advance(co);
			coroutines.RemoveAll(co => co.done);

			AfterUpdate?.Invoke(Time.deltaTime);
			foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) Send(mb, "LateUpdate");

			Input.released = false;
			Input.keysUp.Clear();
			foreach (Object obj in toDestroy.ToArray()) DestroyNow(obj);
			toDestroy.Clear();
			objects.RemoveAll(o => o.destroyed);
			if (pendingScene != null) LoadPending();
		}

		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds - 1e-4f; t += FrameTime) Step();
		}

		internal static void Advance(Coroutine co)
		{
			if (co.owner.destroyed) { co.done = true; return; }
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
				// WaitForSeconds counts scaled time; anything else waits for the next frame.
				co.resumeAt = current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
				co.resumeFrame = frame + 1;
				return;
			}
			co.done = true;
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// Calls a message method of the script by name, public or not, if it has one.
		internal static void Send(MonoBehaviour target, string message, params object[] args)
		{
			(Type, string, int) key = (target.GetType(), message, args.Length);
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				// Only a method with exactly as many parameters as arguments is found. A collision
				// or trigger message declared without its argument is therefore never called,
				// while Unity calls it either way.
				for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == message && m.GetParameters().Length == args.Length) { method = m; break; }
				methods[key] = method;
			}
			if (method == null) return;
			try
			{
				object result = method.Invoke(target, args);
				// Any message that returns an IEnumerator runs as a coroutine here, Update
				// included, while Unity runs only some messages, such as Start, as coroutines.
				if (result is IEnumerator routine) target.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		internal static void SendAll(GameObject go, string message, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && Alive(mb)) Send(mb, message, arg);
		}

		// An active object by name, or by PARENT/NAME where names repeat.
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			GameObject found = null;
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				if (parts.Length > 1 && (go.transform.parent == null || go.transform.parent.gameObject.name != parts[parts.Length - 2])) continue;
				if (found == null || go.GetComponent<Collider2D>() is Collider2D c && c.enabled) found = go;
			}
			return found;
		}

		static Vector3 ScreenPoint(Vector2 world) { return Camera.main.WorldToScreenPoint(world); }

		static Vector2 Target(GameObject go)
		{
			Collider2D c = go.GetComponent<Collider2D>();
			return c != null ? c.center : (Vector2)go.transform.position;
		}

		// Press and release the pointer on the object's collider, or click its UI Button.
		public static bool Click(string path)
		{
			GameObject go = Find(path);
			if (go == null) return false;
			if (go.GetComponent<UI.Button>() is UI.Button button && go.GetComponent<Collider2D>() == null)
			{
				Step();
				// onClick is invoked directly, with no check that the button is interactable,
				// unlike a pointer click in Unity, which does not fire a button that is not
				// interactable.
				button.onClick.Invoke();
				Step();
				return true;
			}
			Press(ScreenPoint(Target(go)));
			Step();
			Release();
			Step();
			return true;
		}

		// Press on the object, move the pointer dx, dy world units over a few frames, release.
		public static bool Drag(string path, float dx, float dy)
		{
			GameObject go = Find(path);
			if (go == null) return false;
			Vector2 start = Target(go);
			Press(ScreenPoint(start));
			Step();
			// Steps of at most 0.1 units, as a finger moves, so a dragged handle stays under it.
			int moves = Math.Max(6, (int)Math.Ceiling(new Vector2(dx, dy).magnitude / 0.1f));
			for (int i = 1; i <= moves; i++)
			{
				Input.mousePosition = ScreenPoint(start + new Vector2(dx, dy) * ((float)i / moves));
				Step();
			}
			Release();
			Step();
			return true;
		}

		static void Press(Vector3 screen)
		{
			Input.mousePosition = screen;
			Input.held = true;
		}

		static void Release()
		{
			Input.held = false;
			Input.released = true;
		}

		// The on-screen keyboard's text; false when no keyboard is open.
		public static bool Type(string text)
		{
			if (TouchScreenKeyboard.current == null) return false;
			TouchScreenKeyboard.current.text = text;
			Step();
			return true;
		}

		public static IEnumerable<GameObject> Objects()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed) yield return go;
		}
	}
}
