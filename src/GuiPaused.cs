/*
 * Pause menu used during a run, and through GuiStats outside one. Start spawns the uiStats prefab
 * and fills it from the user's stats. In a run, it also switches music to Menu and remembers the
 * earlier track. Button names arrive in OnPress. Home and restart first raise a Yes/No alert, and
 * the answer goes to a one-shot GuiAlert.onClick handler that unsubscribes itself before acting.
 * OnDestroy destroys the spawned prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiPaused : UiScreen
{		
	/// <summary>
	/// GuiStats sets this to false before base.Start runs; it decides whether music is switched and
	/// how home and shop behave.
	/// </summary>
	protected bool			mIsInGame 			= true;
	private User 			mUser				= null;
	private GameObject		mUi					= null;
	private Ui_stats		mUiScript			= null;
	/// <summary>
	/// Holds the track that played before Menu faded in; it stays null outside a run or when Menu
	/// was already playing.
	/// </summary>
	private string			mGameMusicTrack		= null;
	
	protected virtual void Start()
	{
		FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Start");
		
		mUser = User.sInstance;
		mUi = Instantiate(Resources.Load("UI/uiStats")) as GameObject;
		mUiScript = mUi.GetComponent<Ui_stats>();
		mUiScript.isInGame = mIsInGame;

		// Starting the intro clip at 1 second skips its opening when the screen is added with the
		// skipAnim parameter.
		if(UiManager.GetStrParam() == "skipAnim")
		{
			mUiScript.introAnim[mUiScript.introAnimClip.name].time = 1.0f;
		}
		if (mIsInGame && MusicTrackManager.sInstance && !MusicTrackManager.sInstance.IsPlaying("Menu"))
		{
			mGameMusicTrack = MusicTrackManager.sInstance.GetCurrentTrackName();
			MusicTrackManager.sInstance.FadeIn("Menu");
		}
		UpdateStats();
		if(UiManager.sInstance.bIsIpodTouch4)
		{
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}
	}

	private void UpdateStats()
	{
		// Gems show GetMostGems, while score and kills come from the current run's stats.
		mUiScript.UpdateGems(mUser.GetMostGems());
		mUiScript.UpdateScore(mUser.GetGameStats().GetScore());
		mUiScript.UpdateZombies(mUser.GetGameStats().GetInsects());
	}

	private void OnDestroy()
	{
		Destroy(mUi);
		mUi = null;
		mUiScript = null;
	}

	public void OnPress(string inName)
	{
		switch (inName)
		{
		case "facebook":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Facebook");

			if (!FB.IsLoggedIn)
			{
				User.sInstance.FBLogin();
			}
			else
			{
				UiManager.AddScreen("GuiFBLeaderboard");
			}
			break;

		case "shop":
			if(UiManager.sInstance.bIsIpodTouch4)
			{
				System.GC.Collect();
			}

			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Shop");
			if (mIsInGame)
			{
				// With the flag set, this screen is removed and its name stored so GuiShop's exit
				// can add it back; otherwise the shop is stacked on top of it.
				if(UiManager.sInstance.bIsIpodTouch4)
				{
					// lets destory the paused screem before we add the last save it as the last screen
					UiManager.RemoveScreen("GuiPaused", true);
					UiManager.sInstance.mLastScreenName = "GuiPaused";
					UiManager.AddScreen("GuiShop");
				}
				else
				{
					UiManager.AddScreen("GuiShop");
				}
			}
			else
			{
				// Outside a run the stats screen is replaced by the shop rather than kept
				// underneath.
				UiManager.RemoveScreen(name, true);
				UiManager.AddScreen("GuiShop");
			}
			break;

			// we show always unless no achievemnent manager so we know we are first time visited through the titler screen
		case "website":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Visitwebsite");

			// The URL only opens when an Achievement instance exists.
			if(Achievement.sInstance)
			{
				Application.OpenURL("http://www.game-site.example");
				Achievement.sInstance.OnWebsiteVisit();
			}
			break;					
		// lets support both music and sfx mute buttons going forward
		case "musicMute":
			if (MusicTrackManager.sInstance)
			{
				// The logged value is IsMute as read before Mute is called.
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-MuteMusic:" + MusicTrackManager.sInstance.IsMute());
				MusicTrackManager.sInstance.Mute();
			}
			break;
		case "sfxMute":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-MuteSfx:" + So.und.IsMute());
			So.und.Mute();
			break;

		case "home":
			if (mIsInGame)
			{
				// Subscribing before the alert is added lets the answer reach OnHomeConfirmClick,
				// which removes itself on any button.
				GuiAlert.onClick += OnHomeConfirmClick;
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Home-EndGame");
				UiManager.AddAlert("Exit?", "Are you sure you want to exit?", new string[]{"Yes", "No"}, false);				
			}
			else
			{
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Home");
				UiManager.RemoveScreen(name, true);
			}
			// The sync runs as soon as home is pressed, whether or not the exit is later
			// confirmed.
			User.sInstance.ParseSync();
			break;
			
		case "exit":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Exit");
			// This restores the track saved in Start; when none was saved, the current music keeps
			// playing.
			if (MusicTrackManager.sInstance && !string.IsNullOrEmpty(mGameMusicTrack))
			{
				MusicTrackManager.sInstance.FadeIn(mGameMusicTrack);
			}
			
			System.GC.Collect();
			
			UiManager.RemoveScreen(name, true);

			break;

		case "gamecenter":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-GameCenter");
			break;
		case "googleplay":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-GooglePlay");
			if (!PlayGameServices.isSignedIn())
			{
				PlayGameServices.authenticate();
			}
			PlayGameServices.showLeaderboards();
			break;
		case "restart":
			GuiAlert.onClick += OnRestartConfirmClick;
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Restart");
			UiManager.AddAlert("Restart?", "Are you sure you want to restart?", new string[]{"Yes", "No"}, false);
			break;
		}
	}
	
	private void OnHomeConfirmClick(string buttonName)
	{
		// Unsubscribing first keeps a later, unrelated alert from reaching this handler.
		GuiAlert.onClick -= OnHomeConfirmClick;
		if (buttonName == "Yes")
		{
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Home-EndGame-Confirm");
			
			// The in-game screen and this one are removed and the level chunks cleared before
			// going home, either through the Transition scene or by adding GuiHome.
			UiManager.RemoveScreen("GuiInGame", true);
			UiManager.RemoveScreen(name, true);
			ErChunkManager.sInstance.Clear();
			
			if(UiManager.sInstance.bIsIpodTouch4)
			{
				System.GC.Collect();
				Application.LoadLevel("Transition");
			}
			else
			{
				UiManager.AddScreen("GuiHome");
			}
			
			if (Achievement.sInstance)
			{
				Achievement.sInstance.CheckForTotalAchievements();
			}
		}
	}
	
	private void OnRestartConfirmClick(string buttonName)
	{
		GuiAlert.onClick -= OnRestartConfirmClick;
		if (buttonName == "Yes")
		{
			// adding these analytics to restart as well
			Dictionary<string, string> Parameters = new Dictionary<string, string>();
			
			Parameters["ammoUsed"] = User.sInstance.GetGameStats().GetShotsFired().ToString();
			Parameters["coinsEarned"] = User.sInstance.GetGameStats().GetGems().ToString();
			Parameters["zombiesKilled"] = User.sInstance.GetGameStats().GetInsects().ToString();
			Parameters["characterId"] = User.sInstance.GetCharacterId().ToString();
			Parameters["continues"] = User.sInstance.GetGameStats().GetMedpacks().ToString();
			
			Parameters["isRestart"] = "true";
			
			FlurryAnalyticsManager.sInstance.EndEvent("Run",Parameters);

			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Restart-Confirm");
			UiManager.RemoveScreen("GuiInGame", true);
			UiManager.RemoveScreen(name, true);
			
			System.GC.Collect();

			if (MusicTrackManager.sInstance)
			{
				MusicTrackManager.sInstance.StopAll();
			}

			// Cameras tagged 3DUICamera are switched to solid-color clearing before the scene
			// reloads.
			foreach (Camera camera in Camera.allCameras)
			{
				if (camera.tag == "3DUICamera")
				{
					camera.clearFlags = CameraClearFlags.SolidColor;
				}
			}

			ErChunkManager.sInstance.Clear();
			UiManager.ShowLoading("Loading...");
			// Reloading the current scene index restarts the run from scratch.
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
