using UnityEngine;

/// <summary>
/// Flickers a light: it stays on for a random 0.05 to 5 seconds (2 seconds the first time) and off
/// for 0.045 seconds, with intensity easing toward 8 or 0.
/// </summary>
public class SpotLightEffect : MonoBehaviour {
	public Light light;
	
	float shiftCount;
	
	bool isLightOn = true;
	float maxShiftCount = 2f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isLightOn)
		{
			// At 50 per second the lerp factor reaches 1 once a frame lasts 0.02 seconds or more,
			// so on slower frames the intensity jumps straight to its target.
			light.intensity = Mathf.Lerp(light.intensity, 8f, 50f*Time.deltaTime);
		}
		else
		{
			light.intensity = Mathf.Lerp(light.intensity, 0f, 50f*Time.deltaTime);
		}
		
		
		shiftCount += Time.deltaTime;
		if(shiftCount >= maxShiftCount)
		{
			isLightOn = !isLightOn;
			shiftCount = 0;
			
			if(isLightOn)
			{
				maxShiftCount = Random.Range(0.05f, 5f);
			}
			else
			{
				maxShiftCount = 0.045f;
			}
		}
	}
}
