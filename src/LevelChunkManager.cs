using System.Collections.Generic;
using UnityEngine;
using DarkTonic.PoolBoss;

/// <summary>
/// Streams pooled chunks ahead of the player, picks them by rising difficulty and shifts everything
/// back to stay near the origin.
/// </summary>
public class LevelChunkManager : MonoBehaviour {
	public float distanceLimit = 5000f; // X size of object to avoid float imprecision
	public Transform player;
	private List<ChunkPool> availablePools = new List<ChunkPool>();
	private List<ChunkPool> desiredPools = new List<ChunkPool>();
	private List<PoolChunkInstance> activeChunks = new List<PoolChunkInstance>();
	private Rigidbody playerBody;
	public GameObject startChunk;
	public float startOffset;
	public float buffer;
	public GameObject[] chunks;
	public int poolSize = 20;
	private ChunkPool[] pools;
	private float sectionStart;
	private float sectionLength;
	private float targetDifficulty;
	private int maximumDifficulty;

	public Transform finishLine;

	public GlobalControl GlobalControl;

	public Transform airObstaclePrefab;

	public bool placedFinishLine;
	
	// Use this for initialization
	void Start () {
		playerBody = player.GetComponent<Rigidbody>();
		pools = new ChunkPool[ chunks.Length ];

		// loop through chunks and setup pools
		GameObject goCached;
		ChunkPool poolCached;
		LevelChunk chunkCached;
		float distanceCache;
		int i;
		int j;
		for ( i = 0; i < chunks.Length; i++ ) {
			goCached = chunks[ i ];
			// Oversized bounds keep the mesh from being culled early; this changes the shared mesh
			// for every instance.
			goCached.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds( Vector3.zero, Vector3.one * 10000 ); // hacky way to prevent stupid pop-in
			pools[ i ] = new ChunkPool( goCached, poolSize );
			maximumDifficulty = Mathf.Max( maximumDifficulty, pools[ i ].difficulty ); // record max difficulty

			// check for childed objects in chunk
			if ( goCached.transform.childCount > 0 ) {
				for ( j = 0; j < goCached.transform.childCount; j++ ) {
					if ( goCached.transform.GetChild( j ).GetComponent<MeshFilter>() != null ) {
						// Child meshes get the same oversized bounds, and for SideLod children the
						// first grandchild too.
						goCached.transform.GetChild( j ).GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds( Vector3.zero, Vector3.one * 10000 );
						// extra hack for segments with lod
						if ( goCached.transform.GetChild( j ).GetComponent<SideLod>() ) goCached.transform.GetChild( j ).GetChild( 0 ).GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds( Vector3.zero, Vector3.one * 10000 );
					}
				}
			}
		} // for

		// spawn initial level chunks
		distanceCache = startOffset;
		sectionStart = startOffset;
		float bufferTracker = 0f; // track buffered distance
		// Lays chunks end to end from startOffset until their total length reaches buffer.
		while ( bufferTracker < buffer )
        {
			// get available pools and select one using difficulty
			GetAvailablePools();
			// Prefers pools at or below the target difficulty and falls back to any pool with a
			// free chunk; it fails if every pool is used up.
			poolCached = desiredPools.Count > 0 ? desiredPools[ Random.Range( 0, desiredPools.Count ) ] : availablePools[ Random.Range( 0, availablePools.Count ) ];

			// spawn chunk in viable pool
			activeChunks.Add( poolCached.Activate( Vector3.forward * distanceCache ) );
			chunkCached = activeChunks[ activeChunks.Count - 1 ].chunkComponent;
			bufferTracker += chunkCached.length;
			distanceCache += chunkCached.length;
			// sectionLength is only summed here, so Extend assumes each new chunk replaces one of
			// matching span.
			sectionLength += chunkCached.length;
		} // while

		// Call airObstacle function with initial delay
		Invoke("spawnAirObstacle", Random.Range(1f, 2f));
	} // Start()

