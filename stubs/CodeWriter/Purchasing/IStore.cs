// Stand-in for CodeWriter's IStore (the in-app purchase store interface, plain replacement).
using System;
using CodeWriter.Async;

namespace CodeWriter.Purchasing
{
    public interface IStore
    {
        event Action<string> productRestored;

        bool HasProduct(string productId);

        string GetProductPrice(string productId);

        // Completes when the product is paid; fails with OperationCanceledException when not.
        Future BuyProduct(string productId);

        // Raises productRestored for each owned product and answers how many there were.
        Future<int> RestorePurchases();
    }
}
