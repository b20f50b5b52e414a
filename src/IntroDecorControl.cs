/*
 * Makes a light flicker: every 0.025 to 0.1 seconds it picks a new target intensity between 3 and
 * 6.5, and each frame it eases the intensity toward that target at a rate of 20 per second.
 */
using UnityEngine;

public class IntroDecorControl : MonoBehaviour {
	
	public Light light;
	private float count;
	private float lightTimeOut=0.1f;
	private float targetIntensity=6f;
	
	// Update is called once per frame
	void Update () {
		count += Time.deltaTime;
		if(count>=lightTimeOut)
		{
			count = 0;
			lightTimeOut = Random.Range(0.025f, 0.1f);
			targetIntensity = Random.Range(3f, 6.5f);
		}
		light.intensity = Mathf.Lerp(light.intensity, targetIntensity, 20f * Time.deltaTime);
	}
}
