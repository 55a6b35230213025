// Stand-in for Prime31's GoogleSkuInfo (Prime31 Google IAB): a product's store listing.
namespace Prime31
{
    /// <summary>
    /// A product and its formatted price.
    /// </summary>
    public class GoogleSkuInfo
    {
        /// <summary>The product.</summary>
        public string productId { get; private set; }
        /// <summary>The price as the store shows it.</summary>
        public string price { get; private set; }

        /// <summary>Creates a listing.</summary>
        public GoogleSkuInfo(string productId, string price)
        {
            this.productId = productId;
            this.price = price;
        }

        public override string ToString()
        {
            return "<GoogleSkuInfo> productId: " + productId + ", price: " + price;
        }
    }
}
