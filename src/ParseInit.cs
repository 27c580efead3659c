/*
 * Initializes the Parse SDK with the production credentials set in the inspector. Awake copies
 * them into applicationID, dotnetKey and clientKey before the base Awake runs.
 * GetInstallationObjectId always returns an empty string.
 */
using UnityEngine;
using Parse;

public class ParseInit : ParseInitializeBehaviour
{
	[SerializeField] public string devApplicationID;
	[SerializeField] public string devDotnetKey;
	[SerializeField] public string devClientKey;
	
	[SerializeField] public string prodApplicationID;
	[SerializeField] public string prodDotnetKey;
	[SerializeField] public string prodClientKey;
	
	[HideInInspector] public string clientKey;
	
	private static AndroidJavaObject sBridge;
	private static AndroidJavaClass sUnityActivity;
	
	public override void Awake ()
	{
		applicationID = prodApplicationID;
		dotnetKey = prodDotnetKey;
		clientKey = prodClientKey;
		base.Awake ();
	}
	
	
	public static string GetInstallationObjectId ()
	{
		return string.Empty;
	}

}
