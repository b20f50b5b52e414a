/*
 * Runs one weapon from pickup to discard as a three-stage animation state machine: LOAD plays the
 * load clip, RUN fires on input until the magazine is spent, and DROP plays the drop clip and
 * destroys the object. A shot either sphere-casts against the zombie layer once per bullet core,
 * schedules a thrown object, or does a wide sphere-cast that kills on contact. Clip names come
 * from the object's name without its prefab suffix plus a stage suffix. Statics isGunAvail and
 * dispBulletCount expose state to other scripts, and recoil tilts PlayerControl's first camera.
 */
using System;
using UnityEngine;
public class PlayerGunControl : MonoBehaviour
{
	private enum AnimType
	{
		LOAD,
		RUN,
		DROP
	}

	private string animName = "Gun04";

	private bool isLoadAnimStart;

	private bool isDropAnimStart;

	/// <summary>
	/// True from Start and every RUN frame; OnDestroy sets it false.
	/// </summary>
	public static bool isGunAvail = false;

	public float loadClipDelay = 0.1f;

	public float reloadClipDelay = 0.1f;

	/// <summary>
	/// Rounds before the weapon drops; extraBullet adds the same amount again when isMoreArmor is
	/// set.
	/// </summary>
	public int maxBulletCount = 20;

	/// <summary>
	/// Sphere-casts per shot; a shot uses up one round whatever this count.
	/// </summary>
	public int bulletCoreCount = 1;

	public float bulletDistance = 30f;

	public float bulletYShiftCoef = 0.1f;

	public float bulletXShiftCoef = 0.1f;

	public float damage = 1f;

	public bool isFireGun = true;

	public bool isRepeatFire;

	public bool isStrongBullet;

	public float throwDelay = 0.1f;

	private Animation anim;

	private Transform parentTrans;

	private PlayerControl pControl;

	private int zombielayerMask;

	public AudioClip fireClip;

	public AudioClip loadClip;

	public bool isReloadNeeded;

	public bool hasLastFire;

	private AudioSource audioSrc;

	private PlayerGunControl.AnimType animType;

	private int bulletCount;

	private int extraBullet;

	/// <summary>
	/// Minimum seconds between fire attempts; the counter starts at this value so the first press
	/// can fire at once.
	/// </summary>
	public float reFireDelay;

	private float reFireDelayCount;

	public ParticleSystem gunFirePs;

	public ParticleSystem bulletPs;

	private bool isRunAnimPlaying;

	public Transform hitPoint;

	public Transform throwPoint;

	public GameObject throwableGunPrefab;

	/// <summary>
	/// Only repeat-fire guns wait for it; see fire.
	/// </summary>
	public float fireDelay;

	private float fireDelayCount;

	public ParticleSystem screenBloodPs;

	/// <summary>
	/// Rounds left, for display; reset to full capacity by Start.
	/// </summary>
	public static int dispBulletCount;

	public bool isRebound = true;

	/// <summary>
	/// Camera pitch in degrees set on each shot, then eased back to 0 in Update.
	/// </summary>
	public float reboundValue = -1.5f;

	/// <summary>
	/// Phase of the touch found by isTouchToFire, so single-shot guns fire only when a touch
	/// begins.
	/// </summary>
	private TouchPhase touchPhase;

	private void Start()
	{
		this.audioSrc = base.GetComponent<AudioSource>();
		PlayerGunControl.isGunAvail = true;
		this.parentTrans = base.transform.root;
		this.pControl = this.parentTrans.GetComponent<PlayerControl>();
		this.animType = PlayerGunControl.AnimType.LOAD;
		// An object named XPrefab(Clone) gives X, and the clips XLoad, XRun, XFire, XLastFire and
		// XDrop.
		this.animName = base.name.Replace("Prefab(Clone)", string.Empty);
		this.anim = base.GetComponent<Animation>();
		this.reFireDelayCount = this.reFireDelay;
		// Bit mask for the layer named zombie, used by every sphere-cast.
		this.zombielayerMask = (1 << LayerMask.NameToLayer("zombie"));
		if (GameSelectionsControl.isMoreArmor)
		{
			this.extraBullet = this.maxBulletCount;
		}
		else
		{
			this.extraBullet = 0;
		}
		PlayerGunControl.dispBulletCount = this.maxBulletCount + this.extraBullet;
	}

