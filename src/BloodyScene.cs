/*
 * Each turn this enemy blinks, then summons the blood prefab twice at the same index and moves
 * each one after it appears.
 */
using UnityEngine;
using System.Collections;

public class BloodyScene : Tz3Enemy {
    [SerializeField]
    private GameObject blood;

    protected override IEnumerator TurnWork() {
        yield return StartCoroutine(BlinkWork());
        Tz3Enemy e = Tz3EnemyManager.Summon(x + y * 9 + 9, blood);
        Tz3EnemyManager.CallEnemyMove(e, false);
        e = Tz3EnemyManager.Summon(x + y * 9 + 9, blood);
        Tz3EnemyManager.CallEnemyMove(e, false);
    }
}
