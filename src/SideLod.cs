/*
 * Swaps between this object's mesh and its first child's mesh each frame.
 */
using UnityEngine;

public class SideLod : MonoBehaviour
{
    Transform tr;
    MeshRenderer rend, lod;

    void Start()
    {
        tr = transform;
        rend = GetComponent<MeshRenderer>();
        lod = transform.GetChild(0).GetComponent<MeshRenderer>();
    }

    void Update()
    {
        // The threshold is compared to a squared distance: 2500 with lodBias 1 keeps this mesh
        // within 50 units, unless camera z exceeds this z by 40 or more.
        if ((tr.position - GlobalControl.camStatic.position).sqrMagnitude < GlobalControl.sideLodDistStatic * QualitySettings.lodBias && GlobalControl.camStatic.position.z - tr.position.z < 40)
        {
            rend.enabled = true;
            lod.enabled = false;
        }
        else
        {
            rend.enabled = false;
            lod.enabled = true;
        }
    }
}
