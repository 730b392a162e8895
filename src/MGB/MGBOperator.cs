using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using MGB;
using UnityEngine;

namespace MGBInterface{
	/// <summary>
	/// The face of the MGB rig to the characters: loads a character and its motions, plays a motion
	/// on the bones, turns and shows the face; each frame it also feeds the rig's shared clock and
	/// movement.
	/// </summary>
	public class MGBOperator : MonoBehaviour {
		[SerializeField] Transform mirror, master, hip, neck;
		[SerializeField] Transform leftHand1, leftHand2, rightHand1, rightHand2;
		[SerializeField] Transform leftLeg1, leftLeg2, rightLeg1, rightLeg2;
		[SerializeField] BodyBoner body;
		[SerializeField] FaceSystem face;
		[SerializeField] CalcHair frontHair, backHair;
		[SerializeField] Sleeve[] sleeves;
		[SerializeField] Renderer[] legs, hands;

		MGBFmtManager fmt = new MGBFmtManager();
		Dictionary<string, MotionData> motions = new Dictionary<string, MotionData>();
		List<Material> clothMats = new List<Material>();
		bool loaded;
		string motionName;
		PoseData[] poses;
		int poseNum;
		float blend, waited;
		PoseData from, to, cur;
		bool dir, shownDir;
		Vector3 lastPos, neckRest, leftLegRest, rightLegRest;
		static int resetFrame = -1;

		public static MGBOperator Create(Transform parent){
			GameObject go = Instantiate(Resources.Load("MGBMaster")) as GameObject;
			go.transform.SetParent(parent);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			return go.GetComponent<MGBOperator>();
		}

		void Awake(){
			neckRest = neck.localPosition;
			leftLegRest = leftLeg1.localPosition;
			rightLegRest = rightLeg1.localPosition;
		}

		void Start(){
			lastPos = transform.position;
		}

		public IEnumerator LoadCharacter(string url){
			yield return StartCoroutine(fmt.Load(url));
			MGBChara c = fmt.chara;
			for (int i = 0; i < c.clothes.Length; i++) {
				BodyBoner b = i == 0 ? body : Clone(body);
				MeshRenderer mr = b.GetComponent<MeshRenderer>();
				mr.sortingOrder = c.clothes[i].depth;
				mr.sortingLayerName = "Character";
				b.SetCloth(fmt.GetClothMethod(i, mr.material));
				clothMats.Add(mr.material);
			}
			for (int i = 0; i < c.hairSets.Length; i++) {
				HairSet h = new HairSet();
				h.front = i == 0 ? frontHair : Clone(frontHair);
				h.back = i == 0 ? backHair : Clone(backHair);
				h.rot = c.hairSets[i].rot;
				MGBFmtManager.FaceSetTex tex = fmt.GetFaceSetTex(i);
				h.front.SetData(tex, false);
				h.back.SetData(tex, true);
				h.front.Limitter = c.hairSets[i].crampFront;
				face.AddHair(h);
			}
			face.SetFace(fmt[c.datail.faceTexName], c.datail.faceRots, c.datail.faceV);
			foreach (Renderer r in legs) r.material.SetTexture("_MainTex", fmt[c.datail.legsTexName]);
			foreach (Renderer r in hands) r.material.SetTexture("_MainTex", fmt[c.datail.handsTexName]);
			// The sleeves are cut from the sides of the first clothes' picture.
			foreach (Sleeve s in sleeves) s.SetTex(fmt[c.clothes[0].frontTexName]);
			loaded = true;
		}

		T Clone<T>(T part) where T : Component{
			GameObject go = Instantiate(part.gameObject) as GameObject;
			go.transform.SetParent(part.transform.parent, false);
			return go.GetComponent<T>();
		}

		public IEnumerator LoadMotion(string url){
			WWW www = new WWW(url);
			yield return www;
			foreach (MotionData m in JsonMapper.ToObject<MotionJson>(www.text).data) {
				motions[m.name] = m;
			}
		}

		/// <summary>
		/// Plays the named motion from its first pose when the name changes; an unknown name is
		/// reported once and the current motion goes on.
		/// </summary>
		public string Motion{
			set{
				if (value == motionName)return;
				motionName = value;
				MotionData m;
				if (!motions.TryGetValue(value, out m)) {
					Debug.LogWarning("MGB: no motion " + value);
					return;
				}
				poses = m.poses;
				poseNum = 0;
				Next();
			}
		}

		/// <summary>
		/// True faces left.
		/// </summary>
		public bool Dir{
			set{ dir = value; }
		}

