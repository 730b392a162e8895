/*
 * On Start, asks MainSystem to run with the fixed name suzuranV2, after Awake has called
 * SetDropDown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class MGUI : MonoBehaviour
{
	
	List<string> clibs = new List<string>();
	
	
	
	[SerializeField]
	MainSystem mainSystem;
	
	[SerializeField]
	Dropdown selector;
	
	public string nowPath;
	
	void Awake()
	{
		SetDropDown();
	}
	
	void Start()
	{
		mainSystem.Run("suzuranV2");
	}
	
	void SetDropDown()
	{
	}
	
	public void OnValueChanged(int result)
	{
	}
}
