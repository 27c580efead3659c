/*
 * Runs the home screen. On start it loads the home UI, turns off the world bender, starts the menu
 * music and adds the options button. Button presses arrive by name through OnPress, from press
 * scripts on the 3D buttons. They open other screens, start a character unlock, move to the weapon
 * locker, or launch the game. Unlocking by purchase goes through a native alert: OnAlertClicked
 * handles the chosen button and then unsubscribes itself. The static sIsInput flag and
 * bIsLaunchingGame together decide whether presses are acted on.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiHome : UiScreen 
{
	private GameObject mHome = null;
	/// <summary>
	/// This flag gates OnPress. Start, Activate and GuiAlert's button handler set it to true.
	/// Deactivate and the locker button set it to false.
	/// </summary>
	public static bool sIsInput = false;
	/// <summary>
	/// Holds the character being unlocked from the unlock press until the alert callback. It is
	/// cleared after a coin unlock or a cancel.
	/// </summary>
	private Item mUnlockItem = null;
	
	/// <summary>
	/// Set after play is pressed. After that, every button except "comingsoon" does nothing, apart
	/// from the analytics logged for play.
	/// </summary>
	public bool bIsLaunchingGame = false;
	/// <summary>
	/// Counts quick taps on "comingsoon". A one-second timer sets it back to zero.
	/// </summary>
	private int mDevTaps = 0;

    void Start() 
	{	
		FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":" + "Start");
		
		// no world spin on the home page
		ErWorldBender worldBender = FindObjectOfType(typeof(ErWorldBender)) as ErWorldBender;
		// The world bender is turned off while the home screen is up.
		if(worldBender)
		{
			worldBender.enabled = false;
		}	
		// load the ui
		mHome = Instantiate(Resources.Load("UI/GuiHome")) as GameObject;
		// play some music
		if(MusicTrackManager.sInstance && !MusicTrackManager.sInstance.IsPlaying("Menu"))
		{
			MusicTrackManager.sInstance.FadeIn("Menu");
		}
		sIsInput = true;
        // add the options button (not setting rootScreen. this is not a UiHome)
		if(!UiManager.HasScreen("GuiOptions"))
		{
			// The options screen is added only if it is not already present, so coming back to
			// home does not create a second one.
			UiManager.AddScreen("GuiOptions", string.Empty, false);
		}
		bIsLaunchingGame = false;

		//check for unlocked achievements
		if(Achievement.sInstance != null)
			Achievement.sInstance.LevelUpCheckNew();
	}

    public override void Activate()
    {
        sIsInput = true;
		// The selected character's voice is turned on and off together with this screen's input.
		if(UiHomeCharacter.sSelectedCharacter != null)
		{
			UiHomeCharacter.sSelectedCharacter.EnableVoice(true);
		}
    }

    public override void Deactivate()
    {
        sIsInput = false;

		if(UiHomeCharacter.sSelectedCharacter != null)
		{
			UiHomeCharacter.sSelectedCharacter.EnableVoice(false);
		}
    }
	
	void OnDestroy()
	{
        Destroy(mHome);
        mHome = null;
    }

	/// <summary>
	/// Unsubscribes first, so each alert is handled once. A button containing "coins" pays with
	/// coins. Any other button without "Cancel" starts the in-app purchase. A Cancel button logs
	/// the cancel and drops the pending item.
	/// </summary>
	void OnAlertClicked(string inButton)
	{
		AndroidBridge.onAlertButtonClicked -= OnAlertClicked;
		if(inButton.Contains("coins"))
		{
			UnlockCharacter();
		}
		else if(!inButton.Contains("Cancel"))
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			// The product is looked up by the item name first, then by the same name with
			// "Unlock_" in front.
			GemProduct product = GemProductManager.sInstance.GetProductByID(mUnlockItem.name);
			if(product == null)
			{
				product = GemProductManager.sInstance.GetProductByID("Unlock_" + mUnlockItem.name);
			}
			 
			parameters["name"] = product.ID;
			FlurryAnalyticsManager.sInstance.TrackEvent("Buy character IAP Click", false, parameters);
			GemProductManager.sInstance.Purchase(product);
		}
		else
		{
			FlurryAnalyticsManager.sInstance.TrackEvent("Character Unlock Cancel: " + mUnlockItem.name, false, null);
			mUnlockItem = null;
		}
	}

	/// <summary>
	/// Grants the character and deducts its first upgrade cost from gems. For example, 500 gems and
	/// a cost of 300 leave 200, and that value is then synced.
	/// </summary>
	private void UnlockCharacter()
	{
		FlurryAnalyticsManager.sInstance.TrackEvent("Character Unlocked Coins: " + mUnlockItem.name, false, null);
		User.sInstance.SetItemCount(mUnlockItem.name, 1);
		User.sInstance.SetGems(User.sInstance.GetGems() - mUnlockItem.upgradeCosts[0]);
		User.sInstance.ParseSync();
		mUnlockItem = null;
	}

	//////////////////////////////////////////////////////
	// UI RESPONSES
	//////////////////////////////////////////////////////
	public void OnPress(string inName)
	{
		if(!sIsInput)
		{
			return;
		}
		
		switch(inName)
		{
		case "unlock":
			if(!bIsLaunchingGame)
			{
				// The character item is named "Character" plus the current id, for example
				// "Character3" for id 3.
				mUnlockItem = ItemManager.sInstance.GetItem(Item.Category.kCharacter, "Character" + User.sInstance.GetCharacterId());
				GemProduct product = GemProductManager.sInstance.GetProductByID(mUnlockItem.name);
				if(product == null)
				{
					product = GemProductManager.sInstance.GetProductByID("Unlock_" + mUnlockItem.name);
				}
				FlurryAnalyticsManager.sInstance.TrackEvent("Unlock Character Click: " + mUnlockItem.name, false, null);
				// In the editor the alert is skipped and the coin unlock runs directly.
				if(Application.isEditor)
				{
					UnlockCharacter();
				}
				else if(product != null)
				{
					// The alert handler is subscribed before the alert is shown. The coin choice
					// is offered only when the cost is at most the gems held. For example, a cost
					// of 300 with 250 gems shows only the purchase and Cancel buttons.
					AndroidBridge.onAlertButtonClicked += OnAlertClicked;
					// use soft currency if we have enough
					if(mUnlockItem.upgradeCosts [0] <= User.sInstance.GetGems())
					{
						AndroidBridge.ShowAlert("Purchase", "How would you like to pay?", 
						                        "BUY for " + product.price, 
						                        "Cancel", 
						                        "BUY for " + mUnlockItem.upgradeCosts [0] + " coins");
					}
					// show zips IAP popup
					else
					{
						AndroidBridge.ShowAlert("Not enough coins", "You need " + mUnlockItem.upgradeCosts [0] + " coins to buy this.", 
						                        "BUY for " + product.price, "Cancel", string.Empty);
					}
				}
			}
			break;
		case "shop":
			if(!bIsLaunchingGame)
			{
				FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":" + "Click-GuiShop");
				UiManager.AddScreen("GuiShop");
			}
			break;
		case "locker":
			if(!bIsLaunchingGame)
			{
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters["characterId"] = User.sInstance.GetCharacterId().ToString();
				FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":" + "Click-GuiWeapons", false, parameters);
				
				// Input is turned off before leaving for the weapons screen.
				sIsInput = false;
	            // add the weapons ui
				UiManager.AddScreen("GuiWeapons");

				// move the character so the camera frames him for weapon selection
				GameObject weaponScreen = GameObject.Find("GuiWeapons");
				// Setting transform.parent keeps the world position. So the character is detached,
				// moved to world y = -2, and then reattached under the GuiWeapons object at that
				// spot.
				Vector3 pos = UiHomeCharacter.sSelectedCharacter.transform.position;
				pos.y = -2.0f;
				UiHomeCharacter.sSelectedCharacter.transform.parent = null;
				UiHomeCharacter.sSelectedCharacter.transform.position = pos;
				UiHomeCharacter.sSelectedCharacter.transform.parent = weaponScreen.transform;
				
				// turn off character nametext.
				UiHomeCharacter.sSelectedCharacter.nameText.gameObject.SetActive(false);
				
				// remove the options button
				UiManager.RemoveScreen("GuiOptions", false);
				// remove this ui
				UiManager.RemoveScreen(this.name);
			}
          break;

		case "play":
			// This analytics event is logged on every play press, including presses made after
			// launch has started.
			Dictionary<string, string> parameters1 = new Dictionary<string, string>();
			parameters1["characterId"] = User.sInstance.GetCharacterId().ToString();
			FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":" + "Click-Play", false, parameters1);
			
			if(!bIsLaunchingGame)
			{
				ToInGame();
				// Setting the flag stops later play presses from scheduling another level load.
				bIsLaunchingGame = true;
			}
			break;
		// "back" falls through and opens the stats screen, the same as "stats".
		case "back":
        case "stats":
            if(!bIsLaunchingGame)
            {
                FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":" + "Click-GuiStats");
                UiManager.AddScreen("GuiStats");
			}
            break;

        case "achievement":
            if(!bIsLaunchingGame)
            {
                UiManager.AddScreen("GuiAchievement");
            }
            break;
		case "comingsoon":
            {
				// Each tap restarts a one-second reset timer. A third tap inside that window
				// enables Weapon7, grants it, equips weapon id 7 and plays the unlock sound.
				mDevTaps ++;
				if(mDevTaps > 2)
				{
					CancelInvoke("ChickenGunTapTimeUp");
					mDevTaps = 0;
					ItemManager.sInstance.SetEnabled(Item.Category.kWeapon, "Weapon7");
					User.sInstance.SetItemCount("Weapon7", 1);
					User.sInstance.SetWeaponId(7);
					So.und.playSound(User.sInstance.ChickenGunUnlock);
				}
				else
				{
					CancelInvoke("ChickenGunTapTimeUp");
					Invoke ("ChickenGunTapTimeUp", 1.0f);
				}
            }
			break;
		}
	}

	/// <summary>
	/// Shows the loading overlay and calls OnPlay on every UiHomeCharacter in the scene. The InGame
	/// scene is loaded 1.5 seconds later.
	/// </summary>
	public void ToInGame()
	{
		UiManager.ShowLoading("Loading...");
		UiHomeCharacter[] foundScripts = (UiHomeCharacter[])FindObjectsOfType(typeof(UiHomeCharacter));
		foreach(UiHomeCharacter script in foundScripts)
		{
			script.OnPlay();
		}
		
		Invoke("LoadLevel", 1.5f);
	}

	/// <summary>
	/// This method and LoadLevel are called by name through Invoke, so renaming either one stops
	/// its timer from reaching it.
	/// </summary>
	private void ChickenGunTapTimeUp()
	{
		mDevTaps = 0;
	}

	private void LoadLevel()
	{
		Application.LoadLevel("InGame");
	}
}
