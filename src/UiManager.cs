/*
 * A single manager that persists across scene loads and holds a list of UI screens. Each screen is
 * created as a new child object carrying a component found by its name. Adding a focused screen
 * deactivates all existing ones; removing a screen reactivates the rest. One string parameter is
 * handed to each new screen through a shared field read with GetStrParam, and the loading
 * overlay's parent is toggled on and off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UiManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake. Every static member dereferences it, so none may be called before Awake runs.
	/// </summary>
	public static UiManager sInstance;
	
	private List<UiScreen> mScreens;
	/// <summary>
	/// Overwritten by each AddScreen, so a screen must read it before another screen is added.
	/// </summary>
	private string mStrParam;
	private AudioListener mListener;
	
	public string mLastScreenName;
	
	public TextMesh loadingMessage;
	
	public bool bIsIpodTouch4 = false;
	
	public static string GetStrParam()
	{
		return UiManager.sInstance.mStrParam;
	}
	
	/// <summary>
	/// Joins the fields with commas. Example: ("Oops", "No net", ["OK"]) becomes the parameter
	/// "Oops,No net,false,OK".
	/// </summary>
	public static void AddAlert(string inTitle, string inMessage, string[] inButtons, bool inIsExitButton = false)
	{
		AddScreen("GuiAlert", 
			inTitle + "," + inMessage + "," + (inIsExitButton ? "true" : "false") + "," + string.Join(",", inButtons));
	}
	
	public static void ShowLoading(string inMessage)
	{
		UiManager.sInstance.loadingMessage.transform.parent.gameObject.SetActive(true);
		UiManager.sInstance.loadingMessage.text = inMessage;
	}
	
	public static void HideLoading()
	{
		UiManager.sInstance.loadingMessage.transform.parent.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A second GuiHome is refused with an error while one is findable. With waitForAdd, the add
	/// runs at the end of the frame. The component is looked up by type name and cast to UiScreen,
	/// so it must derive from UiScreen. With isFocus false, existing screens stay active.
	/// </summary>
	public static void AddScreen(string inName, string inParam = "", bool isFocus = true, bool waitForAdd = false)
	{
		if (inName == "GuiHome" && GameObject.Find("GuiHome") != null)
		{
			Debug.LogError("GuiHome already exists");
			
			return;
		}
		
		if (waitForAdd)
		{
			sInstance.StartCoroutine(WaitForAddScreen(inName, inParam, isFocus));
		}
		else
		{
			if (sInstance.mListener == null)
			{
				// One AudioListener is added to the manager the first time any screen is added.
				sInstance.mListener = sInstance.gameObject.AddComponent<AudioListener>();
			}
			
			sInstance.mStrParam = inParam;
			
			if (sInstance.mScreens.Count > 0 && isFocus)
			{
				foreach(UiScreen screen in sInstance.mScreens) 
				{
					screen.Deactivate();
				}
			}
			
			GameObject gameObject = new GameObject(inName);
			gameObject.transform.parent = sInstance.transform;
			gameObject.layer = LayerMask.NameToLayer("UI");
			
			gameObject.AddComponent(inName);
			
			UiScreen uiScreen = gameObject.GetComponent(inName) as UiScreen;
			uiScreen.name = inName;
			
			sInstance.mScreens.Add(uiScreen);
		}
	}
	
	public static bool HasScreen(string inName)
	{
		// Searches newest first by object name; only whether a match exists is returned.
		for (int i = sInstance.mScreens.Count-1; i>=0; i--) 
		{
			if (sInstance.mScreens[i].name == inName)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public static void RemoveScreen(string inName, bool reactivate = true)
	{
		// Iterating backwards lets RemoveAt run without skipping entries. All matches are removed,
		// and the remaining screens are reactivated after each removal.
		for (int i = sInstance.mScreens.Count-1; i>=0; i--) 
		{
			if (sInstance.mScreens[i].name == inName)
			{
				Destroy(sInstance.mScreens[i].gameObject);
				sInstance.mScreens.RemoveAt(i);
				
				// re-activate all remaining screens
				if (reactivate && sInstance.mScreens.Count > 0)
				{
					foreach(UiScreen screen in sInstance.mScreens) 
					{
						screen.Activate();
					}
				}
			}
		}
		
		// Unused assets are unloaded and a collection is forced even when no screen matched.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	public static void RemoveAll()
	{
		// Every screen is destroyed without any Activate or Deactivate calls, and the list is
		// emptied.
		for (int i = 0; i < sInstance.mScreens.Count; i++) 
		{
			// Deactivated at once so GameObject.Find (AddScreen's GuiHome check) no longer sees a
			// screen whose Destroy only takes effect at the end of the frame.
			sInstance.mScreens[i].gameObject.SetActive(false);
			Destroy(sInstance.mScreens[i].gameObject);
		}
		
		sInstance.mScreens.Clear();
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	// Use this for initialization
	void Awake () 
	{
		DontDestroyOnLoad(this.gameObject);
		
		sInstance = this;
		
		mScreens = new List<UiScreen>();
		
		// The loading overlay starts hidden until ShowLoading is called.
		loadingMessage.transform.parent.gameObject.SetActive(false);
	}
	
	public static IEnumerator WaitForAddScreen(string inName, string inParam, bool isFocus)
	{
		// Waits for the end of the frame, then adds the screen immediately.
		yield return new WaitForEndOfFrame();
		
		AddScreen(inName, inParam, isFocus);
	}
}
