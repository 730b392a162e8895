/*
 * OD routine: a yellow fade, then a copy of the forward unit's first myObj entry is inserted as an
 * enemy with the arguments 40 and true.
 */
using UnityEngine;
using System.Collections;

public class Tz3Lycorita : Tz3Player {
    public override IEnumerator OD() {
        yield return new WaitForSeconds(0.4f);
        Tz3CameraWork.Fader(new Color(1f, 1f, 0f, 1f), 0.3f);
        Tz3EnemyManager.InsertEnemy(Instantiate(Tz3PlayerManager.Forward.DemandMyObj()), 40, true);
        yield return new WaitForSeconds(0.4f);
    }
}
