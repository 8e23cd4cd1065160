// Stand-in for Unity Standard Assets' VignetteAndChromaticAberration image effect.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
    }
}
