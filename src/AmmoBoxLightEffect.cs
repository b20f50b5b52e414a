using UnityEngine;

public class AmmoBoxLightEffect : MonoBehaviour {

	public Transform light;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// 500 degrees per second around world up, whatever the parent's rotation.
		light.Rotate(Vector3.up, 500f * Time.deltaTime, Space.World);
	}
}
