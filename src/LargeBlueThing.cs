/*
 * Each turn this enemy blinks, then summons the blue prefab one index past a base built from x and
 * y, and moves it.
 */
using UnityEngine;
using System.Collections;

public class LargeBlueThing : Tz3Enemy {
    private int count;

    [SerializeField]
    private GameObject blue;

    protected override IEnumerator TurnWork() {
        count++;
        // count % 1 is always 0, so this branch runs on every turn.
        if (count % 1 == 0) {
            yield return StartCoroutine(BlinkWork());
            Tz3Enemy e = Tz3EnemyManager.Summon(x + y * 9 + 9 + 1, blue);
            Tz3EnemyManager.CallEnemyMove(e, false);
        }
    }
}
