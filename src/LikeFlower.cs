/*
 * This enemy blinks and calls Tz3EnemyManager.AllHeal with 0.05 on both its progress step and its
 * turn.
 */
using UnityEngine;
using System.Collections;

public class LikeFlower : Tz3Enemy {
    private float heal = 0.05f;

    public override IEnumerator ProgressWork() {
        yield return StartCoroutine(BlinkWork());
        Tz3EnemyManager.AllHeal(heal);
    }

    protected override IEnumerator TurnWork() {
        yield return StartCoroutine(BlinkWork());
        Tz3EnemyManager.AllHeal(heal);
    }
}
