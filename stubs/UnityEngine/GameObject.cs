// Stand-in for Unity: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool _active = true;
		/// <summary>
		/// Any string is accepted as a tag here; Unity rejects a tag that is not defined in its tag
		/// list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.buildingAsset;
			var t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (var t = transform; t != null; t = t.parent) if (!t.gameObject._active) return false;
				return !isAsset;
			}
		}
		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			Engine.ActiveChanged(this);
		}
		internal void SetActiveSilently(bool value) { _active = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			// [RequireComponent] is not honoured and a second Transform is not refused here,
			// though Unity enforces both.
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}
		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}
		public T GetComponent<T>() where T : class
		{
			foreach (var c in components) if (c is T && !c.destroyed) return c as T;
			return null;
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : class
		{
			if (!activeInHierarchy && !isAsset) return null;
			var own = GetComponent<T>();
			if (own != null) return own;
			foreach (var ch in transform.children)
			{
				if (!ch.gameObject._active) continue;
				var r = ch.gameObject.GetComponentInChildren<T>();
				if (r != null) return r;
			}
			return null;
		}
		/// <summary>
		/// Unity does not send the message to an inactive object and reports an error when no
		/// component has the method; here both cases pass silently.
		/// </summary>
		public void SendMessage(string method)
		{
			foreach (var c in components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				var m = Messages.FindAny(mb.GetType(), method);
				if (m == null) continue;
				Engine.Guard(() => m.Invoke(mb, null));
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public void SendMessage(string method) { gameObject.SendMessage(method); }
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; Engine.EnabledChanged(this); }
		}
		internal void SetEnabledSilently(bool value) { _enabled = value; }
		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableDone;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Messages.FindAny(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var r = m.Invoke(this, null) as IEnumerator;
			return r == null ? null : StartCoroutine(r);
		}
		public void StopCoroutine(Coroutine c) { if (c != null) c.stopped = true; }
		public void StopAllCoroutines() { Engine.StopAll(this); }
		public void Invoke(string methodName, float delay) { Engine.Invoke(this, methodName, delay); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal int yieldFrame;
		internal float resumeTime;
		internal bool done, stopped;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
