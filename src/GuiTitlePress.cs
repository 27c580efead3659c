/*
 * Tap handler on the title screen: the first tap replaces GuiTitle with GuiHome. On a launch
 * without a logged-in Facebook session and no stored key, it shows a connect alert once. Accepting
 * starts a login. The user's link event then brings a share alert, after which the title is
 * replaced by GuiHome whichever button is chosen.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiTitlePress : MonoBehaviour
{
	public AudioClip sfx;

	/// <summary>
	/// Cleared on the first tap so repeated taps cannot remove and add screens twice.
	/// </summary>
	private bool mIsInput = true;
	
	private void Start()
	{
		// lets show the dont come into back when you dont login promotion hit everybody but only once
		if (!PlayerPrefs.HasKey("fbLoginUpsell_1"))
		{
			if (!FB.IsLoggedIn)
			{
				GuiAlert.onClick += OnLoginClick;
				UiManager.AddAlert("", "Unlock Achievements!!", new string[]{"Connect with Facebook","No I dont want to be cool"}, false);
				// The key is written when the alert is shown, so the offer is not repeated even if
				// it is declined.
				PlayerPrefs.SetInt("fbLoginUpsell_1", 1);
				PlayerPrefs.Save();
			}
		}
	}

	private void OnMouseDown()
	{	
		if(mIsInput)
		{
			mIsInput = false;
			FlurryAnalyticsManager.sInstance.TrackEvent("GuiTitle:Click");
			if (sfx)
			{
				So.und.playSound(sfx);
				
			}
			UiManager.RemoveScreen("GuiTitle", true);
			UiManager.AddScreen("GuiHome");
		}
	}
	
	private void OnLoginClick(string buttonName)
	{
		GuiAlert.onClick -= OnLoginClick;
		if (buttonName == "Connect with Facebook")
		{
			// This subscribes before login starts; OnFBLink unsubscribes itself when the event
			// fires.
			User.onFBLink += OnFBLink;
			User.sInstance.FBLogin();
		}
	}
	
	private void OnFBLink()
	{
		PlayerPrefs.SetInt("fbLoginUpsell_1", 1);
		PlayerPrefs.SetInt("fbLoginWelcome", 1);
		
		
		User.onFBLink -= OnFBLink;
		
		GuiAlert.onClick += OnConfirmClick;
		UiManager.AddAlert("Connected", "Congratulations on connecting to Facebook!", new string[]{"Share the News", "No"}, false);
	}

	private void OnConfirmClick(string buttonName)
	{
		GuiAlert.onClick -= OnConfirmClick;
		if (buttonName == "Share the News")
		{
			Dictionary<string, string[]> shareParams = new Dictionary<string, string[]>();
			string url = "https://itunes.apple.com/app/idAPP_STORE_ID";
			
			if (!So.isWestern)
			{
				url = "http://play.google.com/store/apps/details?id=PLAY_STORE_PACKAGE_ID";
			}
			
			FB.Feed("", url, "Join me on Zombie Killer Squad!",
			        "ZKS is an endless runner mobile Zombie",
			        "Download Zombie Killer Squad now",
			        "http://share-images.example/zks600x600.png", "",
			        "", "", "", shareParams, null);
		}
		// This runs for either answer, so the share alert also leaves the title screen.
		UiManager.RemoveScreen("GuiTitle", true);
		UiManager.AddScreen("GuiHome");
	}	
}
