/*
 * Moves a shared explosion to a point, then restarts its particles and sound.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	public ParticleSystem boomCircle,boomCloud;
	public void Explode(Vector3 pos) {
		transform.position = pos;
		boomCircle.Stop();
		boomCloud.Stop();
		boomCircle.Play();
		boomCloud.Play();
		GetComponent<AudioSource>().Play();
	}
}
