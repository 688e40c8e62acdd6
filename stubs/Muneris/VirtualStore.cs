// Stand-in for the Muneris SDK's virtual store: in-app purchases, which nobody pays for here.
using System;
using System.Collections.Generic;

namespace Muneris.VirtualStore
{
	public class VirtualStoreException : MunerisException
	{
		public VirtualStoreException(string message) : base(message)
		{
		}
	}

	public class Product
	{
		public string ProductId { get; private set; }

		public Product(string productId)
		{
			ProductId = productId;
		}
	}

	public class ProductPackageBundle
	{
		public Product Product { get; private set; }
		public int? Quantity { get; private set; }

		public ProductPackageBundle(Product product, int? quantity)
		{
			Product = product;
			Quantity = quantity;
		}
	}

	public class ProductPackage
	{
		public string PackageId { get; private set; }
		public string Name { get; private set; }
		public string ObjectId { get; private set; }

		public ProductPackage(string packageId, string name, string objectId)
		{
			PackageId = packageId;
			Name = name;
			ObjectId = objectId;
		}
	}

	/// <summary>
	/// Credits from the store: a paid purchase ("iap") names its package, a gift lists bundles.
	/// </summary>
	public class ProductMessage : Message
	{
		public string Source { get; private set; }
		public string PackageId { get; private set; }
		public List<ProductPackageBundle> ProductPackageBundles { get; private set; }

		public ProductMessage(string source, string packageId, List<ProductPackageBundle> bundles, string text) : base(text)
		{
			Source = source;
			PackageId = packageId;
			ProductPackageBundles = bundles ?? new List<ProductPackageBundle>();
		}

		/// <summary>
		/// The message text, or defaultText when it has none.
		/// </summary>
		public string GetText(string defaultText)
		{
			return text == string.Empty ? defaultText : text;
		}

		public override string ToString()
		{
			return "ProductMessage(" + Source + ", " + PackageId + ", " + ProductPackageBundles.Count + " bundles) " + text;
		}
	}

	public class VirtualStore
	{
		static bool? nextPurchasePaid;

		/// <summary>
		/// Asks the store to sell a package. No store takes payment here, so IPurchaseStatusCallback
		/// hears that the package was not paid, unless a test set the result with SetNextPurchaseResult.
		/// </summary>
		public static void Purchase(string packageId)
		{
			ProductPackage package = new ProductPackage(packageId, packageId, packageId);
			bool paid = nextPurchasePaid ?? false;
			nextPurchasePaid = null;
			if(paid)
			{
				Muneris.Post<IPurchaseStatusCallback>(callback => callback.OnProductPackagePurchase(package, null));
				ProductMessage receipt = new ProductMessage("iap", packageId, null, string.Empty);
				Muneris.Post<IProductMessageCallback>(callback => callback.OnProductMessageReceive(receipt));
			}
			else
			{
				VirtualStoreException notPaid = new VirtualStoreException("Purchase of " + packageId + " was not paid");
				Muneris.Post<IPurchaseStatusCallback>(callback => callback.OnProductPackagePurchase(package, notPaid));
			}
		}

		/// <summary>
		/// Not SDK API, for tests only: the answer the next Purchase gets (true = paid). It applies once.
		/// </summary>
		public static void SetNextPurchaseResult(bool paid)
		{
			nextPurchasePaid = paid;
		}

		internal static void Clear()
		{
			nextPurchasePaid = null;
		}
	}
}