		public int Face{
			set{ face.Face = value; }
		}

		float Sign{
			get{ return shownDir ? -1f : 1f; }
		}

		/// <summary>
		/// The body's roll in degrees, as the mirrored rig shows it.
		/// </summary>
		public float Rot{
			get{ return cur.masRotZ * Sign; }
		}

		/// <summary>
		/// The body's offset from its place, as the mirrored rig shows it.
		/// </summary>
		public Vector3 Offset{
			get{ return new Vector3(cur.offSetX * Sign, cur.offSetY, 0f) * 0.001f; }
		}

		// Blends from the pose shown now toward poses[poseNum].
		void Next(){
			from = cur;
			to = poses[poseNum];
			blend = 0f;
			waited = 0f;
		}

		void Update(){
			MGBStatics.Clock += Time.deltaTime;
			// The lagging points are thrown against the rig's movement, as they are on a turn.
			if (Time.deltaTime > 0f) MGBStatics.morphVec = (lastPos - transform.position) / Time.deltaTime;
			lastPos = transform.position;
			if (dir != shownDir) {
				shownDir = dir;
				mirror.localScale = new Vector3(Sign, 1f, 1f);
				face.ihk = Sign;
				MGBStatics.morphReset = true;
				MGBStatics.morphResetVec = Vector3.left * Sign;
				resetFrame = Time.frameCount;
			} else if (resetFrame != Time.frameCount) {
				MGBStatics.morphReset = false;
			}
			if (poses != null) {
				// speed is the share of the way covered per second; waitMS is held once arrived.
				if (blend < 1f) {
					blend = to.speed <= 0 || to.rotSoon ? 1f : Mathf.Min(1f, blend + to.speed * Time.deltaTime);
				} else if ((waited += Time.deltaTime * 1000f) >= to.waitMS) {
					poseNum = (poseNum + 1) % poses.Length;
					Next();
				}
				cur = Blend(from, to, blend);
			}
			Apply();
		}

		static PoseData Blend(PoseData a, PoseData b, float t){
			object r = b;
			foreach (FieldInfo f in typeof(PoseData).GetFields()) {
				if (f.FieldType == typeof(int)) f.SetValue(r, Mathf.RoundToInt(Mathf.Lerp((int)f.GetValue(a), (int)f.GetValue(b), t)));
			}
			return (PoseData)r;
		}

		// Rotations are degrees, offsets thousandths of a unit.
		void Apply(){
			PoseData p = cur;
			master.localPosition = new Vector3(p.offSetX, p.offSetY, 0f) * 0.001f;
			master.localRotation = Quaternion.Euler(p.earthX, 0f, p.masRotZ);
			hip.localRotation = Quaternion.Euler(p.hipX, 0f, 0f);
			neck.localPosition = neckRest + Vector3.up * p.neckOffset * 0.001f;
			neck.localRotation = Quaternion.Euler(p.neckX, 0f, 0f);
			leftHand1.localRotation = Quaternion.Euler(0f, p.leftHand1Y, p.leftHand1Z);
			leftHand2.localRotation = Quaternion.Euler(0f, p.leftHand2Y, p.leftHand2Z);
			rightHand1.localRotation = Quaternion.Euler(0f, p.rightHand1Y, p.rightHand1Z);
			rightHand2.localRotation = Quaternion.Euler(0f, p.rightHand2Y, p.rightHand2Z);
			leftLeg1.localPosition = leftLegRest + Vector3.up * p.leftLegOffset * 0.001f;
			leftLeg1.localRotation = Quaternion.Euler(p.leftLeg1X, p.leftLeg1Y, p.leftLeg1Z);
			leftLeg2.localRotation = Quaternion.Euler(p.leftLeg2X, 0f, 0f);
			rightLeg1.localPosition = rightLegRest + Vector3.up * p.rightLegOffset * 0.001f;
			rightLeg1.localRotation = Quaternion.Euler(p.rightLeg1X, p.rightLeg1Y, p.rightLeg1Z);
			rightLeg2.localRotation = Quaternion.Euler(p.rightLeg2X, 0f, 0f);
			// The turn shows through the cloth's cylinder (_Rotate in half turns) and the hair set.
			foreach (Material m in clothMats) m.SetFloat("_Rotate", p.masRotY / 180f);
			face.Turn = p.masRotY;
		}

		void LateUpdate(){
			if (!loaded)return;
			foreach (Sleeve s in sleeves) s.Calc();
		}
	}
}
