using UnityEngine;
using System.Collections;

public class Tz3Whater : Tz3Player {
    public override IEnumerator OD() {
        yield return new WaitForSeconds(0.4f);
        Tz3CameraWork.Fader(new Color(1f, 0f, 0f, 1f), 0.3f);
        // The manager resets this count at every phase.
        Tz3PlayerManager.WhaterBoost++;
        yield return new WaitForSeconds(0.4f);
    }
}
