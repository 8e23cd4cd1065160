// Stands in for the iOS haptic feedback plugin's iOSHapticController: records each haptic that would be felt.
using System.Collections.Generic;
using UnityEngine;

public class iOSHapticController : MonoBehaviour
{
    public static iOSHapticController instance;

    public bool toggle = true;

    public List<string> Felt { get; } = new List<string>();

    void Awake()
    {
        instance = this;
    }

    public void TriggerImpactLight()
    {
        Trigger("ImpactLight");
    }

    public void TriggerImpactMedium()
    {
        Trigger("ImpactMedium");
    }

    public void TriggerImpactHeavy()
    {
        Trigger("ImpactHeavy");
    }

    public void TriggerNotificationSuccess()
    {
        Trigger("NotificationSuccess");
    }

    public void TriggerNotificationError()
    {
        Trigger("NotificationError");
    }

    void Trigger(string haptic)
    {
        if (toggle)
        {
            Felt.Add(haptic);
        }
    }
}
