using UnityEngine;
using System.Collections;

// Prefab (Methia's board object): the Tz3Enemy fields maxHP above 0, w, h and damagePoint (its cells); nothing of its own.
/// <summary>
/// Methia's ozo on the board: no enemy and takes no damage, but holds its cells and is still
/// counted by area hits. It leaves at its next turn unless made Eternal.
/// </summary>
public class Ozo : Tz3Enemy
{
	bool eternal;
	public bool Eternal
	{
		set { eternal = value; }
	}
	public override bool IsEnemy => false;
	public override IEnumerator ProgressWork()
	{
		yield break;
	}
	public override bool Damage(int damage, int num, int flag, int dshield, bool silent = false, bool direct = false)
	{
		return false;
	}
	protected override IEnumerator TurnWork()
	{
		if(!eternal) Suicide();
		yield break;
	}
}
