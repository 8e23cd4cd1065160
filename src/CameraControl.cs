/*
 * Drives the follow camera for the launched character. Update pins the camera's x to the target's
 * x. FixedUpdate reads the game state flags in GlobalControl and the target's Rigidbody velocity,
 * picks an orbit angle (dirCircle), a distance and a field of view, and eases the camera's y, z,
 * rotation and field of view toward them. It also moves a cloud particle system ahead of fast
 * motion and switches a vignette on or off. Initialize has to run again whenever target changes,
 * because FixedUpdate reads the cached Rigidbody and Character.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraControl : MonoBehaviour {

	private Transform tr;
	private Rigidbody targetBody;
	private Camera cam;
	private float initialFov;
	public Transform target;
	private Character charScript;

	private float dist;
	public float camAngleMin;
	public float camAngleMax;
	public float camAngleOffset;
	/// <summary>
	/// Orbit angle in degrees on the y–z circle around the target: its sine sets the height of
	/// offsetDir and its cosine the depth, so 180 puts the camera straight behind on -z and 170
	/// slightly above.
	/// </summary>
	private float dirCircle;
	private Vector3 offsetDir = new Vector3(0,.5f,-.5f);
	private Vector3 targetPos;
	private float targetFov;
	private float fovSpeed = 10f;
	private VignetteAndChromaticAberration vignette;
	public ParticleSystem clouds;
	private Transform cloudTr;
	private Vector3 initialPos;
	private Quaternion initialRot;

	public GlobalControl GlobalControl;
	
	
	private void Start () {
		tr = transform;
		cam = GetComponent<Camera>();
		initialFov = GlobalControl.fov;
		targetFov = initialFov;
		cloudTr = clouds.transform;
		initialPos = tr.position;
		initialRot = tr.rotation;
		vignette = GetComponent<VignetteAndChromaticAberration>();
		// FixedUpdate uses targetBody from its first step, so the references must be cached here.
		Initialize();
		clouds.Clear();
	}

	void Update(){
		if(!GlobalControl.menuOn){
			tr.position = new Vector3(target.position.x,tr.position.y,tr.position.z);
		}
	}

	private Vector3 lookTemp = Vector3.zero;
	private Vector3 lookOffset = Vector3.zero;

	private void FixedUpdate () {
		initialFov = GlobalControl.fov;
		// Atan2 of this later gives the climb angle: 0 degrees when moving along +z and 90 when
		// moving straight up.
		Vector2 targetDir = new Vector2(targetBody.velocity.y,targetBody.velocity.z).normalized;

		if(GlobalControl.done){
			lookTemp.Set(0,0,0);
		}else{
			lookTemp.Set(Input.GetAxis("Camera X"),Input.GetAxis("Camera Y"),0);
		}
		// Eases the view toward half of the stick input, so a full stick tilts the look direction
		// by at most 0.5.
		lookOffset = Vector3.Lerp(lookOffset,lookTemp.normalized * lookTemp.magnitude*.5f,5*Time.fixedDeltaTime);
		if(!charScript.launched){
			dirCircle = 170;
		}else if(GlobalControl.splatDeath){
			dirCircle = 170;
			targetFov = initialFov-20;
			fovSpeed = .2f;
		}else if(GlobalControl.holeFall){
			dirCircle = Mathf.Lerp(dirCircle,120,5*Time.fixedDeltaTime);
			targetFov = initialFov+20;
			fovSpeed = .2f;
		}else if(targetBody.velocity.sqrMagnitude > 10){
			cloudTr.position = target.position + targetBody.velocity.normalized*50;
			cloudTr.rotation = Quaternion.LookRotation((target.position - cloudTr.position).normalized,Vector3.up);

			if(charScript.jetpackTime > 0){
				dirCircle = 160;
			}else{
				// The lower clamp rises near the ground: at y = 10 and z speed 20 it becomes
				// camAngleMin + max(0, 40 - 10) * 1 = camAngleMin + 30.
				dirCircle = Mathf.Lerp(dirCircle,180+Mathf.Clamp(Mathf.Atan2(targetDir.x,targetDir.y)*Mathf.Rad2Deg-camAngleOffset,camAngleMin+Mathf.Max(0,20-target.position.y+20)*Mathf.Clamp01(targetBody.velocity.z*.1f),camAngleMax),10*Time.fixedDeltaTime);
			}
			if(targetBody.velocity.z > 150){
				targetFov = initialFov + 20;
				fovSpeed = 2f;
				if(GlobalControl.screenEffects)vignette.enabled = true;
			}else{
				targetFov = initialFov;
				fovSpeed = 2f;
				vignette.enabled = false;
			}
		}

		if(GlobalControl.done){
			vignette.enabled = false;
			clouds.emissionRate = 0;
		}else{
			clouds.emissionRate = targetBody.velocity.magnitude*.1f;
		}

		// The x term adds at most 0.05 of sideways lean against x velocity, and z speed above 100
		// stretches the depth part before normalizing.
		offsetDir = Vector3.Lerp(offsetDir,new Vector3(Mathf.Clamp(-targetBody.velocity.x * .02f,-1,1)*.05f,Mathf.Sin(dirCircle*Mathf.Deg2Rad),Mathf.Cos(dirCircle*Mathf.Deg2Rad)*Mathf.Max(1,Mathf.Abs(targetBody.velocity.z*.01f))).normalized,10*Time.fixedDeltaTime);
		
		if(charScript.jetpackTime > 0){
			dist = Mathf.Lerp(dist,7,10*Time.fixedDeltaTime);
		}else{
			// At speed 20, 20 * 0.19 = 3.8 is clamped up to 7, while at speed 50 it gives 9.5.
			dist = Mathf.Lerp(dist,Mathf.Clamp(targetBody.velocity.magnitude*.19f,7,10),10*Time.fixedDeltaTime);
		}

		if(!GlobalControl.holeFall){
			targetPos = target.position + offsetDir*dist + new Vector3(0,-Mathf.Cos(dirCircle*Mathf.Deg2Rad)*.7f,(Mathf.Clamp(Mathf.Sin(dirCircle*Mathf.Deg2Rad),-.5f,.8f)-Vector3.Dot(tr.forward,Vector3.forward)))*dist*.3f;
		}else{
			// During a hole fall the target point stops following and drifts slowly toward a
			// height of 20.
			targetPos = Vector3.Lerp(targetPos,new Vector3(targetPos.x,20,targetPos.z),Time.fixedDeltaTime*.2f);
		}
		
		if(!GlobalControl.menuOn){
			// The height is floored at 1, and z is eased 50 times per second, far faster than y.
			tr.position = new Vector3(tr.position.x,Mathf.Lerp(tr.position.y,Mathf.Max(1,targetPos.y),Time.fixedDeltaTime*10),Mathf.Lerp(tr.position.z,targetPos.z,Time.fixedDeltaTime*50));

			if(GlobalControl.done && !GlobalControl.holeFall && !GlobalControl.splatDeath){
				tr.rotation = Quaternion.Lerp(tr.rotation,Quaternion.LookRotation((charScript.head.position-tr.position).normalized,Vector3.up),Time.fixedDeltaTime*.2f);
			}else if(GlobalControl.startTime > 0){
				// startTime counts down toward 0, so the rotation moves from the starting pose to
				// the follow view as 1 - startTime grows.
				tr.rotation = Quaternion.Lerp(initialRot,Quaternion.LookRotation(-offsetDir + lookOffset,Vector3.up),1-GlobalControl.startTime);
			}else{
				tr.rotation = Quaternion.LookRotation(-offsetDir + lookOffset,Vector3.up);
			}
				
			cam.fieldOfView = GlobalControl.fovEffects ? Mathf.Lerp(cam.fieldOfView,targetFov,Time.fixedDeltaTime*fovSpeed) : initialFov;
		}else{
			cam.fieldOfView = initialFov;
			targetFov = cam.fieldOfView;
		}
	}
	
	public void Initialize () {
		targetBody = target.GetComponent<Rigidbody>();
		charScript = target.GetComponent<Character>();
	}
}
