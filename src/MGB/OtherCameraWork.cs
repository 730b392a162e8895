/*
 * Renders this camera with the replacement shader into a texture sized to its first frame. Every
 * Update then hands that texture to targetIE's effect material as _SubTex.
 */
using UnityEngine;

namespace MGB{
	public class OtherCameraWork : MonoBehaviour {
		[SerializeField] RKR targetIE;
		[SerializeField] Shader adderV;

		RenderTexture myRend;
		bool canRun;

		void Start () {
			canRun = true;
			GetComponent<Camera>().SetReplacementShader(adderV, "Changer");
		}

		void Update () {
			if (myRend != null){
				GetComponent<Camera>().targetTexture = myRend;
				targetIE.effectMat.SetTexture("_SubTex", myRend);
			}
		}

		void OnRenderImage(RenderTexture source, RenderTexture destination) {
			if(canRun && myRend == null){
				myRend = new RenderTexture(source.width, source.height, 0);
			}
			Graphics.Blit(source, myRend);
		}
	}
}
