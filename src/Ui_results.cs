/*
 * Shows the end-of-run results: score, total, gems, zombies, a high-score badge, the current
 * character and a small leaderboard. Start enables both camera selectors and refreshes gem
 * products when the stored fetch time is missing or older than 100 minutes. The BG coroutine picks
 * a background by aspect ratio and hides the leaderboard slots. With a Facebook login, the
 * User.onFBScores callback fills the slots from friends' scores. Otherwise, two seconds later,
 * they fill from the Google Play all-time leaderboard for the current character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ui_results : MonoBehaviour
{
	public GameObject highScore;
	public TextMesh scoreText;
	public TextMesh totalScoreText;
	public TextMesh gemText;
	public TextMesh zombiesText;
	
	public GameObject bg_640X960;
	public GameObject bg_768X1024;
	public GameObject bg_691X1229;

	public GameObject[] characters;

	public Camera igorCam;

	public GameObject[] slot_lb;
	public TextMesh[] slot_lb_score;
	public TextMesh[] slot_lb_name;
	public TextMesh[] slot_lb_rank;
	public GameObject btnGameCenter;
	public GameObject btnGooglePlay;
	public GameObject btnFacebook;

	public Renderer backGroundRenderer;
	public Renderer rankingsRibbonRenderer;
	public IosCameraSelector camSelector;
	public IosCameraSelector camCharacterSelector;

	void OnEnable()
	{
		User.onFBScores += FBScoresCallback;
	}

	void OnDisable()
	{
		User.onFBScores -= FBScoresCallback;
	}

	public void Start()
	{
		camCharacterSelector.Set();
		camSelector.Set();
		camCharacterSelector.activeCamera.enabled = true;
		camSelector.activeCamera.enabled = true;
		// Only get the products after the last product fetch was more than 100 minutes.
		if(PlayerPrefs.HasKey("gpmTime")) {
			// gpmTime holds DateTime ticks as a string; a non-numeric value makes long.Parse
			// throw.
			System.DateTime previousDateTime = new System.DateTime(long.Parse(PlayerPrefs.GetString("gpmTime")));
			System.TimeSpan timeDifference = System.DateTime.Now.Subtract(previousDateTime);
			if(timeDifference.TotalMinutes > 100) {
				GemProductManager.sInstance.GetProducts();
			}
		} else {
			GemProductManager.sInstance.GetProducts();
		}
		
		bg_640X960.SetActive(false);
		bg_768X1024.SetActive(false);
		bg_691X1229.SetActive(false);
		
		StartCoroutine(BG());

		for (int i = 0; i < characters.Length; i++)
		{
			// Activates only the model whose index matches the current character id.
			characters[i].SetActive(i == User.sInstance.GetCharacterId());
		}
		RefreshLB();
		System.GC.Collect();
	}

	public void RefreshLB()
	{
		// Only one leaderboard button shows: Facebook when logged in, Google Play otherwise.
		if(FB.IsLoggedIn){
			User.sInstance.FBScores();
			btnFacebook.SetActive(true);
			btnGameCenter.SetActive(false);
			btnGooglePlay.SetActive(false);
		} else {
			//Getting the scores for Google Play
			btnFacebook.SetActive(false);
			btnGameCenter.SetActive(false);
			btnGooglePlay.SetActive(true);
			Invoke("LoadLB", 2.0f);
		}
	}

	void FBScoresCallback(List<User.FBFriend> inFbFriends)
	{
		// Unity's overloaded equality treats a destroyed component as null, so a late callback is
		// ignored.
		if(this != null)
		{
			if(slot_lb != null){
				// Fills slots in list order with ranks from 1; entries beyond the slot count are
				// dropped.
				for(int i = 0; i < inFbFriends.Count; i++)
				{
					if(i < slot_lb.Length){
						slot_lb[i].SetActive(true);

						User.FBFriend f = inFbFriends[i];
						slot_lb_rank[i].text = (i + 1).ToString();
						slot_lb_score[i].text = f.score.ToString();
						slot_lb_name[i].text = FormatName(f.name);
					}
				}
			}
		}
	}

	private System.Collections.IEnumerator BG()
	{
		// Reads IosCameraSelector.sAspectRatio at the end of the frame rather than during Start.
		yield return new WaitForEndOfFrame();

		// Each listed ratio maps to one of three backgrounds; any other ratio falls back to
		// bg_640X960.
		if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.6666667f))
		{
			bg_640X960.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.75f))
		{
			bg_768X1024.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.5633803f))
		{
			bg_691X1229.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.5625f) || Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.5620609f))
		{
			bg_691X1229.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.625f))
		{
			bg_768X1024.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.5859375f))
		{
			bg_640X960.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.6f))
		{
			bg_640X960.SetActive(true);
		}
		else
		{
			bg_640X960.SetActive(true);	 		
		}

 		//hide
		for(int i = 0,l = slot_lb.Length ; i < l; i++)
		{
			// Slots stay hidden until a leaderboard callback activates the ones it fills.
			slot_lb[i].SetActive(false);
		}
	}

	void LoadLB()
	{
		// Does nothing unless signed in; subscribes before requesting so the result isn't missed.
		if(PlayGameServices.isSignedIn()){
			GPGManager.loadScoresSucceededEvent += OnLeaderboardScoresLoaded;
			PlayGameServices.loadScoresForLeaderboard(User.GetGooglePlayLeaderboardId(User.sInstance.GetCharacterId()), GPGLeaderboardTimeScope.AllTime, false, false);
		}
	}

	void OnLeaderboardScoresLoaded(List<GPGScore> scores)
	{
		// Unsubscribes on the first result so each request is handled once; OnDestroy covers a
		// result that never arrives.
		GPGManager.loadScoresSucceededEvent -= OnLeaderboardScoresLoaded;
		
		if(this != null)
		{
			if(slot_lb != null){
				for(int i = 0; i < scores.Count; i++)
				{
					if(i < slot_lb.Length){
						slot_lb[i].SetActive(true);

						// Ranks and formatted scores come from the service rather than the list
						// position.
						slot_lb_rank[i].text = scores[i].rank.ToString();
						slot_lb_score[i].text = scores[i].formattedScore;
						slot_lb_name[i].text = FormatName(scores[i].displayName);
					}
				}
			}
		}
	}

	public void UpdateIsHighScore(bool isHigh)
	{
		highScore.SetActive(isHigh);
	}

	public void UpdateScore(int score)
	{
		scoreText.text = score.ToString();
	}

	public void UpdateGems(int gems)
	{
		gemText.text = gems.ToString();
	}

	public void UpdateZombies(int zombies)
	{
		zombiesText.text = zombies.ToString();
	}
	
	public void UpdateTotalScore(int score)
	{
		totalScoreText.text = score.ToString();
	}

	void OnDestroy()
	{
		GPGManager.loadScoresSucceededEvent -= OnLeaderboardScoresLoaded;
	}

	public static string FormatName(string inName){
		// Names over 8 characters are cut to 8 and end with a period, so "Longusername" becomes
		// "Longuser."; shorter names pass through.
		if(inName.Length > 8){
			inName = inName.Substring(0,8);
			inName += ".";
		}
		return inName;
	}
}
