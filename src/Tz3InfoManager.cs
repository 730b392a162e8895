/*
 * Shows damage, hit and chain counts as popping text. Each setter shows its text and sets its
 * scale to 0.15, or 0.125 for chains. Update then shrinks every scale by elapsed time down to a
 * floor of 0.1, and Reset hides all three.
 */
using UnityEngine;

public class Tz3InfoManager : MonoBehaviour {
    [SerializeField] TextMesh hitsText;
    [SerializeField] TextMesh chainsText;
    [SerializeField] TextMesh damageText;
    float damageRatio;
    float hitRatio;
    float chainRatio;


    public void Reset() {
        damageText.gameObject.SetActive(false);
        hitsText.gameObject.SetActive(false);
        chainsText.gameObject.SetActive(false);
    }

    public void SetDamage(int num) {
        damageRatio = 0.15f;

        damageText.gameObject.SetActive(true);

        damageText.text = num + "damage";
    }
    public void SetHit(int num) {
        hitRatio = 0.15f;

        hitsText.gameObject.SetActive(true);

        hitsText.text = num + "hits";
    }
    public void SetChain(int num) {
        chainRatio = 0.125f;

        chainsText.gameObject.SetActive(true);

        chainsText.text = num + "chains";

    }
    private void Update() {
        // For example, 0.15 reaches the 0.1 floor after 0.05 seconds.
        damageRatio = Mathf.Max(0.1f, damageRatio - Time.deltaTime);
        hitRatio = Mathf.Max(0.1f, hitRatio - Time.deltaTime);
        chainRatio = Mathf.Max(0.1f, chainRatio - Time.deltaTime);

        hitsText.transform.localScale = Vector3.one * hitRatio;
        damageText.transform.localScale = Vector3.one * damageRatio;
        chainsText.transform.localScale = Vector3.one * chainRatio;
    }

}
