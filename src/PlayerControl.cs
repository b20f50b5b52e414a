/*
 * Handles the player's collisions, weapon object and audio mix. OnTriggerEnter dispatches on the
 * other collider's tag: zombie parts lead to a side push or death, barriers to a push through
 * PlayerCameraControl.setCrashed, ammo to a new gun, jump barriers to a jump animation, and inside
 * and outside zones toggle a reverb level that Update eases into the mixer. currentGun holds the
 * weapon object; initGun and initDyingHands destroy the previous one first. Death runs as a timed
 * series of Invoke calls ending in setGameOver.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
public class PlayerControl : MonoBehaviour
{
	public AudioMixer audioMixer;

	public GameObject[] gunPrefabs;

	public Transform gunParentObj;

	private GameObject currentGun;

	public GameObject damagePsPrefab;

	public GameObject damage2PsPrefab;

	public GameObject dieHeadPsPrefab;

	public GameObject dieArmPsPrefab;

	public GameObject dieBelPsPrefab;

	public GameObject explosionPs;

	public GameObject dyingHandsPrefab;

	private PlayerCameraControl pCControl;

	private float crashPos;

	private Transform trans;

	public Animation playerBodyAnim;

	public ParticleSystem screenBloodPs;

	public ParticleSystem screenBloodPsLong;

	public ParticleSystem dyingBloodPs;

	public AudioSource breathAudioSrc;

	public AudioSource screamAudioSrc;

	public AudioSource hit1AudioSrc;

	public AudioSource hit2AudioSrc;

	public Camera[] cameras;

	private bool isInside;

	private float reverbVal = -80f;

	private void Start()
	{
		for (int i = 0; i < this.cameras.Length; i++)
		{
			// Scales every camera's field of view by GameData.aspectCorrection.
			this.cameras[i].fieldOfView *= GameData.aspectCorrection;
		}
		this.trans = base.transform;
		this.pCControl = base.GetComponent<PlayerCameraControl>();
	}

	/// <summary>
	/// gunIndex indexes gunPrefabs directly; isAnim plays the getGun animation on the body.
	/// </summary>
	public void initGun(int gunIndex, bool isAnim)
	{
		this.DestroyGun();
		this.currentGun = (GameObject)UnityEngine.Object.Instantiate(this.gunPrefabs[gunIndex], Vector3.zero, Quaternion.identity);
		// The gun receives the screen blood system so its close hits can splash the screen.
		this.currentGun.GetComponent<PlayerGunControl>().screenBloodPs = this.screenBloodPs;
		this.currentGun.transform.parent = this.gunParentObj;
		// Weapons sit 0.1 units behind the parent with no local rotation.
		this.currentGun.transform.localPosition = Vector3.back * 0.1f;
		this.currentGun.transform.localRotation = Quaternion.Euler(Vector3.zero);
		if (isAnim)
		{
			this.playerBodyAnim.Play("getGun");
		}
	}

	private void initDyingHands()
	{
		this.DestroyGun();
		this.currentGun = (GameObject)UnityEngine.Object.Instantiate(this.dyingHandsPrefab, Vector3.zero, Quaternion.identity);
		this.currentGun.transform.parent = this.gunParentObj;
		this.currentGun.transform.localPosition = Vector3.back * 0.1f;
		this.currentGun.transform.localRotation = Quaternion.Euler(Vector3.zero);
	}

	public void DestroyGun()
	{
		if (this.currentGun)
		{
			UnityEngine.Object.DestroyObject(this.currentGun);
		}
	}

	private void Update()
	{
		this.reverbControl();
	}

	/// <summary>
	/// Resets reverb to fully outside and removes the weapon; during INTRO the body animation is
	/// left playing.
	/// </summary>
	public void init()
	{
		this.reverbVal = -80f;
		this.isInside = false;
		if (GameStates.currentState != GameState.INTRO)
		{
			this.playerBodyAnim.Stop();
		}
		this.DestroyGun();
		this.screenBloodPsLong.Clear();
	}

	/// <summary>
	/// Eases insideEffectValue toward 0 inside and -80 outside at rate 6; at 60 fps about 10% of
	/// the gap closes each frame.
	/// </summary>
	private void reverbControl()
	{
		if (this.isInside)
		{
			this.reverbVal = Mathf.Lerp(this.reverbVal, 0f, 6f * Time.deltaTime);
		}
		else
		{
			this.reverbVal = Mathf.Lerp(this.reverbVal, -80f, 6f * Time.deltaTime);
		}
		this.audioMixer.SetFloat("insideEffectValue", this.reverbVal);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag.Equals("zombie"))
		{
			// Parts of an already dead zombie are ignored.
			if (!other.transform.root.GetComponent<ZombieControl>().isDeath)
			{
				this.zombieCrashControl(other);
			}
		}
		else if (other.tag.Equals("barrier") || other.tag.Equals("staticBarrier"))
		{
			this.barrierCrashControl(other);
		}
		else if (other.tag.Equals("ammo"))
		{
			// Picks a random owned gun; an empty buyedGunList makes the index out of range.
			GameData.currentGunId = GameData.buyedGunList[UnityEngine.Random.Range(0, GameData.buyedGunList.Count)];
			this.initGun(GameData.currentGunId, true);
		}
		else if (other.tag.Equals("jumpBarrier"))
		{
			this.barrierJumpControl();
		}
		else if (other.tag.Equals("inside"))
		{
			this.isInside = true;
		}
		else if (other.tag.Equals("outside"))
		{
			this.isInside = false;
		}
	}

	private void barrierJumpControl()
	{
		this.playerBodyAnim.Play("jump");
		if (PlayerCameraControl.currentState == PlayerCameraControl.State.LIVE)
		{
			this.hit1AudioSrc.Play();
		}
	}

	/// <summary>
	/// Pushes away from the barrier: default -1, or 1 when the barrier is to the left; a barrier at
	/// local (-1,0,2) gives side ≈ -0.45 and a push of 1.
	/// </summary>
	private void barrierCrashControl(Collider other)
	{
		this.crashPos = -1f;
		Vector3 localPos = this.trans.InverseTransformPoint(other.transform.position);
		float side = localPos.x / localPos.magnitude;
		if (side < 0f)
		{
			this.crashPos = 1f;
		}
		this.hit1AudioSrc.Play();
		// Barriers pass strength 15 and act at once.
		this.pCControl.setCrashed(this.crashPos, 15f);
	}

	private void zombieCrashControl(Collider other)
	{
		// Drops a pending delayed push so only the latest one lands.
		base.CancelInvoke("setCrashed");
		if (other.name.Equals("bel2"))
		{
			// Death runs only once, while still LIVE; setting DIE stops running and steering.
			if (PlayerCameraControl.currentState == PlayerCameraControl.State.LIVE)
			{
				this.initDyingHands();
				PlayerCameraControl.currentState = PlayerCameraControl.State.DIE;
				if (this.playerBodyAnim.isPlaying)
				{
					this.playerBodyAnim.Stop();
				}
				this.playerBodyAnim.Play("die");
				this.breathAudioSrc.Stop();
				this.screamAudioSrc.Play();
				other.transform.root.GetComponent<ZombieControl>().eat();
				// Places the zombie 0.48 units ahead at height -0.25, facing the player and tipped
				// 60 degrees.
				Vector3 zombiePos = this.trans.position + this.trans.TransformDirection(Vector3.forward * 0.48f);
				zombiePos.y = -0.25f;
				other.transform.root.position = zombiePos;
				other.transform.root.LookAt(this.trans);
				other.transform.root.Rotate(Vector3.right * 60f);
				// Timeline: blood at 2, 2.5, 2.75 and 4 seconds, game over at 4.5.
				base.Invoke("addScreenBlood", 2f);
				base.Invoke("addScreenBlood", 2.5f);
				base.Invoke("addScreenBlood", 2.75f);
				base.Invoke("addScreenBlood", 4f);
				base.Invoke("setGameOver", 4.5f);
			}
		}
		else if (other.name.Equals("kol1_L"))
		{
			// These parts push after 0.05 s through setCrashed, +1 for kol1_L and -1 for kol1_R;
			// the hit sound plays only while alive.
			this.crashPos = 1f;
			base.Invoke("setCrashed", 0.05f);
			if (PlayerCameraControl.currentState == PlayerCameraControl.State.LIVE)
			{
				this.hit2AudioSrc.Play();
			}
		}
		else if (other.name.Equals("kol1_R"))
		{
			this.crashPos = -1f;
			base.Invoke("setCrashed", 0.05f);
			if (PlayerCameraControl.currentState == PlayerCameraControl.State.LIVE)
			{
				this.hit2AudioSrc.Play();
			}
		}
	}

	/// <summary>
	/// Zombie pushes pass strength 7, weaker than barriers' 15.
	/// </summary>
	public void setCrashed()
	{
		this.pCControl.setCrashed(this.crashPos, 7f);
	}

	public void addScreenBlood()
	{
		// The integer range excludes 3, so each call emits 1 or 2 particles.
		this.screenBloodPsLong.Emit(UnityEngine.Random.Range(1, 3));
	}

	public void setGameOver()
	{
		GameStates.currentState = GameState.GAMEOVER;
		if (this.playerBodyAnim.isPlaying)
		{
			this.playerBodyAnim.Stop();
		}
	}
}
