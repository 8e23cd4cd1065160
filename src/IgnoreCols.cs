using UnityEngine;

public class IgnoreCols : MonoBehaviour {
	public Collider[] ignoringCols;

	void Start () {
		// loop through the array and set each collider to be ignored by the collider attached to this gameobject
		foreach ( Collider c in ignoringCols ) {
			// Needs a Collider on this object; each listed collider then passes through it.
			Physics.IgnoreCollision( GetComponent<Collider>(), c );
		} // foreach
	} // Start()
} // IgnoreCols
