using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One pooled course section that owns its own trampolines, bombs and jetpack and places them each
/// time it is activated.
/// </summary>
public class LevelChunk : MonoBehaviour {
	private Transform tr;
	private List<itemSpawn> availableSpawns = new List<itemSpawn>();
	private bool itemsSpawned;
	public float length;
	public int difficulty;
	public Bounds jetpackBounds;
	public itemSpawn[] itemSpawnPoints;
	private GameObject[] trampolines;
	private GameObject[] bombs;
	private GameObject spawnedJetpack;
	[System.NonSerialized] public Jetpack jetpackComponent;
	public Transform crate;

	/// <summary>
	/// Public and guarded because PoolChunkInstance calls it directly before Unity would, so the
	/// items must only be created once.
	/// </summary>
	public void Start () {
		if (!itemsSpawned)
		{
			itemsSpawned = true;
			tr = transform;
			// Creating the maximum up front means SpawnItems only toggles objects and never
			// instantiates during play.
			trampolines = new GameObject[ GlobalControl.maxTrampolinesStatic ];
			// spawn the maximum number of trampolines as children of this transform and set them as inactive
			for ( int i = 0; i < trampolines.Length; i++ ) {
				trampolines[ i ] = Instantiate( GlobalControl.trampolineStatic, Vector3.zero, Quaternion.identity );
				trampolines[ i ].transform.parent = tr;
				trampolines[ i ].SetActive( false ); // set obj inactive rather than the whole chunk
			} // for

			bombs = new GameObject[ GlobalControl.maxBombsStatic ];
			// spawn the maximum number of tnt as children of this transform and set them as inactive
			for ( int i = 0; i < bombs.Length; i++ ) {
				bombs[ i ] = Instantiate( GlobalControl.bombStatic, Vector3.zero, Quaternion.identity );
				bombs[ i ].transform.parent = tr;
				bombs[ i ].SetActive( false ); // set obj inactive rather than the whole chunk
			} // for

			// The jetpack is parented to the chunk so it is pooled and hidden along with it.
			spawnedJetpack = Instantiate( GlobalControl.jetpackStatic, tr.TransformPoint( jetpackBounds.center ), Quaternion.LookRotation( Vector3.up, Vector3.forward ) );
			spawnedJetpack.transform.parent = tr;
			jetpackComponent = spawnedJetpack.GetComponent<Jetpack>();
			spawnedJetpack.SetActive( false );
		}
	}

	// Draw gizmos for jetpack bounds and item spawn normals
	void OnDrawGizmos ()
    {
		Gizmos.color = Color.red;

		// draw box to visualise jetpack bounds
		Gizmos.DrawWireCube( transform.TransformPoint( jetpackBounds.center ), jetpackBounds.size );

		// draw rays to visualise where items will spawn relative to whatever transform this is attached to
		foreach ( itemSpawn item in itemSpawnPoints ) Gizmos.DrawRay( transform.TransformPoint( item.point ), item.groundNormal );
	}

