namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Implementers must handle all four banner events; a failed load passes no error details.
    /// </summary>
    public interface IBannerAdListener
    {
        /// <summary>
        /// Called when banner is loaded.
        /// </summary>
        /// <param name="isPrecache">Is precache.</param>
        void onBannerLoaded(bool isPrecache);

        /// <summary>
        /// Called when banner is failed to load.
        /// </summary>
        void onBannerFailedToLoad();

        /// <summary>
        /// Called when banner is shown.
        /// </summary>
        void onBannerShown();

        /// <summary>
        /// Called when banner is clicked.
        /// </summary>
        void onBannerClicked();
    }
}
