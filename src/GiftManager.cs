/*
 * Keeps a catalogue of gift types and the current player's incoming gifts, both read from the
 * Parse backend, and credits accepted gifts to the player. Loading runs as coroutines. The
 * catalogue query fills gifts, the pictures are then fetched one after another, and only after
 * that does onLoaded fire. Each incoming gift is matched to a catalogue entry by object id, so a
 * request for incoming gifts made before the catalogue exists sets a pending flag and is resumed
 * at that point. Results reach callers through the static events, not return values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Parse;


public class GiftManager : MonoBehaviour
{
	public delegate void LoadHandler();
	public static event LoadHandler onLoaded;
	public delegate void LoadUserGiftHandler();
	public static event LoadUserGiftHandler onUserGiftLoaded;
	/// <summary>
	/// onGiftSent receives an empty string on success, "Cancelled" when the cloud call was
	/// cancelled, or the innermost exception message on failure.
	/// </summary>
	public delegate void GiftSendHandler(string error);
	public static event GiftSendHandler onGiftSent;
	public delegate void GiftAcceptedHandler(UserGift userGift);
	public static event GiftAcceptedHandler onGiftAccepted;
	
	public static GiftManager sInstance = null;
	public List <Gift> gifts = null;
	public List<UserGift> userGifts = null;
	
	/// <summary>
	/// Set when incoming gifts are requested before the catalogue exists, then cleared and acted on
	/// once the catalogue load completes.
	/// </summary>
	private bool mIsUserGiftsPending = false;

	// Use this for initialization
	private void Awake ()
	{
		gifts = null;
		userGifts = null;
		
		DontDestroyOnLoad(gameObject);
		sInstance = this;
	}
	
	/// <summary>
	/// Linear search by backend object id; null while the catalogue has not loaded.
	/// </summary>
	public Gift GetGift (string objectId)
	{
		if (gifts == null)
		{
			return null;
		}
		foreach (Gift ig in gifts)
		{
			if (ig.objectId == objectId)
			{
				return ig;
			}
		}
		return null;
	}
	
	public void LoadParseGifts ()
	{
		StartCoroutine (_LoadParseGifts());
	}
	
	/// <summary>
	/// When the catalogue is missing it is loaded first, and this request is finished from the end
	/// of that load.
	/// </summary>
	public void LoadParseUserGifts ()
	{
		if (gifts == null)
		{
			mIsUserGiftsPending = true;
			LoadParseGifts ();
		}
		else
		{
			StartCoroutine (_LoadParseUserGifts());
		}
	}
	
	public void AcceptAllGifts ()
	{
		// Each AcceptGift call removes the gift it credits, so the list shrinks until empty;
		// passing false defers syncing to the single ParseSync below.
		while (userGifts.Count > 0)
		{
			AcceptGift (userGifts[0], false);
		}
		User.sInstance.ParseSync ();
	}
    public void AcceptGift (UserGift inUserGift, bool isSync = true)
    {
		User user = User.sInstance;
		string itemName;
		string itemNameSuffix;
		int quantity;

		// IDList and amountList are paired by index, and extra entries in the longer list are
		// ignored: three IDs with two amounts credit only the first two.
		for (int i = 0 ; i < inUserGift.gift.IDList.Count; i++)
		{
			if (i >= inUserGift.gift.amountList.Count)
			{
				break;
			}
			
			itemName = inUserGift.gift.IDList[i];
			quantity = inUserGift.gift.amountList[i];
			
			// The substring tests run in this order, so an ID containing both "Ammo" and "coins"
			// counts as grenades; an ID matching none is added as cash.
			if (itemName.IndexOf ("Ammo") != -1)
			{
				user.SetItemCount ("Grenade", user.GetItemCount ("Grenade") + quantity);
			}
			else if (itemName.IndexOf ("medpack") != -1)
			{
				user.SetItemCount ("Medpack", user.GetItemCount ("Medpack") + quantity);
			}
			else if (itemName.IndexOf ("Character") != -1)
			{
				// For example "Unlock_Character2" is credited to the count "Character2"; an ID
				// containing "Character" without that prefix is used unchanged.
				itemNameSuffix = itemName.Replace ("Unlock_Character", "Character");
				user.SetItemCount (itemNameSuffix, user.GetItemCount (itemNameSuffix) + quantity);
			}
			else if (itemName.IndexOf ("coins") != -1) // Gems!
			{
				user.SetGems (user.GetGems () + quantity);
			}
			else // Cash :)
			{
				user.SetCash (user.GetCash () + quantity);
			}
		}
		
		// Removal precedes onGiftAccepted, so listeners already see the shortened list. The
		// backend deletion is started without being awaited, and the user's "inGifts" counter
		// drops by one.
		userGifts.Remove (inUserGift);
		if (onGiftAccepted != null)
		{
			onGiftAccepted (inUserGift);
		}
		inUserGift.parseObject.DeleteAsync ();
		ParseUser.CurrentUser["inGifts"] = ParseUser.CurrentUser.Get<int> ("inGifts") - 1;
		if (isSync)
		{
			user.ParseSync ();
		}
    }
	
	public void SendGift (Gift inGift, User.FBFriend inFriend)
	{
		StartCoroutine (_SendGift (inGift, inFriend));
	}
	
	private IEnumerator _SendGift (Gift inGift, User.FBFriend inFriend)
	{
		FlurryAnalyticsManager.sInstance.TrackEvent ("SendGift-" + inGift.name, false, null);
		// send gift order to cloud and wait
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["gift"] = inGift.objectId;
		param["fbId"] = inFriend.id;
		// The coroutine polls the cloud task once per frame until it completes.
		var verifyTask = ParseCloud.CallFunctionAsync<IDictionary<string, object>>("sendGift", param);
		while (!verifyTask.IsCompleted) yield return null;
		if (verifyTask.IsCanceled || verifyTask.IsFaulted) 
		{
			if (onGiftSent != null)
			{
				onGiftSent (verifyTask.IsCanceled ? "Cancelled" : verifyTask.Exception.GetBaseException ().Message);
			}
		}
		else
		{
			if (onGiftSent != null)
			{
				onGiftSent (string.Empty);
			}
		}
	}

	private IEnumerator _LoadParseUserGifts ()
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery ("UserGift");
		query = query.WhereEqualTo ("toUser", ParseUser.CurrentUser);
		
		Task<IEnumerable<ParseObject>> t = query.FindAsync ();
		while (!t.IsCompleted) yield return null;
		
		// On a failed or cancelled query userGifts keeps its previous value, yet onUserGiftLoaded
		// still fires.
		if (!t.IsFaulted && !t.IsCanceled)
		{
			userGifts = new List<UserGift> ();
			foreach (ParseObject result in t.Result)
			{
				string fbId;
				// A record is kept only if its sender id matches a known friend and its gift is in
				// the catalogue; other records are skipped silently.
				if (result.TryGetValue<string> ("fromFBId", out fbId))
				{
					User.FBFriend friend = User.sInstance.GetFBFriend (fbId);
					if (friend != null)
					{
						ParseObject g = result.Get<ParseObject> ("gift");
						Gift gift = sInstance.GetGift (g.ObjectId);
						if (gift != null)
						{
							UserGift userGift = new UserGift ();
							userGift.from = friend;
							userGift.gift = gift;
							userGift.parseObject = result;
							userGifts.Add (userGift);
						}
					}
				}
			}
		}
		
		if (onUserGiftLoaded != null)
		{
			onUserGiftLoaded ();
		}
	}
	
	private IEnumerator _LoadParseGifts ()
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery ("Gift");
		
		Task<IEnumerable<ParseObject>> t = query.FindAsync ();
		while (!t.IsCompleted) yield return null;
		
		if (!t.IsFaulted && !t.IsCanceled)
		{
			gifts = new List<Gift> ();
			IEnumerable <ParseObject> results = t.Result;
			foreach (ParseObject result in results)
			{
				Gift gift = new Gift ();
				ParseFile pfile;
				if (result.TryGetValue<ParseFile>("pic", out pfile))
				{
					gift.picUrl = pfile.Url.ToString ();
				}
				
				result.TryGetValue<int>("order", out gift.order);
				
				gift.objectId = result.ObjectId;
				
				result.TryGetValue<string>("name", out gift.name);
								
				result.TryGetValue<string>("Title", out gift.Title);
				
				IList<string> listStr;
				if (result.TryGetValue<IList<string>>("IDList", out listStr))
				{
					gift.IDList = new List<string> ();
					for (int i = 0 ; i < listStr.Count ; i++)
					{
						gift.IDList.Add (listStr[i]);
					}
				}
				
				IList<int> listInt;
				if (result.TryGetValue<IList<int>>("amountList", out listInt))
				{
					gift.amountList = new List<int> ();
					for (int i = 0 ; i < listInt.Count ; i++)
					{
						gift.amountList.Add (listInt[i]);
					}
				}
				
				gifts.Add (gift);
			}
			
			// An empty result is turned back into null, so the catalogue still counts as not
			// loaded.
			if (gifts.Count == 0)
			{
				gifts = null;
			}
			else
			{
				LoadPics ();
			}
		}
		else
		{
			// When the query fails, the steps that _LoadPics runs at the end of a load happen at
			// once, and no catalogue is built.
			if (onLoaded != null)
			{
				onLoaded ();
			}
			if (mIsUserGiftsPending)
			{
				mIsUserGiftsPending = false;
				StartCoroutine (_LoadParseUserGifts ());
			}
		}
	}
	
	private void LoadPics ()
	{
		StartCoroutine (_LoadPics ());
	}
	
	private IEnumerator _LoadPics ()
	{
		// Each yield waits for that gift's download to finish, so onLoaded fires only after every
		// picture has been tried.
		foreach (Gift i in gifts)
		{
			yield return (StartCoroutine (_LoadPic (i)));
		}
		if (onLoaded != null)
		{
			onLoaded ();
		}
		if (mIsUserGiftsPending)
		{
			mIsUserGiftsPending = false;
			StartCoroutine (_LoadParseUserGifts ());
		}
	}
	
	private IEnumerator _LoadPic (Gift inGift)
	{
		WWW www = new WWW (inGift.picUrl);
		yield return www;
		// A failed download leaves the gift's texture unchanged.
		if (www.isDone)
		{
			if (www.error != null)
			{
				yield break;
			}
			inGift.texture = www.texture;
		}
	}
}
