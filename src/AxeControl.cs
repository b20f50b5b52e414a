/*
 * Moves a thrown axe forward while spinning it and sinking it further each frame until it strikes
 * something. On trigger entry it plays a sound and stops on anything not tagged zombie. Against a
 * zombie it spawns a hit effect facing the player, sticks into the collider named bel2, and passes
 * damage to the root ZombieControl.
 */
using UnityEngine;

public class AxeControl : MonoBehaviour {

    private bool isHit = false;

    private Transform trans;

    public Transform axe;

    private PlayerControl pControl;

    private bool isStopMove = false;
    public AudioSource audioSrc;
    /// <summary>
    /// Per-frame downward offset; it is added without a deltaTime factor, so the sink per frame
    /// eases slowly from 0 toward 5.
    /// </summary>
    private float downCoef = 0f;
  
	void Start () {
	  trans = transform;
      pControl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>();
	}
	
	
	void Update () {
      if (!isStopMove) {
          downCoef = Mathf.Lerp(downCoef, 5f, 0.02f * Time.deltaTime);
          trans.Translate(Vector3.forward * 40f * Time.deltaTime + Vector3.down * downCoef);
          axe.Rotate(Vector3.right, -500f * Time.deltaTime, Space.Self);
      }
	}


    void OnTriggerEnter(Collider other){
       
    if (!isHit) {        
        audioSrc.Play();
        if (!other.tag.Equals("zombie")) {
            isHit = true;
            isStopMove = true;
            return;
        }
        if (Vector3.Distance(pControl.transform.position, other.transform.position) < 3f) {
            pControl.screenBloodPs.Emit(1);
        }
        GameObject damage2Ps = (GameObject)Instantiate(pControl.damage2PsPrefab,trans.position,Quaternion.LookRotation(pControl.transform.position - trans.position));
        // Other zombie colliders leave isHit false, so the axe keeps flying and can damage further
        // zombies.
        if (other.name.Equals("bel2"))
        {
            isHit = true;
            isStopMove = true;            
            damage2Ps.transform.parent = other.transform;
            transform.parent = other.transform;
            axe.localRotation = Quaternion.Euler(Vector3.right * -60f + Vector3.up * 180f); 
            
        }
        
        if(other.transform.root.GetComponent<ZombieControl>()){
            other.transform.root.GetComponent<ZombieControl>().damageControl(trans.position,other.name,1f,true);
        }
    }
    }
}
