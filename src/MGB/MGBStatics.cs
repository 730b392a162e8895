using UnityEngine;

namespace MGB{
	/// <summary>
	/// Values every part of the rig reads each frame; the operator writes them.
	/// </summary>
	public static class MGBStatics{
		public static float Clock;
		// Wind on the lagging points; pointing down it lets hair and cloth hang.
		public static Vector3 air = Vector3.down * 2.0f;
		public static bool morphReset;
		public static Vector3 morphResetVec;
		public static Vector3 morphVec;
	}
}
