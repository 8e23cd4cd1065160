/*
 * Drives a ragdoll character that travels along +z. Update reads axis and jump input, then sets
 * emotion weights and eases a look target. FixedUpdate does the physics: ground checks, speed and
 * side limits, jetpack or fly thrust, limb torques and head tuning. LateUpdate bends the jetpack
 * flame bone. Collision and trigger callbacks handle hard hits, mud, trampolines, bombs, jetpack
 * pickups and air obstacles by changing velocity, materials, effects and counters saved through
 * ES2. The per-frame methods read timers and input that these callbacks write, and
 * GlobalControl.done and holeFall switch behaviour at the end of a run.
 */
using UnityEngine;
using DarkTonic.PoolBoss;

public class Character : MonoBehaviour {
	// Transform
	private Transform tr;
	/// <summary>
	/// Assigned in Start, so other scripts can read it only after Start has run.
	/// </summary>
	[System.NonSerialized]
	public Rigidbody rb;
	// Movement
	private Vector2 targetInput = Vector2.zero;
	/// <summary>
	/// Both flags are refreshed every FixedUpdate; canJump is also forced false once
	/// GlobalControl.done is set.
	/// </summary>
	private bool grounded,canJump;
	public LayerMask groundMask;
	public Vector3 groundCheckOffset;
	public float groundCheckRadius;
	public Vector3 jumpCheckOffset;
	public float jumpCheckRadius;
	[System.NonSerialized]
	public float jumpPower = 1f;
	[System.NonSerialized]
	public float groundMoveForce = 1f;
	public float xLimit;
	public float horizontalSpeed;
	private Vector3 flatVel;
	[System.NonSerialized]
	public float jetpackTime;
	/// <summary>
	/// Stays true after jetpackTime reaches 0 until a hit or air obstacle clears it, so those later
	/// impacts still explode.
	/// </summary>
	private bool wasUsingJetpack;
	public float jetpackSpeed;
	public GameObject jetpack;
	private Material jetpackMat;
	public Transform jetpackFireBone;
	public Material fireMat;
	public Color flameColor;
	public Color flameOffColor;
	/// <summary>
	/// Last frame's -parent.right of the flame bone; the change from it sets how far the flame
	/// bends.
	/// </summary>
	private Vector3 fireBoneRotPrev;
	public float maxVelocity;
	[System.NonSerialized]
	public float velMag;
	[System.NonSerialized]
	public bool splatted,launched;
	// Animation
	[Header("Animation")]
	public Animator anim;
	public Transform rootTransform;
	public float upOffset,downOffset;
	[System.NonSerialized]
	public Rigidbody[] allBodies;
	public ConfigurableJoint mainJoint;
	/// <summary>
	/// originalRotations, wobbleRates and wobbleOffsets share allBodies' indexing.
	/// </summary>
	private Quaternion[] originalRotations;
	public Transform[] spines;
	private float[] wobbleRates;
	private float[] wobbleOffsets;
	public Transform head;
	private Rigidbody headBody;
	public Material smokeMat,mudMat,burnMudMat;
	public SkinnedMeshRenderer mainRend;
	private Vector3 randLook = Vector3.zero;
	/// <summary>
	/// Together they pick the body material; a character both burned and mudded gets burnMudMat.
	/// </summary>
	private bool mudded,burned;
	public Transform looker;

	/// <summary>
	/// Each Update sets this to 1 minus the largest other weight, with disappointment counted at
	/// half.
	/// </summary>
	private float nondescript; // 0
	private float happiness; // 1
	private float fear; // 2
	private float annoyance; // 3
	private float disappointment; // 4
	private float awe; // 5
	private float yell; // 6
	private float disgust; // 8

	[System.NonSerialized]
	public int endFeeling=1; // 0 = didnt like it, 1 = itsokay, 2 = loved it

