using UnityEngine;
using System.Collections;
using System;
using Parse;
using System.Collections.Generic;
using System.Threading.Tasks;
#if !UNITY_WEBPLAYER && !UNITY_WP8
using PlayHaven;
#endif

[Serializable]
public class GemProduct : IComparable
{
	public int				order;
	public string 			price;
	public string			ID;
	public List<string>		IDList;
	public string 			Title;
	public string			Description;
	public int				amount;
	public List<int>		amountList;
	public Texture			texture;
	public string			picUrl;
	
	public bool				isValid = true;
	public bool				isGoogleEnable = true;
	public bool				isAppleEnable = true;
	public bool				isConsumable = true;
	public bool				isAvailable = true;
	public bool				isShowInStore = true;

	public int CompareTo(object obj) 
	{
		if (obj == null) return 1;

		GemProduct gp = obj as GemProduct;
		if (gp != null)
		{
			if (gp.order > order) return -1;
			else if (gp.order < order) return 1;
			else return 0;
		}
		else
			throw new ArgumentException("Object is not a Item");

	}
}

public class GemProductManager : MonoBehaviour
{
	public static GemProductManager sInstance;
	public List<GemProduct>	products;
	GemProduct				mProduct;
	List<string>			_productIds;

	#if !UNITY_WEBPLAYER && !UNITY_WP8
	PlayHavenIAPPurchaseHandler phHandler;
	#endif

	string 					mGoogleIABPayload;
	private bool			sIsGoogleplayIABInit = false;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		sInstance = this;

