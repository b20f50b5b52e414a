/*
 * Controls one zombie's movement, attack, hurt and death by setting Animator parameters. init
 * resets all state for each new life and must run before the zombie updates, because it sets the
 * road marker and the player reference. Each frame Update turns the zombie toward its current
 * target and clears one-shot die and eat flags. A caller passes the player position to AIUpdate,
 * which handles attacks, an optional switch to running, and stopping at obstacles;
 * getCurrentTarget moves the zombie along the road markers. Damage, bomb and kill calls set the
 * death state, and some of them add to killCount.
 */
using UnityEngine;

public class ZombieControl : MonoBehaviour {
	
	private Transform trans;
	public RoadMarker currentRoadMarker;
	public RoadMarkerGroup currentRoadMarkerGroup;
	
	private Vector3 tempVector = Vector3.zero;
	private Vector3 currentTarget = Vector3.zero;
	
	private Animator anim;
	private float shiftPos;
	private PlayerControl playerControl;
	
	public Transform headBloodPoint;
	public Transform armLeftBoodPoint;
	public Transform armRightBoodPoint;
	public Transform belBoodPoint;
	
	public GameObject headObj;
	public GameObject armLeftObj;
	public GameObject armRightObj;
	public GameObject belObj;
	
	
	//STATES
	private int dieLeftStateHash;
	private int dieRightStateHash;
	private int dieMiddleStateHash;
	private int dieSmallFrontStateHash;
	private int dieSmallBackStateHash;
	private int eatStateHash;
	
	public bool isDeath;
	private float health=1;
	
	private bool isRunChecked;
	private bool isAttackSoundPlayed;
	private AudioSource attackAudioSrc;
	public AudioClip bloodSplatingClip;
	
	private int layerMask=0;
	
	
	void Start () {
		
		// A bit mask of three layers; the forward raycast in AIUpdate only hits colliders on these
		// layers.
		layerMask = ( 1 << LayerMask.NameToLayer("zombie")) +
					( 1 << LayerMask.NameToLayer("barrier")) +
					( 1 << LayerMask.NameToLayer("midDistanceObj"));
		
		
		attackAudioSrc = GetComponent<AudioSource>();
		trans = transform;
		anim = GetComponent<Animator>();
		anim.SetInteger("WalkId", Random.Range(0,5));
		
		dieLeftStateHash = Animator.StringToHash("BaseLayer.DieState.dieLeft");
		dieRightStateHash = Animator.StringToHash("BaseLayer.DieState.dieRight");
		dieMiddleStateHash = Animator.StringToHash("BaseLayer.DieState.dieMiddle");
		dieSmallFrontStateHash = Animator.StringToHash("BaseLayer.DieState.dieSmallFront");
		dieSmallBackStateHash = Animator.StringToHash("BaseLayer.DieState.dieSmallBack");
		eatStateHash = Animator.StringToHash("BaseLayer.eat");
	}
	
	void Update () {
		rotateToTarget();
		animControl();
	}
	
