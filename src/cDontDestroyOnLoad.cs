/*
 * Keeps this GameObject and its children alive across scene loads.
 */
using UnityEngine;

public class cDontDestroyOnLoad : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
