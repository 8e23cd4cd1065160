/*
 * Two seconds after this object starts, finds the object named Fader and calls its Fade with 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Starter : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(StartActual());
    }

    IEnumerator StartActual()
    {
        yield return new WaitForSeconds(2);
        GameObject.Find("Fader").GetComponent<Fader>().Fade(1);
    }
}
