// Stand-in for Plugin.InAppBilling: a store that answers unpaid, with products from a catalog file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseState { Purchased, Canceled, PaymentPending }

    public enum PurchaseError { AppStoreUnavailable, BillingUnavailable, PaymentInvalid, PaymentNotAllowed, UserCancelled, GeneralError }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString()) => PurchaseError = error;

        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);
        Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken);
    }

    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        public static readonly List<InAppBillingPurchase> Purchases = new List<InAppBillingPurchase>();

        /// <summary>
        /// Always reports a connection; no store is contacted.
        /// </summary>
        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            // Products come from a catalog file read on every call; the item type is ignored and a
            // missing file throws.
            var catalog = JsonSerializer.Deserialize<List<InAppBillingProduct>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Plugin.InAppBilling.catalog.json")));
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(catalog.Where(p => productIds.Contains(p.ProductId)).ToList());
        }

        /// <summary>
        /// Returns a copy of the static Purchases list, whatever the item type.
        /// </summary>
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) => Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.ToList());

        /// <summary>
        /// Every purchase fails with PaymentNotAllowed; no purchase flow opens.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            Console.WriteLine($"billing: purchase {productId} refused, payment not allowed");
            return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.PaymentNotAllowed));
        }

        /// <summary>
        /// True only when a purchase with both this id and token was in Purchases and is removed.
        /// </summary>
        public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken) => Task.FromResult(Purchases.RemoveAll(p => p.ProductId == productId && p.PurchaseToken == purchaseToken) > 0);
    }
}
