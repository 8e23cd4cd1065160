// Stand-in for Unity's UnityEngine.iOS.Device store review request.
namespace UnityEngine.iOS
{
    public static class Device
    {
        public static bool RequestStoreReview()
        {
            return true;
        }
    }
}
