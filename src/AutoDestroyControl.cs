/*
 * Destroys its own game object destroyTime seconds after Awake, 5 by default.
 */
using UnityEngine;

public class AutoDestroyControl : MonoBehaviour {

	public float destroyTime = 5;	
	void Awake () {
		Destroy ( gameObject, destroyTime);
	}
}
