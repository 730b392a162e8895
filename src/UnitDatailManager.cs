/*
 * Fills the detail panel's text meshes from one Tz3Player.
 */
using UnityEngine;

public class UnitDatailManager : MonoBehaviour 
{
	[SerializeField] TextMesh name;		
	[SerializeField] TextMesh life;			
	[SerializeField] TextMesh atk;	
	[SerializeField] TextMesh tumo;	
	[SerializeField] TextMesh boost;
	[SerializeField] TextMesh boostDesc;
	[SerializeField] TextMesh OD;
	[SerializeField] TextMesh ODDesc;
	public void UpdateUnit(Tz3Player kore)
	{
		
		name.text=kore.name;
		life.text="Life : "+kore.maxhp;
		// Joins three attack values with hyphens, so 10, 12 and 15 give "Attack : 10-12-15".
		atk.text="Attack : "+kore.atk0+"-"+kore.atk16+"-"+kore.atk32;
		tumo.text="Tumo : [ ";
		// Entries are appended without separators, so 1, 2, 3 shows as "[ 123 ]".
		foreach(int si in kore.tumo)
		{
			tumo.text += si;
		}
		tumo.text+=" ] ";
		boost.text = "Boost : "+kore.boostName;
		boostDesc.text=kore.boostDesc;
		OD.text="OD : "+kore.odName;
		ODDesc.text=kore.odDesc;
	}
}
