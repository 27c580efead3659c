/*
 * Drives a stats and leaderboard panel: it shows score, gem and zombie counts on request, turns on
 * exactly one of three backgrounds chosen from the camera aspect ratio, and fills a fixed set of
 * leaderboard rows. Start picks where the rows come from. When Facebook is logged in, it asks User
 * for friend scores, and FBScoresCallback fills the rows when User.onFBScores fires. Otherwise
 * LoadLB runs two seconds later, asks Play Games services for all-time scores, and
 * OnLeaderboardScoresLoaded fills the rows. Both fillers write to slot_lb and its three parallel
 * text arrays, and both trim names with FormatName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ui_stats : MonoBehaviour
{
    public GameObject restartButton;
    public GameObject shopButton;

    public GameObject pausedLabel;
    public TextMesh scoreText;
    public TextMesh gemText;
    public TextMesh zombiesText;

    public GameObject bg_640X960;
    public GameObject bg_768X1024;
    public GameObject bg_691X1229;

    public GameObject[] slot_lb;
    public TextMesh[] slot_lb_score;
    public TextMesh[] slot_lb_name;
    public TextMesh[] slot_lb_rank;

    public GameObject btnGameCenter;
    public GameObject btnGameCircle;
    public GameObject btnGooglePlay;
    public GameObject btnFacebook;

    public TextMesh gameCircleScoreTxt;
	
    public Renderer backGroundRenderer;
    public Renderer rankingsRibbonRenderer;
	
	public bool isLeaderboard = true;
	public bool isInGame = false;

	public Animation introAnim;
	public AnimationClip introAnimClip;
	
    /// <summary>
    /// OnEnable runs before Start, so this handler is registered before Start asks User for friend
    /// scores; OnDisable removes it from the static event again.
    /// </summary>
    void OnEnable()
    {
        User.onFBScores += FBScoresCallback;
    }

    void OnDisable()
    {
        User.onFBScores -= FBScoresCallback;
    }

    // Use this for initialization
    public void Start()
    {
		// All three backgrounds are turned off first so that only the one BG picks ends up
		// visible.
		bg_640X960.SetActive(false);
		bg_768X1024.SetActive(false);
		bg_691X1229.SetActive(false);
		StartCoroutine(BG());
		
        if(!isInGame)
		{
			if(restartButton) restartButton.SetActive(false);
			
			pausedLabel.SetActive(false);
			
			if(shopButton) shopButton.SetActive(false);
		}

		if (isLeaderboard) 
        {
            if (FB.IsLoggedIn)
            {
                User.sInstance.FBScores();
                btnFacebook.SetActive(true);
                btnGameCenter.SetActive(false);
                btnGameCircle.SetActive(false);
                btnGooglePlay.SetActive(false);
            }
            else
            {
                btnFacebook.SetActive(false);
                btnGameCenter.SetActive(false);
                btnGooglePlay.SetActive(true);
                btnGameCircle.SetActive(false);

                // Invoke finds the method by its name string, so renaming LoadLB silently stops
                // the Play Games load.
                Invoke("LoadLB", 2);
                
            }
        }

        System.GC.Collect();
    }
	
    private void FBScoresCallback(List<User.FBFriend> inFbFriends)
    {
        // Unity's overloaded equality makes this test false once the component is destroyed, so a
        // late event does not touch destroyed rows. Scores beyond slot_lb.Length are ignored, and
        // the rank is the list position plus one, e.g. the third friend shows 3.
        if (this != null && slot_lb!= null)
        {
            
            
            for (int i = 0; i < inFbFriends.Count; i++)
            {
                if (i < slot_lb.Length)
                {
                    slot_lb[i].SetActive(true);
                    var fbFriend = inFbFriends[i];

                    slot_lb_rank[i].text = (i + 1).ToString();
                    slot_lb_score[i].text = fbFriend.score.ToString();
                    slot_lb_name[i].text = FormatName(fbFriend.name);
                    
                }
            }
        }
    }

    IEnumerator BG()
	{
		// Waiting until the end of the frame lets other components' Start run before
		// IosCameraSelector.sAspectRatio is read.
		yield return new WaitForEndOfFrame();
		
		// Each ratio is tested with Mathf.Approximately, a tolerance comparison, because a
		// computed float rarely equals a literal exactly; a ratio matching no case falls through
		// to bg_640X960.
		if(Mathf.Approximately(IosCameraSelector.sAspectRatio, .6666667f))
		{
			bg_640X960.SetActive(true);
		}
		else if(Mathf.Approximately(IosCameraSelector.sAspectRatio, .75f))
		{
			bg_768X1024.SetActive(true);
		}
		else if(Mathf.Approximately(IosCameraSelector.sAspectRatio, .5633803f)) //16:9 - 1136x640
		{
			bg_691X1229.SetActive(true);
		}
		else if(Mathf.Approximately(IosCameraSelector.sAspectRatio, .5625f) || //16:9 - 960x540
				Mathf.Approximately(IosCameraSelector.sAspectRatio, .5620609f))
		{
			bg_691X1229.SetActive(true);
		}
		else if(Mathf.Approximately(IosCameraSelector.sAspectRatio, .625f)) //16:10
		{
			bg_768X1024.SetActive(true);
		}
		else if(Mathf.Approximately(IosCameraSelector.sAspectRatio, .5859375f))
		{
			bg_640X960.SetActive(true);
		}
		else
		if 	(Mathf.Approximately(IosCameraSelector.sAspectRatio, .6f)) //5:3
		{
			bg_640X960.SetActive(true);
		}
		else
		{
			bg_640X960.SetActive(true);
		}
		
		if (isLeaderboard)
		{
			// Every row is hidden here; the score handlers turn back on one row per score
			// received.
			foreach(GameObject slot in slot_lb) slot.SetActive(false);
		}
	}

    void LoadLB()
    {
        // When the player is not signed in, nothing is requested and the rows stay hidden. The
        // handler is added before the request is sent.
        if (PlayGameServices.isSignedIn())
        {
            GPGManager.loadScoresSucceededEvent += OnLeaderboardScoresLoaded;
            
            PlayGameServices.loadScoresForLeaderboard(User.GetGooglePlayLeaderboardId(User.sInstance.GetCharacterId()), GPGLeaderboardTimeScope.AllTime, false, false);
        }
    }

    void OnLeaderboardScoresLoaded(List<GPGScore> scores)
    {
		// Removing itself first makes this handler run at most once per subscription. Here the
		// rank comes from the returned score, not from list order.
		GPGManager.loadScoresSucceededEvent -= OnLeaderboardScoresLoaded;
		
        if (this != null && slot_lb!= null)
        {
            
          
            for (int i = 0; i < scores.Count; i++)
            {
                if (i < slot_lb.Length)
                {
                    slot_lb[i].SetActive(true);

                    slot_lb_rank[i].text = scores[i].rank.ToString();
                    slot_lb_score[i].text = scores[i].formattedScore;
                    slot_lb_name[i].text = FormatName(scores[i].displayName);
                }
            }
        }
    }

    /// <summary>
    /// Names longer than eight characters are cut to eight and followed by a dot, e.g. a ten-letter
    /// name becomes nine characters; a name of eight or fewer is returned unchanged.
    /// </summary>
    string FormatName(string inName)
    {
        if (inName.Length > 8)
        {
            inName = inName.Substring(0, 8);
            inName = inName + ".";
        }

        return inName;
    }

    void OnDestroy()
    {
        // Removes the handler when scores never arrived, so the static event keeps no reference to
        // this component.
        GPGManager.loadScoresSucceededEvent -= OnLeaderboardScoresLoaded;
    }

    public void UpdateScore(int score)
    {
        // Concatenating with an empty string turns the number into its decimal text.
        scoreText.text = "" + score;
    }

    public void UpdateGems(int gems)
    {
        gemText.text = "" + gems;
    }

    public void UpdateZombies(int zombies)
    {
        zombiesText.text = "" + zombies;
    }
}