	void FixedUpdate () {
		// track player movement
		targetDifficulty += playerBody.velocity.z * Time.fixedDeltaTime * 0.001f;

		// Extending once the player passes the middle of the section keeps chunks ahead of them.
		if ( player.position.z > sectionStart + sectionLength * 0.5f ) Extend();
	} // FixedUpdate()

	// Update is called once per frame
	void Update () {
		// if distance from origin is approaching float imprecision, take all gameobjects and subtract a set distance, if this is distance modular, call it 'distanceLimit'
		if ( player.position.z > distanceLimit && !GlobalControl.done ) TranslateAll();

		// once player is near the end their first level, spawn finish line and deactivate/reactivate distant chunks (hack fix: items in chunk close to finish line might spawn wrong way round)
		if ( !placedFinishLine && GlobalControl.xp > 0 && GlobalControl.xp - GlobalControl.distance < distanceLimit ) {
			placedFinishLine = true;
			finishLine.position = new Vector3( 0f, 35f, player.position.z + ( (float)GlobalControl.xp - GlobalControl.distance ) );
			// Toggling active chunks off and on re-runs their OnDisable and OnEnable handlers.
			foreach ( PoolChunkInstance item in activeChunks ) {
				item.chunk.SetActive( false );
				item.chunk.SetActive( true );
			} // foreach
		} // if
	} // Update()

	// Extend level in this script instead of level chunks
	void Extend () {
		// deactive last chunk and remove from list
		activeChunks[ 0 ].Deactivate();
		activeChunks.RemoveAt( 0 );

		// get available pools and select one using difficulty
		GetAvailablePools();
		ChunkPool pool = desiredPools.Count > 0 ? desiredPools[ Random.Range( 0, desiredPools.Count ) ] : availablePools[ Random.Range( 0, availablePools.Count ) ];

		// spawn chunk in viable pool
		activeChunks.Add( pool.Activate( Vector3.forward * ( sectionStart + sectionLength ) ) );
		LevelChunk chunk = activeChunks[ activeChunks.Count - 1 ].chunkComponent;
		sectionStart += chunk.length;
	} // Extend()

	// Loop through available pools
	void GetAvailablePools () {
		availablePools.Clear();
		desiredPools.Clear();

		for ( int i = 0; i < pools.Length; i++ ) {
			pools[ i ].CheckAvailable();
			if ( pools[ i ].available )
            {
				availablePools.Add( pools[ i ] );

				// if difficulty matches target, add to available pools with desired difficulty
				if ( pools[ i ].difficulty <= Mathf.FloorToInt( Mathf.Min( targetDifficulty + Random.Range( -1, 1 ), maximumDifficulty ) ) ) desiredPools.Add( pools[ i ] );
			} // if
		} // for
	} // GetAvailablePools()

	// Translate all gameobjects back
	void TranslateAll ()
    {
		// De-activate the start chunk since we have no need for it anymore
		if ( startChunk.activeSelf ) startChunk.SetActive( false );

		// transform player and camera positions in game (set each iteration to limit values whilst endlessly looping)
		player.Translate( 0f, 0f, distanceLimit * -2f, Space.World );
		for ( int i = 0; i < activeChunks.Count; i++ ) {
			activeChunks[ i ].chunk.transform.Translate( 0f, 0f, distanceLimit * -2f, Space.World );
			// Jetpack bounds are world-space values, so they are shifted too.
			activeChunks[ i ].chunkComponent.jetpackComponent.movementBounds.center -= Vector3.forward * distanceLimit * 2;
		} // for
		GlobalControl.camStatic.Translate( 0f, 0f, distanceLimit * -2f, Space.World );
		// Keeps the Extend trigger consistent with the moved player.
		sectionStart -= distanceLimit * 2; // adjust level spawn counter back

		// move all clouds back
		foreach ( Transform item in PoolBoss.PoolItemInfoByName( "clouds02" ).SpawnedClones ) item.Translate( 0f, 0f, distanceLimit * -2f, Space.World );
		foreach ( Transform item in PoolBoss.PoolItemInfoByName( airObstaclePrefab.name ).SpawnedClones ) item.Translate( 0f, 0f, distanceLimit * -2f, Space.World );

		// move finish line back
		finishLine.Translate( 0f, 0f, distanceLimit * -2f, Space.World );
	} // TranslateAll()

