// Stands in for the iOS review request helper iOSReviewRequest: prints each request and asks the store review prompt of the device.
using UnityEngine;
using UnityEngine.iOS;

public static class iOSReviewRequest
{
    public static void Request()
    {
        Debug.Log("Store review requested");
        Device.RequestStoreReview();
    }
}
