/*
 * Keeps at most one balloon per speaker through a static instance set in Awake. When a speaker
 * talks again its text is updated; otherwise a new balloon is spawned from fkp, optionally after
 * closing all the others.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Theater {
	public class TalkManager : MonoBehaviour {
		[SerializeField] Fukidasi fkp;
		static TalkManager self;
		Dictionary<Transform, Fukidasi> talks = new Dictionary<Transform, Fukidasi>();

		private void Awake(){
			self = this;
		}

		public static void Clear(){
			foreach(KeyValuePair<Transform, Fukidasi> kp in self.talks) {
				kp.Value.Close();
			}
			self.talks.Clear();
		}

		/// <summary>
		/// Returns null when the speaker already had a balloon.
		/// </summary>
		public static Fukidasi Talk(string message, Actor _base, bool reset = true) {

			if (self.talks.ContainsKey(_base.transform)) {
				self.talks[_base.transform].UpdateMessage(message);
				return null;
			}

			if (reset){
				Clear();
			}

			Fukidasi newFkd = Instantiate(self.fkp.gameObject).GetComponent<Fukidasi>();
			newFkd.Right = _base.rightMode;
			newFkd.Side = _base.sideMode;
			newFkd.gameObject.SetActive(true);
			newFkd.Open(message);
			newFkd.transform.SetParent(_base.transform);
			// x is mirrored for right-mode speakers, so an offset of (1,2,0) becomes (-1,2,0).
			newFkd.transform.localPosition = Vector3.Scale(new Vector3(_base.rightMode ? -1 : 1, 1, 1), _base.sideMode ? _base.SideTalkOffset : _base.TalkOffset);
			self.talks.Add(_base.transform, newFkd);
			return newFkd;
		}
	}
}
