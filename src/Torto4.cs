/*
 * At start, this enemy's material gets an orange _Color and a _Double value of 1.5.
 */
using UnityEngine;

public class Torto4 : Tz3Enemy {
    [SerializeField]
    private MeshRenderer rend;

    void Start() {

        rend.material.SetFloat("_Double", 1.5f);
        rend.material.SetColor("_Color", new Color(1f, 0.6f, 0.2f, 0.9f));
    }
}
