/*
 * An enemy with two damage-point children whose parentOffset values it swaps each turn. Each turn
 * also advances the visual by a quarter turn, and SpinCor animates that turn over half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sickler : Tz3Enemy {
    [SerializeField]
    private GameObject damageOrg;

    [SerializeField]
    private Transform visual;

    private Tz3Enemy child1;
    private Tz3Enemy child2;

    void Start() {
        // Children are placed with a linear index that has a stride of 9 on y. Both are added to
        // children so they are tracked with this enemy.
        child1 = Tz3EnemyManager.Summon(x + y * 9 + 9 + 10, damageOrg);
        child1.parentOffset = 19;
        children.Add(child1);
        child2 = Tz3EnemyManager.Summon(x + y * 9 - 9 + 10, damageOrg);
        child2.parentOffset = 1;
        children.Add(child2);
    }

    private IEnumerator SpinCor() {
        float ratio = 0f;
        while (ratio < 1f) {
            // The angle eases out from the previous quarter turn. At ratio 0 it is (t-1)*90, and
            // it approaches t*90 as ratio nears 1.
            visual.localEulerAngles = Vector3.forward * (t * 90 - 90f * (1f - ratio) * (1f - ratio));
            yield return null;
            ratio += Time.deltaTime / 0.5f;
        }
        // The angle is snapped to the exact end, because the loop stops with ratio at or just past
        // 1.
        visual.localEulerAngles = Vector3.forward * t * 90;
    }

    private int t;

    protected override IEnumerator TurnWork() {
        t++;
        StartCoroutine(SpinCor());
        // Odd turns use offsets 9 and 11, and even turns use 1 and 19.
        if (t % 2 == 1) {
            child1.parentOffset = 9;
            child2.parentOffset = 11;
        } else {
            child1.parentOffset = 1;
            child2.parentOffset = 19;
        }
        yield break;
    }
}
