/*
 * Item that triggers the shared explosion at its own position, then deactivates itself.
 */
using UnityEngine;

public class Bomb : Item
{
	public float explosionForce;

	public void Explode()
	{
		GlobalControl.bombExplosion.Explode(this.transform.position);
	    this.gameObject.SetActive(false);
	}
}