	private void spawnAirObstacle () {
		if(player.gameObject.activeSelf) {
			// At the pool's hard limit it skips this spawn and tries again later.
			if(PoolBoss.PrefabSpawnedCount(airObstaclePrefab) == PoolBoss.PoolItemInfoByName(airObstaclePrefab.name).ItemHardLimit) {
				Invoke("spawnAirObstacle", Random.Range(1f, 2f));
				return;
			}
			var airObstacle = PoolBoss.SpawnInPool(airObstaclePrefab, Vector3.zero, Quaternion.identity);
			
			// Spawns 400 ahead at a random x, with height clamped to 10..100.
			airObstacle.position = new Vector3(Random.Range(-16,16), Mathf.Clamp(player.position.y, 10, 100), player.position.z + 400);
			airObstacle.GetComponent<airObstacle>().player = player;
		}
		// Repeats every 1 to 2 seconds, even while the player is inactive.
		Invoke("spawnAirObstacle", Random.Range(1f, 2f));
	}
} // LevelChunkManager


/// <summary>
/// Fixed-size set of pre-built instances of one chunk prefab; a chunk is free while it is inactive.
/// </summary>
class ChunkPool {
	public PoolChunkInstance[] chunks;
	public bool available;
	public int availableIndex;
	public int difficulty;

	public ChunkPool ( GameObject chunk, int size ) {
		chunks = new PoolChunkInstance[ size ];
		for ( int i = 0; i < chunks.Length; i++ ) {
			chunks[ i ] = new PoolChunkInstance( Object.Instantiate( chunk, Vector3.zero, Quaternion.LookRotation( Vector3.up, Vector3.forward ) ), this );
			chunks[ i ].chunk.SetActive( false );
		} // for
		// Every instance comes from the same prefab, so the first one's difficulty stands for the
		// whole pool.
		difficulty = chunks[ 0 ].chunkComponent.difficulty;
	} // ChunkPool()

	public void CheckAvailable () {
		// Records the first inactive chunk; Activate relies on this being called first.
		available = false; // set pool to be inactive and switch it to being active if a chunk is available to be spawned from the pool

		for ( int i = 0; i < chunks.Length; i++ ) {
			if ( !chunks[ i ].chunk.activeSelf ) {
				available = true;
				availableIndex = i;
				return;
			} // if
		} // for
	} // CheckAvailable()

	public PoolChunkInstance Activate ( Vector3 pos ) {
		// set position of gameobject, set gameobject active and call spawn items function
		chunks[ availableIndex ].chunk.transform.position = pos;
		chunks[ availableIndex ].chunk.SetActive( true );
		chunks[ availableIndex ].chunkComponent.SpawnItems();
		return chunks[ availableIndex ];
	} // Activate()
} // ChunkPool()


class PoolChunkInstance {
	public GameObject chunk;
	public LevelChunk chunkComponent;
	public ChunkPool pool;

	/// <summary>
	/// Calls Start early so the chunk's items exist before it is first activated.
	/// </summary>
	public PoolChunkInstance ( GameObject chunkObj, ChunkPool poolObj ) {
		chunk = chunkObj;
		chunkComponent = chunk.GetComponent<LevelChunk>();
		chunkComponent.Start();
		pool = poolObj;
	} // PoolChunkInstance()

	public void Deactivate () {
		chunkComponent.Deactivate();
	} // Deactivate()
} // PoolChunkInstance
