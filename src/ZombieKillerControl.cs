/*
 * Deactivates the whole root object of anything entering its trigger.
 */
using UnityEngine;

public class ZombieKillerControl : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        other.transform.root.gameObject.SetActive(false);
    }

}
