// Engine stand-in: the part of the engine that owns the scene, wakes scripts, runs the frame loop and
// loads scenes. EngineHost is the stand-in-only entry through which the host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		/// <summary>Builds the named scene in code, as loading a scene file would (set by the host).</summary>
		public static Action<string> SceneBuilder;
		public static float FrameTime = 0.02f;
		public static string LoadedScene;

		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static string pendingLoad;
		static int loadingGeneration, generation;

		public static void Reset() {
			objects.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear();
			pendingLoad = null; LoadedScene = null; loadingGeneration = 0; generation = 0;
			Time.Reset(); Input.Reset(); GUI.Reset(); Physics.Reset();
			Application.platform = RuntimePlatform.WindowsPlayer;
		}

		internal static void Register(GameObject go) { go.loadGeneration = loadingGeneration; objects.Add(go); }
		internal static bool IsLoading(GameObject go) { return loadingGeneration != 0 && go.loadGeneration == loadingGeneration; }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.IsLive).ToArray(); }

		/// <summary>Marks a root object as a prefab: out of the scene, never woken, kept across loads.</summary>
		public static GameObject Prefab(GameObject go) { go.isPrefab = true; go.keepOnLoad = true; return go; }

		public static void LoadScene(string name) {
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			loadingGeneration = ++generation;
			try { SceneBuilder(name); } finally { loadingGeneration = 0; }
			LoadedScene = name;
			List<GameObject> built = objects.Where(g => g.loadGeneration == generation && g.IsLive).ToList();
			Wake(built.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList());
			int index = Array.IndexOf(Application.SceneNames, name);
			foreach (GameObject go in SceneObjects().ToArray())
				foreach (Behaviour b in go.components.OfType<MonoBehaviour>()) if (b.awoken) Scripts.Send(b, "OnLevelWasLoaded", index);
		}

		internal static void Wake(List<Component> components) {
			foreach (Collider c in components.OfType<Collider>()) Physics.Added(c);
			foreach (ParticleSystem p in components.OfType<ParticleSystem>()) if (p.playOnAwake && p.gameObject.activeInHierarchy) p.Play();
			List<Behaviour> behaviours = components.OfType<Behaviour>().Where(b => !b.awoken).ToList();
			foreach (Behaviour b in behaviours) {
				if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
				b.awoken = true;
				Scripts.Send(b, "Awake");
				if (b.enabled && b.gameObject.activeInHierarchy) CallEnable(b);
			}
		}
		internal static void CallEnable(Behaviour b) { if (!b.enabledCalled) { b.enabledCalled = true; Scripts.Send(b, "OnEnable"); } }
		internal static void CallDisable(Behaviour b) { if (b.enabledCalled) { b.enabledCalled = false; Scripts.Send(b, "OnDisable"); } }

		internal static List<Behaviour> LiveBehaviours(GameObject root) {
			return root.GetComponentsInChildren<Behaviour>(true).Where(b => b.awoken && b.enabledCalled).ToList();
		}
		internal static void ActivationChanged(GameObject go, List<Behaviour> before) {
			if (!go.IsLive) return;
			if (go.activeInHierarchy) {
				Wake(go.GetComponentsInChildren<Component>(false).ToList());
				foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(false)) if (b.awoken && b.enabled) CallEnable(b);
			} else {
				foreach (Behaviour b in before) {
					CallDisable(b);
					foreach (Coroutine co in coroutines.Where(c => c.owner == (object)b)) co.done = true;
				}
			}
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null) {
				// A texture or another asset is only marked gone.
				Component c = obj as Component;
				if (c == null) { obj.destroyed = true; return; }
				if (c is Behaviour) { if (c.gameObject.activeInHierarchy) CallDisable((Behaviour)c); if (((Behaviour)c).awoken) Scripts.Send((Behaviour)c, "OnDestroy"); }
				c.destroyed = true;
				// A Transform is removed here like any other component, which leaves components[0]
				// holding some other component, whereas Unity refuses to destroy a Transform and
				// logs an error instead.
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			bool live = go.activeInHierarchy;
			foreach (Behaviour b in go.components.OfType<Behaviour>()) if (live) CallDisable(b);
			foreach (Behaviour b in go.components.OfType<Behaviour>()) if (b.awoken) Scripts.Send(b, "OnDestroy");
			foreach (Component c in go.components) c.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			go.destroyed = true;
			// Coroutines owned by the destroyed behaviours stay in the coroutine list and keep
			// being stepped, whereas Unity stops a behaviour's coroutines when it is destroyed.
			objects.Remove(go);
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		static IEnumerable<Behaviour> Running() {
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (Behaviour b in go.components.OfType<MonoBehaviour>().ToArray())
						if (b.awoken && b.enabled) yield return b;
		}
		static void Each(string message) {
			foreach (Behaviour b in Running().ToArray())
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Scripts.Send(b, message);
		}
		public static void Broadcast(string message, object value = null) {
			foreach (GameObject go in SceneObjects().ToArray())
				foreach (Behaviour b in go.components.OfType<MonoBehaviour>()) if (b.awoken) Scripts.Send(b, message, value);
		}

		/// <summary>Runs one frame of dt seconds (unscaled).</summary>
		public static void Frame(float dt) {
			Time.BeginFrame(dt);
			foreach (Behaviour b in Running().Where(b => !b.started).ToArray()) { b.started = true; Scripts.Send(b, "Start"); }
			Time.fixedAccumulator += Time.deltaTime;
			while (Time.fixedAccumulator >= Time.fixedDeltaTime && Time.deltaTime > 0f) {
				Time.fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			Physics.CheckTriggers();
			Each("Update");
			RunInvokes();
			foreach (Coroutine co in coroutines.ToArray()) if (!co.done && co.waitFor == null ? Time.time >= co.resumeAt : co.waitFor != null && co.waitFor.done) Step(co);
			coroutines.RemoveAll(c => c.done);
			Each("LateUpdate");
			GUI.BeginFrame();
			// OnGUI is called once per frame here, whereas Unity calls it several times per frame,
			// once for each GUI event such as layout, repaint and input.
			Each("OnGUI");
			foreach (var entry in destroyQueue.Where(d => d.Value <= Time.time).ToArray()) { destroyQueue.Remove(entry); DestroyNow(entry.Key); }
			if (pendingLoad != null) { string name = pendingLoad; pendingLoad = null; LoadScene(name); }
		}

		/// <summary>Runs frames of FrameTime until the given unscaled time has passed.</summary>
		public static void Advance(float seconds) {
			for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Frame(Mathf.Min(FrameTime, seconds - t));
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToArray()) {
				if (!invokes.Contains(i)) continue;
				if (i.repeat >= 0f) i.at += Mathf.Max(i.repeat, Time.deltaTime > 0 ? Time.deltaTime : 0.001f); else invokes.Remove(i);
				if (i.owner.destroyed) continue;
				MethodInfo m = Scripts.Find(i.owner.GetType(), i.method, null);
				if (m != null && m.GetParameters().Length == 0) Scripts.Call(i.owner, m, null);
				else Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		internal static void Step(Coroutine co) {
			try {
				while (co.routines.Count > 0) {
					IEnumerator routine = co.routines.Peek();
					if (!routine.MoveNext()) { co.routines.Pop(); continue; }
					object y = routine.Current;
					co.waitFor = null;
					co.resumeAt = Time.time + (Time.deltaTime > 0 ? 1e-6f : 0f);
					// A WaitForEndOfFrame or WaitForFixedUpdate falls through to the default below
					// and resumes on the next frame like a plain yield, whereas Unity resumes the
					// first at the end of the current frame and the second after the next
					// FixedUpdate.
					if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
					else if (y is Coroutine) co.waitFor = (Coroutine)y;
					else if (y is IEnumerator) { co.routines.Push((IEnumerator)y); continue; }
					return;
				}
			} catch (Exception e) {
				Debug.LogException(e);
			}
			co.done = true;
		}

		public static void Quit() { Broadcast("OnApplicationQuit"); }
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

		internal static Type FindType(string name) {
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
		}
	}

	/// <summary>Instantiate: clones a hierarchy, its components and their serialized fields.</summary>
	internal static class Cloner {
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			// An original that is neither a GameObject nor a Component fails this cast with an
			// InvalidCastException, whereas Unity's Instantiate also clones assets such as
			// materials or textures.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyObjects(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			Transform t = copy.transform;
			t.localPosition = position ?? source.transform.position;
			t.localRotation = rotation ?? source.transform.rotation;
			if (copy.activeInHierarchy && copy.IsLive) EngineHost.Wake(copy.GetComponentsInChildren<Component>(false).ToList());
			else foreach (Collider c in copy.GetComponentsInChildren<Collider>(true)) Physics.Added(c);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CopyObjects(GameObject source, Dictionary<object, object> map) {
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer; copy.tag = source.tag; copy.activeSelfValue = source.activeSelfValue;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1)) map[c] = copy.AddComponentInternal(c.GetType());
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CopyObjects(child.gameObject, map);
				childCopy.transform.SetParentLocal(copy.transform);
			}
			return copy;
		}

		static IEnumerable<FieldInfo> Fields(Type type) {
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
						yield return f;
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map));
		}

		static object CloneValue(object value, Dictionary<object, object> map) {
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Object) { object mapped; return map.TryGetValue(value, out mapped) ? mapped : value; }
			if (value is Array) {
				Array source = (Array)value, copy = Array.CreateInstance(value.GetType().GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(CloneValue(source.GetValue(i), map), i);
				return copy;
			}
			if (value is IList) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) copy.Add(CloneValue(item, map));
				return copy;
			}
			object clone = value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
