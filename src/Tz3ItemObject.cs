/*
 * Acts as a board item that is not an enemy: it does no work, and the first hit after birth clears
 * reports its kind to the player manager and removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tz3ItemObject : Tz3Enemy {
    [SerializeField] int kind;
    public override bool IsEnemy {
        get {
            return false;
        }
    }

    public override IEnumerator ProgressWork() {
        yield break;
    }

    public override bool Damage(int damage,int num,int flag,int dshield,bool silent,bool direct=false) {
        if (birth) return false;
        Sound2.PlaySE("fire5", true);
        Sound2.PlaySE("attack", true);
        defeatPoint = num;
        Tz3PlayerManager.ItemBreak(kind);
        Suicide();
        // Always false, so breaking an item never sets stun in AttackEnemies.
        return false;
    }
}
