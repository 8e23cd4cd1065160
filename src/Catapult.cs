using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Catapult : MonoBehaviour {

	public Transform bucket;
	public Transform top;
	public Transform bearings;
	public float maxTurn;
	public float maxTilt;
	private float turnAngle;
	private float tiltAngle;
	private float launchAngle;
	public float maxLaunchAngle;
	private Vector2 targetInput = Vector2.zero;
	private bool launch;
	private float launchTime;
	public Character character;
	public GameObject characterFake;
	public AudioSource launchSnd;
	public GameObject tut;
	public GameObject hands;

	void Awake(){
		Application.targetFrameRate = 60;
	}

	private void Start(){
		// The catapult starts at 20 percent of its maximum tilt.
		tiltAngle = maxTilt*.2f;
	}

	private void FixedUpdate () {
		
		if(!GlobalControl.menuOn){
			targetInput.Set(Input.GetAxis("Horizontal"),Input.GetAxis("Vertical"));

			if(Input.GetMouseButton(0)){
				// The launch flag stays set, so holding or pressing again does not restart the
				// swing or the sound.
				if(!launch) launchNow();
			}
		}
		
		if(launch){
							
			if(launchAngle > maxLaunchAngle-1){
				// The release needs the real character to be active. If it is still inactive here,
				// the release waits for the next step, after the block below activates it.
				if(character.gameObject.activeSelf && character.allBodies[0].isKinematic){
					character.transform.parent = null;
					foreach(Rigidbody r in character.allBodies){
						r.isKinematic = false;
					}
					// The throw speed scales with the swing: at the cap of 700 the root body gets
					// 70 units per second along the bucket's right axis.
					character.allBodies[0].velocity = bucket.right * launchTime*.1f;
				}
				if(!character.launched){
					characterFake.SetActive(false);
					character.gameObject.SetActive(true);
					GlobalControl.camStatic.GetComponent<CameraControl>().target = character.transform;
					GlobalControl.camStatic.GetComponent<CameraControl>().Initialize();
					character.launched = true;
					GlobalControl.launchPos = character.transform.position.z;

					iOSHapticController.instance.TriggerImpactHeavy();

					tut.transform.GetChild(0).GetComponent<Image>().DOFade(0,.1f);
					Transform hand = tut.transform.GetChild(2);
					Sequence s = DOTween.Sequence();
					s.Append(hand.DOLocalMoveX(300,1.0f).SetEase(Ease.Linear));
					s.Append(hand.DOLocalMoveX(-271,1.0f).SetEase(Ease.Linear));
					// The hand hint moves back and forth without end until the tutorial object is
					// disabled after five seconds, when the loop is killed.
					s.SetLoops(-1,LoopType.Yoyo);
					tut.transform.GetChild(1).GetComponent<Image>().DOFade(1,.1f);
					tut.transform.GetChild(2).GetComponent<Image>().DOFade(1,.1f);
					tut.transform.GetChild(1).GetComponent<Image>().DOFade(0,.5f).SetDelay(5);
					tut.transform.GetChild(2).GetComponent<Image>().DOFade(0,.5f).SetDelay(5).OnComplete(()=>{tut.SetActive(false);s.Kill();});
				}
			}else{
				// The swing speed climbs by 5000 per second up to 700, and each step the angle
				// advances by this amount times the step time.
				launchTime = Mathf.Min(700,launchTime + Time.fixedDeltaTime*5000);
			}
			launchAngle = Mathf.Min(maxLaunchAngle,launchAngle + Time.fixedDeltaTime*launchTime);
		}else{
			tiltAngle = Mathf.Clamp(tiltAngle + targetInput.y*Time.fixedDeltaTime*20,0,maxTilt);
			turnAngle = Mathf.Clamp(turnAngle + targetInput.x*Time.fixedDeltaTime*20,-maxTurn,maxTurn);
			// Before launch the bucket angle follows the tilt, so the swing starts from wherever
			// the player aimed.
			launchAngle = tiltAngle;
			
		}
		
		top.localRotation = Quaternion.LookRotation(new Vector3(-Mathf.Sin(turnAngle*Mathf.Deg2Rad),Mathf.Cos(turnAngle*Mathf.Deg2Rad),0),Vector3.back);
		// The bearings turn by half the top's angle.
		bearings.localRotation = Quaternion.LookRotation(new Vector3(-Mathf.Sin(turnAngle*.5f*Mathf.Deg2Rad),Mathf.Cos(turnAngle*.5f*Mathf.Deg2Rad),0),Vector3.back);
		
		bucket.localRotation = Quaternion.LookRotation(new Vector3(0,-Mathf.Sin(launchAngle*Mathf.Deg2Rad),-Mathf.Cos(launchAngle*Mathf.Deg2Rad)),Vector3.left);
	}
	
	public void launchNow(){
		launch = true;
		launchSnd.Play();
	}
}
