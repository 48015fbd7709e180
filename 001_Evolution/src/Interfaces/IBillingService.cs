/*
 * Defines in-app purchase results, a callback-based contract for buying and looking up products,
 * and the product record those lookups return.
 */
using System;

namespace Evolution.Interfaces  
{
	public enum PurchaseResult
	{
		Success,
		Fail,
		OtherPurchaseInProgress,
		PurchaseInProgress,
		IdentifierNotFound,
		IAPNotInitialised,
		Deferred,
		AlreadyOwned,
		/// <summary>
		/// Aliases share the value of their target, so Successfull == Success is true and a switch
		/// cannot list both as separate case labels.
		/// </summary>
		Successfull = Success,
		GeneralError = Fail,
		PurchaseProgress = PurchaseInProgress,
		OtherPurchaseProgress = OtherPurchaseInProgress,
		NotAvailable = IdentifierNotFound,
	}
	
	public interface IBillingService
	{
		void BuyProduct(string identifier, Action<PurchaseResult> onProductPurchase);
		void GetAllProducts(Action<ProductInfo[]> onProductsReceived);
		void GetProductInfo(string identifier, Action<ProductInfo> onProductInfoReceived);
	}
	
	public struct ProductInfo
	{
		public string Id;
		public string Title;
		public string Description;
		public string Price;
	}
}
