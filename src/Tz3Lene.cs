/*
 * OD routine: a red fade and Tz3EnemyManager.AttackerCallAll(40, 8), framed by two 0.4-second
 * waits.
 */
using UnityEngine;
using System.Collections;

public class Tz3Lene : Tz3Player {
    public override IEnumerator OD() {
        yield return new WaitForSeconds(0.4f);
        Tz3CameraWork.Fader(new Color(1f, 0f, 0f, 1f), 0.3f);
        Tz3EnemyManager.AttackerCallAll(40, 8);
        yield return new WaitForSeconds(0.4f);
    }
}
