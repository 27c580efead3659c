using UnityEngine;

/// <summary>
/// Achievements screen that hides any active 3D character camera while open and restores it on
/// destroy.
/// </summary>
public class GuiAchievement : UiScreen 
{

	private User mUser = null;
	
	// the UI that we're showing
	private GameObject mUi = null;
	// the script attached to the ui
	private UIAchievementDisplay mUiScript = null;
	private string mParam = null;
	private GameObject mCharacterCamera = null;
	/// <summary>
	/// Static so other code can read whether this screen currently accepts presses.
	/// </summary>
	public static bool sIsInput = false;
	
	public override void Activate()
	{
		sIsInput = true;
	}
	
	public override void Deactivate()
	{
		sIsInput = false;
	}

	protected virtual void Start ()
	{
		// analytics
		FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":" + "Start");
		// load the ui from the resources folder
		mUi = Instantiate(Resources.Load("UI/GuiAchievements")) as GameObject;
		mUiScript = mUi.GetComponent<UIAchievementDisplay>();
		
		// setup the badge
		mUiScript.SetupBadgeProgress();

		// default to badge progress
		mUiScript.ShowBadge();
		
		// if we have a character showing, hide it
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("3DCharacterCamera"))
		{
			// Only the camera that was active is remembered; every tagged camera is switched off
			// either way.
			if(go.activeSelf)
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
        // if we had a character showing, show it again
		if(mCharacterCamera)
		{
			mCharacterCamera.SetActive(true);
			mCharacterCamera = null;
		}
    }
	
	//////////////////////////////////////////////////////
	// UI RESPONSES
	//////////////////////////////////////////////////////
	public void OnPress(string inName)
	{
		// Ignore presses while the screen is deactivated or already exiting.
		if(!sIsInput)
		{
			return;
		}
		
		switch(inName)
		{
		case "badge":
			FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":" + "Click-Badge Page");
			mUiScript.ShowBadge();
			break;
		case "lifetime":
			break;
		case "single":
			break;
		case "exit":
		{
			FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":" + "Click-Exit");
			// Blocks further presses while the screen is being removed.
			sIsInput = false;
			UiManager.RemoveScreen(this.name);
			// return to the screen we came from
			if(UiManager.sInstance.mLastScreenName == "GuiResults" || UiManager.sInstance.mLastScreenName == "GuiPaused")
			{
				UiManager.AddScreen(UiManager.sInstance.mLastScreenName);
				UiManager.sInstance.mLastScreenName = string.Empty;
			}
		}
			break;
		}
	}
	
	void OnDisable()
	{
	}
			
	void OnEnable()
	{
	}
}
