/*
 * Each click steps the selected character id forward or back through 0 to 4, wrapping at both
 * ends. Holding the button repeats the step every inputRate seconds until release.
 */
using UnityEngine;

public class UiCharacterSelectPress : MonoBehaviour 
{
	public bool isIncrement;
	public AudioClip sfx;
	
	public float inputRate = 1.0f;
	
	private float mPressTime;
	
	private GuiHome uiHome;

	void Start()
	{
		uiHome = FindObjectOfType(typeof(GuiHome)) as GuiHome;
	}
	
	void OnMouseDown()
	{
		if (GuiHome.sIsInput)
		{
			float currentTime = Time.time;
			
			float diff = currentTime - mPressTime;
			
			// The immediate step happens only if at least inputRate seconds have passed since the
			// last one. Example with rate 1: a tap 0.4 s after the previous step makes no
			// immediate step; the first step comes from the repeat one second later.
			if (diff >= inputRate)
			{
				Press();
			}
			
			InvokeRepeating("Press", inputRate, inputRate);
		}
	}
	
	void OnMouseUp()
	{
		CancelInvoke("Press");
	}
	
	void Press()
	{
		if (GuiHome.sIsInput && !uiHome.bIsLaunchingGame)
		{
			if (sfx != null)
			{
				So.und.playSound(sfx);
			}
			
			int id = User.sInstance.GetCharacterId();
			
			if (isIncrement)
			{
				id++;
				
				// Ids wrap, so 4 goes to 0 going up and 0 goes to 4 going down.
				if (id >= 5)
				{
					id = 0;
				}
			}
			else
			{
				id--;
				
				if (id < 0)
				{
					id = 4;
				}
			}
			
			User.sInstance.SetCharacterId(id);
			
			mPressTime = Time.time;
		}
	}
}
