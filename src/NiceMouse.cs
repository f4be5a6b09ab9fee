/*
 * Moves a rigidbody character that walks on any surface it touches and drifts under gravity wells
 * when airborne. Update reads input into a desired direction, a turn rate and drift angles, and
 * latches the jump, respawn and throttle flags. FixedUpdate uses them in a fixed order: grounding
 * check, rotation, movement, respawn, gravity, drift and jump. The freeFall value, from 0 to 1,
 * blends surface-aligned walking with well-driven physics. A coroutine keeps moving the
 * lastSolidGround marker to grounded positions so that Respawn can return there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NiceMouse : MonoBehaviour
{
	protected Rigidbody body;

	public float deadzone = 0.01f;
	/// <summary>
	/// This layer mask is shared by all instances, and 0 means it is not yet resolved. Awake fills
	/// it once from the Architecture layer.
	/// </summary>
	public static int walkable = 0;
	public float groundRange = 0.5f;
	public float baseVelocity = 3.0f;
	public float maxVelocity = 6.0f;
	public float accelerationRate = 0.5f;
	public float sprintTurnFactor = 0.5f;
	public float rotationSpeed = 1.5f;
	public float rotationFactor = 10;
	public float airSpeedFactor = 0.1f;
	public float backpedalFactor = 0.1f;
	public float mousePower = 6f;
	public float maxSprintPowerBonus = 4;
	public float freeFallRate = 0.4f;
	public float lastGroundSaveTime = 1;

	public bool locked = false;
	public bool hitWall, hitFloor;
	public Transform wallDetector, floorDetector;
	/// <summary>
	/// This rotation is rebuilt every Update from driftPitch and driftRoll. It is the orientation
	/// target in free fall and the torque source in ApplyDrift.
	/// </summary>
	protected Quaternion lastDrift = Quaternion.identity;
	public float speedBuildup;
	private float baseDrag;
	public Animator animator;
	public Vector3 vel;
	[HideInInspector]
	public Vector3 lastNormal = Vector3.up;
	public Transform lastSolidGround;
	protected float desiredAngle;
	/// <summary>
	/// This is 0 whenever a wall or floor is detected and climbs while airborne, clamped to 1.
	/// Rotation, gravity, drag, drift and movement all use it as their blend weight.
	/// </summary>
	public float freeFall = 0;
	public Vector3 desiredDir;
	[HideInInspector]
	public Vector3 lastLook;
	[HideInInspector]
	public Vector3 gravityForce;
	protected float driftPitch = 0;
	protected float driftRoll = 0;
	protected bool jumping;
	protected bool sprinting;
	protected bool canJump;
	protected bool respawning;
	protected bool backPedaling;
	protected bool sprintToggle;
	protected bool throttling;
	public List<GravityWell> gravityWells = new List<GravityWell>();
	public delegate void MouseAction();
	public MouseAction OnJump;
	public MouseAction OnLand;

	void Awake()
	{
		if (walkable == 0)
		{
			walkable = LayerMask.GetMask("Architecture");
		}
		Debug.Log(walkable);
		lastLook = transform.forward;
	}
	// Use this for initialization
	void Start()
	{
		body = GetComponent<Rigidbody>();
		baseDrag = body.drag;
		StartCoroutine(SaveSolidGround());
	}

	// Update is called once per frame
	void Update()
	{
		Vector2 input;

		if (locked)
		{
			input = Vector2.zero;
		}
		else
		{
			input.x = Input.GetAxis("Horizontal");
			input.y = Input.GetAxis("Vertical");
		}

		bool sprintDown, sprintUp;

		if (Configuration.toggleRun)
		{
			// In toggle mode a Jump press flips sprintToggle. sprintDown marks an off-to-on change
			// and sprintUp an on-to-off change: with the toggle on, a press gives sprintChange
			// false and sprintUp true.
			bool sprintChange = Input.GetButtonDown("Jump") ? !sprintToggle : sprintToggle;
			sprintDown = sprintChange && sprintToggle == false;
			sprintUp = sprintChange == false && sprintToggle == true;
			sprintToggle = sprintChange;
		}
		else
		{
			sprintToggle = Input.GetButton("Jump");
			sprintDown = Input.GetButtonDown("Jump");
			sprintUp = Input.GetButtonUp("Jump");
		}
		// Releasing sprint with a meaningful direction latches jumping. It stays true, even
		// through air time, until ApplyJump consumes it on the ground.
		jumping = (sprintUp) && desiredDir.sqrMagnitude > deadzone ? true : jumping;
		sprinting = sprintToggle;
		// The respawn flag latches until ApplyRespawn clears it in FixedUpdate, so a press that
		// falls between physics steps still counts.
		respawning = Input.GetButtonDown("Reset") || respawning;
		throttling = Input.GetButtonDown("Throttle") ? !throttling : throttling;

		TankControls(input.x, input.y, deadzone);

		if (desiredDir.sqrMagnitude > deadzone)
		{
			lastLook = desiredDir;
		}

		// This turns the heading about the current surface normal at desiredAngle degrees per
		// second.
		lastLook = Quaternion.AngleAxis(Time.deltaTime * desiredAngle, lastNormal) * lastLook;


		// Turning adds a small share to the speed parameter, so turning in place still animates: a
		// desiredAngle of 10 adds 0.05.
		animator.SetFloat("speed", desiredDir.magnitude + Mathf.Abs(desiredAngle) * 0.005f);

		DriftControls(input.x, input.y, deadzone);

		lastDrift = Quaternion.AngleAxis(driftPitch, transform.right) * Quaternion.AngleAxis(driftRoll, transform.forward);
	}

	void TankControls(float h, float v, float deadzone)
	{

		backPedaling = v < -deadzone;

		// Throttle forces full forward input. Negative v still points along lastLook through Abs,
		// and ApplyMovement applies the backpedal sign.
		desiredDir = lastLook * (throttling ? 1 : Mathf.Abs(v));
		// This rate is in degrees per second. With h = 1, rotationFactor 10 and sprinting at
		// factor 0.5, it gives 5°/s.
		desiredAngle = h * rotationFactor * (sprinting ? sprintTurnFactor : 1);

		if (desiredDir.sqrMagnitude > deadzone)
		{
			desiredDir = desiredDir.normalized;
		}

	}

	void DriftControls(float h, float v, float deadzone)
	{
		// Each drift angle, in degrees, reaches half of rotationFactor at full input.
		driftPitch = v * rotationFactor / 2;
		driftRoll = h * rotationFactor / 2;
	}

	void ApplyJump()
	{
		if (jumping)
		{
			if (hitFloor && canJump)
			{
				jumping = false;
				throttling = false;
				// The bonus applies only once speedBuildup reaches 0.95. With mousePower 6 and a
				// bonus of 4, full sprint gives 10.
				float perfectPower = speedBuildup < 0.95f ? mousePower : mousePower + maxSprintPowerBonus;
				if (OnJump != null)
				{
					OnJump();
				}
				// The forward part scales with speed. At power 6 and velocity 6, the impulse is 6
				// up plus 6 along desiredDir.
				body.AddForce(transform.up * perfectPower + desiredDir * EffectiveVelocity() * perfectPower / 6, ForceMode.Impulse);
			}
		}
	}

	void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
			Gizmos.DrawSphere(wallDetector.position, groundRange);
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(floorDetector.position, groundRange);
			Gizmos.DrawRay(body.position, lastNormal * 1);
			Gizmos.color = Color.blue;
			Gizmos.DrawRay(body.position, lastLook);
			Gizmos.DrawRay(body.position, transform.right);
		}
	}

	void CheckGrounding()
	{
		vel = body.velocity;
		RaycastHit wallHit, floorHit;
		bool wasGrounded = hitFloor;
		// Each sphere cast runs from the centre toward its detector, over the detector's local
		// offset length, against walkable layers only and ignoring triggers.
		hitWall = Physics.SphereCast(transform.position, groundRange, wallDetector.position - transform.position, out wallHit,
			wallDetector.localPosition.magnitude, walkable, QueryTriggerInteraction.Ignore);
		hitFloor = Physics.SphereCast(transform.position, groundRange, floorDetector.position - transform.position, out floorHit,
			floorDetector.localPosition.magnitude, walkable, QueryTriggerInteraction.Ignore);

		// canJump turns true on the step the floor is first found and false on the step it is
		// lost.
		if (!wasGrounded && hitFloor)
		{
			if (OnLand != null)
			{
				OnLand();
			}
			canJump = true;
		}
		else if (wasGrounded && !hitFloor)
		{
			canJump = false;
		}

		// A wall takes priority over the floor. The heading is turned by the same rotation that
		// carries the old normal onto the new one, so it stays tangent to the new surface.
		if (hitWall)
		{
			Quaternion normalRot = Quaternion.FromToRotation(lastNormal, wallHit.normal);
			lastNormal = wallHit.normal;
			lastLook = normalRot * lastLook;
			freeFall = 0;
		}
		else if (hitFloor)
		{

			Quaternion normalRot = Quaternion.FromToRotation(lastNormal, floorHit.normal);
			lastNormal = floorHit.normal;
			lastLook = normalRot * lastLook;
			freeFall = 0;
		}
		else
		{
			// With rate 0.4 and a 0.02 s step, each airborne step adds 0.008, so the value reaches
			// 1 after 2.5 s in the air.
			freeFall = Mathf.Clamp(freeFall + freeFallRate * Time.fixedDeltaTime, 0, 1);
		}
	}

	void ApplyRotation()
	{
		// The target blends the surface-aligned pose (freeFall 0) with the current rotation turned
		// by the drift (freeFall 1). The body then eases toward that target at rotationSpeed per
		// second.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Slerp(Quaternion.LookRotation(lastLook, lastNormal), lastDrift * transform.rotation, freeFall), rotationSpeed * Time.fixedDeltaTime);
	}

	void ApplyGravity()
	{
		gravityForce = Vector3.zero;
		for (int i = 0; i < gravityWells.Count; i++)
		{
			gravityForce += WellEffect(gravityWells[i]);
		}
		// At freeFall 0, gravity pulls along the surface normal scaled by Physics.gravity.y, which
		// is negative by default, so the pull points into the surface. At freeFall 1, only the
		// summed well forces act.
		body.AddForce(Vector3.Lerp(Physics.gravity.y * lastNormal, gravityForce, freeFall));
	}

	IEnumerator SaveSolidGround()
	{
		while (true)
		{
			// The marker is saved only while the character is essentially grounded, checked once
			// every lastGroundSaveTime seconds.
			if (freeFall < 0.01f)
			{
				lastSolidGround.position = transform.position;
				lastSolidGround.rotation = transform.rotation;
			}
			yield return new WaitForSeconds(lastGroundSaveTime);
		}
	}

	Vector3 WellEffect(GravityWell well)
	{
		// The distance is measured in multiples of the well's inner radius.
		float distRatio = Vector3.Distance(transform.position, well.transform.position) / well.innerRadius;
		// This drag opposes the velocity, scaled by the body's original drag and the well's
		// atmosphere.
		Vector3 dragForce = -baseDrag * well.atmosphere * body.velocity;

		if (well.reverse)
		{
			// A reverse well exerts nothing inside its inner radius. Beyond it the pull is 2^(r²),
			// capped at the outer/inner ratio, so it holds that value past the outer radius: r = 2
			// gives 16.
			if (distRatio < 1) return Vector3.zero;
			distRatio = Mathf.Clamp(distRatio, 0, well.outerRadius / well.innerRadius);
			return (well.transform.position - transform.position).normalized * Mathf.Exp(Mathf.Log(2) * distRatio * distRatio) * well.mass * Physics.gravity.magnitude + dragForce;
		}
		//Force goes from exp to inverse square on atmosphere
		if (distRatio < 1)
		{
			// The factor exp(ln2·r²) equals 2^(r²). It is 1 at the centre and 2 at the inner
			// radius.
			return (well.transform.position - transform.position).normalized * Mathf.Exp(Mathf.Log(2) * distRatio * distRatio) * well.mass * Physics.gravity.magnitude + dragForce;
		}
		if (distRatio < well.outerRadius / well.innerRadius)
		{
			// The factor is 1/r², so it drops from 2 to 1 across the inner boundary; r = 2 gives
			// 0.25. Beyond the outer radius the well exerts nothing.
			return (well.transform.position - transform.position).normalized * Mathf.Pow(distRatio, -2) * well.mass * Physics.gravity.magnitude + dragForce;
		}
		return Vector3.zero;
	}

	void ApplyDrift()
	{
		// Above 0.6, rotation is unfrozen and the drift angle, converted from degrees to radians,
		// becomes torque about the drift axis.
		if (freeFall > 0.6f)
		{
			body.constraints = RigidbodyConstraints.None;
			float angle;
			Vector3 axis;
			lastDrift.ToAngleAxis(out angle, out axis);
			body.AddTorque(axis * angle * Mathf.PI / 180, ForceMode.Force);
		}
		else
		{
			body.constraints = RigidbodyConstraints.FreezeRotation;
		}

	}

	void ApplyMovement()
	{
		// Rigidbody drag fades to zero in free fall, where each well's dragForce takes over.
		body.drag = (1 - freeFall) * baseDrag;
		if (hitFloor)
		{
			// speedBuildup grows only while the character is grounded and sprinting forward, and
			// decays five times faster. At rate 0.5 it takes 2 s to fill and 0.4 s to empty, and
			// it holds its value in the air.
			if (desiredDir.magnitude > deadzone && sprinting && !backPedaling)
			{
				speedBuildup = Mathf.Clamp01(speedBuildup + accelerationRate * Time.fixedDeltaTime);
			}
			else
			{
				speedBuildup = Mathf.Clamp01(speedBuildup - 5 * accelerationRate * Time.fixedDeltaTime);
			}
		}
		// The air factor lerps from 1 down to airSpeedFactor. At freeFall 1 and a factor of 0.1,
		// the character moves at 10% speed, and backpedaling reverses the direction and scales it
		// by backpedalFactor.
		body.MovePosition(body.position + desiredDir * (backPedaling ? -backpedalFactor : 1) * EffectiveVelocity() * Time.fixedDeltaTime * (1 - (freeFall) * (1f - airSpeedFactor)));
	}

	void ApplyRespawn()
	{
		if (respawning)
		{
			Respawn();
			// Clearing the flag afterwards makes one press respawn once.
			respawning = false;
		}
	}

	public void Respawn()
	{
		body.position = lastSolidGround.position;
		body.rotation = lastSolidGround.rotation;
		body.velocity = Vector3.zero;
	}

	public float EffectiveVelocity()
	{
		// This lerps from baseVelocity to maxVelocity: buildup 0.5 with 3 and 6 gives 4.5.
		return baseVelocity * (1 - speedBuildup) + maxVelocity * speedBuildup;
	}

	void FixedUpdate()
	{
		// Grounding runs first so the later steps use this step's normal and freeFall.
		CheckGrounding();
		ApplyRotation();
		ApplyMovement();
		ApplyRespawn();
		ApplyGravity();
		ApplyDrift();
		ApplyJump();
	}

	static Vector3 DirFromCameraSpace(float h, float v, float deadzone)
	{
		Vector3 direction = Camera.main.transform.forward * v + Camera.main.transform.right * h;


		// The direction is flattened to the horizontal plane, then normalized only above the
		// deadzone.
		direction.y = 0;
		if (direction.sqrMagnitude > deadzone)
		{
			return direction.normalized;
		}
		return direction;
	}
}
