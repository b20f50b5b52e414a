/*
 * Moves the player rig along a chain of road markers each frame during PLAY, and layers sideways
 * steering, body tilt and crash camera shake on top. init places the rig behind a spawn marker and
 * sets the current and target markers. run then advances followVec toward the target, and
 * getCurrentTarget picks the next marker once it is reached. The statics shiftPos, crashFactor and
 * currentState are shared with other scripts: PlayerControl pushes crashes in through setCrashed
 * and sets currentState to DIE, which stops steering and running. Update's order matters: crash
 * drift and steering change shiftPos before run uses it to place the rig.
 */
using System;
using UnityEngine;
public class PlayerCameraControl : MonoBehaviour
{
	public enum State
	{
		LIVE,
		DIE
	}

	public Camera cam;

	public GameObject mainCamera;

	private Vector3 tempVector = Vector3.zero;

	/// <summary>
	/// Static so other scripts read and change it; while it is DIE, sideShift does nothing and run
	/// only sets the animator speed to 0.
	/// </summary>
	public static PlayerCameraControl.State currentState = PlayerCameraControl.State.LIVE;

	private Animator anim;

	/// <summary>
	/// Base forward speed in units per second; speedCoef is added to it, so forward speed grows
	/// from 7 to at most 12.
	/// </summary>
	private float runSpeed = 7f;

	public Transform[] spawnPoints;

	public RoadMarker currentRoadMarker;

	public RoadMarker targetRoadMarker;

	public RoadMarkerGroup currentRoadMarkerGroup;

	/// <summary>
	/// Distance from followVec to the target position, refreshed by getCurrentTarget every running
	/// frame and used by run to measure progress along the segment.
	/// </summary>
	public float targetDistance;

	private Transform trans;

	/// <summary>
	/// Grows by 0.035 per second of play up to 5, which takes about 143 seconds; it raises running,
	/// keyboard/touch steering and tilt steering speeds.
	/// </summary>
	private float speedCoef;

	/// <summary>
	/// Lateral offset along the current marker's right axis, clamped to ±7 on wide roads and ±3
	/// otherwise.
	/// </summary>
	public static float shiftPos = 0f;

	private float shiftRot;

	private float shiftHeadRot;

	/// <summary>
	/// Point on the road centre line that the rig follows; shiftVec is added to it to get the rig's
	/// position.
	/// </summary>
	public Vector3 followVec = Vector3.zero;

	public Transform playerBodyTrans;

	/// <summary>
	/// World-space lateral offset, eased toward shiftPos along the current marker's right axis at
	/// rate 3 per second.
	/// </summary>
	private Vector3 shiftVec = Vector3.zero;

	private bool isCrashed;

	/// <summary>
	/// Push direction of the latest crash, ±1 as sent by PlayerControl; its sign sets both the
	/// drift and the lean.
	/// </summary>
	private float crashX;

	private float crashCoef;

	/// <summary>
	/// Camera shake strength; crashEffect decays it toward 0 each frame and snaps it to 0 below
	/// 0.001.
	/// </summary>
	public static float crashFactor = 0f;

	/// <summary>
	/// Target marker's x and z with y fixed at 1.65, written by getCurrentTarget and read by run.
	/// </summary>
	private Vector3 targetPosition = Vector3.zero;

	private void Start()
	{
		PlayerCameraControl.currentState = PlayerCameraControl.State.LIVE;
		this.trans = this.transform;
		this.anim = this.mainCamera.GetComponent<Animator>();
		// init uses trans, so trans must be assigned before this call.
		this.init();
		// Per-layer cull distances: layer 9 draws objects up to 70 units away and layer 29 up to
		// 50; every other entry stays 0, which Unity treats as the camera's far clip plane.
		float[] cullDistances = new float[32];
		cullDistances[9] = 70f;
		cullDistances[29] = 50f;
		this.cam.layerCullDistances = cullDistances;
	}

