/*
 * Swings rotLight back and forth about a vertical axis through this object, peaking at 45 degrees
 * per second.
 */
using UnityEngine;

public class TitleLight : MonoBehaviour
{
    public Transform rotLight;

    void Update()
    {
        rotLight.RotateAround(transform.position, Vector3.up, Mathf.Sin(Time.time * 0.5f) * 45 * Time.deltaTime);
    }
}
