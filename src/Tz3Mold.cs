/*
 * OD routine: a cyan fade, then one single-point attacker per frame for 120 frames, then a final
 * 0.4-second wait.
 */
using UnityEngine;
using System.Collections;

public class Tz3Mold : Tz3Player {
    public override IEnumerator OD() {
        yield return new WaitForSeconds(0.4f);
        Tz3CameraWork.Fader(new Color(0f, 1f, 1f, 1f), 0.3f);
        int i = 0;
        while (i < 120) {
            Pts[] ptt = new Pts[1];
            ptt [0] = new Pts(0, 0, 0f);
            // The cell runs from 0 to 80 and the value from 16 to 31, because Random.Range with
            // ints excludes its upper bound.
            Tz3EnemyManager.AttackerCall(Random.Range(0, 81), new Tz3Attacker(ptt, Random.Range(0, 16) + 16, 2));
            yield return null;
            i++;
        }
        yield return new WaitForSeconds(0.4f);
    }
}
