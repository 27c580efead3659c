// Stands in for the game's Java bridge to the device's native dialog. ShowAlert opens the alert
// (printed, and kept in OpenAlert: title, message, then its non-empty buttons; null when none is
// open). Press(label), as the start's "alert LABEL" command or a test does, closes it and raises
// onAlertButtonClicked with the label, as the native dialog's answer does.
using System.Collections.Generic;
using UnityEngine;

public class AndroidBridge
{
	public delegate void OnAlertButtonClicked(string inButton);
	public static event OnAlertButtonClicked onAlertButtonClicked;

	static string[] sOpenAlert;

	public static string[] OpenAlert
	{
		get
		{
			PluginHost.Check();
			return sOpenAlert;
		}
	}

	// A new start of the player has no alert and no listeners left from the last one.
	internal static void Restart()
	{
		sOpenAlert = null;
		onAlertButtonClicked = null;
	}

	public static void ShowAlert(string title, string message, string button0, string button1 = "", string button2 = "")
	{
		PluginHost.Check();
		List<string> alert = new List<string> { title, message };
		foreach (string b in new string[] { button0, button1, button2 })
		{
			if (!string.IsNullOrEmpty(b))
			{
				alert.Add(b);
			}
		}
		sOpenAlert = alert.ToArray();
		Debug.Log("Alert: " + title + " - " + message + " [" + string.Join("] [", alert.GetRange(2, alert.Count - 2)) + "]");
	}

	/// <summary>
	/// Answers the open alert with one of its buttons.
	/// </summary>
	public static void Press(string label)
	{
		string[] alert = OpenAlert;
		if (alert == null || System.Array.IndexOf(alert, label, 2) < 0)
		{
			Debug.Log("No open alert has the button " + label);
			return;
		}
		sOpenAlert = null;
		if (onAlertButtonClicked != null)
		{
			onAlertButtonClicked(label);
		}
	}
}
