/*
 * Deactivates its own object delay seconds after each enable.
 */
using UnityEngine;

public class timedDisabler : MonoBehaviour
{
    public float delay;

    private void OnEnable()
    {
        // Restarts the timer if the object is re-enabled.
        CancelInvoke("disable");
        Invoke("disable", delay);
    }

    void disable()
    {
        gameObject.SetActive(false);
    }
}
