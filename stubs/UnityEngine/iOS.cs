// Stand-in for Unity's UnityEngine.iOS.Device store review request.
namespace UnityEngine.iOS
{
    public static class Device
    {
        public static int StoreReviewRequests;

        static Device()
        {
            Engine.Resetting += () => StoreReviewRequests = 0;
        }

        public static bool RequestStoreReview()
        {
            StoreReviewRequests++;
            return true;
        }
    }
}
