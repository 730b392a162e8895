/*
 * Unit selection screen: clicks on two selectors pick a first and a second unit, and each pick
 * spawns a display model with a detail button. Decide moves on to StageSelect once both are
 * picked. phase counts the picks (0, 1, 2) and gates Select, Decide and the decide button. Update
 * switches between the menu and the detail panel each frame and moves the shown models by lerp.
 */
using UnityEngine;

public class Tz3UnitSelectManager : MonoBehaviour 
{
	[SerializeField] private GameObject kore;
	[SerializeField] private MenuHolder holder;
	GameObject datailUnit;
	[SerializeField] GameObject menues;
	[SerializeField] GameObject datailer;
	[SerializeField] GameObject datailButtonOrg;
	[SerializeField] Tz3Button dButton;
	[SerializeField] Tz3IconManager iconManager;
	bool unitDatail = false;
	/// <summary>
	/// Set by ChangeDatail so the click that opened the detail view is not read as a close in the
	/// same frame.
	/// </summary>
	bool justOpened=false;
	[SerializeField] private int phase=0;
	Tz3UnitSelector _1st = null;
	Tz3UnitSelector _2nd = null;
	GameObject _c1=null;
	GameObject _c2=null;
	// Use this for initialization
	void Start () 
	{
		holder.Open();
	}
	public void ChangeDatail(GameObject kore)
	{
		datailUnit = kore;
		unitDatail = true;
		justOpened=true;
	}
	public void BackSelect()
	{
		Sound2.PlaySE("text++");
		unitDatail = false;
	}
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Sound2.PlaySE("text++");
			Application.LoadLevel("MainMenu");
		}
		datailer.SetActive(unitDatail);
		menues.SetActive(!unitDatail);
		if(unitDatail)
		{
			if(_c1!=null)_c1.gameObject.SetActive(datailUnit==_c1);
			if(_c2!=null)_c2.gameObject.SetActive(datailUnit==_c2);
			// Moves a fraction deltaTime*8 of the remaining distance each frame, about 13% at 60
			// fps, so the model eases into (4,0,0).
			datailUnit.transform.localPosition = Vector3.Lerp(datailUnit.transform.localPosition,new Vector3(4.0f,0.0f,0.0f),Time.deltaTime * 8.0f);
			if(!justOpened && Input.GetMouseButtonDown(0))
			{
				BackSelect();
			}
			justOpened=false;
			dButton.Enabled=false;
		}
		else
		{
			if(_c1!=null)
			{
				_c1.gameObject.SetActive(true);
				_c1.transform.localPosition = Vector3.Lerp(_c1.transform.localPosition,new Vector3(-4.0f,-2.0f,0.0f),Time.deltaTime * 8.0f);
				
			}
			if(_c2!=null)
			{
				_c2.gameObject.SetActive(true);
				_c2.transform.localPosition = Vector3.Lerp(_c2.transform.localPosition,new Vector3(0.0f,-2.0f,0.0f),Time.deltaTime * 8.0f);
				
			}
			dButton.Enabled=(phase==2);
		}
	}
	void Cancel()
	{
		phase=0;
		if(_1st!=null)_1st.GetComponent<Renderer>().material.SetInt("_Selected",0);
		if(_2nd!=null)_2nd.GetComponent<Renderer>().material.SetInt("_Selected",0);
		// Destroyed objects compare equal to null in Unity, so these references need no reset
		// before later checks.
		if(_c1!=null)Destroy(_c1);
		if(_c2!=null)Destroy(_c2);
		_1st=null;
		_2nd=null;
	}
	void Decide()
	{
		if(phase!=2)return;
		Closer();
		StartCoroutine(Tz3Utility.LateGo("StageSelect"));
	}
	void Back()
	{
		Closer();
		StartCoroutine(Tz3Utility.LateGo("MainMenu"));
	}
	void Closer()
	{
		holder.Close();
		iconManager.Close();
		if(_c1!=null)Destroy(_c1);
		if(_c2!=null)Destroy(_c2);
	}
	public void Select(Tz3UnitSelector kore)
	{
		// Ignored after two picks, or when the first unit is clicked again.
		if(phase >= 2)return;
		if(_1st==kore)return;
		Sound2.PlaySE("text++");
		if(phase==0)
		{
			_1st=kore;
			_1st.GetComponent<Renderer>().material.SetInt("_Selected",1);
			Tz3PlayerManager._1stUnit = kore.name;
		}
		if(phase==1) 
		{
			_2nd=kore;		
			_2nd.GetComponent<Renderer>().material.SetInt("_Selected",1);
			Tz3PlayerManager._2ndUnit = kore.name;
		}
		phase++;
		// The prefab is loaded from Resources/player by the selector's object name. The first pick
		// sits at (-4,-2) and the second at (0,-2), both at double scale.
		var model = Instantiate(Resources.Load("player/"+kore.name)) as GameObject;
		model.name = kore.name;
		if(model==null)return;
		var button = Instantiate(datailButtonOrg) as GameObject;
		if(phase==1)
		{
			model.transform.localPosition = new Vector3(-4.0f,-2.0f,0.0f);
			model.transform.localScale=	Vector3.one*2.0f;	
			_c1=model;		
		}
		else
		{
			model.transform.localPosition = new Vector3(0.0f,-2.0f,0.0f);
			model.transform.localScale=	Vector3.one*2.0f;
			_c2=model;
		}
		button.transform.SetParent(model.transform);
		button.transform.localPosition=Vector3.up *0.5f;
		button.transform.localScale = Vector3.one * 1.5f;
		button.SetActive(true);
		
	}
}
