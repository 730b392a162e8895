/*
 * Coroutine that creates an MGB operator under this actor and loads its character data plus three
 * motion sets from folders beside the application data. When loading is done it lifts the operator
 * 0.6 up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MGBedActor : Actor {
	protected MGBInterface.MGBOperator myOperator;

	public IEnumerator LoadMGB(string fileName){
		string filePath = "file://" + Application.dataPath + "/../CharaData/" +fileName + "/data.json";
		string motionPath = "file://" + Application.dataPath + "/../MotionData/";

		myOperator = MGBInterface.MGBOperator.Create(transform);
		// Each load finishes before the next one starts, and the motions load after the character.
		yield return StartCoroutine(myOperator.LoadCharacter(filePath));
		yield return StartCoroutine(myOperator.LoadMotion(motionPath+ "_01_dailySet.json"));
		yield return StartCoroutine(myOperator.LoadMotion(motionPath + "_02_actionSet.json"));
		yield return StartCoroutine(myOperator.LoadMotion(motionPath + "_00_standardSet.json"));

		myOperator.transform.localPosition = Vector3.up * 0.6f;
	}
}