	/// <summary>
	/// The null checks cover a call before Start has run, for example right after instantiation,
	/// when the cached components are still unset. Each call restores health, body parts and
	/// animator flags, then chooses idle with a 1-in-5 chance or walk otherwise. shiftPos is the
	/// sideways offset from the marker line.
	/// </summary>
	public void init(RoadMarker roadMarker, float sp)
	{
		isAttackSoundPlayed=false;
		if(attackAudioSrc)
		{
			attackAudioSrc.Stop();
		}
		
		if(!playerControl)
		{
			playerControl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>();
		}
		health = 1;
		isDeath = false;
		isRunChecked = false;
		headObj.SetActive(true);
		armLeftObj.SetActive(true);
		armRightObj.SetActive(true);
		belObj.SetActive(true);
		shiftPos = sp;
		if(anim)
		{
			anim.SetBool("IsDamage", false);
			anim.SetBool("IsDie", false);
			anim.SetBool("IsAttack", false);
			anim.SetBool("IsRun", false);
			anim.SetBool("IsWalk", false);
			anim.SetBool("IsEat", false);
			if(Random.Range(0,5)==0)
			{
				anim.SetBool("IsIdle", true);
				anim.SetInteger("IdleId", Random.Range(0,5));
			}
			else
			{
				anim.SetBool("IsWalk", true);
				anim.SetInteger("WalkId", Random.Range(0,5));
			}
		}
		
		if(!trans)
		{
			trans = transform;
		}
		
		currentRoadMarker = roadMarker;
		currentRoadMarkerGroup = currentRoadMarker.GetComponentInParent<RoadMarkerGroup>();
		currentTarget = getCurrentTarget();
	}
	
	
	void rotateToTarget()
	{
		if(!isDeath)
		{
			tempVector.x = currentTarget.x;
			tempVector.y = trans.position.y;
			tempVector.z = currentTarget.z;
			Vector3 relative = trans.InverseTransformPoint(tempVector);
			// relative.x / magnitude is the sideways share of the direction to the target, from -1
			// to 1. Times 5 gives up to 5 degrees per Update call, so a target straight to the
			// right turns the zombie 5 degrees and a target straight ahead turns it 0. The step
			// does not scale with deltaTime, so turn speed follows frame rate.
			float angle =(relative.x/relative.magnitude)*5f;
			trans.Rotate(0f, angle, 0f, Space.World);
		}
	}
	
	public void AIUpdate(Vector3 playerPos)
	{
		// The distance uses the full 3D position because y is zeroed only after this call; while
		// dead or when the player is not LIVE, the 9999 return keeps the run check from firing.
		float dist = attackControl(playerPos);
		playerPos.y = 0;
		currentTarget = getCurrentTarget();
		
		// The run check fires at most once per init. Within 30 units the zombie has a 1-in-3
		// chance to run, and only when the player is almost straight ahead (sideways share under
		// 0.025).
		if( dist < 30 && !isRunChecked)
		{
			isRunChecked=true;
			if(Random.Range(0,3)==0)
			{
				Vector3 relative = trans.InverseTransformPoint(playerPos);
				float angle = relative.x/relative.magnitude;
				if(Mathf.Abs(angle) < 0.025f)
				{
					anim.SetInteger("RunId", Random.Range(0,2));
					anim.SetBool("IsWalk", false);
					anim.SetBool("IsIdle", false);
					anim.SetBool("IsRun", true);
				}
			}
		}
		
		RaycastHit hit;
		// A ray 2 units long from 0.3 above the zombie's origin; any hit on the masked layers
		// stops the zombie into idle with a random IdleId.
		if (Physics.Raycast(trans.position+(Vector3.up*0.3f), trans.TransformDirection(Vector3.forward), out hit, 2f, layerMask))
		{
			anim.SetInteger("IdleId", Random.Range(0,5));
			anim.SetBool("IsWalk", false);
			anim.SetBool("IsRun", false);
			anim.SetBool("IsIdle", true);
		}
	}
	
