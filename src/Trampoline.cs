/*
 * An Item carrying a public bounceForce value; no behaviour is defined here.
 */
using UnityEngine;

public class Trampoline : Item
{
    public float bounceForce;
}
