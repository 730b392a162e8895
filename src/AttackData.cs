/*
 * Holds plain data: Pts is a grid x, y pair with an optional float d, and Tz3Attacker pairs a Pts
 * array with damage and shield values.
 */
using UnityEngine;

public class Pts
{
	public int x, y;
	public float d;
	public Pts (int _x, int _y, float _d = 0f)
	{
		x = _x;
		y = _y;
		d = _d;
	}
}
public class Tz3Attacker
{
	public Pts[] ptss;
	public int damage;
	public int shield;
	public Tz3Attacker (Pts[] _ptss, int _damage, int _shield)
	{
		shield = _shield;
		damage = _damage;
		ptss = _ptss;
	}
}