	bool attack;
	/// <summary>
	/// Returns 9999 when dead or the player is not LIVE, so callers treat the player as far away. Within 9
	/// units IsAttack is set on every call, but the sound plays once per init.
	/// </summary>
	float attackControl(Vector3 playerPos)
	{
		if(isDeath || PlayerCameraControl.currentState != PlayerCameraControl.State.LIVE)
			return 9999;
		
		float dist = Vector3.Distance(trans.position, playerPos);
		
		if( dist < 9f)
		{
			// On a coin flip it alternates AttackId between 0 and 2 using the persistent attack
			// field. Otherwise, when the player is off to one side, it sets AttackId to -1 (left)
			// or 1 (right).
			if(Random.Range(0, 2)==0)
			{
				attack = !attack;
				anim.SetInteger( "AttackId", attack?0:2 );
			}
			else
			{
				Vector3 relative = trans.InverseTransformPoint(playerPos);
				float angle = relative.x/relative.magnitude;
				if(Mathf.Abs(angle) > 0.009f)
				{
					anim.SetInteger("AttackId", (int)Mathf.Sign(angle) );
				}
			}
			
			anim.SetBool("IsAttack", true);
			
			if(!isAttackSoundPlayed)
			{
				isAttackSoundPlayed = true;
				attackAudioSrc.Play();
			}
		}
		
		return dist;
	}
	
	
	Vector3 getCurrentTarget()
	{
		Transform markerTransform = currentRoadMarker.getTransform();
		// The target is the marker position pushed shiftPos along the marker's local right axis,
		// with y pinned to 1.65.
		Vector3 currentTarget = markerTransform.position+markerTransform.TransformDirection(Vector3.right*shiftPos);
		currentTarget.y = 1.65f;
		
		// Within 2 units the zombie moves on to another marker. It takes the first connected
		// marker when the roll is 0 (1 in 3) or the marker has index 0, as long as any connections
		// exist. Otherwise it steps to the previous index in its group and wraps from 0 to
		// markerCount-1; for example, index 5 goes to 4. Because this changes currentRoadMarker,
		// each call can advance the route.
		if( Vector3.Distance(trans.position, currentTarget)<=2f)
		{
			int roadId = Random.Range(0,3);
			if(
				( roadId == 0 || currentRoadMarker.index == 0 ) &&
				currentRoadMarker.connectedMarkers.Length>0
				)
			{
				currentRoadMarker = currentRoadMarker.connectedMarkers[0].GetComponent<RoadMarker>();
				currentRoadMarkerGroup = currentRoadMarker.GetComponentInParent<RoadMarkerGroup>();
			}
			else
			{
				if(currentRoadMarker.index == 0)
				{
					currentRoadMarker = currentRoadMarkerGroup.roadMarkers[currentRoadMarkerGroup.markerCount-1];
				}
				else
				{
					currentRoadMarker = currentRoadMarkerGroup.roadMarkers[currentRoadMarker.index-1];
				}
			}
			// y is not pinned here; rotateToTarget ignores y, and the next call pins it again.
			currentTarget = currentRoadMarker.getTransform().position+currentRoadMarker.getTransform().TransformDirection(Vector3.right*shiftPos);
		}
		return currentTarget;
	}
	
	
	void animControl()
	{
		// The next-state info is only filled in during a transition. Clearing IsDie and IsEat once
		// a transition into a die or eat state has started makes them act as one-shot triggers.
		AnimatorStateInfo info = anim.GetNextAnimatorStateInfo(0);
		if(
			info.fullPathHash==dieLeftStateHash||
			info.fullPathHash==dieRightStateHash||
			info.fullPathHash==dieMiddleStateHash||
			info.fullPathHash==dieSmallFrontStateHash||
			info.fullPathHash==dieSmallBackStateHash||
			info.fullPathHash==eatStateHash
			)
		{
			anim.SetBool("IsDie", false);
			anim.SetBool("IsEat", false);
		}
	}
			
