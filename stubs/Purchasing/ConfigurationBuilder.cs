// Stand-in for Unity IAP's ConfigurationBuilder: the products the game configures, in order,
// with the store module and its Google Play configuration.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		internal readonly StandardPurchasingModule Module;
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

		private ConfigurationBuilder(StandardPurchasingModule module)
		{
			Module = module;
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder((StandardPurchasingModule)first);
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T)(object)Module.GooglePlay;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			Products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}
}
