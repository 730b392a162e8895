/*
 * This enemy removes itself as soon as its progress, turn or reaction routine runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class erd : Tz3Enemy {
    public override IEnumerator ProgressWork() {
        Suicide();
        yield break;
    }

    protected override IEnumerator TurnWork() {
        Suicide();
        yield break;
    }

    protected override IEnumerator ReactionWork() {
        Suicide();
        yield break;
    }
}
