// Stand-in for Unity IAP's StandardPurchasingModule: the store itself. It answers unpaid: its
// listing (product id -> localized price string) is what the host hands it, and it takes payment
// only when a test's own call sets Pays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule : IPurchasingModule
	{
		// The store's own listing of products and their prices; the host sets it.
		public static readonly Dictionary<string, string> Listing = new Dictionary<string, string>();

		// Whether the store takes payment; false unless a test's own call sets it.
		public static bool Pays;

		internal readonly GooglePlayConfiguration GooglePlay = new GooglePlayConfiguration();

		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}

		internal class GooglePlayConfiguration : IGooglePlayConfiguration
		{
			public string PublicKey;

			public void SetPublicKey(string key)
			{
				PublicKey = key;
			}
		}
	}
}