	private void Update()
	{
		// Recoil eases back to level at rate 6 while playing.
		if (this.isRebound && GameStates.currentState == GameState.PLAY)
		{
			this.pControl.cameras[0].transform.localRotation = Quaternion.Slerp(this.pControl.cameras[0].transform.localRotation, Quaternion.Euler(Vector3.zero), 6f * Time.deltaTime);
		}
		switch (this.animType)
		{
		// Two-step handshake: the first idle frame starts Load, and the first idle frame after it
		// finishes moves to RUN.
		case PlayerGunControl.AnimType.LOAD:
			this.isDropAnimStart = false;
			if (!this.anim.isPlaying && !this.isLoadAnimStart)
			{
				this.isLoadAnimStart = true;
				this.anim.Play(this.animName + "Load");
				if (this.loadClip)
				{
					// The load sound is delayed by loadClipDelay to match the animation.
					base.Invoke("playLoadClip", this.loadClipDelay);
				}
			}
			else if (!this.anim.isPlaying && this.isLoadAnimStart)
			{
				this.isLoadAnimStart = false;
				this.animType = PlayerGunControl.AnimType.RUN;
			}
			break;
		case PlayerGunControl.AnimType.RUN:
			this.reFireDelayCount += Time.deltaTime;
			if (this.isFire())
			{
				this.fireDelayCount += Time.deltaTime;
				if (this.reFireDelayCount >= this.reFireDelay)
				{
					this.reFireDelayCount = 0f;
					if (this.anim.isPlaying && this.isRunAnimPlaying)
					{
						this.isRunAnimPlaying = false;
						this.anim.Stop();
					}
					this.fire();
					// Returns right after a shot, so the capacity check and Run animation wait
					// until the next frame.
					return;
				}
			}
			else
			{
				this.fireDelayCount = 0f;
			}
			// Once bulletCount reaches capacity, 20 of 20 with no extra, the gun moves to DROP.
			if (this.bulletCount >= this.maxBulletCount + this.extraBullet)
			{
				this.animType = PlayerGunControl.AnimType.DROP;
			}
			else if (!this.anim.isPlaying)
			{
				this.anim.Play(this.animName + "Run");
				this.isRunAnimPlaying = true;
			}
			PlayerGunControl.isGunAvail = true;
			break;
		case PlayerGunControl.AnimType.DROP:
			if (!this.anim.isPlaying && !this.isDropAnimStart)
			{
				this.isDropAnimStart = true;
				this.anim.Play(this.animName + "Drop");
			}
			else if (!this.anim.isPlaying && this.isDropAnimStart)
			{
				// Destroying the weapon triggers OnDestroy.
				UnityEngine.Object.Destroy(base.gameObject);
			}
			break;
		}
	}

