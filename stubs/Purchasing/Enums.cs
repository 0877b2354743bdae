// Stand-in for Unity IAP's enumerations that the game's purchaser names.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable
	}
}
