/*
 * This enemy switches between an attack mode, which moves and hits the player on each progress
 * step, and a defense mode with a 16 shield that counters hits with double damage. tomode holds
 * the requested mode, and ChangeMode applies it only when it differs from defmode.
 */
using UnityEngine;
using System.Collections;

public class Voltam : Tz3Enemy {
    [SerializeField]
    private Texture2D def;

    [SerializeField]
    private Texture2D atk;

    [SerializeField]
    private MeshRenderer rend;

    private bool defmode;
    private bool tomode;

    void Start() {
        rend.material.SetFloat("_Double", 2f);
        rend.material.SetColor("_Color", new Color(1f, 0.5f, 0.5f, 1f));
        rend.material.SetTexture("_MainTex", atk);
        // defmode starts false, so when tomode is false ChangeMode does nothing and the attack
        // look set above stays.
        tomode = Random.Range(0, 2) == 0;
        ChangeMode();
    }

    private void ChangeMode() {
        if (defmode == tomode) {
            return;
        }
        defmode = tomode;
        if (defmode) {
            chargeMax = 0f;
            charge = 0f;
            SetShield2(16);
            moveStyle = MoveStyle.None;
            chargeMax = 1f;
            rend.material.SetColor("_Color", new Color(0.4f, 0.7f, 1f, 1f));
            rend.material.SetTexture("_MainTex", def);
        } else {
            SetShield2(0);
            moveStyle = MoveStyle.Turn;
            rend.material.SetColor("_Color", new Color(1f, 0.5f, 0.5f, 1f));
            rend.material.SetTexture("_MainTex", atk);
            chargeMax = 8f;
        }
    }

    public override IEnumerator ProgressWork() {
        if (defmode) {
            // In defense there is one chance in three per progress step to switch back to attack.
            if (Random.Range(0, 3) == 0) {
                tomode = false;
                ChangeMode();
            }
        } else {
            Tz3PlayerManager.CallPlayerDamage(this, Attack);
        }
        yield break;
    }

    protected override IEnumerator TurnWork() {
        // Defense never outlasts a turn, and with one nokori left the mode is forced to attack.
        if (defmode) {
            tomode = false;
        }
        if (Tz3EnemyManager.nokori == 1) {
            tomode = false;
        }
        ChangeMode();
        yield break;
    }

    protected override IEnumerator ReactionWork() {
        if (defmode) {
            yield return StartCoroutine(BlinkWork());
            Tz3PlayerManager.CallPlayerDamage(this, Attack * 2);
        } else {
            // Being hit in attack mode requests defense, which the next ChangeMode call applies.
            tomode = true;
        }
        yield break;
    }
}
