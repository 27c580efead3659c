/*
 * Runs the in-game HUD. Start loads the HUD and three countdown objects. Update pushes changed run
 * stats to the HUD each frame. Activate shows the HUD and plays a 3-2-1 countdown that then
 * resumes the controller. Deactivate cancels the countdown and hides the HUD.
 */
using UnityEngine;

public class GuiInGame : UiScreen 
{
	private const float kCountFrequency = 0.5f;

	public GuiInGame()
	{
	}
	
	/// <summary>
	/// Called every 0.5 seconds. When mId is 1 or 2, the previous number is hidden and the next one
	/// is shown. When mId reaches 3, the last number is hidden and the controller restarts and
	/// unpauses. The whole countdown takes 1.5 seconds.
	/// </summary>
	private void CountdownTimer()
	{
        mId++;
        if (mId >= 3)
        {
            mCountDown[mId - 1].SetActive(false);
            ErController.sInstance.bIsAfterPause = true;
            ErController.sInstance.Go();
            ErController.sInstance.Pause(false);
        }
        else
        {
            mCountDown[mId - 1].SetActive(false);
            mCountDown[mId].SetActive(true);
            mCountDown[mId].animation.Play("anim_ui_growFast");
            Invoke("CountdownTimer", 0.5f);
        }
	}
	
	/// <summary>
	/// mId is reset here, so every activation starts the countdown again from 3.
	/// </summary>
	public override void Activate()
	{
		mInGameUiScript.ShowHud(true);
		mInGameUiScript.ShowPauseBtn(true);
		mInGameUiScript.ShowDonkeyBtn(true);
		mId = 0;
		// show the 3
		mCountDown[0].SetActive(true);
		mCountDown[0].animation.Play("anim_ui_growFast");
		
		// startup a timer that display a 3, 2, 1
		Invoke("CountdownTimer", 0.5f);
	}
	
	public override void Deactivate()
	{
		// Stops a running countdown and hides its number, so play is not resumed while the HUD is
		// inactive.
		CancelInvoke("CountdownTimer");
		foreach (GameObject go in mCountDown)
		{
			go.SetActive(false);
		}
		mInGameUiScript.ShowPauseBtn(false);
		mInGameUiScript.ShowDonkeyBtn(false);
		mInGameUiScript.ShowHud(false);
	}
		
	private void OnDestroy()
	{
		// The HUD and countdown objects are created without a parent, so they have to be destroyed
		// here.
		Destroy(mInGameUi);
		mInGameUi = null;
		if (mCountDown != null)
		{
			foreach (GameObject go in mCountDown)
			{
				Destroy(go);
			}
		}
	}
	
	private void Start()
	{
		// load the ui
		mInGameUi = Instantiate(Resources.Load("UI/uiGame")) as GameObject;
		mInGameUiScript = mInGameUi.GetComponent<Ui_in_game>();
		// setup the counting numbers on screen.
		mId = 0;
		// The array order 3, 2, 1 matches the mId steps used by the countdown.
		mCountDown = new GameObject[3];
		mCountDown[0] = Instantiate(Resources.Load("UI/P_3Fingers")) as GameObject;
		mCountDown[0].SetActive(false);
		mCountDown[1] = Instantiate(Resources.Load("UI/P_2Fingers")) as GameObject;
		mCountDown[1].SetActive(false);
		mCountDown[2] = Instantiate(Resources.Load("UI/P_1Finger")) as GameObject;
		mCountDown[2].SetActive(false);
		// setup my score keepers
		mGrenades = 0;
		// Starting at -1 means the first Update always sends the donkey count, even when that
		// count is 0.
		mDonkies = -1;
		mZombies = 0;
				
		// play some gameplay music, but don't restart
		if(MusicTrackManager.sInstance)
		{
			MusicTrackManager.sInstance.FadeIn("Game");
		}
		
		User.sInstance.StartScoreCheckPoints();
	}
	
	private void Update()
	{
		// Gems, bombs and zombie kills are cached only when the HUD's update returns true, so an
		// update it refuses is tried again next frame. The score is sent every frame.
		int gemCount = User.sInstance.GetGameStats().GetGems();
		int bombCount = User.sInstance.runAmmo;
		int donkeyCount = User.sInstance.GetItemCount("Donkey");
		int zombieKills = User.sInstance.GetGameStats().GetInsects();
		if(donkeyCount != mDonkies)
		{
			mDonkies = donkeyCount;
			mInGameUiScript.UpdateDonkeys(mDonkies);
		}
		// update the ui by listening for the return value
		if(gemCount != mGems && mInGameUiScript.UpdateGems(gemCount))
		{
			mGems = gemCount;
		}
		if(bombCount != mGrenades && mInGameUiScript.UpdateBombs(bombCount))
		{
			mGrenades = bombCount;
		}
		if(zombieKills != mZombies && mInGameUiScript.UpdateZombies(zombieKills))
		{
			mZombies = zombieKills;
		}
		// scoring
		mInGameUiScript.UpdateScore(User.sInstance.GetGameStats().GetScore());
	}
	
	private GameObject mInGameUi = null;
	private Ui_in_game mInGameUiScript = null;
	
	private GameObject[] mCountDown = null;
	private int mGems = 0;
	private int mGrenades = 0;
	private int mDonkies = 0;
	private int mId = 0;
	private int mZombies = 0;
}