	/// <summary>
	/// Clears availability and snaps away any recoil left when the weapon is removed.
	/// </summary>
	private void OnDestroy()
	{
		PlayerGunControl.isGunAvail = false;
		if (this.isRebound)
		{
			this.pControl.cameras[0].transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}

	/// <summary>
	/// Repeat-fire guns fire while Space or a fire touch is held; single-shot guns only on a Space
	/// press or a fire touch in its Began phase.
	/// </summary>
	private bool isFire()
	{
		bool isFiring = false;
		if (this.isRepeatFire)
		{
			isFiring = Input.GetKey(KeyCode.Space);
			if (!isFiring)
			{
				isFiring = this.isTouchToFire();
			}
		}
		else
		{
			isFiring = Input.GetKeyDown(KeyCode.Space);
			if (!isFiring)
			{
				isFiring = (this.isTouchToFire() && this.touchPhase == TouchPhase.Began);
			}
		}
		return isFiring;
	}

	/// <summary>
	/// Reports whether any touch lies in the fire zone for the chosen control type and records that
	/// touch's phase.
	/// </summary>
	private bool isTouchToFire()
	{
		switch (GameData.controlType)
		{
		// With tilt steering any touch fires, using the first touch's phase.
		case ControlType.TILT:
			if (Input.touchCount > 0)
			{
				this.touchPhase = Input.GetTouch(0).phase;
				return Input.touchCount > 0;
			}
			break;
		// Any touch right of 30% width fires, clear of the 0–30% steering zones.
		case ControlType.TOUCH1:
			if (Input.touchCount > 0)
			{
				Touch[] touches = Input.touches;
				for (int i = 0; i < touches.Length; i++)
				{
					float touchX = touches[i].position.x / Screen.width;
					if (touchX > 0.3)
					{
						this.touchPhase = touches[i].phase;
						return true;
					}
				}
			}
			break;
		// Only the band between 30% and 85% fires, leaving both steering edges free.
		case ControlType.TOUCH2:
			if (Input.touchCount > 0)
			{
				Touch[] touches2 = Input.touches;
				for (int j = 0; j < touches2.Length; j++)
				{
					float touchX = touches2[j].position.x / Screen.width;
					if (touchX > 0.3 && touchX < 0.85f)
					{
						this.touchPhase = touches2[j].phase;
						return true;
					}
				}
			}
			break;
		default:
			return false;
		}
		return false;
	}

	private void fire()
	{
		if (this.bulletCount < this.maxBulletCount + this.extraBullet)
		{
			if (!this.anim.isPlaying)
			{
				// The LastFire clip plays when at most one round remains, 19 fired of 20.
				if (this.hasLastFire && this.maxBulletCount + this.extraBullet - this.bulletCount <= 1)
				{
					this.anim.Play(this.animName + "LastFire");
				}
				else
				{
					this.anim.Play(this.animName + "Fire");
				}
			}
			if (this.isFireGun)
			{
				// fireDelayCount builds up each frame while fire is held and is reset on release, which
				// delays the first shot of a repeat-fire burst by fireDelay; a single shot fires on its press.
				if (this.fireDelayCount >= this.fireDelay || !this.isRepeatFire)
				{
					if (this.bulletPs)
					{
						this.bulletPs.Emit(1);
					}
					this.gunFirePs.Emit(1);
					// One sphere-cast per core; only core 0 can splash screen blood.
					for (int i = 0; i < this.bulletCoreCount; i++)
					{
						this.shootControl(i);
					}
					this.bulletCount++;
					PlayerGunControl.dispBulletCount = this.maxBulletCount + this.extraBullet - this.bulletCount;
					if (this.fireClip)
					{
						this.audioSrc.PlayOneShot(this.fireClip);
					}
					if (this.isReloadNeeded)
					{
						base.Invoke("playLoadClip", this.reloadClipDelay);
					}
					if (this.isRebound && GameStates.currentState == GameState.PLAY)
					{
						// Sets the recoil pitch at once; Update then eases it back.
						this.pControl.cameras[0].transform.localRotation = Quaternion.Euler(Vector3.right * this.reboundValue);
					}
				}
			}
			else if (this.throwableGunPrefab)
			{
				if (this.bulletPs)
				{
					this.bulletPs.Emit(1);
				}
				if (this.fireClip)
				{
					this.audioSrc.PlayOneShot(this.fireClip);
				}
				if (this.gunFirePs)
				{
					this.gunFirePs.Emit(1);
				}
				// The round is counted in throwGun, after throwDelay.
				base.Invoke("throwGun", this.throwDelay);
			}
			else
			{
				// Guns that neither fire nor throw use the wide kill cast.
				this.hitControl();
			}
		}
	}

	/// <summary>
	/// Spread: random offsets up to ±bulletXShiftCoef and ±bulletYShiftCoef are added to local
	/// forward, so 0.1 deviates the cast by up to about 5.7 degrees each way.
	/// </summary>
	private void shootControl(int shootInx)
	{
		Vector3 xShift = Vector3.right * UnityEngine.Random.Range(-this.bulletXShiftCoef, this.bulletXShiftCoef);
		Vector3 yShift = Vector3.up * UnityEngine.Random.Range(-this.bulletYShiftCoef, this.bulletYShiftCoef);
		RaycastHit raycastHit;
		// Radius 0.25 from 0.3 below the root, hitting only the zombie layer within
		// bulletDistance.
		if (Physics.SphereCast(this.parentTrans.position + Vector3.down * 0.3f, 0.25f, this.parentTrans.TransformDirection(Vector3.forward + xShift + yShift), out raycastHit, this.bulletDistance, this.zombielayerMask))
		{
			// Hits within 3 units splash the screen.
			if (raycastHit.distance < 3f && shootInx == 0)
			{
				this.screenBloodPs.Emit(1);
			}
			GameObject damagePs = (GameObject)UnityEngine.Object.Instantiate(this.pControl.damagePsPrefab, raycastHit.point, Quaternion.LookRotation(raycastHit.normal));
			// Parenting keeps the effect on the moving body part.
			damagePs.transform.parent = raycastHit.transform;
			if (raycastHit.transform.root.GetComponent<ZombieControl>())
			{
				if (this.isFireGun)
				{
					// Firing guns deal damage by hit part name; other guns kill outright.
					raycastHit.transform.root.GetComponent<ZombieControl>().damageControl(raycastHit.point, raycastHit.transform.name, this.damage, this.isStrongBullet);
				}
				else
				{
					raycastHit.transform.root.GetComponent<ZombieControl>().killControl();
				}
			}
		}
	}

	/// <summary>
	/// Casts a radius-1 sphere straight ahead; only a hit uses up a round, so misses cost nothing.
	/// </summary>
	private void hitControl()
	{
		RaycastHit raycastHit;
		if (Physics.SphereCast(this.parentTrans.position, 1f, this.parentTrans.TransformDirection(Vector3.forward), out raycastHit, this.bulletDistance, this.zombielayerMask))
		{
			this.bulletCount++;
			PlayerGunControl.dispBulletCount = this.maxBulletCount + this.extraBullet - this.bulletCount;
			GameObject damagePs = (GameObject)UnityEngine.Object.Instantiate(this.pControl.damage2PsPrefab, raycastHit.point, Quaternion.LookRotation(raycastHit.normal));
			damagePs.transform.parent = raycastHit.transform;
			if (raycastHit.transform.root.GetComponent<ZombieControl>())
			{
				raycastHit.transform.root.GetComponent<ZombieControl>().killControl();
			}
		}
	}

	/// <summary>
	/// Counts the round and spawns the thrown object at throwPoint.
	/// </summary>
	public void throwGun()
	{
		if (this.fireClip)
		{
			this.audioSrc.PlayOneShot(this.fireClip);
		}
		this.bulletCount++;
		PlayerGunControl.dispBulletCount = this.maxBulletCount + this.extraBullet - this.bulletCount;
		GameObject thrownGun = (GameObject)UnityEngine.Object.Instantiate(this.throwableGunPrefab, this.throwPoint.position, Quaternion.identity);
		// The thrown object takes the player's rotation.
		thrownGun.transform.rotation = this.pControl.transform.rotation;
	}

	/// <summary>
	/// Used by the load delay and by per-shot reload when isReloadNeeded.
	/// </summary>
	public void playLoadClip()
	{
		this.audioSrc.PlayOneShot(this.loadClip);
	}
}
