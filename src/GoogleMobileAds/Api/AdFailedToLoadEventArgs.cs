#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
namespace GoogleMobileAds.Api
{
    using System;

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
#endif
