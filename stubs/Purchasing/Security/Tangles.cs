// Stand-in for the GooglePlayTangle and AppleTangle classes Unity IAP generates from the
// developer's Google Play public key and Apple root certificate. None was given, so they hold no
// key and every receipt is refused.
namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayTangle
	{
		private static readonly byte[] data = new byte[0];

		public static byte[] Data()
		{
			return (byte[])data.Clone();
		}
	}

	public class AppleTangle
	{
		private static readonly byte[] data = new byte[0];

		public static byte[] Data()
		{
			return (byte[])data.Clone();
		}
	}
}
