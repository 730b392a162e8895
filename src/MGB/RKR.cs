/*
 * Image effect that draws each camera frame through effectMat.
 */
using UnityEngine;

namespace MGB{
	public class RKR : MonoBehaviour {
		[SerializeField] public Material effectMat;

		void OnRenderImage(RenderTexture source, RenderTexture destination) {
			Graphics.Blit(source, destination, effectMat);
		}
	}
}
