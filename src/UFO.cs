/*
 * At start, this enemy summons two attacker children at indices 3 below and 3 above the same base,
 * and records their parent offsets.
 */
using UnityEngine;

public class UFO : Tz3Enemy {
    [SerializeField]
    private GameObject attacker;

    private Tz3Enemy child1;
    private Tz3Enemy child2;

    void Start() {
        child1 = Tz3EnemyManager.Summon(x + y * 9 + 9 + 2 - 3, attacker);
        child1.parentOffset = 8;
        children.Add(child1);
        child2 = Tz3EnemyManager.Summon(x + y * 9 + 9 + 2 + 3, attacker);
        child2.parentOffset = 14;
        children.Add(child2);
    }
}
