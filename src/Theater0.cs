/*
 * Scripted test scene with two actors. It spawns both characters from Resources, places them 2
 * units apart and plays their lines, holding each one for the time Talk returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Theater0 : Theater.TheaterSystem{
	protected override IEnumerator Theater(){
		var zunu = (Instantiate(Resources.Load("player/Zunu")) as GameObject).GetComponentInChildren<Actor>();
		var tre = (Instantiate(Resources.Load("player/TRE")) as GameObject).GetComponentInChildren<Actor>();

		zunu.transform.parent.position = Vector3.right * 1.0f;
		tre.transform.parent.position = Vector3.right * -1.0f;

		zunu.transform.parent.localScale = Vector3.one;
		tre.transform.parent.localScale = Vector3.one;

		yield return new WaitForSeconds(1.0f);
		// Talk resets by default, so a change of speaker closes the other speaker's balloon.
		// Repeat lines from the same speaker update their existing balloon. This first line holds
		// for 1.9 s.
		yield return new WaitForSeconds(tre.Talk("test\ndest"));
		yield return new WaitForSeconds(tre.Talk("ここで\n日本語を発動する"));
		yield return new WaitForSeconds(tre.Talk("我等は我等に在るものにより\n時を切り開かねば\nならぬのだよ"));
		yield return new WaitForSeconds(zunu.Talk("難儀な事だね"));
		yield return new WaitForSeconds(zunu.Talk("だが、挑戦のし甲斐もあるね"));
		yield return new WaitForSeconds(zunu.Talk("……しかし"));
		yield return new WaitForSeconds(zunu.Talk("このやりとりは\n一見有意義に見えて"));
		yield return new WaitForSeconds(zunu.Talk("その実、極めて無為なものに\n感じられるけどね"));
		yield return new WaitForSeconds(tre.Talk("まあ、劇場システム\nテストだしな"));
		yield return new WaitForSeconds(zunu.Talk("……左様か"));
		// global:: is needed because inside this class the name Theater refers to the method.
		global::Theater.TalkManager.Clear();
		yield return new WaitForSeconds(2.0f);
	}
}