	/// <summary>
	/// Resets speed, shake, state, steering and PlayerControl, then places the rig at a random
	/// spawn point, or at spawn 0 during INTRO.
	/// </summary>
	public void init()
	{
		this.speedCoef = 0f;
		PlayerCameraControl.crashFactor = 0f;
		PlayerCameraControl.currentState = PlayerCameraControl.State.LIVE;
		base.GetComponent<PlayerControl>().init();
		this.playerBodyTrans.localPosition = Vector3.zero;
		this.playerBodyTrans.localRotation = Quaternion.Euler(Vector3.zero);
		PlayerCameraControl.shiftPos = 0f;
		// The integer Random.Range excludes its upper bound, so the index runs 0 to Length-1; an
		// empty array makes the indexing below throw.
		int spawnIndex = UnityEngine.Random.Range(0, this.spawnPoints.Length);
		if (GameStates.currentState == GameState.INTRO)
		{
			spawnIndex = 0;
		}
		this.cam.nearClipPlane = 0.1f;
		this.trans.localRotation = this.spawnPoints[spawnIndex].localRotation;
		// Starts 10 units behind the spawn marker along its back direction, then forces height 2;
		// a marker at (0,0,50) facing +z gives (0,2,40).
		this.trans.position = this.spawnPoints[spawnIndex].position + this.spawnPoints[spawnIndex].TransformDirection(Vector3.back * 10f);
		this.trans.position = new Vector3(this.trans.position.x, 2f, this.trans.position.z);
		// followVec starts here, so run first moves it from height 2 to 1.65 while heading for the
		// spawn marker.
		this.followVec = this.trans.position;
		// Current and target both start as the spawn marker, so the rig first runs to it before
		// the chain advances.
		this.targetRoadMarker = this.spawnPoints[spawnIndex].GetComponent<RoadMarker>();
		this.currentRoadMarker = this.spawnPoints[spawnIndex].GetComponent<RoadMarker>();
		// The group is found among the marker's parents; sideShift reads its road width and
		// getCurrentTarget indexes its markers.
		this.currentRoadMarkerGroup = this.targetRoadMarker.GetComponentInParent<RoadMarkerGroup>();
	}

	private void Update()
	{
		if (GameStates.currentState == GameState.PLAY)
		{
			this.crashedControl();
			this.sideShift();
			this.run();
			this.crashEffect();
			// Speed grows only in PLAY, so pauses and other states do not advance it.
			this.speedCoef = Mathf.Min(5f, this.speedCoef + 0.035f * Time.deltaTime);
		}
	}

	/// <summary>
	/// Shakes the camera while crashFactor is positive: a random position offset within radius
	/// crashFactor and random nudges to the quaternion components, then a decay of the factor.
	/// </summary>
	public void crashEffect()
	{
		if (PlayerCameraControl.crashFactor > 0f)
		{
			this.cam.transform.position += UnityEngine.Random.insideUnitSphere * PlayerCameraControl.crashFactor;
			this.cam.transform.rotation = new Quaternion(this.cam.transform.rotation.x + UnityEngine.Random.Range(-PlayerCameraControl.crashFactor, PlayerCameraControl.crashFactor) * UnityEngine.Random.value, this.cam.transform.rotation.y + UnityEngine.Random.Range(-PlayerCameraControl.crashFactor, PlayerCameraControl.crashFactor) * UnityEngine.Random.value, this.cam.transform.rotation.z + UnityEngine.Random.Range(-PlayerCameraControl.crashFactor, PlayerCameraControl.crashFactor) * UnityEngine.Random.value, this.cam.transform.rotation.w + UnityEngine.Random.Range(-PlayerCameraControl.crashFactor, PlayerCameraControl.crashFactor) * UnityEngine.Random.value);
			// Lerp at 9×deltaTime keeps 85% per frame at 60 fps, so a factor of 1 falls below
			// 0.001 in about 43 frames.
			PlayerCameraControl.crashFactor = Mathf.Lerp(PlayerCameraControl.crashFactor, 0f, 9f * Time.deltaTime);
			if (PlayerCameraControl.crashFactor < 0.001f)
			{
				PlayerCameraControl.crashFactor = 0f;
				// Position offsets accumulate frame to frame, so the camera is reset to its rest
				// pose, 0.25 below its parent with no rotation.
				this.cam.transform.localPosition = Vector3.up * -0.25f;
				this.cam.transform.localRotation = Quaternion.Euler(Vector3.zero);
			}
		}
	}

