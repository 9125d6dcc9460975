// Stand-in for the Google Mobile Ads Unity SDK: the load-failure event's arguments (see MobileAds.cs).
namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Message holds the load error text and stays null unless set.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
