/*
 * Drives a launcher projectile that flies forward, sinking further each frame, then detonates on
 * its first trigger contact. It spawns explosion and hit effects facing the player and splashes
 * screen blood when the hit is within 3 units of the player. It then calls destroyWithBomb on
 * every zombie-layer collider's root ZombieControl within 15 units that is not dead, hides the
 * projectile and shakes the camera.
 */
using UnityEngine;

public class Gun07BulletControl : MonoBehaviour {

    private bool isHit = false;

    private Transform trans;

    public Transform bullet;

    private PlayerControl pControl;

    private bool isStopMove = false;
    public AudioSource audioSrc;
    private float downCoef = 0f;
  
	void Start () {
	  trans = transform;
      pControl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>();
	}
	
	
	void Update () {
      if (!isStopMove) {
          // Eases toward 2, a lower cap than the axe's 5, and the offset is applied per frame.
          downCoef = Mathf.Lerp(downCoef, 2f, 0.02f * Time.deltaTime);
          trans.Translate(Vector3.forward * 40f * Time.deltaTime + Vector3.down * downCoef);     
      }
	}


    void OnTriggerEnter(Collider other){
       
    if (!isHit) {        
        audioSrc.Play();
        Instantiate(pControl.explosionPs,trans.position,Quaternion.LookRotation(pControl.transform.position - trans.position));        
        if (Vector3.Distance(pControl.transform.position, other.transform.position) < 3f) {
            pControl.screenBloodPs.Emit(1);
        }
        GameObject damage2Ps = (GameObject)Instantiate(pControl.damage2PsPrefab, trans.position, Quaternion.LookRotation(pControl.transform.position - trans.position));
        
            isHit = true;
            isStopMove = true;
            damage2Ps.transform.parent = other.transform;
            bullet.localRotation = Quaternion.Euler(Vector3.right * -60f + Vector3.up * 180f); 
            Collider[] cols =       
            Physics.OverlapSphere(other.transform.position, 15, 1 << LayerMask.NameToLayer("zombie"));
            foreach (Collider c in cols) {
                ZombieControl zc = c.transform.root.GetComponent<ZombieControl>();
                if (!zc.isDeath)
                {                    
                    zc.destroyWithBomb();
                }
            }
            bullet.gameObject.SetActive(false);
            PlayerCameraControl.crashFactor = 0.25f;
        
    }
}
}
