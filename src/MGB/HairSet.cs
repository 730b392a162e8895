/*
 * Pairs the front and back CalcHair meshes with an integer rot.
 */
using UnityEngine;

namespace MGB{
	public class HairSet{
		public CalcHair front,back;
		public int rot;
	}
}
