/*
 * OD routine: a red fade, then after a further 0.4 seconds it calls Tz3MainSystem.Ombre.
 */
using UnityEngine;
using System.Collections;

public class Tz3Ancie : Tz3Player {
    public override IEnumerator OD() {
        yield return new WaitForSeconds(0.4f);
        Tz3CameraWork.Fader(new Color(1f, 0f, 0f, 1f), 0.3f);
        yield return new WaitForSeconds(0.4f);
        Tz3MainSystem.Ombre();
    }
}
