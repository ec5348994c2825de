// Stand-in of Unity's object model (UnityEngine), which is not on these machines:
// objects, components and behaviours, with only the members the app's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = string.Empty;
		internal bool destroyed;

		public static void Destroy(Object obj)
		{
			// Destroys at once, unlike Unity, which delays destruction until after the current
			// update loop.
			if ((object)obj != null)
				obj.OnDestroy();
		}

		internal virtual void OnDestroy()
		{
			destroyed = true;
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Host.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public static GameObject Find(string name)
		{
			// Matches the name only, unlike Unity, which also accepts a hierarchy path with '/'.
			return Host.objects.FirstOrDefault(o => o.active && !o.destroyed && o.name == name);
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// Adds a component with the public fields Unity's serializer would fill: styles, lists and arrays.
		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T));
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.GetValue(component) != null)
					continue;
				if (field.FieldType == typeof(GUIStyle))
					field.SetValue(component, new GUIStyle());
				else if (field.FieldType.IsArray)
					field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
				else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					field.SetValue(component, Activator.CreateInstance(field.FieldType));
			}
			component.gameObject = this;
			components.Add(component);
			// No Awake is sent here, whereas Unity calls Awake before OnEnable on an added
			// behaviour.
			if (component is MonoBehaviour behaviour)
			{
				Host.behaviours.Add(behaviour);
				if (active)
					Host.Send(behaviour, "OnEnable");
			}
			return component;
		}

		public void SetActive(bool value)
		{
			if (value == active)
				return;
			active = value;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				if (!value)
					behaviour.StopAllCoroutines();
				Host.Send(behaviour, value ? "OnEnable" : "OnDisable");
			}
		}

		internal override void OnDestroy()
		{
			base.OnDestroy();
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
				behaviour.StopAllCoroutines();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Empty, so nothing plays, unlike Unity's AudioSource.
		/// </summary>
		public void Play()
		{
		}
	}

	public class Font : Object
	{
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingOn;
		internal int lastStep;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Host.coroutines.Add(coroutine);
			Host.Step(coroutine);
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine coroutine in Host.coroutines.Where(c => (object)c.owner == this && c.routine == routine))
				coroutine.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in Host.coroutines.Where(c => (object)c.owner == this))
				coroutine.done = true;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