	/// <summary>
	/// While crashed, pushes shiftPos by crashX×10 per second; with crashX = 1 over the 0.15 s
	/// window that is about 1.5 units, clamped later in sideShift.
	/// </summary>
	private void crashedControl()
	{
		if (this.isCrashed)
		{
			PlayerCameraControl.shiftPos += this.crashX * 10f * Time.deltaTime;
		}
	}

	/// <summary>
	/// cCoef is only stored in crashCoef; the push itself uses crashX.
	/// </summary>
	public void setCrashed(float xPos, float cCoef)
	{
		this.isCrashed = true;
		this.crashX = xPos;
		this.crashCoef = cCoef;
		// The sideways push from a crash lasts 0.15 s from the latest crash.
		base.CancelInvoke("cancelCrashed");
		base.Invoke("cancelCrashed", 0.15f);
	}

	public void cancelCrashed()
	{
		this.isCrashed = false;
	}

	/// <summary>
	/// Updates shiftPos and body roll from keyboard, tilt or touch, then applies crash lean, clamps
	/// shiftPos to the road width and writes the body rotation.
	/// </summary>
	private void sideShift()
	{
		if (PlayerCameraControl.currentState == PlayerCameraControl.State.LIVE)
		{
			// At the speedCoef cap of 5 the bonus is 3.75, giving shift speed 7.75 and tilt speed
			// 15.75.
			float speedBonus = this.speedCoef * 0.75f;
			float shiftSpeed = 4f + speedBonus;
			float tiltSpeed = 12f + speedBonus;
			// Keys take priority over the chosen control type; D moves right with roll easing to
			// -20 degrees, A the opposite.
			if (Input.GetKey(KeyCode.D))
			{
				PlayerCameraControl.shiftPos += shiftSpeed * Time.deltaTime;
				if (!this.isCrashed)
				{
					this.shiftRot = Mathf.Lerp(this.shiftRot, -20f, 3f * Time.deltaTime);
				}
			}
			else if (Input.GetKey(KeyCode.A))
			{
				PlayerCameraControl.shiftPos += -shiftSpeed * Time.deltaTime;
				if (!this.isCrashed)
				{
					this.shiftRot = Mathf.Lerp(this.shiftRot, 20f, 3f * Time.deltaTime);
				}
			}
			else
			{
				switch (GameData.controlType)
				{
				case ControlType.TILT:
				{
					// Sideways tilt sets the rate: acceleration.x = 0.5 with no bonus gives 6
					// units per second and a target roll of -35 degrees.
					PlayerCameraControl.shiftPos += Input.acceleration.x * tiltSpeed * Time.deltaTime;
					if (!this.isCrashed)
					{
						this.shiftRot = Mathf.Lerp(this.shiftRot, Input.acceleration.x * -70f, 3f * Time.deltaTime);
					}
					break;
				}
				case ControlType.TOUCH1:
				{
					// Steering zones sit at the left edge: under 15% of screen width moves left,
					// 15–30% moves right, and each touch in a zone adds its own step, so two
					// fingers double the rate.
					if (Input.touchCount > 0)
					{
						Touch[] touches = Input.touches;
						for (int i = 0; i < touches.Length; i++)
						{
							float touchX = touches[i].position.x / Screen.width;
							if (touchX < 0.15)
							{
								PlayerCameraControl.shiftPos += -shiftSpeed * Time.deltaTime;
								if (!this.isCrashed)
								{
									this.shiftRot = Mathf.Lerp(this.shiftRot, 20f, 3f * Time.deltaTime);
								}
							}
							else if (touchX >= 0.15 && touchX <= 0.3)
							{
								PlayerCameraControl.shiftPos += shiftSpeed * Time.deltaTime;
								if (!this.isCrashed)
								{
									this.shiftRot = Mathf.Lerp(this.shiftRot, -20f, 3f * Time.deltaTime);
								}
							}
						}
					}
					else
					{
						// With no touches the roll eases back toward 0.
						this.shiftRot = Mathf.Lerp(this.shiftRot, 0f, 3f * Time.deltaTime);
					}
					break;
				}
				case ControlType.TOUCH2:
				{
					// The left 15% of the screen moves left and the right 15% moves right;
					// PlayerGunControl takes fire touches from the middle.
					if (Input.touchCount > 0)
					{
						Touch[] touches2 = Input.touches;
						for (int j = 0; j < touches2.Length; j++)
						{
							float touchX = touches2[j].position.x / Screen.width;
							if (touchX < 0.15)
							{
								PlayerCameraControl.shiftPos += -shiftSpeed * Time.deltaTime;
								if (!this.isCrashed)
								{
									this.shiftRot = Mathf.Lerp(this.shiftRot, 20f, 3f * Time.deltaTime);
								}
							}
							else if (touchX >= 0.85f)
							{
								PlayerCameraControl.shiftPos += shiftSpeed * Time.deltaTime;
								if (!this.isCrashed)
								{
									this.shiftRot = Mathf.Lerp(this.shiftRot, -20f, 3f * Time.deltaTime);
								}
							}
						}
					}
					else
					{
						this.shiftRot = Mathf.Lerp(this.shiftRot, 0f, 3f * Time.deltaTime);
					}
					break;
				}
				}
			}
			// A crash overrides steering roll: roll and yaw both ease toward -crashX×40 at rate 6,
			// so crashX = 1 leans toward -40 degrees.
			if (this.isCrashed)
			{
				this.shiftRot = Mathf.Lerp(this.shiftRot, -this.crashX * 40f, 6f * Time.deltaTime);
				this.shiftHeadRot = Mathf.Lerp(this.shiftHeadRot, -this.crashX * 40f, 6f * Time.deltaTime);
			}
			else
			{
				this.shiftHeadRot = Mathf.Lerp(this.shiftHeadRot, 0f, 3f * Time.deltaTime);
			}
			float maxShift = 7f;
			if (!this.currentRoadMarkerGroup.isWideRoad)
			{
				maxShift = 3f;
			}
			PlayerCameraControl.shiftPos = Mathf.Clamp(PlayerCameraControl.shiftPos, -maxShift, maxShift);
			// Yaw comes from shiftHeadRot and roll from shiftRot; pitch stays 0.
			this.playerBodyTrans.localRotation = Quaternion.Euler(0f, this.shiftHeadRot, this.shiftRot);
		}
	}

