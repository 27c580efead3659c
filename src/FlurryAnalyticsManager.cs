using System.Collections.Generic;
using System;
using UnityEngine;

public class FlurryAnalyticsManager : MonoBehaviour
{
	public static FlurryAnalyticsManager sInstance;

	AndroidJavaObject mCurrentActivity;
	#if UNITY_ANDROID
	AndroidJavaClass mFlurryClass;
	#endif

	public void TrackEvent(string inName, bool isTimed=false, Dictionary<string, string> inParams=null)
	{

		#if UNITY_ANDROID
		if (inParams == null)
		{
			if (!isTimed)
				mFlurryClass.CallStatic("logEvent", inName);
			else
				mFlurryClass.CallStatic("logEvent", inName, true);
		}
		else
		{

			using (AndroidJavaObject jHashMap = new AndroidJavaObject ("java.util.HashMap"))
			{
				IntPtr putMethod = AndroidJNIHelper.GetMethodID(jHashMap.GetRawClass(), "put",
				                                                "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
				object[] args = new object[2];
				foreach (KeyValuePair<string, string> kvp in inParams)
				{
					using (AndroidJavaObject jargKey = new AndroidJavaObject("java.lang.String", kvp.Key))
					{
						using (AndroidJavaObject jargValue = new AndroidJavaObject("java.lang.String", kvp.Value))
						{
							args[0] = jargKey;
							args[1] = jargValue;
							AndroidJNI.CallObjectMethod(jHashMap.GetRawObject(),
							                            putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
						}
					}
				}

				if (!isTimed)
					mFlurryClass.CallStatic("logEvent", inName, jHashMap);
				else
					mFlurryClass.CallStatic("logEvent", inName, jHashMap, true);
				
				
			}
		}
		#endif

	}

	public void EndEvent(string inName, Dictionary<string, string> inParams=null)
	{
		#if UNITY_ANDROID
		mFlurryClass.CallStatic("endTimedEvent", inName);
		#endif
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		sInstance = this;

		#if UNITY_ANDROID

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		mCurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

		mFlurryClass = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		mFlurryClass.CallStatic("setLogLevel", 2);
		mFlurryClass.CallStatic("setLogEnabled", true);
		mFlurryClass.CallStatic("setLogEvents", true);
		mFlurryClass.CallStatic("setCaptureUncaughtExceptions", true);
		mFlurryClass.CallStatic("onStartSession", mCurrentActivity, "YOUR_FLURRY_API_KEY");

		#endif
	}

	/**
		End the session when the game is paused to determine play session
		length.
	 **/ 
	void OnApplicationPause(bool inIsPaused)
	{
		#if UNITY_ANDROID
		if (inIsPaused)
			mFlurryClass.CallStatic("onEndSession", mCurrentActivity);
		#endif

	}

	void OnApplicationQuit()
	{
		#if UNITY_ANDROID
		mFlurryClass.CallStatic("onEndSession", mCurrentActivity);
		#endif
	}

	void ShowFlurryVideoAd()
	{
	}
	
	void OnVideoEnd(string space)
	{
	}
}
