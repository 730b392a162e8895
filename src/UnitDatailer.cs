/*
 * On click, shows the parent object's Tz3Player stats and opens that object in the manager's
 * detail view.
 */
using UnityEngine;

public class UnitDatailer : MonoBehaviour 
{
	[SerializeField] UnitDatailManager mngr;
	[SerializeField] Tz3UnitSelectManager mother;
	private void OnMouseDown()
	{
		Sound2.PlaySE("text++");
		mngr.UpdateUnit(transform.parent.GetComponent<Tz3Player>());	
		mother.ChangeDatail(transform.parent.gameObject);
	}
}
