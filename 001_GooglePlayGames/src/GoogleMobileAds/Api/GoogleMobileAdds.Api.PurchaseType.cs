namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Possible values for handling purchases.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// The purchase failed.
        /// </summary>
        Failure,

        /// <summary>
        /// The purchase succeeded.
        /// </summary>
        Success,

        /// <summary>
        /// The purchase was cancelled by the user.
        /// </summary>
        Cancelled,

        /// <summary>
        /// The product is invalid.
        /// </summary>
        InvalidProduct
    }
}
