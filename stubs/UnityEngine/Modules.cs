// Stand-in of the Unity engine: values, input, 2D physics, camera, animation, sound, resources,
// logging and the Android bridge, with only the members that the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero {
			get { return new Vector2(0, 0); }
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	// Art and sound are blank: a sprite or a clip is only its name.
	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public enum KeyCode { Escape }

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// Holds what Engine injects for one frame.
	public static class Input
	{
		internal static KeyCode? keyDown;
		internal static Touch? touch;

		public static bool GetKeyDown(KeyCode key) {
			return keyDown == key;
		}

		public static int touchCount {
			get { return touch == null ? 0 : 1; }
		}

		public static Touch GetTouch(int index) {
			return touch.Value;
		}

		// The first touch, as on a phone.
		public static Vector3 mousePosition {
			get { return touch == null ? new Vector3() : touch.Value.position; }
		}
	}

	public static class Application
	{
		public static void Quit() {
			Engine.quit = true;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go ? go.GetComponent<Camera>() : null;
			}
		}

		// The screen shows the world one to one.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return position;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal bool contains(Vector2 point) {
			return Math.Abs(point.x - transform.position.x) <= size.x / 2 && Math.Abs(point.y - transform.position.y) <= size.y / 2;
		}

		internal bool overlaps(BoxCollider2D other) {
			return Math.Abs(other.transform.position.x - transform.position.x) < (size.x + other.size.x) / 2
				&& Math.Abs(other.transform.position.y - transform.position.y) < (size.y + other.size.y) / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;

		public Transform transform {
			get { return collider ? collider.transform : null; }
		}

		public static implicit operator bool(RaycastHit2D hit) {
			return hit.collider;
		}
	}

	public static class Physics2D
	{
		// Only the point test that the game makes: the first active collider under the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
			return new RaycastHit2D { collider = Engine.colliders().Find(c => c.contains(origin)) };
		}
	}

	// Keeps the values it is given; Engine's screen reads the visibility bools and the triggers.
	public class Animator : Behaviour
	{
		internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
		internal string state;

		public void Play(string stateName) {
			state = stateName;
		}

		public void SetTrigger(string name) {
			Engine.animations.Add(gameObject.name + " " + name);
		}

		public void SetBool(string name, bool value) {
			bools[name] = value;
		}

		internal override Component copyTo(GameObject owner) {
			Animator copy = (Animator)base.copyTo(owner);
			copy.bools = new Dictionary<string, bool>(bools);
			return copy;
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color;
		public string sortingLayerName;
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip) {
				Engine.sounds.Add(clip.name);
			}
		}
	}

	public static class Resources
	{
		// A file of that path, with any extension, under Resources/ beside the program.
		public static Object Load(string path, Type systemTypeInstance) {
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string name = Path.GetFileName(path);
			if (!Directory.Exists(folder) || Directory.GetFiles(folder, name + ".*").Length == 0) {
				return null;
			}
			Object asset = (Object)Activator.CreateInstance(systemTypeInstance);
			asset.name = name;
			return asset;
		}
	}

	public static class Debug
	{
		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception) {
			Console.Error.WriteLine("Exception: " + exception);
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		// The upper bound is left out; an empty range gives its lower bound.
		public static int Range(int min, int max) {
			return max <= min ? min : random.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() {
			return 0;
		}
	}

	public class AndroidJavaObject
	{
	}

	// Reaches the class of that full name among the loaded assemblies and calls its static members.
	public class AndroidJavaClass : AndroidJavaObject
	{
		private readonly Type type;

		public AndroidJavaClass(string className) {
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				type = type ?? assembly.GetType(className);
			}
			if (type == null) {
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			}
		}

		public void CallStatic(string methodName, params object[] args) {
			call(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			return (T)call(methodName, args);
		}

		public T GetStatic<T>(string fieldName) {
			return (T)type.GetField(fieldName).GetValue(null);
		}

		private object call(string methodName, object[] args) {
			MethodInfo method = Array.Find(type.GetMethods(), m => m.IsStatic && m.Name == methodName && m.GetParameters().Length == args.Length);
			return method.Invoke(null, args);
		}
	}
}

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		// A plain stand-in activity: nothing here calls into it.
		public static UnityEngine.AndroidJavaObject currentActivity = new UnityEngine.AndroidJavaObject();
	}
}
