/*
 * Marks an object as a hit target for Attacker and points to its Lives.
 */
using UnityEngine;

public class Battler : MonoBehaviour
{
	[SerializeField]
	public Lives myLive;
}
