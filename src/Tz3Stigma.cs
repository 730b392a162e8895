/*
 * OD routine: a red fade and a stigma mirror that returns the next hit on the player threefold to
 * its source.
 */
using UnityEngine;
using System.Collections;

public class Tz3Stigma : Tz3Player {
    public override IEnumerator OD() {
        yield return new WaitForSeconds(0.4f);
        Tz3CameraWork.Fader(new Color(1f, 0f, 0f, 1f), 0.3f);
        Tz3PlayerManager.StigMirror = true;
        yield return new WaitForSeconds(0.4f);
    }
}
