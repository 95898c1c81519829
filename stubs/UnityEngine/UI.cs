// Stand-in of the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems), with only the
// members that the game calls. Engine's screen shows these.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class InputField : Behaviour
	{
		public string text = string.Empty;
	}

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			private readonly List<Action> listeners = new List<Action>();

			public void AddListener(Action call) {
				listeners.Add(call);
			}

			public void Invoke() {
				foreach (Action call in listeners.ToArray()) {
					call();
				}
			}
		}

		// A copied button gets its own listeners, as in the engine.
		internal override Component copyTo(GameObject owner) {
			Button copy = (Button)base.copyTo(owner);
			copy.onClick = new ButtonClickedEvent();
			return copy;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public GameObject currentSelectedGameObject;
	}
}
