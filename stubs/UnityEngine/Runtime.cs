// Stand-in for the Unity engine's runtime services (UnityEngine, UnityEngine.SceneManagement): time,
// the application, PlayerPrefs kept in a file, scenes, Social (no sign-in service), the log, and the
// Java bridge to the Android stand-ins of Java.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at a sixtieth of a second here, whereas Unity gives the measured duration of the
		/// last frame.
		/// </summary>
		public static float deltaTime => 1f / 60;
		public static float fixedDeltaTime => 0.02f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum RuntimePlatform { WindowsEditor, Android }

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static int targetFrameRate;
		/// <summary>
		/// Only prints the address; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		public static void Quit()
		{
			PlayerPrefs.Save();
			// Only sets a flag for Engine, unlike Unity, which ends the player.
			Engine.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
	}

	// Kept in the file that the environment variable PLAYERPREFS_FILE names (read once), as
	// "key<TAB>type<TAB>value" lines; without it, a file in the temp folder.
	public static class PlayerPrefs
	{
		static readonly string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string f && f != ""
			? f : Path.Combine(Path.GetTempPath(), "zombie-playerprefs.txt");
		static Dictionary<string, object> values = Read();

		static Dictionary<string, object> Read()
		{
			var d = new Dictionary<string, object>();
			if (File.Exists(file))
				foreach (string[] p in File.ReadAllLines(file).Select(l => l.Split('\t', 3)).Where(p => p.Length == 3))
					d[p[0]] = p[1] == "i" ? int.Parse(p[2]) : p[2].Replace("\\n", "\n");
			return d;
		}

		internal static void Reload() => values = Read();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll()
		{
			values.Clear();
			Save();
		}
		public static void Save() => File.WriteAllLines(file, values.Select(p =>
			p.Key + "\t" + (p.Value is int ? "i\t" + p.Value : "s\t" + ((string)p.Value).Replace("\n", "\\n"))));
	}

	/// <summary>
	/// Never signed in here; in Unity the value depends on the platform's social service.
	/// </summary>
	public class SocialUser { public bool authenticated => false; }
	public static class Social { public static SocialUser localUser { get; } = new SocialUser(); }

	// Java classes reached by name; each stand-in is a C# type of Java.cs.
	public class AndroidJavaObject
	{
		internal readonly object target;
		readonly Type type;

		internal AndroidJavaObject(Type type, object target) { this.type = type; this.target = target; }
		public AndroidJavaObject(string className, params object[] args)
		{
			type = JavaClasses.Find(className);
			target = Activator.CreateInstance(type, args);
		}

		static object Wrap(object result, Type wanted) =>
			wanted == typeof(AndroidJavaObject) && result != null ? new AndroidJavaObject(result.GetType(), result) : result;

		object Dispatch(string method, object instance, object[] args)
		{
			args = args.Select(a => a is AndroidJavaObject j ? j.target : a).ToArray();
			// Takes the first public method with this name and argument count and ignores argument
			// types, whereas Unity's bridge finds a Java method by its signature.
			MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
				.First(x => x.Name == method && x.GetParameters().Length == args.Length && x.IsStatic == (instance == null));
			return m.Invoke(instance, args);
		}

		public void Call(string method, params object[] args) => Dispatch(method, target, args);
		public T Call<T>(string method, params object[] args) => (T)Wrap(Dispatch(method, target, args), typeof(T));
		public T CallStatic<T>(string method, params object[] args) => (T)Wrap(Dispatch(method, null, args), typeof(T));
		public T GetStatic<T>(string field) => (T)Wrap(type.GetProperty(field, BindingFlags.Public | BindingFlags.Static).GetValue(null), typeof(T));
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(JavaClasses.Find(className), null) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
		internal static void ClearSceneLoaded() => sceneLoaded = null;
		public static Scene GetActiveScene() => Engine.ActiveSceneIndex < 0 ? default
			: new Scene { name = Engine.SceneName(Engine.ActiveSceneIndex), buildIndex = Engine.ActiveSceneIndex };
		public static void LoadScene(string name) => Engine.LoadScene(Engine.SceneIndex(name));
		public static void LoadScene(int buildIndex) => Engine.LoadScene(buildIndex);
	}
}

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaNameAttribute : Attribute
	{
		public string Name { get; }
		public JavaNameAttribute(string name) { Name = name; }
	}

	static class JavaClasses
	{
		static readonly Dictionary<string, Type> byName = typeof(JavaClasses).Assembly.GetTypes()
			.Where(t => t.IsDefined(typeof(JavaNameAttribute), false))
			.ToDictionary(t => t.GetCustomAttribute<JavaNameAttribute>().Name);

		internal static Type Find(string className) =>
			byName.TryGetValue(className, out Type t) ? t : throw new Exception("java.lang.ClassNotFoundException: " + className);
	}
}
