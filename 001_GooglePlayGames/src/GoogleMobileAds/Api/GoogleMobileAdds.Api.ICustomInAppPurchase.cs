namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A purchase passed to a custom processor, which reports the outcome through RecordResolution.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the product identifier corresponding to the underlying store.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }

        /// <summary>
        /// Notify the store which consumes this purchase how to resolve it.
        /// </summary>
        /// <param name="resolution">Purchase resolution.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
