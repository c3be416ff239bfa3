// Stand-in for ShopifySharp: the product contract that the swing remote's view model names.
namespace ShopifySharp
{
    public interface IProduct { }
}
