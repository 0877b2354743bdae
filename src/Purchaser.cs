using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Singleton store listener that lives across scenes. It owns the wait dialog it creates and
/// reports every purchase result through popups on the "DialogCanvas" object.
/// </summary>
public class Purchaser : SingletonMonoBehaviour<Purchaser>, IStoreListener
{
	private IStoreController m_StoreController;          // The Unity Purchasing system.
	private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	private GameObject ParentCanvasObj;	//親キャンバス

	public GameObject PreKakinOKObj;	//課金報告OKダイアログプレハブ
	public GameObject PreKakinWaitObj;	//課金待ちダイアログプレハブ
	
	private GameObject KakinWaitObj;    //課金待ちページプレハブ

	private PlayerDataManagerScript PDataMSc;

	[HideInInspector]
	public string[] KakakuText;

	[HideInInspector]
	public bool KakinInitOKFlg;


	// Product identifiers for all products capable of being purchased: 
	// "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
	// counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
	// also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

	public string kProductID_DelAds = "del_ads.com.raltedex.mproject";
	public string kProductID_PlayerLvUp_S= "lvup_player_s.com.elvirix.mproject";
	public string kProductID_PlayerLvUp_L= "lvup_player_l.com.elvirix.mproject";
	public string kProductID_Ticket_S = "ticket_s.com.raltedex.mproject";
	public string kProductID_Ticket_M = "ticket_m.com.raltedex.mproject";
	public string kProductID_Ticket_L = "ticket_l.com.raltedex.mproject";
	public string kProductID_Ticket_ONE = "ticket_one.com.raltedex.mproject";

	void Awake()	//最初に動くフェーズに処理
	{
		// A second copy, for example one loaded again with a scene, destroys itself so only the
		// registered instance listens to the store.
		if (this != SingletonMonoBehaviour<Purchaser>.Instance)
		{
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this);

		PDataMSc = SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;	//プレイデータ保存クラスをセット

		// Seven slots, one per product added in InitializePurchasing. The fixed yen strings are
		// only shown until OnInitialized overwrites them with store prices.
		KakakuText = new string[7];		//課金価格テキスト配列は7つ

		//価格はとりあえず
		KakakuText[0]= "120円";
		KakakuText[1] = "480円";
		KakakuText[2] = "960円";
		KakakuText[3] = "3000円";
		KakakuText[4] = "120円";
		KakakuText[5] = "480円";
		KakakuText[6]= "360円";
		KakinInitOKFlg = false;	//課金システムのストア接続はtrue

	}

	//===============================================
	public void PurchaserInit()
	{
		// Skips the call while a controller exists. Repeated calls before OnInitialized arrives
		// still reach InitializePurchasing.
		if (m_StoreController == null)
		{
			InitializePurchasing();
		}

	}

	public void InitializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(
			            StandardPurchasingModule.Instance());


		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		//----------------------------------
		builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		// Products are registered in this order. OnInitialized fills KakakuText by index from
		// controller.products.all, so price slots only match products if the store keeps this
		// order.
		builder.AddProduct(kProductID_Ticket_ONE, ProductType.Consumable);
		builder.AddProduct(kProductID_Ticket_S, ProductType.Consumable);
		builder.AddProduct(kProductID_Ticket_M, ProductType.Consumable);
		builder.AddProduct(kProductID_Ticket_L, ProductType.Consumable);
		builder.AddProduct(kProductID_PlayerLvUp_S, ProductType.Consumable);
		builder.AddProduct(kProductID_PlayerLvUp_L, ProductType.Consumable);
		// The only non-consumable. It is the one that RestoreTransactions can return on Apple
		// devices.
		builder.AddProduct (kProductID_DelAds, ProductType.NonConsumable);

