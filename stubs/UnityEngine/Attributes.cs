// Stand-in for Unity: inspector attributes and the UI types the scripts name.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class MultilineAttribute : Attribute
	{
		public MultilineAttribute() { }
		public MultilineAttribute(int lines) { }
	}
}

namespace UnityEngine.UI
{
	public class Dropdown : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
	// the scripts only name the namespace
	public static class SceneManager { }
}
