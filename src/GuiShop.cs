/*
 * Shop screen. Start refreshes item and gem-product data when their PlayerPrefs timestamps are
 * missing or old, spawns the ui_store prefab, fills balances, items and products, and opens the
 * products page for param coins or the items page otherwise. It hides 3DCharacterCamera objects
 * while open and re-shows the active one in OnDestroy. While enabled it follows the user's gem and
 * cash events. Exit re-adds GuiResults or GuiPaused when named in mLastScreenName.
 */
using UnityEngine;

public class GuiShop : UiScreen
{
	private User 					mUser			= null;
	private GameObject				mUi				= null;
	private UIStoreDisplay 			mUiScript		= null;
	private string					mGameMusicTrack	= null;
	private string					mParam			= null;
	private GameObject 				mCharacterCamera= null;
	public static bool				sIsInput		= false;
	
	public override void Activate()
	{
		sIsInput = true;
	}

	public override void Deactivate()
	{
		sIsInput = false;
	}
	
	protected virtual void Start()
	{
		FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Start");
		if(PlayerPrefs.HasKey("parseStoreTime"))
		{
			// The stored value is DateTime ticks; items reload when it is over 12 hours old, e.g.
			// 13 hours, or when nothing is stored.
			System.DateTime perfDate = new System.DateTime(System.Int64.Parse(PlayerPrefs.GetString("parseStoreTime")));
			System.TimeSpan timeWhen = System.DateTime.Now.Subtract(perfDate);	
			if(timeWhen.TotalHours > 12)
			{
				ItemManager.sInstance.LoadParseItems();
			}
		}
		else
		{
			ItemManager.sInstance.LoadParseItems();
		}
		
		// adding parse coin store updates
		if(PlayerPrefs.HasKey("gpmTime"))
		{
			// Products use the same ticks format with a 100-minute limit.
			System.DateTime perfDate = new System.DateTime(System.Int64.Parse(PlayerPrefs.GetString("gpmTime")));
			System.TimeSpan timeWhen = System.DateTime.Now.Subtract(perfDate);						
			if(timeWhen.TotalMinutes > 100)
			{
				GemProductManager.sInstance.GetProducts();
			}
		}
		else
		{
			GemProductManager.sInstance.GetProducts();
		}
		
		if (Achievement.sInstance)
		{
			Achievement.sInstance.OnShopVisit();
		}
		
		mParam = UiManager.GetStrParam();
		mUser = User.sInstance;
		mUi = Instantiate(Resources.Load("UI/ui_store")) as GameObject;
		mUiScript = mUi.GetComponent<UIStoreDisplay>();
		mUiScript.SetCash(mUser.GetCash());
		mUiScript.SetCoins(mUser.GetGems());
		mUiScript.SetupItems();
		mUiScript.SetupProducts();

		if(mParam == "coins")
		{			
			if (MusicTrackManager.sInstance && !MusicTrackManager.sInstance.IsPlaying("Menu"))
			{
				// Only the coins path saves the previous track and switches to Menu; on the items
				// path mGameMusicTrack stays null.
				mGameMusicTrack = MusicTrackManager.sInstance.GetCurrentTrackName();
				MusicTrackManager.sInstance.FadeIn("Menu");
			}
			mUiScript.ShowProducts();
		}
		else
		{
			mUiScript.ShowItems();
		}		
		
		// Every tagged object is hidden, and only the last active one is kept for OnDestroy to
		// show again.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("3DCharacterCamera"))
		{
			if (go.activeSelf)
			{
				mCharacterCamera = go;
			}
			go.SetActive(false);
		}
		sIsInput = true;
	}
	
	private void OnDestroy()
	{
		Destroy(mUi);
		mUi = null;
		mUiScript = null;
		
		if(mCharacterCamera)
		{
			mCharacterCamera.SetActive(true);
			mCharacterCamera = null;
		}
	}
	
	private void OnDisable()
	{
		// This pairs with OnEnable so the screen stops updating balances once disabled.
		User.onGemsChange -= this.OnGemsChanged;
		User.onCashChange -= this.OnCashChange;
	}
	
	private void OnEnable()
	{
		User.onGemsChange += this.OnGemsChanged;
		User.onCashChange += this.OnCashChange;
	}
	
	public void OnPress(string inName)
	{
		if (!sIsInput)
		{
			return;
		}
		switch (inName)
		{
		case "items":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Items0 Page");
			mUiScript.ShowItems();
			break;
			
		case "help":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Help Page");
			mUiScript.ShowHelp();
			break;
		
		case "coins":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Bones Page");
			mUiScript.ShowProducts();
			break;
		
		case "exit":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Exit");
			sIsInput = false;
			if (MusicTrackManager.sInstance && mGameMusicTrack != string.Empty)
			{
				MusicTrackManager.sInstance.FadeIn(mGameMusicTrack);
				// With GuiPaused present the shop is removed passing false; every other exit path
				// passes true.
				if (UiManager.HasScreen("GuiPaused"))
				{
					UiManager.RemoveScreen(name, false);
				}
				else
				{
					UiManager.RemoveScreen(name, true);
				}
			}
			else
			{
				UiManager.RemoveScreen(name, true);
			}
			
			// screen that opened the shop was removed, so bring it back
			if(UiManager.sInstance.mLastScreenName == "GuiResults" || UiManager.sInstance.mLastScreenName == "GuiPaused")
			{
				UiManager.AddScreen(UiManager.sInstance.mLastScreenName);
				// Clearing the name keeps a later exit from re-adding that screen again.
				UiManager.sInstance.mLastScreenName = string.Empty;
			}

			break;
		}	
	}
	
	private void OnGemsChanged(int gems)
	{
		mUiScript.SetCoins(gems);
	}
	
	private void OnCashChange(int cash)
	{
		mUiScript.SetCash(cash);
	}
}