	// Particles
	[Header("Particles")]
	public ParticleSystem sparks,smoke;
	/// <summary>
	/// Sparks and smoke emit at 10 per second for each remaining second, so a value of 5 starts at
	/// 50 and fades to 0 over 5 s.
	/// </summary>
	private float smokeTime;
	public ParticleSystem hitCircle,mudSplat,mudTrail;
	private float mudTime;
	public ParticleSystem jetpackGet;
	public Transform bloodSplat;
	public ParticleSystem bloodParticles,bloodCircle;
	// Audio
	[Header("Audio")]
	public AudioSource jetpackSnd,hitSource;
	public AudioClip[] hitClips;
	public AudioSource jumpSnd,jetpackGetSnd,mudSnd;
	// Swipe
	public Camera orthoCam;
	private Vector2 curPos;
	private Vector2 startPos;
	private bool touching = false;

	public GlobalControl GlobalControl;

	/// <summary>
	/// Seconds of fly mode; while positive, FixedUpdate applies the same thrust as the jetpack.
	/// </summary>
	public float flyTime;
	/// <summary>
	/// The highest y reached during fly mode; dropping below it freezes vertical motion.
	/// </summary>
	public float oldYPos;
	// Methods
	void Start() {
		tr = transform;
		rb = GetComponent<Rigidbody>();
		allBodies = GetComponentsInChildren<Rigidbody>();
		Collider[] allColliders = GetComponentsInChildren<Collider>();
		CharacterJoint[] allJoints = GetComponentsInChildren<CharacterJoint>();

		originalRotations = new Quaternion[allBodies.Length];

		wobbleRates = new float[allBodies.Length];
		wobbleOffsets = new float[allBodies.Length];

		headBody = head.GetComponent<Rigidbody>();

		// The shared material is edited later, so its emission changes reach every renderer using
		// it.
		jetpackMat = jetpack.GetComponent<MeshRenderer>().sharedMaterial;

		// Seeded with the current direction so the first LateUpdate bend starts from zero.
		fireBoneRotPrev = -jetpackFireBone.parent.right;

		// Detached so these effects stay where collisions put them instead of following the body.
		hitCircle.transform.parent = null;
		mudSplat.transform.parent = null;

		for (int d = 1; d < allBodies.Length; d++) {
			originalRotations[d] = allBodies[d].transform.localRotation;
			wobbleRates[d] = Random.Range(0.5f,1.5f);
			wobbleOffsets[d] = Random.Range(0f,Mathf.PI*2f);
		}
		// Stops the root collider from hitting the character's own child colliders, taking index 0
		// as the root's own collider.
		for (int c = 1; c < allColliders.Length; c++) {
			Physics.IgnoreCollision(GetComponent<Collider>(),allColliders[c]);
		}
		foreach (CharacterJoint cj in allJoints) {
			// SoftJointLimit is a struct, so each edited copy must be assigned back for the
			// bounciness to apply.
			SoftJointLimit limit = cj.lowTwistLimit;
			limit.bounciness = 0.5f;
			cj.lowTwistLimit = limit;
			limit = cj.highTwistLimit;
			limit.bounciness = 0.5f;
			cj.highTwistLimit = limit;
			limit = cj.swing1Limit;
			limit.bounciness = 0.5f;
			cj.swing1Limit = limit;
			limit = cj.swing2Limit;
			limit.bounciness = 0.5f;
			cj.swing2Limit = limit;
		}

		sparks.Clear();
		smoke.Clear();
		mudTrail.Clear();
	}
	void Update() {
		targetInput.Set(Input.GetAxis("Horizontal"),Input.GetAxis("Vertical"));

		smokeTime = Mathf.Max(0f,smokeTime-Time.deltaTime);
		mudTime = Mathf.Max(0f,mudTime-Time.deltaTime);

		// GetButtonDown only holds for a single frame, which is why jumping is read here and not
		// in FixedUpdate.
		if (Input.GetButtonDown("Jump") && canJump && jumpPower == 1f) {
			// VelocityChange ignores mass, adding 7.5 upward and 7.5 forward.
			rb.AddForce(new Vector3(0f,0.5f,0.5f)*jumpPower*15f,ForceMode.VelocityChange);
			jumpPower = 0f;
			jumpSnd.Play();
		}

		sparks.emissionRate = smokeTime*10f;
		smoke.emissionRate = smokeTime*10f;
		mudTrail.emissionRate = mudTime*10f;

		if (launched) {
			// Feelings
			// OK
			if (jetpackTime > 0f) {
				happiness = 1f;
				// Awe follows forward speed; a z velocity of 50 gives 0.5.
				awe = Mathf.Max(0f,rb.velocity.z*0.01f);
				fear = 0f;
				yell = 0f;
			}
			// Dead
			else if (!GlobalControl.done) {
				happiness = 0f;
				// Fear and yell rise by 0.02 per unit of falling speed, so falling at 25 gives
				// 0.5; awe grows with height above 10.
				fear = Mathf.Max(0f,-rb.velocity.y*0.02f);
				awe = Mathf.Max(0f,(tr.position.y-10f)*0.01f);
				yell = Mathf.Max(0f,-rb.velocity.y*0.02f);
			}
			else {
				if (GlobalControl.holeFall) {yell = 1f;fear = 0.3f;happiness=0f;awe=0f;annoyance=0f;disgust=0f;disappointment=0f;}
				else if (endFeeling == 0) {
					happiness = 0f;fear = 0f;awe=0f;yell=0f;
					annoyance = 0.2f;disgust=0.5f;disappointment=0.5f;
				}
				else if (endFeeling == 1) {
					happiness = 0.1f;fear = 0f;awe=0f;yell=0f;
					annoyance = 0.7f;disappointment=0f;disgust=0f;
				}
				else if (endFeeling == 2) {
					happiness = 1f;fear = 0f;awe=0.3f;yell=0f;
					annoyance = 0f;disappointment=0f;disgust=0f;
				}
			}

			// After done, the look target eases slowly toward the static camera; before that it
			// chases a point 10 units below the body ten times faster.
			looker.position = GlobalControl.done ? Vector3.Lerp(looker.position,GlobalControl.camStatic.position+randLook,Time.deltaTime) : Vector3.Lerp(looker.position,tr.position+Vector3.down*10f+randLook,Time.deltaTime*10f);
		}
		else {
			// Before launch, the look target snaps toward a point 2 units along the head's local
			// left.
			looker.position = Vector3.Lerp(looker.position,head.TransformPoint(Vector3.left*2f+randLook),50f*Time.deltaTime);
			fear = 0.8f;
		}

		// Example: a happiness of 1 gives 0; if the only non-zero weight is a disappointment of
		// 0.5, it counts as 0.25 and gives 0.75.
		nondescript = 1f-Mathf.Max(new float[]{happiness,fear,disgust,annoyance,awe,yell,disappointment*0.5f});
	}
	void FixedUpdate() {
		grounded = Physics.CheckSphere(tr.position+groundCheckOffset,groundCheckRadius,groundMask);
		canJump = Physics.CheckSphere(tr.position+jumpCheckOffset,jumpCheckRadius,groundMask) && !GlobalControl.done;
		jumpPower = Mathf.Min(1f, jumpPower+Time.fixedDeltaTime*0.02f);
		// Example: on landing the value is 1 and falls to 0 after one second grounded.
		groundMoveForce = GlobalControl.done ? 0f : (grounded ? Mathf.Max(0f, groundMoveForce-Time.fixedDeltaTime) : 1f);
		flatVel = new Vector3(0f,rb.velocity.y,rb.velocity.z);
		jetpackTime = Mathf.Max(0f,jetpackTime-Time.fixedDeltaTime);
		velMag = rb.velocity.magnitude;

		if (flyTime > 0) {
			flyTime -= Time.deltaTime;
			// Cancels 90% of gravity; positive vertical input pushes down at 40, and forward
			// acceleration refills toward jetpackSpeed, capped at 50.
			rb.AddForce(-Physics.gravity * 0.9f, ForceMode.Acceleration);
			rb.AddForce(Vector3.down * targetInput.y * 40, ForceMode.Acceleration);
			rb.AddForce(Vector3.forward * Mathf.Clamp(jetpackSpeed - rb.velocity.z, 0f, 50f), ForceMode.Acceleration);

            // tryout asagi gitmeyi engelliyeo
            if(transform.position.y < oldYPos) {
				// Falling below the best height locks Y and rotation; with under 1 s of fly time
				// left, only rotation stays locked.
				rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
			} else {
				oldYPos = transform.position.y;
			}

            if(flyTime < 1) {
				rb.constraints = RigidbodyConstraints.FreezeRotation;
			}
		}

		if (velMag > maxVelocity) {
			// The braking grows with the excess; with maxVelocity 100 and a speed of 110, it
			// applies -10 times the velocity.
			rb.AddForce(-rb.velocity*(velMag-maxVelocity),ForceMode.Acceleration);
		}

		if (Mathf.Abs(tr.position.x) > xLimit && !GlobalControl.done) {
			// Pushes back toward centre at 100 and damps x velocity by a factor of 10; input
			// toward the wall is clamped away, to [-1,0] past +xLimit and to [0,1] past -xLimit.
			rb.AddForce(Vector3.right*(Mathf.Sign(tr.position.x)*-100f-rb.velocity.x*10f),ForceMode.Acceleration);
			targetInput.Set(Mathf.Clamp(targetInput.x,tr.position.x < 0f ? 0f : -1f,tr.position.x > 0f ? 0f : 1f),targetInput.y);
		}

		if (rb.velocity.magnitude > 1) {
			// Above speed 1, physics x velocity is zeroed, so sideways motion comes only from the
			// swipe below.
			rb.velocity = new Vector3(0, rb.velocity.y, rb.velocity.z);
			// FixedUpdate can miss the frame of a press or release, so the held state decides.
			if (Input.GetMouseButton(0) && !touching) {
				touching = true;
				startPos = Input.mousePosition;
			} else if (Input.GetMouseButton(0) && touching) {
				curPos = Input.mousePosition;
				// moveFac is the world distance the pointer moved since the last step; the screen
				// x direction picks the side, and the target x is clamped to [-18,18].
				float moveFac = Vector3.Distance(orthoCam.ScreenToWorldPoint(startPos), orthoCam.ScreenToWorldPoint(curPos));
				if (curPos.x > startPos.x) {
					transform.position = Vector3.Lerp(transform.position, new Vector3(Mathf.Clamp(transform.position.x + moveFac * 1.5f, -18, 18), transform.position.y, transform.position.z), Time.smoothDeltaTime * 100);
				} else {
					transform.position = Vector3.Lerp(transform.position, new Vector3(Mathf.Clamp(transform.position.x - moveFac * 1.5f, -18, 18), transform.position.y, transform.position.z), Time.smoothDeltaTime * 100);
				}
				// Resetting the start point makes each step measure only new movement.
				startPos = curPos;
			} else if (!Input.GetMouseButton(0))
				touching = false;
		}

		if (rb.velocity.z < 0f && !GlobalControl.done) {
			// Min keeps this term non-positive, so backward speed becomes forward acceleration; vz
			// = -2 gives +20.
			rb.AddForce(Vector3.back*Mathf.Min(0f,rb.velocity.z)*10f,ForceMode.Acceleration);
		}
		else if (rb.velocity.z > 1f && jetpackTime == 0f) {
			// Only negative vertical input brakes here; a full -1 gives -20.
			rb.AddForce(Vector3.forward*Mathf.Min(targetInput.y,0f)*20f,ForceMode.Acceleration);
		}

		// Jetpack stuff
		if (jetpackTime > 0f) {
			rb.AddForce(-Physics.gravity*0.9f,ForceMode.Acceleration);
			rb.AddForce(Vector3.down*targetInput.y*40f,ForceMode.Acceleration);
			rb.AddForce(Vector3.forward*Mathf.Clamp(jetpackSpeed-rb.velocity.z,0f,50f),ForceMode.Acceleration);
			// Each non-spine limb is torqued toward its rest local rotation from Start, scaled by
			// 1000.
			for (int i = 1; i < allBodies.Length; i++) {
				if (!allBodies[i].CompareTag("Spine")) {
					Transform tr = allBodies[i].transform;
					Vector3 relFor = tr.parent.InverseTransformDirection(tr.forward);
					Vector3 relUp = tr.parent.InverseTransformDirection(tr.up);
					Vector3 relRight = tr.parent.InverseTransformDirection(tr.right);

					allBodies[i].AddRelativeTorque(
						new Vector3(
							Vector3.Dot(relFor,originalRotations[i]*Vector3.up)*Mathf.Sign(Vector3.Dot(relUp,originalRotations[i]*Vector3.up)),
							Vector3.Dot(relRight,originalRotations[i]*Vector3.forward)*Mathf.Sign(Vector3.Dot(relFor,originalRotations[i]*Vector3.forward)),
							Vector3.Dot(relUp,originalRotations[i]*Vector3.right)*Mathf.Sign(Vector3.Dot(relRight,originalRotations[i]*Vector3.right))
						)*1000f,
						ForceMode.Acceleration
					);
				}
			}
			foreach (Transform spine in spines) {
				// Spine bodies are torqued toward a fixed world orientation instead of their
				// stored rotations.
				spine.GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(Vector3.Dot(spine.forward,Vector3.left),Vector3.Dot(spine.right,Vector3.up),Vector3.Dot(spine.up,Vector3.back))*2000f,ForceMode.Acceleration);
			}
			// Lerp clamps t, so emission goes from black to four times white as jetpackTime rises
			// 0 to 10, then holds.
			jetpackMat.SetColor("_EmissionColor",Color.Lerp(Color.black,Color.white*4f,jetpackTime*0.1f));
			fireMat.SetVector("_DeformOffset",new Vector4(0f,Time.time*10f%10f,0f,0f));
			fireMat.SetColor("_TintColor",Color.Lerp(flameOffColor,flameColor,jetpackTime*0.1f));
			// The volume target is min(0.7, jetpackTime), so the sound fades out during the last
			// 0.7 s.
			jetpackSnd.volume = Mathf.Lerp(jetpackSnd.volume,Mathf.Min(0.7f,jetpackTime),Time.deltaTime*10f);
		}
		else {
			float wobbleSpeed = 10f;
			for (int i = 1; i < allBodies.Length; i++) {
				// Each Wobble body gets an oscillating torque with its own rate and phase,
				// reaching full strength at speed 100; the head joins only when fear exceeds 0.1.
				if (allBodies[i].GetComponent<Wobble>()) {
					if (allBodies[i] != headBody || fear > 0.1f)
						allBodies[i].AddRelativeTorque(
							new Vector3(
								allBodies[i].GetComponent<Wobble>().x * Mathf.Sin(Time.time*wobbleRates[i]*wobbleSpeed+wobbleOffsets[i]),
								allBodies[i].GetComponent<Wobble>().y * Mathf.Cos(Time.time*wobbleRates[i]*wobbleSpeed+wobbleOffsets[i]),
								allBodies[i].GetComponent<Wobble>().z * Mathf.Sin(Time.time*wobbleRates[i]*wobbleSpeed+wobbleOffsets[i]
							))*4000f*Mathf.Clamp01(velMag*0.01f)
						,ForceMode.Acceleration);
				}
			}
			// Without jetpack thrust, the flame tint fades toward black.
			fireMat.SetColor("_TintColor",Color.Lerp(fireMat.GetColor("_TintColor"),Color.black,Time.deltaTime*20f));
			if (launched) {
				jetpackSnd.Stop();
				jetpackSnd.volume = 0f;
			}
		}

