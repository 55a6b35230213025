namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An interface that a plugin in-app purchase result must implement.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product identifier corresponding to the underlying store.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }

        /// <summary>
        /// Invoke this method to indicate to the consuming ad network that the in-app purchase
        /// has been successfully handled. The ad network may invoke the platform-specific done method.
        /// for example, on iOS this is SKPaymentTransaction.finishTransaction.
        /// </summary>
        void FinishPurchase();
    }
}
