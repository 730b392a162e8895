/*
 * OD routine: a green fade and a 75% team heal split by PublicHeal, framed by two 0.4-second
 * waits.
 */
using UnityEngine;
using System.Collections;

public class Tz3Coco : Tz3Player {
    public override IEnumerator OD() {
        yield return new WaitForSeconds(0.4f);
        Tz3CameraWork.Fader(new Color(0f, 1f, 0f, 1f), 0.3f);
        Tz3PlayerManager.PublicHeal(0.75f);
        yield return new WaitForSeconds(0.4f);
    }
}
