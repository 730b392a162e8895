/*
 * Loads a character from a JSON file beside the project data folder when the scene starts, and
 * returns to the top menu on Escape.
 */
using UnityEngine;
using System.Collections;

public class EditorRoom : MonoBehaviour {
	[SerializeField] MGBInterface.MGBOperator mOperator;
	IEnumerator Start(){
		string filePath = "file://" + Application.dataPath + "/../CharaData/suzuranV2/data.json";
		yield return StartCoroutine(mOperator.LoadCharacter( filePath));
	}
	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.LoadLevel ("TopMenu");
		}
	}
}
