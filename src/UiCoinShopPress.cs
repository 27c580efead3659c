/*
 * Shows the user's cash or gem count, chosen by isCash and kept current through the matching User
 * change event. A click opens GuiShop with the parameter "coins" when home input is allowed.
 */
using UnityEngine;

public class UiCoinShopPress : MonoBehaviour 
{
	public AudioClip sfx;
	public TextMesh coinsTxt;
	public bool isCash;
	
	/// <summary>
	/// The unsubscribe must mirror the branch taken in OnEnable, so isCash must not change while
	/// the component is enabled.
	/// </summary>
	void OnDisable()
	{
		if (isCash) 
		{
			User.onCashChange -= OnChanged;
		}
		else
		{
			User.onGemsChange -= OnChanged;
		}
	}
	
	void OnEnable()
	{
		if (isCash) 
		{
			User.onCashChange += OnChanged;
		}
		else
		{
			User.onGemsChange += OnChanged;
		}
	}
	
	void Start()
	{
		if (User.sInstance)
		{
			if (isCash) 
			{
				OnChanged(User.sInstance.GetCash());
			}
			else 
			{
				OnChanged(User.sInstance.GetGems());
			}
		}
	}

	void OnChanged(int gems)
	{
		coinsTxt.text = gems.ToString();
	}
	
	void OnMouseDown()
	{
		if (GuiHome.sIsInput)
		{
			if (sfx != null)
			{
				So.und.playSound(sfx);
			}
			
			UiManager.AddScreen("GuiShop", "coins");
		}
	}
}
