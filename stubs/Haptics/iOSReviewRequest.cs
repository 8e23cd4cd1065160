// Stands in for the iOS review request helper iOSReviewRequest: asks the store review prompt of the device and counts the requests.
using UnityEngine;
using UnityEngine.iOS;

public static class iOSReviewRequest
{
    static iOSReviewRequest()
    {
        Engine.Resetting += () => Requests = 0;
    }

    public static int Requests { get; private set; }

    public static void Request()
    {
        Requests++;
        Device.RequestStoreReview();
    }
}
