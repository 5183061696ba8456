namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// This listener interface for banner ad events.
    /// </summary>
    public interface IBannerAdListener
    {
        /// <summary>
        /// Called when banner successfully loaded.
        /// </summary>
        /// <param name="isPrecache">
        /// true - banner ad successfully precached.
        /// false - banner was shown.
        /// </param>
        void onBannerLoaded(bool isPrecache);

        /// <summary>
        /// Called when banner loading failed.
        /// </summary>
        void onBannerFailedToLoad();

        /// <summary>
        /// Called when banner was shown to user.
        /// </summary>
        void onBannerShown();

        /// <summary>
        /// Called when banner was clicked by a user.
        /// </summary>
        void onBannerClicked();
    }
}
