/*
 * Loads the friends leaderboard UI prefab for as long as this screen exists, and routes its button
 * names to invite, close or open the gift screen.
 */
using UnityEngine;
	
public class GuiFBLeaderboard : UiScreen {
	private GameObject mUi = null;
	
	void Start()
	{	
		mUi = Instantiate(Resources.Load("UI/GuiFBFriends")) as GameObject;
	}
	
	void OnDestroy()
	{
		Destroy(mUi);
		mUi = null;
	}

	//////////////////////////////////////////////////////
	// UI RESPONSES
	//////////////////////////////////////////////////////
	public void OnPress(string inName)
	{
		// Button names that are not listed here are ignored.
		switch(inName)
		{
		case "invite":
			User.sInstance.FBInvite();
			break;
		case "exit":
			UiManager.RemoveScreen("GuiFBLeaderboard");
			break;
		case "gifts":
			UiManager.AddScreen("GuiGiftRecieve");
			break;
		}
	}
}
