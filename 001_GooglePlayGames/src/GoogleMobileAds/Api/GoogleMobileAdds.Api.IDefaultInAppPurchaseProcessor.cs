namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An implementer supplies the SKU check, completion handling and Android validation key
    /// together.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes completed in-app purchase.
        /// This method is typically used to add the user's purchase to the game state.
        /// </summary>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);


        /// <summary>
        /// Checks whether the purchase is valid based on the SKU.
        /// A game would store the valid SKUs and check the input is in the array.
        /// </summary>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Gets the public key for Android in-app purchase validation.
        /// </summary>
        string AndroidPublicKey { get; }
    }
}
