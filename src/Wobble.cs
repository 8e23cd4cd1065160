/*
 * Holds three public float values and defines no behaviour of its own.
 */
using UnityEngine;

public class Wobble : MonoBehaviour
{
    public float x, y, z;
}
