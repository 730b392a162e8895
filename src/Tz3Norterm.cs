/*
 * OD routine: a green fade, a 37.5% team heal, and one NorPlus stack that reduces incoming damage
 * until the next Phase.
 */
using UnityEngine;
using System.Collections;

public class Tz3Norterm : Tz3Player {
    public override IEnumerator OD() {
        yield return new WaitForSeconds(0.4f);
        Tz3CameraWork.Fader(new Color(0f, 1f, 0f, 1f), 0.3f);
        Tz3PlayerManager.PublicHeal(0.375f);
        Tz3PlayerManager.NorPlus();
        yield return new WaitForSeconds(0.4f);
    }
}
