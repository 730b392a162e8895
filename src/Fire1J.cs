/*
 * A Bullet subclass with no members of its own, inheriting everything.
 */
using UnityEngine;

public class Fire1J : Bullet {
	
}
