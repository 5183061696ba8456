namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// This listener interface for non skippable video ad events.
    /// </summary>
    public interface INonSkippableVideoAdListener
    {
        #region Methods

        /// <summary>
        /// Called when non skippable video was loaded.
        /// </summary>
        void onNonSkippableVideoLoaded();

        /// <summary>
        /// Called when non skippable video loading failed.
        /// </summary>
        void onNonSkippableVideoFailedToLoad();

        /// <summary>
        /// Called when non skippable video's shown.
        /// </summary>
        void onNonSkippableVideoShown();
        
        /// <summary>
        /// Called when non skippable video finished.
        /// </summary>
        void onNonSkippableVideoFinished();

        /// <summary>
        /// Called when non skippable video closed.
        /// </summary>
        void onNonSkippableVideoClosed(bool finished);

        #endregion
    }
}