	/// <summary>
	/// Advances followVec toward the target at runSpeed+speedCoef, adds the eased lateral offset,
	/// and turns the rig toward the target marker's rotation.
	/// </summary>
	private void run()
	{
		if (PlayerCameraControl.currentState == PlayerCameraControl.State.LIVE)
		{
			this.anim.SetFloat("speed", this.runSpeed + this.speedCoef);
			// Must come before MoveTowards: it refreshes targetPosition and may switch to the next
			// marker.
			Transform currentTarget = this.getCurrentTarget();
			// MoveTowards never overshoots, so followVec lands exactly on the target and the 0.01
			// arrival test in getCurrentTarget can pass.
			this.followVec = Vector3.MoveTowards(this.followVec, this.targetPosition, (this.runSpeed + this.speedCoef) * Time.deltaTime);
			this.shiftVec = Vector3.Lerp(this.shiftVec, this.currentRoadMarker.transform.TransformDirection(Vector3.right * PlayerCameraControl.shiftPos), 3f * Time.deltaTime);
			this.trans.position = this.followVec + this.shiftVec;
			// t is the fraction of the segment covered: with distance 20 and 5 left, t = 0.75;
			// capping at the segment length keeps t at or above 0.
			float remaining = Mathf.Min(this.targetDistance, this.currentRoadMarker.distance);
			float t = 1f - remaining / this.currentRoadMarker.distance;
			// Fast-rotate markers turn the rig only within 8 units of them, more strongly as t
			// nears 1.
			if (this.targetRoadMarker.fastRotate)
			{
				if (this.targetDistance < 8f)
				{
					this.trans.localRotation = Quaternion.Slerp(this.trans.localRotation, currentTarget.localRotation, Time.deltaTime * 4f * t);
				}
			}
			else
			{
				// Otherwise the rig blends between the current and target marker rotations by t,
				// then eases toward that blend.
				Quaternion segmentRotation = Quaternion.Slerp(this.currentRoadMarker.transform.localRotation, currentTarget.localRotation, t);
				this.trans.localRotation = Quaternion.Slerp(this.trans.localRotation, segmentRotation, 6f * Time.deltaTime);
			}
		}
		else
		{
			this.anim.SetFloat("speed", 0f);
		}
	}

