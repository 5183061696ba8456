namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// This listener interface for permission request result.
    /// </summary>
    public interface IPermissionGrantedListener
    {
        /// <summary>
        /// Called on permission request result for "Write external storage" permission.
        /// </summary>
        void writeExternalStorageResponse(int result);

        /// <summary>
        /// Called on permission request result for "Access coarse location" permission.
        /// </summary>
        void accessCoarseLocationResponse(int result);
    }
}
