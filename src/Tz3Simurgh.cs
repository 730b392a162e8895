/*
 * OD routine: a red fade and one SimForce stack, which raises the damage cap until the next Phase.
 */
using UnityEngine;
using System.Collections;

public class Tz3Simurgh : Tz3Player {
    public override IEnumerator OD() {
        yield return new WaitForSeconds(0.4f);
        Tz3CameraWork.Fader(new Color(1f, 0f, 0f, 1f), 0.3f);
        Tz3PlayerManager.SimForce();
        yield return new WaitForSeconds(0.4f);
    }
}
