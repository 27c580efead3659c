/*
 * End-of-run results screen. Start spawns the uiEndGame prefab and shows the run's gems and kills.
 * The first time for a given GameStats, as guarded by its submitted flag, it adds the run to the
 * user's lifetime totals and records. It then counts the run's gems and kills up into the
 * displayed total score by repeatedly invoking GemScore. The static sIsInput gate is shared with
 * GuiResultsPress. Activate, Deactivate, Start and the leaving buttons set it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiResults : UiScreen
{
	/// <summary>
	/// This is static so button scripts can check it without a reference; it is cleared when
	/// leaving, so later presses are ignored.
	/// </summary>
	public static bool	sIsInput	= false;

	private GameObject	mUi			= null;
	private Ui_results	mUiScript	= null;
	/// <summary>
	/// GemScore counts these working copies down from the run's gems and kills.
	/// </summary>
	private int			mGems		= 0;
	private int			mZombies	= 0;
	private float		mGemUptime	= 0;
	private User		mUser		= null;

	public delegate void CleanupHandler();

	public static event CleanupHandler OnCleanup;

	public override void Activate()
	{
		sIsInput = true;
	}

	public override void Deactivate()
	{
		sIsInput = false;
	}

	private void Start()
	{
		FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Start");

		mUi = Instantiate(Resources.Load("UI/uiEndGame")) as GameObject;
		mUiScript = mUi.GetComponent<Ui_results>();
		mUser = User.sInstance;
		
		mGems = mUser.GetGameStats().GetGems();
		mUiScript.UpdateGems(mGems);
		mZombies = mUser.GetGameStats().GetInsects();
		mUiScript.UpdateZombies(mZombies);
		GameStats gs = mUser.GetGameStats();
		// update only once
		if (!gs.IsSubmitted())
		{			
			mUser.SetGems(mUser.GetGems() + gs.GetGems());
			mUser.SetTotalGems(mUser.GetTotalGems() + gs.GetGems());
			mUser.SetTotalGames(mUser.GetTotalGames() + 1);
			mUser.SetTotalDistance(mUser.GetTotalDistance() + gs.GetDistance());
			
			// The recorded score is run score plus gems plus ten per kill, e.g. 500 + 20 + 3×10 =
			// 550; a false return marks the run as a high score.
			if (!mUser.RecordScore(mUser.GetGameStats().GetScore() + mUser.GetGameStats().GetGems() + (mUser.GetGameStats().GetInsects() * 10)))
			{
				gs.SetIsHighScore(true);
			}
			
			mUser.RecordCoins(mUser.GetGameStats().GetGems());			
			mUser.RecordZombieScore(mUser.GetGameStats().GetInsects() * 10);
	
			if (gs.GetDistance() > mUser.GetLongestDistance())
			{
				mUser.SetLongestDistance(gs.GetDistance());
			}
			// count up score
			if (mGems > 0 || mZombies > 0)
			{
				// Integer division makes (mGems+mZombies)/200 zero below 200, so the factor is
				// 1.01 for 150 items and 0.01 for 250.
				mGemUptime = 1.01f - Mathf.Min(1, (mGems + mZombies)/200);
				// The count-up starts after one second.
				Invoke("GemScore", 1);
			}
			
			gs.SetIsSubmitted(true);
			
			if (Achievement.sInstance)
			{
				Achievement.sInstance.CheckForTotalAchievements();
			}
			
			User.sInstance.ParseSync();
			ShowAd();
		}
		else
		{
		}
		// This runs whether or not the run was submitted just now.
		User.sInstance.StopScoreCheckPoints();
		
		if (gs.IsHighScore())
		{
			mUiScript.UpdateIsHighScore(false);
		}
		mUiScript.UpdateScore(mUser.GetGameStats().GetScore());
		mUiScript.UpdateTotalScore(mUser.GetGameStats().GetScore());

		if (MusicTrackManager.sInstance && !MusicTrackManager.sInstance.IsPlaying("Menu"))
		{			
			MusicTrackManager.sInstance.FadeIn("Menu");
		}
		// Input opens only after all setup is done.
		sIsInput = true;
	}

	private void OnDestroy()
	{
		Destroy(mUi);
		mUi = null;
		mUiScript = null;
	}

	private void ShowAd()
	{						
	}
	
	private void GemScore()
	{
		// Gems are counted before kills, with the step shrinking as the count falls: 5 above 100,
		// 2 above 50, else 1. Gems add their step to the score and kills add ten times theirs.
		// E.g. 103 gems become 98 with score +5.
		if (mGems > 0)
		{
			if (mGems > 100)
			{
				mGems -= 5;
				mUser.GetGameStats().IncrementScore(5);
			}
			else if (mGems > 50)
			{
				mGems -= 2;
				mUser.GetGameStats().IncrementScore(2);
			}
			else
			{
				mGems--;
				mUser.GetGameStats().IncrementScore(1);
			}
		}
		else
		{
			if (mZombies > 100)
			{
				mZombies -= 5;
				mUser.GetGameStats().IncrementScore(50);
			}
			else if (mZombies > 50)
			{
				mZombies -= 2;
				mUser.GetGameStats().IncrementScore(20);
			}
			else
			{
				mZombies--;
				mUser.GetGameStats().IncrementScore(10);
			}
		}
		
		mUiScript.UpdateTotalScore(mUser.GetGameStats().GetScore());
		
		// GemScore re-invokes itself every 0.001 × mGemUptime seconds until both counters reach
		// zero.
		if (mGems > 0)
		{
			Invoke("GemScore", 0.001f * mGemUptime);
		}
		else if (mZombies > 0)
		{
			Invoke("GemScore", 0.001f * mGemUptime);
		}
	}
	
	public void RefreshLB()
	{
		mUiScript.RefreshLB();
	}
	
	public void OnPress(string inName)
	{
		// Presses are dropped while the gate is closed, e.g. after play, home or shop has been
		// chosen.
		if (!sIsInput)
		{
			return;
		}
		switch (inName)
		{		
		case "share":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Facebook");
			
			// The feed post is only made when not logged in, and So.isWestern picks which store
			// link is shared.
			if (!FB.IsLoggedIn)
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
			break;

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
			
		case "play":
			// Closing input here makes later presses return early while the scene reloads.
			sIsInput = false;
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Play");
			UiManager.RemoveScreen(name, true);
			if (MusicTrackManager.sInstance)
			{
				MusicTrackManager.sInstance.StopAll();
			}
			
			foreach (Camera camera in Camera.allCameras)
			{
				if (camera.tag == "3DUICamera")
				{
					camera.clearFlags = CameraClearFlags.SolidColor;
				}
			}
			
			ErChunkManager.sInstance.Clear();
			UiManager.ShowLoading("Loading...");
			Application.LoadLevel(Application.loadedLevel);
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
			
		case "home":
			sIsInput = false;
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Home");
			
			// This needs an active object named Main Camera, which is deactivated before the
			// Transition scene loads.
			GameObject mainCam = GameObject.Find("Main Camera");
			mainCam.SetActive(false);
			
			UiManager.RemoveScreen(name, true);
			ErChunkManager.sInstance.Clear();
			
			Application.LoadLevel("Transition");
			
			break;
		case "musicMute":
			if (MusicTrackManager.sInstance)
			{
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-MuteMusic:" + MusicTrackManager.sInstance.IsMute());
				MusicTrackManager.sInstance.Mute();
			}
			break;
		case "sfxMute":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-MuteSfx:" + So.und.IsMute());
			So.und.Mute();
			break;
		
		case "shop":
			sIsInput = false;
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Shop");
			// With the flag set, this screen is removed and its name stored so GuiShop's exit
			// re-adds it; input stays closed until Activate or Start reopens it.
			if(UiManager.sInstance.bIsIpodTouch4)
			{
				// lets destory the paused screem before we add the last save it as the last screen
				UiManager.RemoveScreen("GuiResults", true);
				UiManager.sInstance.mLastScreenName = "GuiResults";
				UiManager.AddScreen("GuiShop");
			}
			else
			{
				UiManager.AddScreen("GuiShop");
			}

			break;
			
		// we show always unless no achievemnent manager so we know we are first time visited through the titler screen
		case "website":
			FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Visitwebsite");
			Application.OpenURL("http://www.game-site.example");
			if(Achievement.sInstance)
			{
				Achievement.sInstance.OnWebsiteVisit();
			}
			break;
			
		case "moreGames":
			break;
		}
	}
}