	/// <summary>
	/// Returns the target marker's transform, first moving on to a new target once followVec is
	/// within 0.01 of it.
	/// </summary>
	private Transform getCurrentTarget()
	{
		Transform markerTransform = this.targetRoadMarker.getTransform();
		this.targetPosition.x = markerTransform.position.x;
		// Height is fixed at 1.65 whatever the marker's height.
		this.targetPosition.y = 1.65f;
		this.targetPosition.z = markerTransform.position.z;
		this.targetDistance = Vector3.Distance(this.followVec, this.targetPosition);
		if (this.targetDistance <= 0.01f)
		{
			// Yields 0 or 1, a 50% chance to take a branch at a marker that has connections.
			int roadId = UnityEngine.Random.Range(0, 2);
			// Branches to the first connected marker and its group on a coin flip, or always at
			// the group's last marker when connections exist; otherwise the last marker wraps to
			// index 0 of the same group and any other marker steps to index+1.
			if ((roadId == 0 || this.targetRoadMarker.index == this.currentRoadMarkerGroup.markerCount - 1) && this.targetRoadMarker.connectedMarkers.Length > 0)
			{
				// The marker just reached, looked up by index in the old group, becomes the
				// current one.
				this.currentRoadMarker = this.currentRoadMarkerGroup.roadMarkers[this.targetRoadMarker.index];
				this.targetRoadMarker = this.targetRoadMarker.connectedMarkers[0].GetComponent<RoadMarker>();
				this.currentRoadMarkerGroup = this.targetRoadMarker.GetComponentInParent<RoadMarkerGroup>();
			}
			else if (this.targetRoadMarker.index >= this.currentRoadMarkerGroup.markerCount - 1)
			{
				this.currentRoadMarker = this.currentRoadMarkerGroup.roadMarkers[this.targetRoadMarker.index];
				this.targetRoadMarker = this.currentRoadMarkerGroup.roadMarkers[0];
			}
			else
			{
				this.currentRoadMarker = this.currentRoadMarkerGroup.roadMarkers[this.targetRoadMarker.index];
				this.targetRoadMarker = this.currentRoadMarkerGroup.roadMarkers[this.targetRoadMarker.index + 1];
			}
			// Recomputed so run uses the new target in this same frame.
			markerTransform = this.targetRoadMarker.getTransform();
			this.targetPosition.x = markerTransform.position.x;
			this.targetPosition.y = 1.65f;
			this.targetPosition.z = markerTransform.position.z;
			this.targetDistance = Vector3.Distance(this.followVec, this.targetPosition);
		}
		return markerTransform;
	}
}
