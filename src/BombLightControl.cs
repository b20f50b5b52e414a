using UnityEngine;

public class BombLightControl : MonoBehaviour {

    public Light bombLight;

	// Update is called once per frame
	void Update () {
        // This is an exponential fade: intensity approaches zero each frame but never quite
        // reaches it.
        bombLight.intensity = Mathf.Lerp(bombLight.intensity, 0f, 6f * Time.deltaTime);
	}

}
