/*
 * Despawns this obstacle back into the PoolBoss pool once it falls more than 50 units behind the
 * player on z.
 */
using UnityEngine;
using DarkTonic.PoolBoss;

public class airObstacle : MonoBehaviour
{
    public Transform player;

    void Update()
    {
        if (player && (transform.position.z < player.position.z - 50f))
        {
            PoolBoss.Despawn(transform);
        }
    }
}
