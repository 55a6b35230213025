namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An interface designed to be implemented by a custom in-app purchase processing delegate.
    /// This interface is only useful when used in conjunction with Google AdMob mediation.
    /// A class which implements this interface can be regsitered with a consuming mediation network
    /// in the network's user interface.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes custom in-app purchase.
        /// </summary>
        /// <param name="purchase">Purchase.</param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
