/*
 * Declares an empty component that is marked to run in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class EyeControl : MonoBehaviour {
}
