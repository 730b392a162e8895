/*
 * A board piece that is not an enemy: hitting it costs the player 30 damage, and it removes itself
 * on its third turn.
 */
using UnityEngine;
using System.Collections;

public class Blood : Tz3Enemy {
    private int mycount = 3;

    public override bool IsEnemy {
        get {
            return false;
        }
    }

    public override bool Damage(int damage, int num, int flag, int dshield, bool silent, bool direct = false) {
        Tz3PlayerManager.DamageFrag(30);
        return false;
    }

    protected override IEnumerator TurnWork() {
        // The decrement comes first, so 3 becomes 2, then 1, then 0, and Suicide runs on the third
        // turn.
        if (--mycount == 0) {
            Suicide();
        }
        yield break;
    }
}
