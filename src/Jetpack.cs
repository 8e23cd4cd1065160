/*
 * Moves the jetpack each physics step along two sine waves inside movementBounds, x and y at their
 * own speeds from a shared phase offset, z held at the centre; GiveJetpack hides it.
 */
using UnityEngine;

public class Jetpack : MonoBehaviour {
	private Transform tr;

	[System.NonSerialized] public Bounds movementBounds;
	[System.NonSerialized] public Vector2 speed;
	[System.NonSerialized] public float offset;

	private void Start () {
		tr = transform;
	}

	private void FixedUpdate () {
		tr.position = new Vector3(
			movementBounds.center.x + (movementBounds.extents.x * Mathf.Sin(offset + (Time.time * speed.x))),
			movementBounds.center.y + (movementBounds.extents.y * Mathf.Sin(offset + (Time.time * speed.y))),
			movementBounds.center.z
		);
	}

	public void GiveJetpack () {
		gameObject.SetActive(false);
	}
}