	public void damageControl(Vector3 damagePos, string name, float damage, bool isStrongBullet)
	{
		//this is after zombie shot and before return (zombie is not die)
		anim.SetBool("IsAttack", false);
		
		// Health starts at 1 and never drops below 0: hits of 0.4 leave 0.6, then 0.2, then 0.
		// IsAttack and health change even for an already dead zombie, before the early return.
		health = Mathf.Max(0, health - damage );
		if(isStrongBullet)
		{
			// A strong bullet that hits the part named "bas" while the head is still active kills
			// at once.
			if(headObj.activeSelf && name.Equals("bas"))
			{
				health = 0;
			}
			else if(armLeftObj.activeSelf && name.Equals("kol1_L"))
			{
			}
			else if(armRightObj.activeSelf && name.Equals("kol1_R"))
			{
			}
		}
	
		if(isDeath)
			return;
		
		//damagePos in local coordinates
		Vector3 relative = trans.InverseTransformPoint(damagePos);
		//x is x position of damagePos in local coordinates of zombie
		float relativeX = relative.x/relative.magnitude;
		
		float damagePosY = damagePos.y;
		
		if(health>0)
		{
			CancelInvoke("cancelDamage");
			int damageId=0;
			// Hits above world height 1.1 pick DamageId 1 on the left, 2 on the right, or 3 when
			// nearly centred (sideways share of 0.01 or less). Lower hits use 0.
			if(damagePosY > 1.1f)
			{
				if(Mathf.Abs(relativeX) > 0.01f)
				{
					if( relativeX <= 0f )
					{
						damageId = 1;
					}
					else
					{
						damageId = 2;
					}
				}
				else
				{
					damageId = 3; 
				}
			}
			else
			{
				damageId=0;
			}
			
			anim.SetInteger("DamageId", damageId);
			anim.SetBool("IsDamage", true);
			
			// Cancelling the pending call first means repeated hits restart the 0.2-second window,
			// so IsDamage stays true until 0.2 seconds after the last hit.
			Invoke("cancelDamage", 0.2f);
		}
		else
		{
			int dieId=0;
			//if death is from front
			if(headObj.activeSelf)
			{
				// With the head present, a death from the left uses DieId 0, from the right 2, and
				// from the centre 1 for strong bullets or 4 otherwise. Without the head, it picks
				// 3 or 1 with even odds.
				if(Mathf.Abs(relativeX) > 0.01f)
				{
					if( relativeX <= 0f )
					{
						dieId = 0;
					}
					else
					{
						dieId = 2;
					}
				}
				else
				{
					if(isStrongBullet)
					{
						dieId = 1;
					}
					else
					{
						dieId = 4; 
					}
				}
			}
			//if death is from back
			else
			{
				dieId = Random.Range(0,2)==0?3:1;
			}
			anim.SetInteger("DieId", dieId);
			anim.SetBool("IsDie", true);
			attackAudioSrc.PlayOneShot(bloodSplatingClip);
			isDeath=true;
			// Only this path adds to killCount and, when social features are on, to the
			// achievements, with an extra one when gun id 0 is in use.
			GameIstatistics.killCount+=1;
			
			if(GameData.isSocialEnabled)
			{
				PlayGameServices.incrementAchievement("ACHIEVEMENT_ONE_KILL_ID_PLACEHOLDER", 1);

				if(GameData.currentGunId==0)
				{
					PlayGameServices.incrementAchievement("ACHIEVEMENT_PISTOL_KILLS_ID_PLACEHOLDER", 1);
				}
			}
		}
	}
	
	/// <summary>
	/// Kills without checking isDeath and without adding to killCount, hides all four body parts
	/// and plays DieId 3. It uses playerControl, which init sets.
	/// </summary>
	public void destroyWithBomb()
	{
		isDeath=true;
		headObj.SetActive(false);
		armLeftObj.SetActive(false);
		armRightObj.SetActive(false);
		belObj.SetActive(false);
		
		anim.SetInteger("DieId", 3);
		anim.SetBool("IsDie", true);
		
		// The blood effect from the player's prefab spawns 1 unit below the head point and is
		// parented to it, so it moves with the falling body.
		GameObject dieBloods = (GameObject)Instantiate(playerControl.dieHeadPsPrefab, headBloodPoint.position-Vector3.up, Quaternion.Euler(0f,0f,0f));
		dieBloods.transform.parent = headBloodPoint;
		dieBloods.transform.localRotation = Quaternion.Euler(0f,0f,0f);
	}
	
	
	
	public void killControl()
	{
		if(!isDeath)
		{
			// A living zombie is parented to the player for 0.1 seconds, so it moves with the
			// player during that time, then detached by removeFromParent. It dies with DieId 1 and
			// does not add to killCount.
			trans.parent = playerControl.transform;
			Invoke ("removeFromParent", 0.1f);
			
			anim.SetBool("IsAttack", false);
			
			health = 0;
			anim.SetInteger("DieId", 1);
			anim.SetBool("IsDie", true);
			isDeath=true;
		}
	}
	public void removeFromParent()
	{
		trans.parent = null;
	}
	
	public void cancelDamage()
	{
		anim.SetBool("IsDamage", false);
	}
	
	
	/// <summary>
	/// Stops walking, running and attacking; animControl clears IsEat once the transition into the
	/// eat state begins.
	/// </summary>
	public void eat()
	{
		anim.SetBool("IsWalk", false);
		anim.SetBool("IsAttack", false);
		anim.SetBool("IsRun", false);
		anim.SetBool("IsEat", true);
	}
}
