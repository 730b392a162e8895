/*
 * Each turn this enemy blinks and calls Tz3EnemyManager.AllHeal with 0.25.
 */
using UnityEngine;
using System.Collections;

public class NatureScene : Tz3Enemy {
    private float heal = 0.25f;

    protected override IEnumerator TurnWork() {
        yield return StartCoroutine(BlinkWork());
        Tz3EnemyManager.AllHeal(heal);
        yield break;
    }

}
