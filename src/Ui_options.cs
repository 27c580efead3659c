/*
 * Runs the options panel. Buttons routed in by name open or close an animated window, toggle music
 * and sound mute with matching icons, and log clicks through Flurry. They also open Google Play
 * leaderboards or return home. While mIsFeedback is set, OnGUI draws a feedback form that sends
 * its text to a Parse cloud function.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Parse;

public class Ui_options : MonoBehaviour
{
	public GameObject gameCircleBtn;
	public GameObject gameCenterBtn;
	public GameObject googlePlayBtn;
	
	public GameObject button;
	
	// Window
	public GameObject window;
	public Animation windowAnimation;
	public AnimationClip windowAnimOpenClip;
	public AnimationClip windowAnimCloseClip;
	public TPMeshTextureEx muteMusic;
	public TPMeshTextureEx sfxMusic;
	public string[] SoundTextures;
	public string[] MusicTextures;
	public AudioClip sfxMute;

	/// <summary>
	/// Placeholder text, restored after each send.
	/// </summary>
	private string mFeedbackText = "Write your feedback here";
	private string mFeedbackEmail = "//enter the email we should reply to";
	private bool mIsFeedback;
	public GUISkin uiSkin;
	
	private void Start()
	{
		window.SetActive(false);
		
		// Syncs the mute icons with each manager's current state.
		if (MusicTrackManager.sInstance)
		{
			SetMuteMusic(MusicTrackManager.sInstance.IsMute());
		}

		if (So.und != null)
		{
			SetMuteSfx(So.und.IsMute());
		}

		// Only the Google Play button is shown.
		gameCircleBtn.SetActive(false);
		gameCenterBtn.SetActive(false);
		googlePlayBtn.SetActive(true);
		mIsFeedback = false;
	}

	private void SaveContents(string text)
	{
		// BinaryWriter writes the string with a length prefix, so the file isn't plain text;
		// FileMode.Create replaces any earlier file.
		using (FileStream fs = new FileStream(Application.temporaryCachePath + "/device.txt", FileMode.Create)) 
		{
			BinaryWriter w = new BinaryWriter(fs);
			w.Write(text);
			fs.Close();
		}
	}

	public void OnPress(string inName)
	{
		switch (inName)
		{
			case "toggle":
				if (window.activeSelf)
				{
					// Waits the close clip's length before deactivating; without a usable clip,
					// the window closes at once.
					if (windowAnimation &&
						windowAnimCloseClip != null && windowAnimCloseClip.name != string.Empty)
					{
						windowAnimation.Play(windowAnimCloseClip.name);
						Invoke("OnWindowClose", windowAnimCloseClip.length);
					}
					else
					{
						OnWindowClose();
					}
				}
				else
				{
					// Activates the window before playing so the clip runs on an active object.
					window.SetActive(true);

					if (windowAnimation && windowAnimOpenClip &&
						windowAnimOpenClip.name != string.Empty)
					{
						windowAnimation.Play(windowAnimOpenClip.name);
					}
				}
				break;
			
			case "gamecenter":				
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-GameCenter");
				break;

			case "gamecircle":
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-GameCircle");

				break;

			case "googleplay":
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-GooglePlay");
				// Signs in first when needed, then shows the leaderboards.
				if (!PlayGameServices.isSignedIn())
					PlayGameServices.authenticate();
				PlayGameServices.showLeaderboards();
				break;

			case "email":
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Email");
				// The form appears on the next OnGUI pass and stays until Send or Cancel clears
				// the flag.
				mIsFeedback = true;
				break;
			
			case "musicMute":
				if (MusicTrackManager.sInstance)
				{
					// Logs the state from before the toggle.
					FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-MuteMusic:" + 
						MusicTrackManager.sInstance.IsMute());
					MusicTrackManager.sInstance.Mute();
					SetMuteMusic(MusicTrackManager.sInstance.IsMute());
				}
				break;

			case "sfxMute":
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-MuteSfx:" + 
					So.und.IsMute());
				So.und.Mute();
				SetMuteSfx(So.und.IsMute());
				if (sfxMute)
				{
					// The confirmation clip plays after toggling.
					So.und.playSound(sfxMute);
				}
				break;		
			
			case "home":
				FlurryAnalyticsManager.sInstance.TrackEvent(name + ":Click-Home");
				// Clears every screen before adding the home screen.
				UiManager.RemoveAll();
				UiManager.AddScreen("GuiHome");
				break;

			case "dev":
				break;
		}
	}

	private void OnGUI()
	{
		if (mIsFeedback)
		{
			GUI.skin = uiSkin;
			// The form is redrawn over the whole screen on every GUI pass.
			GUI.Window(0, new Rect(0, 0, Screen.width, Screen.height), FeedbackWindow, "ZKS Feedback");
		}
	}

	private void FeedbackWindow(int id) 
	{
		// TextArea returns the edited text, so assigning it back each pass is what keeps typed
		// input.
		mFeedbackText = GUI.TextArea(new Rect(10, 100, Screen.width - 20, 400), mFeedbackText);

		GUI.Label(new Rect(10, 560, 500, 50), "Your Email: ");
		mFeedbackEmail = GUI.TextArea(new Rect(10, 600, Screen.width - 20, 50), mFeedbackEmail);

		// Send appears only for non-empty text; the Parse user id is added only when someone is
		// logged in.
		if (mFeedbackText != string.Empty && GUI.Button(new Rect(Screen.width / 2 -50, 700, 100, 80), "Send"))
		{
			Dictionary<string, object> p = new Dictionary<string, object>();
			p["uid"] = User.sDeviceID;
			if (ParseUser.CurrentUser != null)
				p["user"] = ParseUser.CurrentUser.ObjectId;
			p["message"] = mFeedbackText;
			p["email"] = mFeedbackEmail;
			p["appVersion"] = new TrackedBundleVersion().current.version;
			// The cloud call isn't awaited; the form resets and closes at once, keeping the email
			// text.
			ParseCloud.CallFunctionAsync<IDictionary<string, object>>("feedback", p);

			mFeedbackText = "Write your feedback here";
			mIsFeedback = false;
		}

		if (GUI.Button(new Rect(Screen.width / 2 - 80, 790, 160, 60), "Cancel"))
		{
			// Hides the form but keeps the typed text.
			mIsFeedback = false;
		}
	}
	
	private void SetMuteMusic(bool isMute)
	{
		// Index 1 holds the muted icon and index 0 the unmuted one.
		muteMusic.texture = MusicTextures[isMute ? 1 : 0];
		muteMusic.UpdateView();
	}
	
	private void SetMuteSfx(bool isMute)
	{
		sfxMusic.texture = SoundTextures[isMute ? 1 : 0];
		sfxMusic.UpdateView();
	}

	private void OnWindowClose()
	{
		window.SetActive(false);
		CancelInvoke("DevTapTimeUp");
	}
}
