/*
 * Fades a lens mesh in as this object's rotation lines up with the rotation of the Player-tagged
 * object, writing the result each frame as the alpha of the material's _TintColor.
 */
using UnityEngine;

public class LensEffectControl : MonoBehaviour {

	private Transform camTrans;
	public Transform lensMesh;
	
	private float zRot;
	private float oldM;
	
	private float alphaCoef;
	private Transform trans;
	
	private Renderer lensRenderer;
	
	// Use this for initialization
	void Start () {
		lensRenderer = lensMesh.GetComponent<Renderer>();
		trans = transform;
		camTrans = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	// Update is called once per frame
	void Update () {
		Quaternion camRotation = Quaternion.Euler(camTrans.eulerAngles);
		Quaternion lensRotation = Quaternion.Euler(trans.eulerAngles);
		
		// m is 1 when the two rotations match and falls as they diverge. The alpha maps m from
		// 0.85..1 onto 0..1, so m = 0.925 gives 0.075 × 6.67 = 0.5, and any m below 0.85 gives 0.
		float m = Mathf.Abs(Quaternion.Dot(camRotation, lensRotation));
		
		float high = 1f/(1f-0.85f);
		alphaCoef = Mathf.Max(0, (m-0.85f)*high);
		
		
		if(Mathf.Abs(m-oldM) > 0.0f)
		{
			zRot += m*25f*Time.deltaTime;
		}
		oldM = m;
		// Reading Renderer.material gives this renderer its own material instance, so other meshes
		// that share the material keep their tint.
		lensRenderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, alphaCoef));
	}
}