		SoftJointLimit linearLimit = mainJoint.linearLimit;
		// The main joint's slack eases to 1 when grounded and to 0 in the air.
		linearLimit.limit = Mathf.Lerp(linearLimit.limit,grounded ? 1f : 0f,Time.fixedDeltaTime*10f);
		mainJoint.linearLimit = linearLimit;

		// Head stuff
		headBody.angularDrag = Mathf.Max(0.05f,(1f-groundMoveForce)*50f);
		headBody.mass = Mathf.Max(0.01f,(1f-groundMoveForce)*0.1f);

		// For the first 10 seconds after done, a torque is applied to the head whenever either
		// facing test falls below 0.5.
		if (GlobalControl.done && GlobalControl.doneTime < 10f) {
			if (Vector3.Dot(head.forward,Vector3.forward) < 0.5f || Vector3.Dot(head.forward,Vector3.down) < 0.5f) {
				headBody.AddRelativeTorque(
					new Vector3(
						Vector3.Dot(head.forward,Vector3.right),
						Vector3.Dot(head.forward,Vector3.up),
						Vector3.Dot(head.up,Vector3.up)
					)*200f,ForceMode.Acceleration
				);
			}
		}
	}
	void LateUpdate() {
		// Jetpack fire bone
		if (jetpackTime > 0f) {
			// The bend's blend weight is five times the frame's change in direction (Lerp clamps
			// it at 1), and the result eases in at five times deltaTime.
			jetpackFireBone.rotation = Quaternion.Lerp(jetpackFireBone.rotation,Quaternion.Lerp(
				Quaternion.LookRotation(
					Vector3.right + (-jetpackFireBone.parent.right-fireBoneRotPrev)*2f,
					Vector3.down - (-jetpackFireBone.parent.right-fireBoneRotPrev)*2f),
				jetpackFireBone.parent.rotation,
				(-jetpackFireBone.parent.right-fireBoneRotPrev).magnitude*5f),
			Time.deltaTime*5f);
			fireBoneRotPrev = -jetpackFireBone.parent.right;
		}
	}
	void OnCollisionEnter(Collision col) {
		// A splat needs a contact normal mostly facing back, a closing z speed past -150 and a
		// contact point within 0.5 of the body in XY.
		if (Vector3.Dot(col.contacts[0].normal,Vector3.back) > 0.8f && //back side of a hard hit head
			col.relativeVelocity.z < -150f &&
			Vector3.Distance(new Vector3(tr.position.x, tr.position.y, 0), new Vector3(col.contacts[0].point.x, col.contacts[0].point.y, 0)) < 0.5f) {
			splatted = true;
			if (jetpackTime > 0f || wasUsingJetpack) {
				GlobalControl.jetpackExplosion.Explode(tr.position);
			}
			bloodSplat.gameObject.SetActive(true);
			// Blood effects are unparented so they stay at the impact point.
			bloodSplat.parent = null;
			bloodSplat.rotation = Quaternion.identity;
			bloodParticles.transform.parent = null;
			bloodParticles.transform.rotation = Quaternion.LookRotation(Vector3.back,Vector3.down);
			bloodParticles.Play();
			bloodCircle.transform.parent = null;
			bloodCircle.Play();
			bloodCircle.GetComponent<AudioSource>().Play();
		}
		else {
			// Only impacts with more than 1 unit of vertical relative speed count as hits.
			if (Mathf.Abs(col.relativeVelocity.y) > 1f) {
				// Hit animation/sound
				if (!GlobalControl.holeFall) {
					// Above 40 the hard-hit animation plays; the index is a random float in [0,2).
					if (Mathf.Abs(col.relativeVelocity.y) > 40f) {
						anim.SetTrigger("Hard Hit");
						anim.SetFloat("Hard Hit Index",Random.Range(0f,2f));
					}
					else {
						anim.SetTrigger("Hit");
						anim.SetFloat("Hit Index",Random.Range(0f,2f));
					}
					// Volume follows vertical impact speed, capped at 10.
					hitSource.PlayOneShot(hitClips[Random.Range(0,hitClips.Length)],Mathf.Min(Mathf.Abs(col.relativeVelocity.y),10f));
					hitSource.pitch = Random.Range(0.9f,1.1f);
				}

				if (jetpackTime > 0f || wasUsingJetpack) {
					jetpackTime = 0f;
					wasUsingJetpack = false;

					jetpack.SetActive(false);
					jetpackSnd.Stop();

					// With t = (input.y+1)/2, speed 30·(1-t) goes up and 30·t forward; neutral
					// input adds 15 to each, and full up input puts all 30 forward.
					rb.velocity = new Vector3(rb.velocity.x,Mathf.Abs(rb.velocity.y)+30f*(1f-(targetInput.y+1f)*0.5f),Mathf.Abs(rb.velocity.z)+30f*(targetInput.y+1f)*0.5f);

					GlobalControl.jetpackExplosion.Explode(tr.position);
					smokeTime = 5f;
					mainRend.sharedMaterial = mudded ? burnMudMat : smokeMat;
					burned = true;
					anim.SetTrigger("Hard Hit");
					anim.SetFloat("Hard Hit Index",Random.Range(0f,2f));
				}
				else {
					// Mud halves the bounce factor from 0.3 to 0.15.
					float factor = 0.3f;
					if (col.contacts[0].otherCollider.GetComponent<Mud>()) {
						factor = 0.15f;
						mudSnd.Play();
					}

					// Slamming into things doesn't directly change your velocity, rather it adds force to our body
					// the less you point towards the ground the more of that energy is pointed backwards, slowing
					// you down and pushing you farther down the track
					Vector3 mult = Vector3.Lerp(new Vector3(0f,0.9f,0.1f),new Vector3(0f,0.2f,0.8f),(targetInput.y+1f)*0.5f) * factor*
	                               Mathf.Lerp(
	                               	Mathf.Abs(col.relativeVelocity.z),
	                               	Mathf.Abs(col.relativeVelocity.y),
	                               	(targetInput.y+1f)*0.5f) *
	                               Mathf.Clamp(Mathf.Abs(targetInput.y)*2f,0.7f,2f) *
	                               Mathf.Clamp01(Mathf.Abs(col.relativeVelocity.y*0.2f))
	                               ;
					// Example with neutral input, vertical impact speed 10 and z speed 20:
					// direction (0,0.55,0.45) × 0.3 × 15 × 0.7 × 1 = 3.15, giving about
					// (0,1.73,1.42).
					rb.AddForce(mult,ForceMode.VelocityChange);

					if (!GlobalControl.holeFall) {
						hitCircle.transform.position = col.contacts[0].point + Vector3.up*0.1f;
						// The ring's size is half the vertical impact speed, capped at 15.
						hitCircle.startSize = Mathf.Min(15f,Mathf.Abs(col.relativeVelocity.y*0.5f));
						hitCircle.Play();
					}
				}

				if (col.contacts[0].otherCollider.GetComponent<Mud>()) {
					if (Mathf.Abs(col.relativeVelocity.y) > 1f || rb.velocity.z > 5f) {
						// Mud keeps any burn by switching to the combined material.
						mainRend.sharedMaterial = burned ? burnMudMat : mudMat;
						mudded = true;
						mudTime = 5f;
						mudSplat.transform.position = col.contacts[0].point+Vector3.up*0.1f;
						mudSplat.Play();
					}
				}
			}
		}
	}
	void OnCollisionStay(Collision col) {
		if (col.contacts[0].otherCollider.GetComponent<Mud>()) {
			// Drag on mud is 5 times the velocity for every step of contact.
			rb.AddForce(-rb.velocity*5f,ForceMode.Acceleration);
		}
	}
	void OnTriggerEnter(Collider trig) {
		if (trig.GetComponent<Trampoline>()) {
			Trampoline trampoline = trig.GetComponent<Trampoline>();
			rb.AddForce(Vector3.forward*10f*trampoline.bounceForce);
			// Vertical speed becomes at least 10 times bounceForce.
			rb.velocity = new Vector3(rb.velocity.x,Mathf.Max(10f,Mathf.Abs(rb.velocity.y))*trampoline.bounceForce,rb.velocity.z);
			jumpSnd.Play();
			iOSHapticController.instance.TriggerImpactLight();
			// Each counter is loaded and incremented, or set to 1 when the key does not exist yet.
			ES2.Save<int>(ES2.Exists("trampoline") ? ES2.Load<int>("trampoline")+1 : 1,"trampoline");
		}
		else if (trig.GetComponent<Bomb>()) {
			Bomb bomb = trig.GetComponent<Bomb>();
			// forwardShare splits the blast, with the forward part kept between 0.3 and 0.9. With
			// explosionForce 20 and a share of 0.5, it adds 10 up and 10 forward, doubled when
			// equippedMask is 17.
			float forwardShare = Mathf.Clamp(Vector3.Dot(Vector3.forward,(tr.position-trig.transform.position).normalized),0.3f,0.9f);
			rb.velocity = new Vector3(rb.velocity.x,Mathf.Abs(rb.velocity.y)+bomb.explosionForce*(ES2.Exists("equippedMask") ? (ES2.Load<int>("equippedMask") == 17 ? 2 : 1) : 1)*(1f-forwardShare),Mathf.Abs(rb.velocity.z)+bomb.explosionForce*(ES2.Exists("equippedMask") ? (ES2.Load<int>("equippedMask") == 17 ? 2 : 1) : 1)*forwardShare);
			bomb.Explode();
			smokeTime = 5f;
			mainRend.sharedMaterial = mudded ? burnMudMat : smokeMat;
			burned = true;
			anim.SetTrigger("Hard Hit");
			anim.SetFloat("Hard Hit Index",Random.Range(0f,2f));
			iOSHapticController.instance.TriggerImpactLight();
			ES2.Save<int>(ES2.Exists("tnt") ? ES2.Load<int>("tnt")+1 : 1,"tnt");
		}
		else if (trig.GetComponent<Jetpack>()) {
			trig.GetComponent<Jetpack>().GiveJetpack();
			jetpack.SetActive(true);
			jetpackSnd.Play();
			// Thrust lasts 3 to 6 seconds, doubled when equippedMask is 15; a distance/xp ratio of
			// 0.5 gives 4.5 s.
			jetpackTime = (3f+Mathf.Clamp((float)(GlobalControl.distance/GlobalControl.xp)*3f,0f,3f)) *
                (ES2.Exists("equippedMask") ?
                    (ES2.Load<int>("equippedMask") == 15 ? 2 : 1
                    ) : 1) ;
			wasUsingJetpack = true;
			// Guarantees at least 10 upward speed on pickup.
			rb.velocity = new Vector3(rb.velocity.x, Mathf.Max(10f, rb.velocity.y), rb.velocity.z);
			jetpackGet.Play();
			jetpackGetSnd.Play();
			iOSHapticController.instance.TriggerImpactLight();

			ES2.Save<int>(ES2.Exists("jetpack")?ES2.Load<int>("jetpack")+1:1,"jetpack");
		} else if (trig.GetComponent<airObstacle>()) {
			PoolBoss.Despawn(trig.transform);
			jetpackTime = 0f;
			wasUsingJetpack = false;

			jetpack.SetActive(false);
			jetpackSnd.Stop();

			// The same split as a jetpack crash, except the 30 is subtracted, taking speed away.
			rb.velocity = new Vector3(rb.velocity.x, Mathf.Abs(rb.velocity.y) - 30f * (1f - (targetInput.y + 1f) * 0.5f), Mathf.Abs(rb.velocity.z) - 30f * (targetInput.y + 1f) * 0.5f);

			GlobalControl.jetpackExplosion.Explode(tr.position);
			smokeTime = 5f;
			mainRend.sharedMaterial = mudded ? burnMudMat : smokeMat;
			burned = true;
			anim.SetTrigger("Hard Hit");
			anim.SetFloat("Hard Hit Index", Random.Range(0f, 2f));

			// Fly time over 1 s is halved, so 4 becomes 2.
			if(flyTime > 1) {
				flyTime = flyTime / 2;
			}

			iOSHapticController.instance.TriggerImpactLight();
		}
	}
	void OnDrawGizmosSelected() {
		// Draws both check spheres so their offsets and radii can be tuned in the editor.
		Gizmos.DrawWireSphere(transform.position+groundCheckOffset,groundCheckRadius);
		Gizmos.DrawWireSphere(transform.position+jumpCheckOffset,jumpCheckRadius);
	}
}
