// Stand-in for the Unity engine's player loop and its services: the frame loop (Awake, Start,
// Update, coroutines, end-of-frame destroys and scene loads) in simulated time, Time, Resources,
// Application, PlayerPrefs. EngineLoop is the host's side: it registers scenes and assets and
// runs frames, as the engine does for the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame;
		internal static string levelToLoad;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			int resumeFrame;
			float resumeTime;

			/// <summary>Runs to the next yield; false once the coroutine has ended.</summary>
			public bool Step()
			{
				if (!body.MoveNext())
				{
					return false;
				}
				resumeFrame = frame + 1;
				// Any yielded value other than WaitForSeconds, WaitForEndOfFrame included, resumes
				// on the next frame. Unity instead resumes WaitForEndOfFrame at the end of the
				// same frame and waits for a yielded nested coroutine to finish.
				resumeTime = body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
				return true;
			}

			public bool Ready { get { return frame >= resumeFrame && Time.time >= resumeTime - 0.0001f; } }
		}

		public static void RegisterScene(string sceneName, Action build)
		{
			scenes[sceneName] = build;
		}

		/// <summary>An asset for Resources.Load; a GameObject asset is taken out of the scene.</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject go)
			{
				roots.Remove(go);
			}
			Resources.assets[path] = asset;
		}

		/// <summary>Starts the engine afresh, as a new process would: an empty world, time at 0, the
		/// saved PlayerPrefs read back, then that scene built.</summary>
		public static void Boot(string sceneName)
		{
			roots.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			levelToLoad = null;
			frame = 0;
			Time.time = 0;
			PlayerPrefs.Read();
			scenes[sceneName]();
		}

		/// <summary>Runs frames until that many simulated seconds have passed.</summary>
		public static void Run(float seconds)
		{
			for (int i = Mathf.CeilToInt(seconds / Time.deltaTime - 0.001f); i > 0; i--)
			{
				RunFrame();
			}
		}

		public static void RunFrame()
		{
			frame++;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> behaviours = AllObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.started && behaviour.addedFrame < frame && Runs(behaviour))
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.started && Runs(behaviour))
				{
					Call(behaviour, "Update");
				}
			}
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.owner.destroyed)
				{
					coroutines.Remove(coroutine);
				}
				else if (coroutine.owner.gameObject.activeInHierarchy && coroutine.Ready && !coroutine.Step())
				{
					coroutines.Remove(coroutine);
				}
			}
			EndOfFrame();
		}

		static bool Runs(MonoBehaviour behaviour)
		{
			return behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
		}

		static void EndOfFrame()
		{
			string sceneName = levelToLoad;
			levelToLoad = null;
			if (sceneName != null)
			{
				destroyQueue.AddRange(roots.Where(go => !go.keep));
			}
			foreach (Object obj in destroyQueue.ToArray())
			{
				if (obj is GameObject go)
				{
					go.transform.Detach();
					MarkDestroyed(go);
				}
				else if (obj is Component component)
				{
					component.gameObject.components.Remove(component);
					component.destroyed = true;
				}
			}
			destroyQueue.Clear();
			coroutines.RemoveAll(coroutine => coroutine.owner.destroyed);
			if (sceneName != null)
			{
				scenes[sceneName]();
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			go.components.ForEach(component => component.destroyed = true);
			foreach (Transform child in go.transform)
			{
				MarkDestroyed(child.gameObject);
			}
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			return roots.ToArray().SelectMany(Tree);
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			return new[] { go }.Concat(go.transform.children.ToArray().SelectMany(child => Tree(child.gameObject)));
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (; type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return field;
				}
			}
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(Object); t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methods[(type, name)] = method;
			}
			return method;
		}

		internal static void Call(Component component, string name)
		{
			MethodInfo method = Method(component.GetType(), name);
			if (method != null)
			{
				Invoke(component, method, null);
			}
		}

		internal static void Invoke(Component component, MethodInfo method, object value)
		{
			try
			{
				method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				// An exception from Start or Update stops the rest of this frame and reaches the
				// caller of Run, whereas Unity logs it and goes on with the other scripts.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts exactly 1/60 s here; in Unity, deltaTime varies with the real frame
		/// time.
		/// </summary>
		public static float deltaTime = 1f / 60f;
		public static float time;
	}

	public static class Resources
	{
		// Paths are compared without case, as the engine does.
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path)
		{
			assets.TryGetValue(path, out Object asset);
			return asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}

	public static class Application
	{
		/// <summary>UNITY_PERSISTENT_DATA_PATH points it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>Loaded at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			EngineLoop.levelToLoad = name;
		}
	}

	/// <summary>Kept in persistentDataPath/PlayerPrefs.txt, one "key TAB value" a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Read()
		{
			values = File.Exists(FilePath)
				? File.ReadAllLines(FilePath).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1])
				: new Dictionary<string, string>();
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value.ToString();
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static int GetInt(string key)
		{
			values.TryGetValue(key, out string value);
			return value == null ? 0 : int.Parse(value);
		}

		public static string GetString(string key)
		{
			values.TryGetValue(key, out string value);
			return value ?? string.Empty;
		}

		/// <summary>
		/// Values reach the file only when Save is called, whereas Unity also writes them when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(FilePath, values.Select(pair => pair.Key + "\t" + pair.Value));
		}
	}
}
