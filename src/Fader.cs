/*
 * Fades a material's alpha up to opaque, loads a scene by index, then fades it back down. The
 * object survives scene loads, and its camera is enabled only during the transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fader : MonoBehaviour
{

    private Camera cam;
    public Material fadeMat;
    private float alpha;
    [System.NonSerialized]
    public bool fading;

    void Awake()
    {
        // The object is kept across loads so that the coroutine keeps running after the LoadLevel
        // call it makes.
        DontDestroyOnLoad(gameObject);
        cam = GetComponent<Camera>();
        fadeMat.color = new Color(1, 1, 1, 0);
    }

    public void Fade(int targetLevel)
    {
        StartCoroutine(FadeTran(targetLevel));
    }

    IEnumerator FadeTran(int targetLevel)
    {
        fading = true;
        cam.enabled = true;

        alpha = 0;
        while (alpha < 1)
        {
            // At 5 per second each half takes about 0.2 seconds, and alpha can overshoot past 1
            // before the fade-out starts.
            alpha += Time.deltaTime * 5;
            fadeMat.color = new Color(1, 1, 1, alpha);
            yield return null;
        }
        Application.LoadLevel(targetLevel);
        while (alpha > 0)
        {
            alpha -= Time.deltaTime * 5;
            fadeMat.color = new Color(1, 1, 1, alpha);
            yield return null;
        }
        // The fade-out loop can leave alpha below 0, so the colour is reset to exactly
        // transparent.
        fadeMat.color = new Color(1, 1, 1, 0);
        cam.enabled = false;
        fading = false;
    }

}
