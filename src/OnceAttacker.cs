/*
 * A component whose Start and Update are both empty, so it has no behaviour.
 */
using UnityEngine;

public class OnceAttacker : MonoBehaviour {
    void Start() {
    }

    void Update() {

    }
}
