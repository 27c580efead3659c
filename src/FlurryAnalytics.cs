using System;
using System.Collections.Generic;
using UnityEngine;

public class FlurryAnalytics : MonoBehaviour {

	public static FlurryAnalytics sInstance;
	private AndroidJavaObject mCurrentActivity;
	private AndroidJavaClass mFlurryClass;


	//**
	// Constructor
	public FlurryAnalytics() {

	}

	/// <summary>
	/// Tracks an event with optional parameters.
	/// </summary>
	/// <param name='inName'>
	/// the name of the event to track
	/// </param>
	/// <param name='inParams'>
	/// optional parameters to attach to the Event
	/// </param>
	public void TrackEvent( string inName, bool isTimed = false, Dictionary<string, string> inParams = null) {
		if (inParams == null) {
			if (!isTimed) {
				mFlurryClass.CallStatic("logEvent", inName);
			} else {
				mFlurryClass.CallStatic("logEvent", inName, true);
			}
		} else {
			// construct a java.util.HashMap object
			using (AndroidJavaObject HashMap = new AndroidJavaObject("java.util.HashMap")) {
				// get the methodID of the put method of the HashMap object
				IntPtr putMethod = AndroidJNIHelper.GetMethodID(HashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
				// convert the input Dictionary object into a java.util.HashMap object
				object[] args = new object[2];
				foreach (KeyValuePair<String, String> kvp in inParams) {
					using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key))
					using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value)) {
						// The args array is reused for every entry; both slots are overwritten
						// before each put, so no earlier pair leaks into the next call.
						args[0] = k;
						args[1] = v;
						// The Java String wrappers are disposed right after put returns, so each
						// pair must be inserted inside this using block.
						AndroidJNI.CallObjectMethod(HashMap.GetRawObject(),
						                            putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}	
			
				if (!isTimed) {
					mFlurryClass.CallStatic("logEvent", inName, HashMap);
				} else {
					mFlurryClass.CallStatic("logEvent", inName, HashMap, true);
				}
			}
		}
	}

	public void EndEvent( string inName, Dictionary<string, string> inParams = null) {
		// The parameters are not sent; only the event name reaches endTimedEvent, and it must
		// match the name given to a timed TrackEvent.
		mFlurryClass.CallStatic("endTimedEvent", inName);
	}


	//**
	// Monobehavior methods
	private void Awake() {

		DontDestroyOnLoad (gameObject);
		// sInstance points at the latest object to wake; DontDestroyOnLoad keeps it alive across
		// scene loads.
		sInstance = this;
		
		FlurryManager.videoDidFinishEvent += OnVideoEnd;

		// retrieve Current Activity
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		mCurrentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// retrieve Flurry API class
		mFlurryClass = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		
		// Setup session and logging info
		mFlurryClass.CallStatic("setLogLevel", 2);
		mFlurryClass.CallStatic("setLogEnabled", true);
		mFlurryClass.CallStatic("setLogEvents", true);
		mFlurryClass.CallStatic("setCaptureUncaughtExceptions", true);		
		// The session must start after the logging settings above so they apply to it.
		mFlurryClass.CallStatic("onStartSession", mCurrentActivity, "YOUR_FLURRY_API_KEY");
	}
	
	private void OnApplicationPause(bool inIsPaused) {
		// Only the pause transition ends the session; resuming starts nothing here.
		if (inIsPaused) {
			// app going in background
			mFlurryClass.CallStatic("onEndSession", mCurrentActivity);
		}
	}
	
	private void OnApplicationQuit() {

		FlurryManager.videoDidFinishEvent -= OnVideoEnd;

		// close Flurry session
		mFlurryClass.CallStatic("onEndSession", mCurrentActivity);
	}
	
	private void ShowFlurryVideoAd() {
	}

	
	private void OnVideoEnd(string space) {
	}
}
