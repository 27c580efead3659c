/*
 * Keeps the list of shop items. When the network is reachable it fetches them from the Parse
 * "Item" class and disables items whose minimum app version is newer than the running build. It
 * then caches every item in PlayerPrefs and starts the picture downloads. When offline, or when
 * the query fails, it refreshes the existing list from that cache instead. Either outcome of the
 * query ends by starting the user's Parse login. The lookup helpers scan the list by category and
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Parse;


public class ItemManager : MonoBehaviour
{
	public static ItemManager sInstance = null;
	
	public string		appVersionTest;
	
	public List<Item>	items;
	
	// Use this for initialization
	private void Awake ()
	{
		DontDestroyOnLoad( gameObject );
		sInstance = this;
		
		// Offline, the cached fields are read into the items already present in the list; no items
		// are created.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			StartCoroutine (_LoadParseItems ());
		}
		else
		{
			LoadCache ();
			LoadPics ();
		}
	}
	
	public void LoadParseItems ()
	{
		StartCoroutine (_LoadParseItems ());
	}
	
	private IEnumerator _LoadParseItems ()
	{
		// The running version is split at its first two dots, so it must have the form
		// major.minor.build. "1.4.2" gives 1, 4 and 2, and a part that is not a number reads as 0.
		string appVersion = new TrackedBundleVersion ().current.version;
		
		int versionMajor = 0;
		int versionMinor = 0;
		int versionBuild = 0;
		int p0 = 0;
		int p1 = appVersion.IndexOf ('.');
		string str = appVersion.Substring (p0, p1 - p0);
		int.TryParse (str, out versionMajor);
		p0 = p1 + 1;
		p1 = appVersion.IndexOf ('.', p0);
		str = appVersion.Substring (p0, p1 - p0);
		int.TryParse (str, out versionMinor);
		p0 = p1 + 1;
		p1 = appVersion.Length;
		Debug.Log ("appversion" + appVersion);
		str = appVersion.Substring (p0, p1 - p0);
		int.TryParse (str, out versionBuild);
		
		
		ParseQuery<ParseObject> query = ParseObject.GetQuery ("Item");
		
		Task<IEnumerable<ParseObject>> t = query.FindAsync ();
		while (!t.IsCompleted) yield return null;
		
		int vMajor = 0;
		int vMinor = 0;
		int vBuild = 0;
		
		if (!t.IsFaulted && !t.IsCanceled)
		{
			items = new List<Item> ();
			IEnumerable <ParseObject> results = t.Result;
			foreach (ParseObject result in results)
			{
				int num;
				Item item = new Item ();

				string version;
				if (result.TryGetValue<string>("version", out version))
				{
				}

				
				ParseFile pfile;
				if (result.TryGetValue<ParseFile>("pic", out pfile))
				{
					item.picUrl = pfile.Url.ToString ();
				}
				
				result.TryGetValue<string>("textureName", out item.textureName);
				result.TryGetValue<int>("amount", out item.amount);
				result.TryGetValue<int>("unlockLevel", out num);
				item.unlockLevel = num;
				result.TryGetValue<int>("category", out num);
				item.category = (Item.Category)num;
				result.TryGetValue<string>("descLine0", out item.descLine0);
				result.TryGetValue<string>("descLine1", out item.descLine1);
				result.TryGetValue<string>("description", out item.description);
				result.TryGetValue<bool>("isShowInShop", out item.isShowInShop);
				result.TryGetValue<bool>("isEnabled", out item.isEnabled);
				result.TryGetValue<string>("name", out item.name);
				result.TryGetValue<string>("paragraph", out item.paragraph);
				result.TryGetValue<int>("shopPage", out item.shopPage);
				
				IList<int> listInt;
				if (result.TryGetValue<IList<int>>("upgradeCosts", out listInt))
				{
					item.upgradeCosts = new List<int> ();
					for (int i = 0 ; i < listInt.Count ; i++)
					{
						item.upgradeCosts.Add (listInt[i]);
					}
				}
				if (result.TryGetValue<IList<int>>("upgradeCostsCash", out listInt))
				{
					item.upgradeCostsCash = new List<int> ();
					for (int i = 0 ; i < listInt.Count ; i++)
					{
						item.upgradeCostsCash.Add (listInt[i]);
					}
				}

				// Only items that are still enabled are checked, part by part from major down.
				// With app version 1.4.2, a minimum of "1.5" is padded to "1.5.0"; the majors tie
				// and 5 > 4, so the item is disabled. A minimum of "1.4.2" or "0.9" leaves it
				// enabled.
				if (item.isEnabled && result.TryGetValue<string>("minAppVersion", out item.minAppVersion))
				{
					vMajor = vMinor = vBuild = 0;
					
					// A missing minor or build part reads as 0, so "2" is taken as "2.0.0".
					while (item.minAppVersion.Split ('.').Length < 3)
					{
						item.minAppVersion += ".0";
					}
					p0 = 0;
					p1 = item.minAppVersion.IndexOf ('.');
					str = item.minAppVersion.Substring (p0, p1 - p0);
					int.TryParse (str, out vMajor);
						
					if (vMajor > versionMajor)
					{
						item.isEnabled = false;
					}
					else if (vMajor == versionMajor)
					{
						p0 = p1 + 1;
						p1 = item.minAppVersion.IndexOf ('.', p0);
						str = item.minAppVersion.Substring (p0, p1 - p0);
						int.TryParse (str, out vMinor);
						
						if (vMinor > versionMinor)
						{
							item.isEnabled = false;
						}
						else if (vMinor == versionMinor)
						{	
							p0 = p1 + 1;
							p1 = item.minAppVersion.Length;
							str = item.minAppVersion.Substring (p0, p1 - p0);
							int.TryParse (str, out vBuild);
							
							if (vBuild > versionBuild)
							{
								item.isEnabled = false;
							}							
						}					
					}
				}

				
				items.Add (item);
			}
			
			
			// The fetch time is recorded as local-clock ticks, and the cache is rewritten from the
			// fresh list before the pictures load.
			PlayerPrefs.SetString ("parseStoreTime", DateTime.Now.Ticks.ToString ());
			
			SaveCache ();
			LoadPics ();
		}
		else
		{
			LoadCache ();
			LoadPics ();
		}
		
		// Runs after both branches, so login starts only once the items are in place from the
		// backend or the cache.
		User.sInstance.ParseLogin ();
	}
	
	
	/// <summary>
	/// Weapon4 needs Weapon1 and Weapon2 upgraded to at least as many levels as Weapon4 has upgrade
	/// costs, and Weapon5 needs Weapon3 upgraded the same way. Weapon6 needs Weapon4 and Weapon5 at
	/// level 4 or more. Any other item counts as unlocked.
	/// </summary>
	public bool IsWeaponUnlocked (Item inItem)
	{
		bool isUnlocked = true;
		if (inItem.name == "Weapon4")
		{
			isUnlocked = User.sInstance.GetItemUpgrade ("Weapon1") >= inItem.upgradeCosts.Count && 
						 User.sInstance.GetItemUpgrade ("Weapon2") >= inItem.upgradeCosts.Count;
		}
		else if (inItem.name == "Weapon5")
		{
			isUnlocked = User.sInstance.GetItemUpgrade ("Weapon3") >= inItem.upgradeCosts.Count;
		}
		else if (inItem.name == "Weapon6")
		{
			isUnlocked = User.sInstance.GetItemUpgrade ("Weapon4") >= 4 &&
						 User.sInstance.GetItemUpgrade ("Weapon5") >= 4;
		}
		return isUnlocked;
	}
	/// <summary>
	/// Applies only the Weapon6 rule; any other name, including an empty one, counts as unlocked.
	/// </summary>
	public bool IsWeaponUnlockedName (string itemName)
	{
		bool isUnlocked = true;
		if (itemName != string.Empty && itemName == "Weapon6")
		{
			isUnlocked = User.sInstance.GetItemUpgrade ("Weapon4") >= 4 &&
						 User.sInstance.GetItemUpgrade ("Weapon5") >= 4;
		}
		return isUnlocked;
	}
	
	public List<Item> GetCategoryItems (Item.Category cat)
	{
		List<Item> catItems = new List<Item> ();
		foreach (Item i in items)
		{
			if (i.category == cat)
			{
				catItems.Add (i);
			}
		}
		return catItems;
	}
	
	public Item GetItem (Item.Category cat, string name)
	{
		foreach (Item i in items)
		{
			if ((i.name == name) && (i.category == cat))
			{
				return i;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Matches by name alone and returns the first item in any category, or null when none matches.
	/// </summary>
	public string GetItemDescription (string name)
	{
		foreach (Item i in items)
		{
			if (i.name == name)
			{
				return i.description;
			}
		}
		return null;
		
	}
	
	/// <summary>
	/// Changes each matching item in memory only; the PlayerPrefs cache is not rewritten.
	/// </summary>
	public void SetShowInShop (Item.Category cat, string name)
	{
		foreach (Item i in items)
		{
			if ((i.name == name) && (i.category == cat))
			{
				i.isShowInShop = true;
			}
		}
	}
	
	public void SetEnabled (Item.Category cat, string name)
	{
		foreach (Item i in items)
		{
			if ((i.name == name) && (i.category == cat))
			{
				i.isEnabled = true;
			}
		}
	}
	
	private void SaveCache ()
	{
		PlayerPrefs.SetInt ("itemCache", 1);
		foreach (Item i in items)
		{
			i.Save ();
		}
	}
	
	private void LoadCache ()
	{
		// The "itemCache" flag written by SaveCache marks that a cache exists; without it every
		// item keeps its current values.
		if (PlayerPrefs.HasKey ("itemCache"))
		{
			foreach (Item i in items)
			{
				i.Load ();
			}
		}
	}
	
	/// <summary>
	/// All downloads start at once rather than one after another.
	/// </summary>
	private void LoadPics ()
	{
		foreach (Item i in items)
		{
			StartCoroutine (_LoadPic (i));
		}
	}
	private IEnumerator _LoadPic (Item inItem)
	{
		WWW www = new WWW (inItem.picUrl);
		yield return www;
		// A failed download leaves the item's texture unchanged.
		if (www.isDone)
		{
			if (www.error != null)
			{
				yield break;
			}
			inItem.texture = www.texture;
		}
	}
}
