// Stand-in for Prime31's GooglePurchase (Prime31 Google IAB): one purchase the player owns.
namespace Prime31
{
    /// <summary>
    /// A purchase of one product.
    /// </summary>
    public class GooglePurchase
    {
        /// <summary>The product bought.</summary>
        public string productId { get; private set; }

        /// <summary>Creates a purchase of a product.</summary>
        public GooglePurchase(string productId)
        {
            this.productId = productId;
        }

        public override string ToString()
        {
            return "<GooglePurchase> productId: " + productId;
        }
    }
}
