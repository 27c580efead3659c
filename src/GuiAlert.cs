/*
 * Shows a modal alert whose title, text, buttons and soft flag come from the comma-separated
 * string parameter in UiManager. When a button is pressed, the alert removes itself and raises the
 * static onClick event with that button's name.
 */
using UnityEngine;

public class GuiAlert : UiScreen 
{
	private ui_alert mUi = null;
	
	public delegate void ClickHandler(string buttonName);
    public static event ClickHandler onClick;
	
	private void Start()
	{
		// The string needs at least four comma-separated fields. Fields 4 and 5 are optional and
		// become empty strings when absent.
		string[] param = UiManager.GetStrParam().Split(',');
		
		GameObject go = Instantiate(Resources.Load("UI/GuiAlert")) as GameObject;
		mUi = go.GetComponent<ui_alert>();
		// Field 2 is the soft flag and is true only for the exact text "true". Field 3 is passed
		// after fields 0 and 1.
		bool isSoft = param[2] == "true";
				
		mUi.Set(param[0], param[1], param[3], param.Length > 4 ? param[4] : string.Empty, param.Length > 5 ? param[5] : string.Empty, isSoft);
	}
	
	private void OnDestroy()
	{
		Destroy(mUi.gameObject);
		mUi = null;
	}
	
	//////////////////////////////////////////////////////
	// UI RESPONSES
	//////////////////////////////////////////////////////
	public void OnPress(string inName)
	{
		// Any button press re-enables input on the home and results screens before this alert is
		// removed.
		GuiHome.sIsInput = true;
		GuiResults.sIsInput = true;
		UiManager.RemoveScreen("GuiAlert", false);
		// Handlers run after this alert screen has been removed, and they receive the pressed
		// button's name.
		if (onClick != null) 
		{
			onClick(inName);
		}
	}
}