		// Initialization is asynchronous. The result arrives in OnInitialized or
		// OnInitializeFailed, and until then IsInitialized stays false and purchases are refused.
		UnityPurchasing.Initialize(this, builder);
	}


	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null ;
	}


	//課金ボタンが押されたとき各プレイデータにリンク

	//プレイヤーLv小アップ
	public void Buy_PlayerLv_S_Consumable()
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductID_PlayerLvUp_S);
	}

	//プレイヤーLv大アップ
	public void Buy_PlayerLv_L_Consumable()
	{
		BuyProductID(kProductID_PlayerLvUp_L);
	}

	//強化チケットアップ
	public void Buy_Ticket_S_Consumable()
	{
		BuyProductID(kProductID_Ticket_S);
	}
	public void Buy_Ticket_M_Consumable()
	{
		BuyProductID(kProductID_Ticket_M);
	}
	public void Buy_Ticket_L_Consumable()
	{
		BuyProductID(kProductID_Ticket_L);
	}
	public void Buy_Ticket_ONE_Consumable()
	{
		BuyProductID(kProductID_Ticket_ONE);
	}

	//広告削除
	public void Buy_DelAds_Consumable()
	{
		BuyProductID(kProductID_DelAds);
	}

	//**********************************************
	//商品ID別に購入処理開始
	//**********************************************
	void BuyProductID(string productId)
	{
		Debug.Log("BuyProductID productId = " + productId);

		// The canvas is looked up lazily by name because this object outlives scenes. If no
		// "DialogCanvas" exists, the popup below gets a null parent.
		if(ParentCanvasObj==null)
		{
			//親キャンバス接続	
			ParentCanvasObj = GameObject.Find("DialogCanvas");

		}

		// Without a network the user gets a popup and no store call is made. Failures further down
		// only write to the log.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameObject exit_objX= Instantiate(PreKakinOKObj, ParentCanvasObj.transform);
			PopupScript popSc= exit_objX.GetComponent<PopupScript>();
			popSc.SetSetumei("ネットワークに\n" + "接続できません。\n"+ "通信状態を確認して下さい。" ,34);
			popSc.SetTitle("通信異常");

			return;
		}

		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				ViewKakinWaitDialog();

				// The wait dialog is shown first. ProcessPurchase or OnPurchaseFailed removes it
				// later.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initiailization.
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}


	//===========================================
	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	//
	public void RestorePurchases()
	{


		if(ParentCanvasObj==null)
		{
			//親キャンバス接続	
			ParentCanvasObj = GameObject.Find("DialogCanvas");
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameObject exit_objX= Instantiate(PreKakinOKObj, ParentCanvasObj.transform);
			PopupScript popSc= exit_objX.GetComponent<PopupScript>();
			popSc.SetSetumei("ネットワークに\n" + "接続できません。\n"+ "通信状態を確認して下さい。" ,34);
			popSc.SetTitle("通信異常");

			return;
		}



		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// On the Apple path the wait dialog is closed by the restore callback. ProcessPurchase
			// also closes it for each restored item.
			ViewKakinWaitDialog();

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();


			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

				DestroyKakinWaitDialog();
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	//===========================================
	// IStoreListener
	//

	//===========================================
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		//==========ローカライズされた価格の取得
		for (int i = 0; i <  controller.products.all.Length; i++)
		{
			// The index writes into a seven-element array. More than seven store products would
			// throw here, and fewer would leave the extra slots at the yen placeholders.
			KakakuText[i] = controller.products.all[i].metadata.localizedPriceString;

		}
		//=============================
		KakinInitOKFlg = true;	//課金システム初期化済み
	}


	//===========================================
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		KakinInitOKFlg = false;
	}





	//===========================================
	//購入成功
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{

		// If the receipt fails validation, no content is granted and only the error popup is
		// shown.
		var validPurchase = true; // Presume valid for platforms with no R.V.

		// The validator is built from the embedded Google Play and Apple tangle data plus the
		// bundle identifier. A receipt from another app or a forged signature throws
		// IAPSecurityException.
		var validator = new CrossPlatformValidator (GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

		//バリデーション(アイテムが存在するか)
		try {
			// 検証用のフィールドに有効なレシートをセットする
			var result = validator.Validate(args.purchasedProduct.receipt);

			// レシートが良好
			Debug.Log("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in result) {
				Debug.Log(productReceipt.productID);
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);
			}

		} catch (IAPSecurityException) {	//無効なレシート
			Debug.Log("Invalid receipt, not unlocking content");
			validPurchase = false;


			if(ParentCanvasObj==null)
			{
				//親キャンバス接続	
				ParentCanvasObj = GameObject.Find("DialogCanvas");
			}
			GameObject exit_objX= Instantiate(PreKakinOKObj, ParentCanvasObj.transform);
			PopupScript popSc= exit_objX.GetComponent<PopupScript>();
			popSc.SetSetumei("処理に失敗しました。" ,34);
			popSc.SetTitle("課金");
		}

		if (validPurchase)
		{
			if (String.Equals(args.purchasedProduct.definition.id, kProductID_PlayerLvUp_S, StringComparison.Ordinal))
			{
				PlayerLvUp(20);
				SavePlayData("ジャックのLVが 20 上がりました。 ");


			} 
			else if  (String.Equals(args.purchasedProduct.definition.id, kProductID_PlayerLvUp_L, StringComparison.Ordinal))
			{
				PlayerLvUp(100);
				SavePlayData("ジャックのLVが 100 上がりました。" );
			}
			else if (String.Equals(args.purchasedProduct.definition.id, kProductID_Ticket_S, StringComparison.Ordinal))
			{
				TicketUp(240);
				SavePlayData("強化の魔石 240 個\n" + "手に入れました。");
			} 
			else if  (String.Equals(args.purchasedProduct.definition.id, kProductID_Ticket_M, StringComparison.Ordinal))
			{
				TicketUp(600);
				SavePlayData("強化の魔石 600 個\n" + "手に入れました。" );
			}
			else if  (String.Equals(args.purchasedProduct.definition.id, kProductID_Ticket_L, StringComparison.Ordinal))
			{
				TicketUp(3000);
				SavePlayData("強化の魔石 3000 個\n" + "手に入れました。" );
			}
			else if  (String.Equals(args.purchasedProduct.definition.id, kProductID_Ticket_ONE, StringComparison.Ordinal))
			{
				TicketUp(240);
				// The one-time ticket pack clears this flag so the offer can be hidden after it is
				// bought.
				PDataMSc.GameData.OneTimeKakinFlg = false;
				SavePlayData("強化の魔石 240 個\n" + "手に入れました。" );
			}
			else if  (String.Equals(args.purchasedProduct.definition.id, kProductID_DelAds, StringComparison.Ordinal))
			{
				// This branch can run during an Apple restore, so the data manager is looked up
				// again in case it is not set yet.
				if(PDataMSc==null)
				{
					PDataMSc =  SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
				}
				PDataMSc.GameData.KoukokuSakujyoFlg= true;

				//広告を常時削除
				SingletonMonoBehaviour<AdManager>.Instance.DestroyBanner ();

				// Ad removal saves without a popup. SavePlayData then only redraws the shop.
				SavePlayData("", false);
			}
			else
			{
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
		}


		// Runs even for an invalid or unknown product, so the banner stays hidden and the dialog
		// flag stays set until a popup callback clears it.
		SingletonMonoBehaviour<AdManager>.Instance.HideCustomBanner ();
		SingletonMonoBehaviour<AdManager>.Instance.KakinDialogFlg = true;
		DestroyKakinWaitDialog ();
		// Indicate we have handled this purchase, we will not be informed of it again.
		return PurchaseProcessingResult.Complete;
	}

	//===========================================
	//購入失敗
	//===========================================
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",product.definition.storeSpecificId, failureReason));

		// Removed before the result popup so the two dialogs are never stacked.
		DestroyKakinWaitDialog ();


		//失敗原因別にメッセージを分ける
		string gekiString;
		if (failureReason==PurchaseFailureReason.PurchasingUnavailable)
		{
			gekiString="購入機能が利用できません。\n"+"機能制限を確認して下さい。";
		}
		else if  (failureReason==PurchaseFailureReason.ExistingPurchasePending)
		{
			gekiString="新たに購入をリクエストしましたが、すでに購入処理中でした。" ;
		}
		else if(failureReason==PurchaseFailureReason.ProductUnavailable)
		{
			gekiString="購入できる商品ではありません。";
		}
		else if(failureReason==PurchaseFailureReason.SignatureInvalid)
		{
			gekiString="課金レシートのシグネチャ検証に失敗しました。";
		}
		else if(failureReason==PurchaseFailureReason.UserCancelled)
		{
			gekiString="購入は キャンセル\nされました。";
		}
		else if (failureReason==PurchaseFailureReason.PaymentDeclined)
		{
			gekiString="支払いに問題が発生しました。";
		}
		else if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			gekiString= "ネットワークに接続できません。\n"+ "通信状態を確認して下さい。";
		}
		else
		{
			gekiString= "問題が発生しました。\n"+ "購入を中止します。" ;
		}


		SingletonMonoBehaviour<AdManager>.Instance.HideCustomBanner ();
		SingletonMonoBehaviour<AdManager>.Instance.KakinDialogFlg = true;

		if(ParentCanvasObj==null)
		{
			//親キャンバス接続	
			ParentCanvasObj = GameObject.Find("DialogCanvas");
		}

		GameObject exit_objX= Instantiate(PreKakinOKObj, ParentCanvasObj.transform);
		PopupScript popSc= exit_objX.GetComponent<PopupScript>();
		popSc.SetSetumei(gekiString,34);
		popSc.SetTitle("課金");
		popSc.SetButtonCallBack (KakinDialogCallBack);


	}	
	//===========================================
	void SavePlayData(string pop_st,bool dialog_flg=true)
	{
		if(PDataMSc==null)
		{
			PDataMSc =  SingletonMonoBehaviour<PlayerDataManagerScript>.Instance;
		}
		PDataMSc.SaveData();

		// Refreshes whichever screen is open. The shop dialog is tried first, and the area select
		// screen's ticket count only if no shop exists.
		ShopManagerScript Shopsc;

		GameObject sopobj0 = GameObject.Find("ShopDialog");
		if (sopobj0 != null)
		{
			Shopsc = sopobj0.GetComponent<ShopManagerScript>();
			if (Shopsc != null)
			{
				Shopsc.ReDrawBuyObj ();
			}
		}
		else
		{
			GameObject sopobj = GameObject.Find("AreaSelectManager");
			if (sopobj != null)
			{
				AreaSelectManagerScript Arempsc= sopobj.GetComponent<AreaSelectManagerScript>();
				Arempsc.DrawTicket ();
			}
		}

		if(dialog_flg)
		{
			if(ParentCanvasObj==null)
			{
				//親キャンバス接続	
				ParentCanvasObj = GameObject.Find("DialogCanvas");
			}

			GameObject exit_objX= Instantiate(PreKakinOKObj, ParentCanvasObj.transform);
			PopupScript popSc= exit_objX.GetComponent<PopupScript>();
			popSc.SetSetumei(pop_st,34);
			popSc.SetTitle("課金");
			// Keeps the result popup above any dialog opened in the meantime.
			exit_objX.gameObject.transform.SetAsLastSibling();
			popSc.SetButtonCallBack (KakinDialogCallBack);

			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIRON, false);

		}
		else
		{
			if (sopobj0 != null)
			{
				Shopsc = sopobj0.GetComponent<ShopManagerScript>();
				if (Shopsc != null)
				{
					Shopsc.ReDrawBuyObj ();
				}
			}
		
		}
	}

	public void KakinDialogCallBack(int kind )
	{
		// Clears the flag set when the result popup opened, which allows ads again.
		SingletonMonoBehaviour<AdManager>.Instance.KakinDialogFlg = false;
	}

	void PlayerLvUp(int lvnum)
	{
		PDataMSc.AddPlayerLv (lvnum);
	}

	void AnimaLvUp(int lvnum)
	{
	}

	void TicketUp(int num)
	{
		PDataMSc.SetChTicket (num, false);
	}

	void ViewKakinWaitDialog()
	{
		Debug.Log("ViewKakinWaitDialog");

		if(ParentCanvasObj==null)
		{
			//親キャンバス接続	
			ParentCanvasObj = GameObject.Find("DialogCanvas");
		}



		// Each call makes a new instance. A second call before this one is destroyed would orphan
		// the first.
		KakinWaitObj = Instantiate(PreKakinWaitObj, ParentCanvasObj.transform);
		SingletonMonoBehaviour<AdManager>.Instance.KakinDialogFlg = true;
		SingletonMonoBehaviour<AdManager> .Instance.HideCustomBanner ();
	}

	void DestroyKakinWaitDialog()
	{
		// The dialog may already be gone, for example when the restore callback and
		// ProcessPurchase both call this. Only the most recent wait dialog is tracked.
		if(KakinWaitObj!=null)
		{
			Destroy(KakinWaitObj);
		}
	}
}
