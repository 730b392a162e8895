/*
 * A board piece that is not an enemy: each hit on it costs the player 30 damage, and it has no
 * turn routine of its own.
 */
using UnityEngine;

public class DamagePoint : Tz3Enemy {
    public override bool IsEnemy {
        get {
            return false;
        }
    }

    public override bool Damage(int damage, int num, int flag, int dshield, bool silent, bool direct = false) {
        Tz3PlayerManager.DamageFrag(30);
        return false;
    }
}
