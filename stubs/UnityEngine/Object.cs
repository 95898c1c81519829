// Stand-in of the Unity engine: objects, components and behaviours, with only the members that
// the game calls. Engine.cs runs them as the engine player would.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in the engine, a missing or destroyed object tests false.
		public static implicit operator bool(Object obj) {
			return obj != null && !obj.destroyed;
		}

		// Gone at the end of the frame.
		public static void Destroy(Object obj) {
			Engine.doomed.Add((GameObject)obj);
		}

		public static Object Instantiate(Object original) {
			GameObject copy = Engine.copy((GameObject)original);
			copy.name += "(Clone)";
			Engine.wake(copy);
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform = new Transform();
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool inScene = true;

		public GameObject(string name) {
			this.name = name;
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && inScene && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		// Awake runs when an object first becomes active.
		public void SetActive(bool value) {
			active = value;
			Engine.wake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			foreach (Component component in components) {
				if (component is T found) {
					return found;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>() {
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.childCount; i++) {
				found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		// Active objects of the scene only, as in the engine.
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		// A copy for an instantiated object; state that must not be shared is renewed by the override.
		internal virtual Component copyTo(GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	// Positions are world positions; nothing in the game moves a parent under its children.
	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public void SetParent(Transform parent, bool worldPositionStays) {
			if (this.parent != null) {
				this.parent.children.Remove(this);
			}
			this.parent = parent;
			if (parent != null) {
				parent.children.Add(this);
			}
		}
	}

	public class Behaviour : Component
	{
		public bool isActiveAndEnabled {
			get { return gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void Invoke(string methodName, float time) {
			Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, due = Engine.time + time, rate = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, due = Engine.time + time, rate = repeatRate });
		}

		public void CancelInvoke() {
			Engine.invokes.RemoveAll(c => c.owner == this);
		}

		public void StartCoroutine(IEnumerator routine) {
			Engine.start(this, routine);
		}

		internal override Component copyTo(GameObject owner) {
			MonoBehaviour copy = (MonoBehaviour)base.copyTo(owner);
			copy.awoken = false;
			copy.started = false;
			return copy;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
}
