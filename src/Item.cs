/*
 * Describes one shop item and saves it in PlayerPrefs. Each field is stored under its own key,
 * built from the field name, the item name and the numeric category. Load reads the same keys back
 * into an item whose name and category are already set. CompareTo orders items by category, then
 * unlock level, then name, then amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Item : IComparable
{
	/// <summary>
	/// kNone is -1 and has no entry in kItemCategoryNames; kAccessory shares the value 4 with
	/// kHead, so the two cannot be told apart at runtime.
	/// </summary>
	public enum Category
	{
		kNone		= -1,
		
		kCharacter	= 0,
		kSingleUse	= 1,
		kUpgrade	= 2,
		kWeapon		= 3,
		
		kHead		= 4,
		kTorso		= 5,
		kLegs		= 6,
		
		kAccessory	= kHead
	};
	
	public bool			isEnabled = true;
	public Category 	category;
	public string 		name;
	public string 		description;
	public string		paragraph;
	public string 		descLine0;
	public string		descLine1;
	/// <summary>
	/// Per-level price lists; ItemManager.IsWeaponUnlocked compares upgrade levels with the count
	/// of upgradeCosts.
	/// </summary>
	public List<int>	upgradeCosts = new List<int>();
	public List<int>	upgradeCostsCash = new List<int>();

	public Texture		texture;
	public int			amount = 1;
	public bool			isShowInShop = true;
	public int			shopPage;
	public string		picUrl;
	public string		textureName;
	public int			unlockLevel = 0;
	public string		minAppVersion = "0.0.0";
	
	/// <summary>
	/// Indexed by category value 0 to 6.
	/// </summary>
	public static string[] kItemCategoryNames = {"Characters", "Single Use", "Upgrade", "Weapons", "Heads", "Torsos", "Legs"};
	
	/// <summary>
	/// A null argument sorts before this item, and a non-Item throws ArgumentException. Items with
	/// the same category and unlock level fall to the string comparison of names, and amount is
	/// compared only when the names are equal, so two stacks of one item order by size.
	/// </summary>
	public int CompareTo (object obj)
	{
		if (obj == null)
		{
			return 1;
		}
		Item otherItem = obj as Item;
		if (otherItem != null)
		{
			if (otherItem.category > category)
			{
				return -1;
			}
			if (otherItem.category < category)
			{
				return 1;
			}
			if (unlockLevel < otherItem.unlockLevel)
			{
				return -1;
			}
			if (unlockLevel > otherItem.unlockLevel)
			{
				return 1;
			}
			
			int result = name.CompareTo (otherItem.name);
			if (result == 0)
			{
				if (otherItem.amount > amount)
				{
					return -1;
				}
				if (otherItem.amount < amount)
				{
					return 1;
				}
			}
			else
			{
				return result;
			}
			return 0;
		}
		else
		{
			throw new ArgumentException("Object is not a Item");
		}
	}
	
	public void Save ()
	{
		// Keys take the form field + name + category, so an item named "Weapon1" in kWeapon stores
		// its amount under "amountWeapon13".
		PlayerPrefs.SetString ("minAppVersion" + name + (int)category, minAppVersion);
		PlayerPrefs.SetInt ("unlockLevel" + name + (int)category, unlockLevel);
		PlayerPrefs.SetInt ("category" + name + (int)category, (int)category);
		PlayerPrefs.SetInt ("amount" + name + (int)category, amount);
		PlayerPrefs.SetInt ("shopPage" + name + (int)category, shopPage);
		PlayerPrefs.SetInt ("isShowInShop" + name + (int)category, isShowInShop ? 1 : 0);
		PlayerPrefs.SetInt ("isEnabled" + name + (int)category, isEnabled ? 1 : 0);
		PlayerPrefs.SetString ("name" + name + (int)category, name);
		PlayerPrefs.SetString ("description" + name + (int)category, description);
		PlayerPrefs.SetString ("paragraph" + name + (int)category, paragraph);
		PlayerPrefs.SetString ("descLine0" + name + (int)category, descLine0);
		PlayerPrefs.SetString ("descLine1" + name + (int)category, descLine1);
		PlayerPrefs.SetString ("picUrl" + name + (int)category, picUrl);
		PlayerPrefs.SetString ("textureName" + name + (int)category, textureName);
		
		// Costs are written as a comma-separated string: [100, 250] becomes "100,250", and an
		// empty list becomes an empty string.
		string upgradeCostsStr = string.Join (",", Array.ConvertAll (upgradeCosts.ToArray(), delegate(int item) { return item.ToString (); }));
		PlayerPrefs.SetString ("upgradeCosts" + name + (int)category, upgradeCostsStr);
		
		upgradeCostsStr = string.Join (",", Array.ConvertAll (upgradeCostsCash.ToArray(), delegate(int item) { return item.ToString (); }));
		PlayerPrefs.SetString ("upgradeCostsCash" + name + (int)category, upgradeCostsStr);
	}
	
	public void Load ()
	{
		// Keys are built from the current name and category. Reading those two back partway
		// through leaves the later keys the same, because Save stored the very values the keys
		// were built from. A missing key yields the PlayerPrefs default of 0 or an empty string.
		minAppVersion = PlayerPrefs.GetString ("minAppVersion" + name + (int)category);
		unlockLevel = PlayerPrefs.GetInt ("unlockLevel" + name + (int)category);
		category = (Category)PlayerPrefs.GetInt ("category" + name + (int)category);
		
		amount = PlayerPrefs.GetInt ("amount" + name + (int)category);
		shopPage = PlayerPrefs.GetInt ("shopPage" + name + (int)category);
		isShowInShop = PlayerPrefs.GetInt ("isShowInShop" + name + (int)category) == 1 ? true : false;
		isEnabled = PlayerPrefs.GetInt ("isEnabled" + name + (int)category) == 1 ? true : false;
		name = PlayerPrefs.GetString ("name" + name + (int)category);
		description = PlayerPrefs.GetString ("description" + name + (int)category);
		paragraph = PlayerPrefs.GetString ("paragraph" + name + (int)category);
		descLine0 = PlayerPrefs.GetString ("descLine0" + name + (int)category);
		descLine1 = PlayerPrefs.GetString ("descLine1" + name + (int)category);
		picUrl = PlayerPrefs.GetString ("picUrl" + name + (int)category);
		textureName = PlayerPrefs.GetString ("textureName" + name + (int)category);
		
		string upgradeCostsStr = PlayerPrefs.GetString ("upgradeCosts" + name + (int)category);
		// An empty stored string splits into one empty part, which is skipped, leaving an empty
		// list.
		string[] parts = upgradeCostsStr.Split (new char[]{','});
		upgradeCosts = new List<int> ();
		foreach (string part in parts)
		{
			if (part != string.Empty)
			{
				upgradeCosts.Add (int.Parse (part));
			}
		}

		upgradeCostsStr = PlayerPrefs.GetString ("upgradeCostsCash" + name + (int)category);
		parts = upgradeCostsStr.Split (new char[]{','});
		upgradeCostsCash = new List<int> ();
		foreach (string part in parts)
		{
			if (part != string.Empty)
			{
				upgradeCostsCash.Add (int.Parse (part));
			}
		}
	}
}