		string obfuscatedKeyBackground = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		GoogleIAB.init( obfuscatedKeyBackground );
	}

	public GemProduct GetProductByID(string inId)
	{
		foreach (GemProduct gp in products)
		{
			if (gp.ID.ToLower() == inId.ToLower()) return gp;
		}

		return null;
	}

	public void GetProducts()
	{
		if (Application.isEditor || Application.internetReachability == NetworkReachability.NotReachable) 
		{
			return;
		}

		StartCoroutine(__GetProducts());

	}

	protected IEnumerator __GetProducts()
	{
		bool isEditor = Application.isEditor;

		ParseQuery<ParseObject> productQuery = ParseObject.GetQuery("GemProduct");
		Task<IEnumerable<ParseObject>> t = productQuery.FindAsync();

		while (!t.IsCompleted)
		{
			yield return null;
		}

		if (t.IsFaulted) 
		{
			GetProducts();
			yield break;
		}
		else if (t.IsCanceled) 
		{ 
			GetProducts();
			yield break;
		}
			
		_productIds = new List<string>();
		products = new List<GemProduct>();
		
		IEnumerable<ParseObject> results = t.Result; 
		foreach (ParseObject obj in results)
		{
			GemProduct gp = new GemProduct();
			
			obj.TryGetValue<int>("amount", out gp.amount);
			IList<int> aList;
			obj.TryGetValue<IList<int>>("amountList", out aList);
			if (aList != null)
			{
				gp.amountList = new List<int>();
				for (int i=0; i<aList.Count; ++i) gp.amountList.Add(aList[i]);
			}
			
			obj.TryGetValue<string>("Description", out gp.Description);
			obj.TryGetValue<string>("ID", out gp.ID);
			
			IList<string> idList;
			obj.TryGetValue<IList<string>>("IDList", out idList);
			if (idList != null)
			{
				gp.IDList = new List<string>();
				for (int i=0; i<idList.Count; ++i) gp.IDList.Add(idList[i]);
			}
			
			obj.TryGetValue<bool>("isAppleEnable", out gp.isAppleEnable);
			obj.TryGetValue<bool>("isAvailable", out gp.isAvailable);
			obj.TryGetValue<bool>("isConsumable", out gp.isConsumable);
			obj.TryGetValue<bool>("isGoogleEnable", out gp.isGoogleEnable);
			obj.TryGetValue<bool>("isShowInStore", out gp.isShowInStore);
			obj.TryGetValue<int>("order", out gp.order);
			ParseFile pfile;
			if (obj.TryGetValue<ParseFile>("pic", out pfile))
			{
				gp.picUrl = pfile.Url.ToString();
			}
			obj.TryGetValue<string>("price", out gp.price);
			obj.TryGetValue<string>("Title", out gp.Title);
			
			if (gp.isGoogleEnable)
			{
				_productIds.Add(gp.ID.ToLower());
			}
			
			// skip editor
			if (!isEditor)
				gp.isValid = false;
			
			products.Add(gp);

		}

		if (Application.isEditor)
			LoadPics();
		else
			_GetProducts();

	}

	void LoadPics()
	{
		foreach (GemProduct gp in products)
		{
			if (!gp.isAvailable) continue;
			if (!gp.isShowInStore) continue;

			StartCoroutine(_LoadPic(gp));
		}
	}

	public void Purchase(GemProduct product)
	{

		if (product != null)
		{
			if (ParseUser.CurrentUser == null)
			{
				UiManager.AddAlert("Shop Error", "User logging in.", new string[] { "OK" }, false);
				User.sInstance.ParseLogin();
				return;
			}

			mProduct = product;

			
			if (Application.isEditor) 
			{
				PurchaseOk(null);
			} 
			else 
			{
				mGoogleIABPayload = UnityEngine.Random.value.ToString();
				GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 	+= purchaseCompleteAwaitingVerificationEvent;
				GoogleIABManager.purchaseFailedEvent 						+= purchaseFailedEvent;
				
				GoogleIAB.purchaseProduct( mProduct.ID.ToLower(), mGoogleIABPayload);
			}
		}
	}

	public void PurchaseOk(Dictionary<string, object> param)
	{
		GuiShop.sIsInput = true;
		UiManager.HideLoading();

		if (mProduct != null)
		{
			FlurryAnalyticsManager.sInstance.TrackEvent("PurchaseOK-" + mProduct.ID, false);

			List<string> idList = mProduct.IDList;
			List<int> amountList = mProduct.amountList;

			string msg = "Your combo pack items have been added to your inventory.";
			if (idList == null || amountList == null || idList.Count == 0 || idList.Count != amountList.Count)
				msg = AddPayloadToUser(mProduct.ID, mProduct.amount);
			else
			{
				for (int i=0; i<idList.Count; ++i)
				{
					AddPayloadToUser(idList[i], amountList[i]);
				}
			}
			
			mProduct = null;
			User.sInstance.ParseSync();

			ParseCloud.CallFunctionAsync<IDictionary<string, System.Object>>("storeRecieptGoogle", param);

			_GetProducts();
		}

	}

	public void PurchaseFail(bool inIsCanceled, string error)
	{
		GuiShop.sIsInput = true;
		UiManager.HideLoading();

		if (mProduct != null)
		{
			if (!inIsCanceled) 
			{
				FlurryAnalyticsManager.sInstance.TrackEvent("purchaseFailed-" + mProduct.ID);
				GetProducts();
				AndroidBridge.ShowAlert("Purchase Failed", "Reason: " + error, "Continue", "", "");
			} 
			else 
			{
				FlurryAnalyticsManager.sInstance.TrackEvent("purchaseCancelled-" + mProduct.ID);
			}


			// If purchasing a medpack in game, set the error so the ui will
			// tell the player to purchase from the shop
			if (mProduct.ID.Contains("medpack"))
			{
				Ui_in_game ui = FindObjectOfType(typeof(Ui_in_game)) as Ui_in_game;
				if (ui)
				{
					ui.ErrorMedpack();
				}
			}

			mProduct = null;
		}

	}

	string AddPayloadToUser(string inId, int inAmount)
	{
		string msg = string.Empty;

		if (inId.Contains("Ammo")) 
		{ 
			msg = "Your bullets have been added to your inventory."; 
			User.sInstance.SetItemCount("Grenade", User.sInstance.GetItemCount("Grenade")+inAmount);
		}
		else if (inId.Contains("medpack")) 
		{ 
			msg = "Your medpack has been added to your inventory."; 
			User.sInstance.SetItemCount("Medpack", User.sInstance.GetItemCount("Medpack")+inAmount);
		}
		else if (inId.Contains("Character")) 
		{ 
			msg = "Your new character is unlocked."; 
			User.sInstance.SetItemCount(inId.Replace("Unlock_Character", "Character"), 
			                            User.sInstance.GetItemCount(inId.Replace("Unlock_Character", "Character"))+inAmount);
		}
		else if (inId.Contains("coins"))
		{ 
			msg = "Your " + inAmount + " coins have been added to your balance."; 
			User.sInstance.SetGems(User.sInstance.GetGems()+inAmount);
		}
		else
		{ 
			msg = "Your " + inAmount + " bones have been added to your balance."; 
			User.sInstance.SetCash(User.sInstance.GetCash() + inAmount);
		}

		return msg;
	}

	IEnumerator _LoadPic(GemProduct gp)
	{
		WWW 	www = new WWW(gp.picUrl);
		yield return www;
		
		if (www.isDone && (www.error == null || www.error == string.Empty) &&
		    www.texture.width > 0 && www.texture.height > 0)
		{
			gp.texture = www.texture;
		}

	}

	void OnEnable()
	{
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
	}

	public void _GetProducts()
	{
		// Init the billing system
		if (sIsGoogleplayIABInit)
		{
			GoogleIAB.queryInventory(_productIds.ToArray());
			PlayerPrefs.SetString("gpmTime", (DateTime.Now.Ticks).ToString());
		}
		else
		{
			string obfuscatedKeyBackground = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			GoogleIAB.init( obfuscatedKeyBackground );
		}
	}

	void billingSupportedEvent()
	{
		sIsGoogleplayIABInit = true;
		GetProducts();
	}

	void billingNotSupportedEvent( string error )
	{
		AndroidBridge.ShowAlert("Billing not supported", "Reason: " + error, "Ok", "", "");
	}

	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		foreach (GoogleSkuInfo gsi in skus)
		{
			for (int i=0; i<products.Count; ++i)
			{
				if (gsi.productId == products[i].ID.ToLower())
				{
					products[i].isValid = true;
					products[i].price = gsi.price;
					break;
				}
			}
		}

		bool setCharChoice = false;
		foreach (GooglePurchase gp in purchases)
		{
			GemProduct g = GetProductByID(gp.productId);
			if (g != null)
			{
				setCharChoice = false;
				// give items to player
				if (g.IDList != null && g.IDList.Count > 0) 
				{ 
					foreach (string s in g.IDList)
					{
						if (s.Contains("Character"))
						{
							setCharChoice = true;
							User.sInstance.SetItemCount(s, 1);
						}
					}
				}

				if (g.ID.Contains("Character")) 
				{ 
					setCharChoice = true;
					string charId = g.ID.Replace("Unlock_Character", "Character");
					Debug.Log("Restore character: " + charId);
					User.sInstance.SetItemCount(charId, 1); 
				}
				
				if (!setCharChoice && g.isConsumable)
					GoogleIAB.consumeProduct(gp.productId);
			}
			else
			{
				if (gp.productId.Contains("character"))
				{
					setCharChoice = true;
					User.sInstance.SetItemCount( gp.productId.Replace("unlock_character", "Character"), 1);
				}

				if (gp.productId.Contains("guestalpha")) 
				{ 
					setCharChoice = true;
					User.sInstance.SetItemCount("Character1", 1);
				}

				if (gp.productId.Contains("guestbravo"))
				{
					setCharChoice = true;
					User.sInstance.SetItemCount("Character2", 1);
				}

				if (gp.productId.Contains("guestcharlie"))
				{
					setCharChoice = true;
					User.sInstance.SetItemCount("Character3", 1);
				}

				if (gp.productId.Contains("guestdelta"))
				{
					setCharChoice = true;
					User.sInstance.SetItemCount("Character4", 1);
				}

				if (!setCharChoice && g != null && g.isConsumable)
					GoogleIAB.consumeProduct(gp.productId);
			}
		}
		
		LoadPics();
	} 

	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 	-= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseFailedEvent 						-= purchaseFailedEvent;
		
		Dictionary<string, object> dict = new Dictionary<string, object>();

		dict["productId"] = mProduct.ID;
		dict["googleJSON"] = purchaseData;
		dict["user"] = ParseUser.CurrentUser.ObjectId;
		dict["isProduction"] = true;
		PurchaseOk(dict);
	}
	
	public void purchaseFailedEvent(string error)
	{
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 	-= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseFailedEvent 						-= purchaseFailedEvent;
		
		bool isCanceled = error.Contains("-1005");
		PurchaseFail(isCanceled, error);

	}

}
