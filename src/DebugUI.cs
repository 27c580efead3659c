/*
 * Draws a debug panel with the immediate-mode GUI on every GUI pass, but only while isHidden is
 * false. The panel shows a close button and readouts of the user's level, grenade count and gems.
 * It has buttons that reset or delete the user or add cash or gems, a toggle stored in
 * PlayerPrefs, and one button per chunk-manager bag that loads the InGame scene.
 */
using UnityEngine;

public class DebugUI : MonoBehaviour
{
	private bool mIsParseAlerts = false;
	public bool isHidden = true;
		
	private void OnGUI()
	{
		if(!isHidden)
		{
			// yStart is the top of the current row and is moved down as each new row is drawn.
			float yStart = 10f;
			float xStart = 100;
			// hide button
			if(GUI.Button(new Rect(10, 5, 80, 80), "CLOSE"))
			{
				isHidden = true;
			}
			
			// labels
			GUI.Label(new Rect(xStart + 10, yStart, 100, 60), "Level: " + User.sInstance.GetLevel());
			GUI.Label(new Rect(xStart + 230, yStart, 100, 60), "Grenade: " + User.sInstance.GetItemCount("Grenade"));
			GUI.Label(new Rect(xStart + 340, yStart, 100, 60), "Gems: " + User.sInstance.GetGems());
			
			// next line 
			yStart += 40;
			// CLEAR THE USER PROFILE
			if(GUI.Button(new Rect(xStart + 10, yStart, 80, 80), "ResetUser"))
			{
				User.sInstance.ResetUser();
			}
			if(GUI.Button(new Rect(xStart + 100, yStart, 80, 80), "DeleteUser"))
			{
				User.sInstance.DeleteUserAndExit();
			}
			if(GUI.Button(new Rect(xStart + 240, yStart, 80, 80), "+10Cash"))
			{
				// Cash and gem changes are pushed with ParseSync straight after the local value is
				// set, so each press gives one sync.
				User.sInstance.SetCash(User.sInstance.GetCash() + 10000);
				User.sInstance.ParseSync();
			}
			if(GUI.Button(new Rect(xStart + 340, yStart, 80, 80), "+1000Coins"))
			{
				User.sInstance.SetGems(User.sInstance.GetGems() + 1000);
				User.sInstance.ParseSync();
			}
			// The toggle is mirrored into the "parseAlerts" key as 1 or 0. The key is written only
			// when it is missing or holds the other value, so PlayerPrefs is not rewritten on
			// every GUI pass.
			mIsParseAlerts = GUI.Toggle(new Rect(xStart + 440, yStart + 10, 80, 80), mIsParseAlerts, "ParseAlerts");
			if(mIsParseAlerts)
			{
				if(!PlayerPrefs.HasKey("parseAlerts") || PlayerPrefs.GetInt("parseAlerts") == 0)
				{
					PlayerPrefs.SetInt("parseAlerts", 1);
				}
			}
			else if(!PlayerPrefs.HasKey("parseAlerts") || PlayerPrefs.GetInt("parseAlerts") == 1)
			{
				PlayerPrefs.SetInt("parseAlerts", 0);
			}


			// next line
			yStart += 90;
			int count = 0;
			foreach(ErBagInfo info in ErChunkManager.sInstance.bags)
			{
				
				// Bags are laid out in two columns. Count 0 goes at x 110 and count 1 at x 320,
				// then the row moves down 45 after every second bag.
				if(GUI.Button(new Rect(xStart + 10 + ((count % 2) * 210), yStart, 200, 40), info.bag.name))
				{
					UiManager.RemoveScreen(name, true);
					// The stored index is count minus one, so pressing the second button (count 1)
					// stores 0.
					User.sStartBagIdx = (count - 1);
					UiManager.ShowLoading("Loading...");
					Application.LoadLevel("InGame");
					isHidden = true;
					// Once a scene load is requested, the loop stops and the remaining bag buttons
					// are not drawn or handled on this pass.
					break;
				}
				count ++;
				if(count % 2 == 0)
				{
					yStart += 45;
				}
			}
		}
	}
}