	// Spawn items in level chunk section
	public void SpawnItems ()
    {
		// Fresh copy of the spawn points; each placed item removes its point so two items never
		// share one.
		availableSpawns = itemSpawnPoints.ToList(); // reset currently used points

		// how many points for each item
		int tRandomCount = Mathf.Min( itemSpawnPoints.Length, Mathf.Max( 0, Random.Range( 0, GlobalControl.maxTrampolinesStatic + 1 ) - Random.Range( 0, 2 ) ) );
		int tntRandomCount = Mathf.Min( itemSpawnPoints.Length, Mathf.Max( 0, Random.Range( 0, GlobalControl.maxBombsStatic + 1 ) - Random.Range( 0, 2 ) ) );

		// vars used
		itemSpawn spawn;
		int index;
		Vector3 normal;
		Vector3 tangent = Vector3.zero;

		// go through the list of trampolines and position them around the course semi-randomly
		for (int i = 0; i < tRandomCount; i++)
        {
			// Trampolines take points first, so bombs may get fewer or none once the points run
			// out.
			if ( availableSpawns.Count == 0 ) break;

			// set the obj active
			trampolines[ i ].SetActive( true );

			// get a random itemSpawn
			index = Random.Range( 0, availableSpawns.Count );
			spawn = availableSpawns[ index ];
			
			normal = spawn.groundNormal.normalized;
			// A random horizontal direction projected onto the ground plane gives a random spin
			// around the normal.
			tangent.Set( Random.Range( -1f, 1f ), 0f, Random.Range( -1f, 1f ) );
			
			// position and rotate the obj and remove the itemSpawn from the list so its not used again this loop
			trampolines[ i ].transform.localPosition = spawn.point;
			trampolines[ i ].transform.rotation = Quaternion.LookRotation( normal, Vector3.ProjectOnPlane( tangent, normal ) );
			availableSpawns.RemoveAt( index );
		} // for

		// go through the list of tnt and position them around the course semi-randomly
		for (int i = 0; i < tntRandomCount; i++)
        {
			if ( availableSpawns.Count == 0 ) break;

			// set the obj active
			bombs[ i ].SetActive( true );

			// get a random itemSpawn
			index = Random.Range( 0, availableSpawns.Count );
			spawn = availableSpawns[ index ];

			normal = spawn.groundNormal.normalized;
			// Bombs face one of four axis directions: forward or right, each possibly negated.
			tangent = ( Mathf.RoundToInt( Random.value ) == 1 ? Vector3.forward : Vector3.right ) * Mathf.Sign( Random.Range( -1f, 1f ) );
			
			// position and rotate the obj and remove the itemSpawn from the list so its not used again this loop
			bombs[ i ].transform.localPosition = spawn.point;
			bombs[ i ].transform.rotation = Quaternion.LookRotation( normal, Vector3.ProjectOnPlane( tangent, normal ) );
			availableSpawns.RemoveAt( index );
		} // for

		// roll a 4 sided dice to determine if spawn jetpack
		if ( Random.Range( 0, 4 ) == 0 && !GlobalControl.levelCompleted ) {
			spawnedJetpack.SetActive( true );
			// Bounds are stored in world space, so TranslateAll must shift their centre when the
			// course moves back.
			jetpackComponent.movementBounds = new Bounds( transform.TransformPoint( jetpackBounds.center ), jetpackBounds.size );
			jetpackComponent.speed = new Vector2( Random.Range( 0.3f, 0.7f ), Random.Range( 0.8f, 1.2f ) );
			jetpackComponent.offset = Random.Range( -100f, 100f );
		}
	} // SpawnItems()

	// Deactivate this level chunk section
	public void Deactivate () {
		// Items are hidden with the chunk so the next SpawnItems starts from none active.
		for ( int i = 0; i < trampolines.Length; i++ ) trampolines[ i ].SetActive( false );
		for ( int i = 0; i < bombs.Length; i++ ) bombs[ i ].SetActive( false );
		spawnedJetpack.SetActive( false );
		gameObject.SetActive( false );
	} // Deactivate()

	// Setup spawn point orientations
	public void SetSpawns ()
    {
		// Snaps each spawn point onto the ground below it, casting from 5 units above over 20
		// units; points that miss keep their old values.
		RaycastHit hit;
		foreach ( itemSpawn item in itemSpawnPoints ) {
			if ( Physics.Raycast( new Ray( transform.TransformPoint( item.point ) + Vector3.up * 5f, Vector3.down ), out hit, 20f ) ) {
				item.point = transform.InverseTransformPoint( hit.point );
				item.groundNormal = hit.normal;
			} // if
		} // foreach
	}

	/// <summary>
	/// Mirrors spawn points and normals for a chunk used flipped on X.
	/// </summary>
	public void FlipSpawnsX ()
    {
		foreach ( itemSpawn item in itemSpawnPoints )
        {
			item.point = new Vector3( item.point.x * -1, item.point.y, item.point.z );
			item.groundNormal = new Vector3( item.groundNormal.x * -1, item.groundNormal.y, item.groundNormal.z );
		} // foreach
	} // FlipSpawnsX()

	/// <summary>
	/// Mirrors spawn points and normals across Y.
	/// </summary>
	public void FlipSpawnsY ()
    {
		foreach ( itemSpawn item in itemSpawnPoints )
        {
			item.point = new Vector3( item.point.x, item.point.y * -1, item.point.z );
			item.groundNormal = new Vector3( item.groundNormal.x, item.groundNormal.y * -1, item.groundNormal.z );
		} // foreach
	} // FlipSpawnsY()
} // LevelChunk

// class describing spawnpoint for an item
[System.Serializable]
public class itemSpawn {
	public Vector3 point;
	public Vector3 groundNormal = Vector3.up;
} // itemSpawn
