/*
 * Controls a Facebook button on home and results screens. The button's visibility follows the
 * user's login state, which is applied at start and then on each login event. A press either logs
 * in, shares, opens the leaderboard or shows an alert, depending on the login state and the
 * inspector flags. Alert answers come back through GuiAlert.onClick to handlers that each
 * unsubscribe themselves. The first successful link shows a one-time welcome alert that can share
 * the news.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiHomeFB : MonoBehaviour
{	
	public bool isHideOnLogin = false;
	public GameObject btn_facebook;
	
	public bool isShowPopup = false;
	public bool isShare = false;
	public bool isShowLeaderboard = true;
	public bool isAutoLogin = true;
	
	void OnEnable()
	{
		User.onFBLogin += OnFBLogin;
		// The link handler is subscribed only until the "fbLoginWelcome" key exists, so the
		// welcome alert appears once per device.
		if(!PlayerPrefs.HasKey("fbLoginWelcome"))
		{
			User.onFBLink += OnFBLink;
		}
	}
	
	void OnDisable()
	{
		User.onFBLogin -= OnFBLogin;
		// Removing a handler that was never added has no effect, so this runs whether or not the
		// link handler was subscribed.
		User.onFBLink -= OnFBLink;
	}
	
	void Start()
	{
		// The current state is applied at start so the button's visibility is right before any
		// login event arrives.
		OnFBLogin(User.sInstance.fbLoginState);
	}
	
	public void OnPress()
	{
		// Subscribes once, before any alert is shown; the handler unsubscribes itself on the next
		// alert click.
		GuiAlert.onClick -= OnFBAlertClick;
		GuiAlert.onClick += OnFBAlertClick;
		// When logged out, the order is popup, then auto login, then opening the page. When logged
		// in, the order is share, then leaderboard, then the logout popup.
		if(!FB.IsLoggedIn)
		{
			if(isShowPopup)
			{
				UiManager.AddAlert("Facebook", string.Empty, new string[]{"Facebook Login", "Cancel", "Visit Page"});
			}
			else
			if(isAutoLogin)
			{
				User.sInstance.FBLogin();
			}
			else
			{
				Application.OpenURL("https://www.facebook.com/pages/YOUR_PAGE_ID");
			}
		}
		else if(isShare)
		{
			FBShare();
		}
		else
		if(isShowLeaderboard)
		{
			UiManager.AddScreen("GuiFBLeaderboard");
		}
		else
		if(isShowPopup)
		{
			UiManager.AddAlert("Facebook", string.Empty, new string[]{"Facebook Logout", "Cancel", "Visit Page"});
		}
	}
	
	private void OnFBAlertClick(string button)
	{
		GuiAlert.onClick -= OnFBAlertClick;
		// Answers are matched on the exact button labels passed to AddAlert, so the labels in both
		// places must stay the same.
		if(button == "Facebook Login")
		{
			User.sInstance.FBLogin();
		}
		else if(button == "Visit Page")
		{
			Application.OpenURL("https://www.facebook.com/pages/YOUR_PAGE_ID");
		}
		else if(button == "Facebook Logout")
		{
			User.sInstance.FBLogout();
		}
	}
	
	private void OnFBLogin(User.FBLoginState state)
	{
		// While logging in, the button is hidden only when isHideOnLogin is set. Otherwise it
		// keeps its current visibility.
		switch(state)
		{
		case User.FBLoginState.kLoggedIn:
			if(isHideOnLogin)
			{
				btn_facebook.SetActive(false);
			}
			else
			{
				// show the button
				btn_facebook.SetActive(true);
			}
			break;
		case User.FBLoginState.kLoggingIn:
			if(isHideOnLogin)
			{
				btn_facebook.SetActive(false);
			}
			break;
		case User.FBLoginState.kLoggedOut:
			btn_facebook.SetActive(true);
			break;
		}
	}
	
	private void OnFBLink()
	{
		
		// Both keys are set so the welcome and the upsell are not shown again. The confirm handler
		// is subscribed before the alert appears.
		PlayerPrefs.SetInt("fbLoginUpsell_1", 1);
		PlayerPrefs.SetInt("fbLoginWelcome", 1);
		User.onFBLink -= OnFBLink;
		GuiAlert.onClick += OnConfirmClick;
		UiManager.AddAlert("Connected", "Congratulations on connecting to Facebook!", new string[]{"Share the News", "NO"});
	}
	
	private void FBShare()
	{
		Dictionary<string,string[]> actionLinks = new Dictionary<string,string[]>();
		string androidUrl = "http://play.google.com/store/apps/details?id=YOUR_APP_ID";
		
		// The feed is posted with an empty action-link dictionary and no callback.
		FB.Feed(string.Empty, androidUrl,
				"Join me on Zombie Killer Squad!", "ZKS is an endless runner mobile Zombie",
				"Download Zombie Killer Squad now", "http://zombie-killer-squad.example/zks600x600.png", string.Empty,
				string.Empty,string.Empty,string.Empty,
				actionLinks,
				null);
	}
	
	private void OnConfirmClick(string buttonName)
	{
		GuiAlert.onClick -= OnConfirmClick;
		if(buttonName == "Share the News")
		{
			FBShare();
		}
		
		// After the welcome alert closes, any results screen refreshes its leaderboard.
		GuiResults results = FindObjectOfType(typeof(GuiResults)) as GuiResults;
		if(results)
		{
			results.RefreshLB();
		}
	}
}
