/*
 * Virtual store callbacks and product kinds: incoming product messages, package purchase, deferral
 * and restore, subscription checks, and queries for products and packages. All four callbacks name
 * the same Unity handler class, and every result except a product message comes with a
 * VirtualStoreException parameter.
 */
using System.Collections.Generic;

namespace Muneris.VirtualStore
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.virtualstore.ProductMunerisMessageCallbackProxy", IosProxyClass = "MunerisUnityProductMessageCallbackProxy", UnityHandlerClass = "Muneris.VirtualStore.VirtualStoreUnityMessageHandler")]
    public interface IProductMessageCallback : IMunerisCallback
    {
        void OnProductMessageReceive(ProductMessage productMessage);
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.virtualstore.PurchaseStatusCallbackCallbackProxy", IosProxyClass = "MunerisUnityPurchaseStatusCallbackProxy", UnityHandlerClass = "Muneris.VirtualStore.VirtualStoreUnityMessageHandler")]
    public interface IPurchaseStatusCallback : IMunerisCallback
    {
        /// <summary>
        /// Purchase and deferral each report a single package, while restore reports a List of
        /// packages.
        /// </summary>
        void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception);
        void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception);
        void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception);
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.virtualstore.SubscriptionStatusCallbackProxy", IosProxyClass = "MunerisUnitySubscriptionStatusCallbackProxy", UnityHandlerClass = "Muneris.VirtualStore.VirtualStoreUnityMessageHandler")]
    public interface ISubscriptionStatusCallback : IMunerisCallback
    {
        /// <summary>
        /// Subscription results arrive as product packages, not as products.
        /// </summary>
        void OnSubscriptionCheck(List<ProductPackage> productPackages, VirtualStoreException exception);
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.virtualstore.VirtualStoreCallbackProxy", IosProxyClass = "MunerisUnityVirtualStoreCallbackProxy", UnityHandlerClass = "Muneris.VirtualStore.VirtualStoreUnityMessageHandler")]
    public interface IVirtualStoreCallback : IMunerisCallback
    {
        /// <summary>
        /// Products and packages are queried through separate callbacks, each with its own list
        /// type.
        /// </summary>
        void OnProductsQuery(List<Product> products, VirtualStoreException exception);
        void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception);
    }

    /// <summary>
    /// Implicit values follow declaration order, so Consumable is 0 and Subscription is 2.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
