// Stand-in for Unity IAP's receipt validation: CrossPlatformValidator checks a receipt's signature
// against the key of its store (Google Play public key, Apple root certificate) and throws
// IAPSecurityException when there is no key, the signature fails or the receipt is for another app.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public interface IPurchaseReceipt
	{
		string transactionID { get; }
		string productID { get; }
		DateTime purchaseDate { get; }
	}

	/// <summary>
	/// Every failure here is a plain IAPSecurityException, whereas Unity IAP throws subclasses of
	/// it such as InvalidSignatureException.
	/// </summary>
	public class CrossPlatformValidator
	{
		private readonly byte[] googlePublicKey;
		private readonly byte[] appleRootCert;
		private readonly string appBundleId;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			this.googlePublicKey = googlePublicKey;
			this.appleRootCert = appleRootCert;
			this.appBundleId = appBundleId;
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			string store;
			string json;
			string signature;
			try
			{
				using (JsonDocument receipt = JsonDocument.Parse(unityIAPReceipt))
				{
					store = receipt.RootElement.GetProperty("Store").GetString();
					using (JsonDocument payload = JsonDocument.Parse(receipt.RootElement.GetProperty("Payload").GetString()))
					{
						json = payload.RootElement.GetProperty("json").GetString();
						signature = payload.RootElement.GetProperty("signature").GetString();
					}
				}
			}
			catch (Exception e) when (!(e is IAPSecurityException))
			{
				throw new IAPSecurityException("Unreadable receipt: " + e.Message);
			}

			byte[] key = store == "GooglePlay" ? googlePublicKey : store == "AppleAppStore" ? appleRootCert : null;
			if (key == null || key.Length == 0)
			{
				throw new IAPSecurityException("No key to check a receipt from store " + store);
			}
			if (!SignatureMatches(store, key, json, signature))
			{
				throw new IAPSecurityException("Receipt signature does not match the " + store + " key");
			}

			using (JsonDocument purchase = JsonDocument.Parse(json))
			{
				JsonElement p = purchase.RootElement;
				if (p.GetProperty("packageName").GetString() != appBundleId)
				{
					throw new IAPSecurityException("Receipt is for another app");
				}
				// Unity IAP returns a GooglePlayReceipt here, which also carries purchaseToken and
				// packageName.
				return new IPurchaseReceipt[]
				{
					new PurchaseReceipt(p.GetProperty("orderId").GetString(), p.GetProperty("productId").GetString(),
						DateTimeOffset.FromUnixTimeMilliseconds(p.GetProperty("purchaseTime").GetInt64()).UtcDateTime)
				};
			}
		}

		private static bool SignatureMatches(string store, byte[] key, string json, string signature)
		{
			try
			{
				RSA rsa;
				if (store == "AppleAppStore")
				{
					// App Store receipts are checked like Google Play ones, a json and signature
					// against the certificate's RSA key; Unity IAP reads the App Store's PKCS #7
					// receipt instead.
					rsa = X509CertificateLoader.LoadCertificate(key).GetRSAPublicKey();
				}
				else
				{
					rsa = RSA.Create();
					rsa.ImportSubjectPublicKeyInfo(key, out _);
				}
				using (rsa)
				{
					return rsa != null && rsa.VerifyData(Encoding.UTF8.GetBytes(json), Convert.FromBase64String(signature),
						HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
				}
			}
			catch (Exception e) when (e is CryptographicException || e is FormatException)
			{
				return false;
			}
		}

		private class PurchaseReceipt : IPurchaseReceipt
		{
			public string transactionID { get; private set; }
			public string productID { get; private set; }
			public DateTime purchaseDate { get; private set; }

			public PurchaseReceipt(string transactionID, string productID, DateTime purchaseDate)
			{
				this.transactionID = transactionID;
				this.productID = productID;
				this.purchaseDate = purchaseDate;
			}
		}
	}
}
