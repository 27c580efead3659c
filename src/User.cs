/*
 * Keeps one player profile alive across scene loads and connects three stores. Obscured local
 * prefs hold currency, level, high scores, items and equipment; fields on the current Parse user
 * hold the all-time and per-rank counters; Facebook and Google Play Games handle login, friend
 * scores, leaderboards and achievements. Awake seeds the local data and starts Facebook, and Start
 * fills in equipment and unlock defaults and signs in to Play Games. Once started, the Parse login
 * coroutine merges server values into local prefs (ParseRestore) and pushes local values back
 * (ParseSync). During a run a checkpoint every 3 seconds writes the score to prefs, so
 * SaveFailedScores can record it on a later login if the run never ended normally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Parse;
using CodeStage.AntiCheat;

public class User : MonoBehaviour
{
    public const string kPlayerPrefs = "zks0000";
    public const string kInstallationId = "zks0000i";
    public const int kMaxCharacters = 5;
    public const int kMaxLevel = 11;
    public const int kMaxWeapons = 6;
    public const int kMaxUpgrade = 4;
    /// <summary>
    /// Set from the device's unique identifier when the login coroutine starts. It is used as the
    /// Parse username, the password and the email prefix, so each device maps to one account.
    /// </summary>
    public static string sDeviceID;
    /// <summary>
    /// Assigned in Awake; _ParseSignup and other code reach the live instance through it. A second
    /// User's Awake would overwrite it.
    /// </summary>
    public static User sInstance;

    public int runMounts;
    public int runAmmo;

    /// <summary>
    /// Replaced by a fresh list, sorted highest score first, on every successful scores reply. It
    /// stays null until the first reply, which GetFBFriend allows for.
    /// </summary>
    public List<FBFriend> fbAppFriends;
    public Texture fbPicTexture;
    /// <summary>
    /// Filled from the profile's first_name. Together with fbPicTexture it decides when the login
    /// state reaches kLoggedIn.
    /// </summary>
    public string fbUsername;
    public FBLoginState fbLoginState;

    /// <summary>
    /// Created once in Awake and cleared by ResetGameStats rather than replaced, so a reference
    /// returned by GetGameStats stays valid across runs.
    /// </summary>
    private GameStats mGameStats;
    private bool bIsChased;
    /// <summary>
    /// The achievement set for the current level, taken from badgeSystemAchievements[level - 1].
    /// Every rank Increment method reads and marks its entries, so Start or ParseRestore must have
    /// set it before they run.
    /// </summary>
    public AchievementLevel mRankAchievement;
    public AudioClip ChickenGunUnlock;

    public string parseInstallationObjectId { get { return ParseInit.GetInstallationObjectId(); } }

    public int[] numZombiesNextMultiplier = new int[]{ 100, 250, 500 };

    /// <summary>
    /// Parallel to kAchievementGoogleIds: a local id at index i maps to the Play Games id at the
    /// same index. Both arrays must keep the same order and length.
    /// </summary>
    private static string[] kAchievementIds = new string[] { "achievement_marksman", "achievement_money_bag", "achievement_run_n_gun", "achievement_joyriding", "achievement_gunslinger" };
    private static string[] kAchievementGoogleIds = new string[] { "ACHIEVEMENT_ID_0", "ACHIEVEMENT_ID_1", "ACHIEVEMENT_ID_2", "ACHIEVEMENT_ID_3", "ACHIEVEMENT_ID_4" };

    public static int sStartBagIdx = -1;

    /// <summary>
    /// These events are static, so subscribers stay attached to the class across scene loads until
    /// they unsubscribe themselves.
    /// </summary>
    public delegate void ItemCountHandler(string inName, int inAmount);
    public static event ItemCountHandler onItemCount;
    public delegate void WeaponIdHandler(int wp);
    public static event WeaponIdHandler onWeaponId;
    public delegate void HeadIdHandler(int id);
    public static event HeadIdHandler onHeadId;
    public delegate void TorsoIdHandler(int id);
    public static event TorsoIdHandler onTorsoId;
    public delegate void LegsIdHandler(int id);
    public static event LegsIdHandler onLegsId;

    private void Awake()
    {
        // Kept across scene loads, so the profile, the singleton reference and any coroutines it
        // started outlive the scene that created it.
        DontDestroyOnLoad(gameObject);
        sInstance = this;

        mGameStats = new GameStats();
        // The key array is filled before InitPersistentData runs, which puts it ahead of the first
        // stored reads and writes this object makes.
        EncryptedPlayerPrefs.keys = new string[5];
		EncryptedPlayerPrefs.keys[0] = "PREFS_KEY_0";
		EncryptedPlayerPrefs.keys[1] = "PREFS_KEY_1";
		EncryptedPlayerPrefs.keys[2] = "PREFS_KEY_2";
		EncryptedPlayerPrefs.keys[3] = "PREFS_KEY_3";
		EncryptedPlayerPrefs.keys[4] = "PREFS_KEY_4";

        InitPersistentData();
        ParseAnalytics.TrackAppOpenedAsync();
		// SetFBInit is empty, so nothing here waits for Facebook to finish initializing.
		// OnHideUnity pauses and resumes time while Facebook UI covers the game.
		FB.Init(SetFBInit, OnHideUnity);
    }

    void OnEnable()
    {
        // Subscribed while enabled so that the button of the high-score alert raised in
        // RecordScore reaches OnGuiAlertClick. The removal in OnDisable keeps the static event
        // from calling a disabled object.
        GuiAlert.onClick += OnGuiAlertClick;
    }
    
    void OnDisable()
    {
        GuiAlert.onClick -= OnGuiAlertClick;
    }

	#region FB

    /// <summary>
    /// One entry from the app scores reply. The id and name come from its user object, and the
    /// score is converted to int.
    /// </summary>
    public class FBFriend
    {
        public string id;
        public string name;
        public int score;
    }

    /// <summary>
    /// Reported through onFBLogin. kLoggingIn covers both the Facebook login dialog and the
    /// follow-up name and picture requests.
    /// </summary>
    public enum FBLoginState
    {
        kLoggedOut,
        kLoggingIn,
        kLoggedIn
    }

    public delegate void FBLoginHandler(FBLoginState state);
    public static event FBLoginHandler onFBLogin;
    public delegate void FBScoresHandler(List<FBFriend> scores);
    public static event FBScoresHandler onFBScores;
    public delegate void FBLinkHandler();
    public static event FBLinkHandler onFBLink;

    /// <summary>
    /// Log out of facebook and Parse
    /// </summary>
    public void FBLogout()
    {
        // The state goes to kLoggedOut and listeners are told at once. The Parse unlink runs
        // afterwards as a coroutine, and only if the Parse user is linked.
        FB.Logout();
        fbLoginState = FBLoginState.kLoggedOut;
        if (onFBLogin != null)
        {
            onFBLogin(fbLoginState);
        }
        if (ParseFacebookUtils.IsLinked(ParseUser.CurrentUser))
        {
            StartCoroutine(ParseFBUnlink());
        }
    }

    /// <summary>
    /// Log into facebook and Parse
    /// </summary>
    public void FBLogin()
    {
		// This achievement hook runs on every call, whichever branch below is taken.
		if (Achievement.sInstance)
		{
			Achievement.sInstance.OnFacebookAdd();
		}
        // Check if already logged in facebook
        if (!FB.IsLoggedIn)
        {
            // Login to facebook
            fbLoginState = FBLoginState.kLoggingIn;
            if (onFBLogin != null)
            {
                onFBLogin(fbLoginState);
            }
            // FBLoginCallback continues the flow: it links Parse when needed and requests the name
            // and the picture.
            FB.Login("email,publish_actions", FBLoginCallback);
        }
        else if (fbUsername == string.Empty || fbPicTexture == null)
        {
            // Retrieve username and pic
            fbLoginState = FBLoginState.kLoggingIn;
            if (onFBLogin != null)
            {
                onFBLogin(fbLoginState);
            }
            // Only the missing piece is fetched. Each callback moves to kLoggedIn only once the
            // other piece is present, so when one piece is already cached, the single reply
            // completes the login.
            if (fbUsername == string.Empty)
            {
                FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", Facebook.HttpMethod.GET, FBMeCallback);
            }
            if (fbPicTexture == null)
            {
                FB.API(Util.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, FBPictureCallback);
            }            
        }
        else
        {
            // Already logged in
            fbLoginState = FBLoginState.kLoggedIn;
            if (onFBLogin != null)
            {
                onFBLogin(fbLoginState);
            }
        }
    }

    /// <summary>
    /// Linear search by Facebook id. Returns null when no scores have loaded yet or no entry
    /// matches.
    /// </summary>
    public FBFriend GetFBFriend(string inId)
    {
        if (fbAppFriends != null)
        {
            foreach(FBFriend friend in fbAppFriends)
            {
                if (friend.id == inId)
                {
                    return friend;
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Invite Facebook Friends
    /// </summary>
    public void FBInvite()
    {
        // The app_non_users filter sends the request only to friends who are not using the app
        // yet.
        FB.AppRequest("Join Me!", null, "app_non_users", null, null, "", "Zombie Killer Squad!");
    }

    /// <summary>
    /// Gets the scores for our friends
    /// </summary>
    public void FBScores()
    {
        // The reply arrives in FBScoresCallback, which rebuilds fbAppFriends and raises
        // onFBScores.
        FB.API("/" + FB.AppId + "/scores", Facebook.HttpMethod.GET, FBScoresCallback);
    }

    private void SetFBInit()
    {
    }

    void OnHideUnity(bool isGameShown)
    {
        // A timeScale of 0 freezes time-based updates while Facebook UI is shown; 1 restores
        // normal speed once the game has focus again.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Callback after calling FB.Login
    /// </summary>
    private void FBLoginCallback(FBResult result)
    {
        // Success is judged from FB.IsLoggedIn rather than from the result, so a cancelled dialog
        // also lands in the error branch and resets the state to kLoggedOut.
        if (FB.IsLoggedIn)
        {
            // FB Success link to Parse
            if (!ParseFacebookUtils.IsLinked(ParseUser.CurrentUser))
            {
                // Linking runs only when the Parse user isn't linked yet. On success its coroutine
                // posts the high score and merges the server data.
                StartCoroutine(ParseFBLink());
            }

            // The name and picture requests run in parallel, and whichever callback finishes
            // second sets kLoggedIn.
            FB.API("/me?fields=id,first_name", Facebook.HttpMethod.GET, FBMeCallback);

            FB.API(Util.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, FBPictureCallback);
        }
        else
        {
            UiManager.AddAlert("Login Error", "Failed to login to Facebook.", new string[] { "OK" });
            fbLoginState = FBLoginState.kLoggedOut;
            if (onFBLogin != null)
            {
                onFBLogin(fbLoginState);
            }
        }
    }

    private IEnumerator ParseFBLink()
    {
        // The task is polled once per frame, so the code after the loop runs inside the coroutine
        // on Unity's main thread, where the Facebook and Unity calls below are allowed.
        System.Threading.Tasks.Task t = ParseFacebookUtils.LinkAsync(ParseUser.CurrentUser, FB.UserId, FB.AccessToken, System.DateTime.Now);
        while (!t.IsCompleted)
        {
            yield return null;
        }
		// A failed or cancelled link reports nothing and fires no event. On success the overall
		// high score, GetHighScore(-1), is posted with its reply ignored, server data is merged in
		// and onFBLink fires.
		if (!t.IsFaulted && !t.IsCanceled)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            query["score"] = GetHighScore(-1).ToString();
            FB.API("/me/scores", Facebook.HttpMethod.POST, delegate(FBResult r) { }, query);

            ParseRestore();
            if (onFBLink != null)
            {
                onFBLink();
            }
        }
    }

    IEnumerator ParseFBUnlink()
    {
        // Polled per frame like ParseFBLink. Only the failure case shows an alert to the player.
        System.Threading.Tasks.Task t = ParseFacebookUtils.UnlinkAsync(ParseUser.CurrentUser);
        while (!t.IsCompleted)
        {
            yield return null;
        }

        if (t.IsFaulted || t.IsCanceled)
        {
            UiManager.AddAlert("Login Error", "Failed to Unlink Parse user from Facebook", new string[] { "OK" });
        }
        else
        {
            Debug.Log("Unlink Succesful");
        }
    }

    private void FBPictureCallback(FBResult result)
    {
        // An error sends the same request again from inside this callback, so it repeats until a
        // reply without an error arrives.
        if (result.Error != null)
        {
            FB.API(Util.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, FBPictureCallback);
            return;
        }
        fbPicTexture = result.Texture;

        // kLoggedIn is announced here only if the username has already arrived; otherwise
        // FBMeCallback announces it.
        if (fbUsername != string.Empty)
        {
            fbLoginState = FBLoginState.kLoggedIn;
            if (onFBLogin != null)
            {
                onFBLogin(fbLoginState);
            }
        }
    }

    private void FBMeCallback(FBResult result)
    {
        if (result.Error != null)
        {
            // Retries use the shorter field list, the same one FBLoginCallback sends.
            FB.API("/me?fields=id,first_name", Facebook.HttpMethod.GET, FBMeCallback);
            return;
        }
        var dict = Util.DeserializeJSONProfile(result.Text);
        fbUsername = dict["first_name"];
        if (fbPicTexture != null)
        {
            fbLoginState = FBLoginState.kLoggedIn;
            if (onFBLogin != null)
            {
                onFBLogin(fbLoginState);
            }
        }
    }

    private void FBScoresCallback(FBResult result)
    {
        if (result.Error != null)
        {
            FB.API("/" + FB.AppId + "/scores", Facebook.HttpMethod.GET, FBScoresCallback);
            return;
        }
        // Each entry must hold a user object with id and name plus a score. The casts throw if the
        // reply has a different shape.
        List<object> scoresList = Util.DeserializeScores(result.Text);
        fbAppFriends = new List<FBFriend>();
        for (int i = 0; i < scoresList.Count; i++)
        {
            var dict = (Dictionary<string, object>)scoresList[i];
            var user = (Dictionary<string, object>)dict["user"];
            FBFriend friend = new FBFriend();
            friend.id = user["id"] as string;
            friend.name = user["name"] as string;
            friend.score = getScoreFromEntry(dict);
            fbAppFriends.Add(friend);
        }
        // The comparer sorts in descending order: for scores 300 and 150 it returns -1, so 300
        // comes first. Equal scores return 0, and List.Sort keeps no set order between them.
        fbAppFriends.Sort(delegate(FBFriend a, FBFriend b)
        {
            if (a.score > b.score)
            {
                return -1;
            }
            return a.score < b.score ? 1 : 0;
        });

        if (onFBScores != null)
        {
            onFBScores(fbAppFriends);
        }
    }

    /// <summary>
    /// Convert.ToInt32 accepts whatever numeric type the parser boxed, for example long or double,
    /// and rounds a double to the nearest integer.
    /// </summary>
    int getScoreFromEntry(object obj)
    {
        Dictionary<string, object> dict = (Dictionary<string, object>)obj;
        return Convert.ToInt32(dict["score"]);
    }
        
    void Update()
    {
        // Escape, which is also the Android back key in Unity, pauses the game and asks before
        // quitting. The handler is subscribed on each press, and OnAlertButtonClicked removes it
        // after the answer.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Time.timeScale = 0;
            AndroidBridge.onAlertButtonClicked += OnAlertButtonClicked;
            AndroidBridge.ShowAlert("Exit Game", "Do you really want to close the game?", "Yes", "No", string.Empty);
        }
    }

    void OnAlertButtonClicked(string button)
    {
        AndroidBridge.onAlertButtonClicked -= OnAlertButtonClicked;
        // Any answer other than Yes resumes the game at normal speed.
        if (button == "Yes")
        {
            Application.Quit();
        }
        else
        {
            Time.timeScale = 1;
        }
    }

	#endregion

    void OnApplicationQuit()
    {
        PlayerPrefsObscured.Save();
    }

    public void SaveFailedScores()
    {
        // Replays a run that ScoreCheckpoint saved but StopScoreCheckPoints never cleared. The
        // character is switched for a moment to the one stored at the start of the run, so each
        // Record call credits that character, and is then switched back. The gem part is also
        // added to gems and total gems and one game is counted. The alert shows only if some
        // record was beaten, and the keys are deleted at the end so the replay happens once.
        if (PlayerPrefsObscured.HasKey("errorScore"))
        {
			bool bNewScore = false;
			int currentCid = PlayerPrefsObscured.GetInt("characterId", 0);
            // SetCharacterId raises onCharacterId both here and when the old character is restored
            // after the three Record calls.
            SetCharacterId(PlayerPrefsObscured.GetInt("errorScoreCid", 0));
            if (RecordScore(PlayerPrefsObscured.GetInt("errorScore", 0)))
            {
                bNewScore = true;
            }
            if (RecordZombieScore(PlayerPrefsObscured.GetInt("errorZScore", 0)))
            {
                bNewScore = true;
            }
            if (RecordCoins(PlayerPrefsObscured.GetInt("errorCScore", 0)))
            {
                bNewScore = true;
            }
            SetCharacterId(currentCid);
            // With errorCScore 50 and 1200 gems, gems become 1250 and total gems grow by 50. Total
            // gems change only when a Parse user is logged in.
            SetGems(GetGems() + PlayerPrefsObscured.GetInt("errorCScore", 0));
            SetTotalGems(GetTotalGems() + PlayerPrefsObscured.GetInt("errorCScore", 0));
            SetTotalGames(GetTotalGames() + 1);
            if (bNewScore) 
			{
				AndroidBridge.ShowAlert("Last Score Saved", 
				                        "The game had an error but don't worry we saved your last score."
				                        , "Continue", string.Empty, string.Empty);
			}

            PlayerPrefsObscured.DeleteKey("errorScoreCid");
            PlayerPrefsObscured.DeleteKey("errorScore");
            PlayerPrefsObscured.DeleteKey("errorZScore");
            PlayerPrefsObscured.DeleteKey("errorCScore");
        }
    }

    public void ScoreCheckpoint()
    {
        // The score folds in gems and ten points per insect. Score 1000, 50 gems and 7 insects
        // store 1000 + 50 + 70 = 1120, with errorZScore 70 and errorCScore 50. Each checkpoint
        // overwrites the one before.
        PlayerPrefsObscured.SetInt("errorScore", GetGameStats().GetScore() + GetGameStats().GetGems() + GetGameStats().GetInsects() * 10);
        PlayerPrefsObscured.SetInt("errorZScore", GetGameStats().GetInsects() * 10);
        PlayerPrefsObscured.SetInt("errorCScore", GetGameStats().GetGems());
    }

    public void StartScoreCheckPoints()
    {
        // The character is saved once at the start of the run, so a replay credits the character
        // that played. InvokeRepeating and CancelInvoke find ScoreCheckpoint by its name, so
        // renaming that method breaks both without a compile error. The first checkpoint comes 3
        // seconds after this call.
        PlayerPrefsObscured.SetInt("errorScoreCid", GetCharacterId());
        InvokeRepeating("ScoreCheckpoint", 3.0f, 3.0f);
    }

    public void StopScoreCheckPoints()
    {
        // Removing the keys after cancelling marks the run as ended normally, so SaveFailedScores
        // finds nothing to replay.
        CancelInvoke("ScoreCheckpoint");
        PlayerPrefsObscured.DeleteKey("errorScoreCid");
        PlayerPrefsObscured.DeleteKey("errorScore");
        PlayerPrefsObscured.DeleteKey("errorZScore");
        PlayerPrefsObscured.DeleteKey("errorCScore");
    }

    public bool HasPersistentKey(string inName)
    {
        return PlayerPrefsObscured.HasKey(inName);
    }

    public void SetPersistentInt(string inName, int inValue)
    {
        PlayerPrefsObscured.SetInt(inName, inValue);
    }

    public void SetPersistentString(string inName, string inValue)
    {
        PlayerPrefsObscured.SetString(inName, inValue);
    }

    /// <summary>
    /// A missing key reads as 0 here and as an empty string in GetPersistentString.
    /// </summary>
    public int GetPersistentInt(string inName)
    {
        return PlayerPrefsObscured.GetInt(inName, 0);
    }

    public string GetPersistentString(string inName)
    {
        return PlayerPrefsObscured.GetString(inName, String.Empty);
    }
    
    public void DeleteUserAndExit()
    {
        // Local data in both obscured and plain prefs is cleared first. The coroutine is started
        // by its name as a string, so renaming DeletAndQuit breaks it without a compile error.
        PlayerPrefsObscured.DeleteAll();
        PlayerPrefs.DeleteAll();
        StartCoroutine("DeletAndQuit");
    }

    IEnumerator DeletAndQuit()
    {
        if (ParseUser.CurrentUser != null)
        {
            System.Threading.Tasks.Task t = ParseUser.CurrentUser.DeleteAsync();
            while (!t.IsCompleted)
            {
                yield return null;
            }
        }
        // The current user is checked again after the delete task completes and before logging
        // out. The app quits whether or not the delete succeeded.
        if (ParseUser.CurrentUser != null)
        {
            ParseUser.LogOut();
        }
        Application.Quit();
    }

    /// <summary>
    /// Seeds the same starting values as a first launch, except for Weapon0's upgrade, which the
    /// Start call at the end sets to 4 along with the equipment defaults. When a Parse user is
    /// logged in, ParseSync also overwrites the server copy with these fresh values.
    /// </summary>
    public void ResetUser()
    {
        PlayerPrefsObscured.DeleteAll();
        PlayerPrefs.DeleteAll();
        SetLevel(1);
        SetGems(2000);
        SetItemCount("Grenade", 200);
        SetItemCount("Donkey", 3);
        SetItemCount("Character0", 1);
        SetItemCount("Weapon0", 1);
        ParseSync();
        Start();
    }

    /// <summary>
    /// Called at launch of the game, we initialize any persistent data here.
    /// All data is to be stored in PlayerPrefs
    /// </summary>
    void InitPersistentData()
    {
        // A conversion that runs once per device. A 'dogs' value other than -1 becomes the gem
        // count, so 35 dogs give 35 gems. 'cash' is copied to the current cash key through SetCash
        // and Weapon0 gets upgrade 4. 'dogs' is then set to -1 so that later launches skip this
        // block.
        if (HasPersistentKey("dogs") && GetPersistentInt("dogs") != -1)
        {
            // Support for converting dogs to gems
            Debug.Log("Inside haspersistentKey dogs check");
            SetItemUpgrade("Weapon0", 4); // all new shotguns
            SetCash(GetPersistentInt("cash"));
            SetGems(GetPersistentInt("dogs"));
            SetPersistentInt("dogs", -1);
        }
        // No 'coins' key means no gem count was ever stored, which is treated as a first launch.
        // It seeds level 1, 2000 gems, 200 grenades, 3 donkeys and Weapon0 at upgrade 1.
        if (!HasPersistentKey("coins"))
        {
            SetLevel(1);
            SetGems(2000);
            SetItemCount("Grenade", 200);
            SetItemCount("Donkey", 3);
            SetItemUpgrade("Weapon0", 1);
        }
        // The first character and the first weapon are set back to a count of one on every launch.
        SetItemCount("Character0", 1);
        SetItemCount("Weapon0", 1);
    }

    /// <summary>
    /// Create a new anonymous user
    /// </summary>
    void ParseSignup()
    {
        StartCoroutine(_ParseSignup());
    }
    IEnumerator _ParseSignup()
    {
        // The device id doubles as username and password, so the login below and later calls to
        // _ParseLogin can sign in without stored credentials.
        ParseUser user = new ParseUser() { Username = sDeviceID, Password = sDeviceID, Email = sDeviceID + "@players.example" };
        if (sInstance.parseInstallationObjectId != String.Empty)
        {
            // The Parse installation is linked only when an installation object id is known.
            user["installation"] = ParseObject.CreateWithoutData("_Installation", sInstance.parseInstallationObjectId);

        }

        if (Application.isEditor)
        {
            user["device"] = "editor";
        }
        else
        {
			user["device"] = "android";
        }
		
        // The signup result isn't checked; only the outcome of the login below decides whether the
        // rest runs.
        Task t = user.SignUpAsync();
        while (!t.IsCompleted)
        {
            yield return null;
        }
        t = ParseUser.LogInAsync(sDeviceID, sDeviceID);
        while (!t.IsCompleted)
        {
            yield return null;
        }
        if (t.IsFaulted || t.IsCanceled)
        {
            Debug.Log("Failed to Login Create new Parse User");
        }
        else
        {
            // Without a 'dogs' key the server values are merged in through ParseRestore, which
            // also syncs. With one, the local values are pushed up instead.
            if (!HasPersistentKey("dogs"))
            {
                Debug.Log("Calling Parse Restore");
                ParseRestore();
            }
            else
            {
                ParseSync();
            }
            string id;
            // A facebookId field on the Parse user makes this call FBLogin.
            if (ParseUser.CurrentUser.TryGetValue("facebookId", out id))
            {
                FBLogin();
            }
        }
    }

    /// <summary>
    /// Copies local values onto the current Parse user and saves it in the background. Without a
    /// current user it starts login instead, which syncs once it succeeds. Upgrade field names swap
    /// spaces in the item name for underscores, while count and purchasable fields use the name
    /// unchanged; ParseRestore reads the fields with the same rule.
    /// </summary>
    public void ParseSync()
    {
        if (ParseUser.CurrentUser != null)
        {
            ParseUser.CurrentUser["highScore"] = GetPersistentInt("highScore");
			// Five per-character keys, highScore0 to highScore4, cover the ids GetCharacterId
			// allows.
			for (int i= 0; i < 5; i++)
			{
            	ParseUser.CurrentUser["highScore" + i] = GetPersistentInt("highScore" + i);
			}
			ParseUser.CurrentUser["zombieHighScore"] = GetPersistentInt("zombieHighScore");
            ParseUser.CurrentUser["coins"] = GetGems();
            ParseUser.CurrentUser["bones"] = GetCash();
            // The category sets which fields are written: weapons get upgrade, count and
            // purchasable; upgrades get only the upgrade level; every other item gets only its
            // count.
            foreach (Item item in ItemManager.sInstance.items)
            {
                if (item.category == Item.Category.kWeapon)
                {
                    ParseUser.CurrentUser["itemUpgrade_" + item.name.Replace(" ", "_")] = GetItemUpgrade(item.name);
                    ParseUser.CurrentUser["itemCount_" + item.name] = GetItemCount(item.name);
                    ParseUser.CurrentUser["canPurchase_" + item.name] = GetItemPurchasable(item.name);
                }
                else if (item.category == Item.Category.kUpgrade)
                {
                    ParseUser.CurrentUser["itemUpgrade_" + item.name.Replace(" ", "_")] = GetItemUpgrade(item.name);
                }
                else
                {
                    ParseUser.CurrentUser["itemCount_" + item.name] = GetItemCount(item.name);
                }
            }

            if (Application.isEditor)
            {
                ParseUser.CurrentUser["device"] = "editor";
            }
            else
            {
				ParseUser.CurrentUser["device"] = "android";
            }
            ParseUser.CurrentUser["level"] = GetLevel();

            // The continuation may run off Unity's main thread, and here it only writes to the
            // log.
            ParseUser.CurrentUser.SaveAsync().ContinueWith(t =>
            {
                if (t.IsCanceled)
                {
                    Debug.Log("The save was cancelled");
                }
                else if (t.IsFaulted)
                {
                    Debug.Log("Save was faulted " + t.Exception);
                }
                else
                {
                    Debug.Log("Save was succesful");
                }
            });
        }
        else
        {
            ParseLogin();
        }
    }
    
    public void ParseRestore(bool inIsExact = false)
    {
        // Without a current user this starts login instead, the same fallback ParseSync uses.
        if (ParseUser.CurrentUser != null)
        {
            // syncEver records that this device has merged server data at least once. _ParseLogin
            // treats its absence as a request for an exact restore.
            SetPersistentInt("syncEver", 1);

            int val;
            if (ParseUser.CurrentUser.TryGetValue("highScore", out val))
            {
                // Merge rule, repeated for every field below: with a local value of 500 and a
                // server value of 800, 800 is stored. With a server value of 300, 500 stays unless
                // inIsExact is true, which stores 300.
                if (inIsExact || val > GetPersistentInt("highScore"))
                {
                    SetPersistentInt("highScore", val);
                }
            }
			for (int i= 0; i < 5; i++)
			{
	            if (ParseUser.CurrentUser.TryGetValue("highScore" + i, out val))
	            {
	                if (inIsExact || val > GetPersistentInt("highScore" + i))
	                {
	                    SetPersistentInt("highScore" + i, val);
	                }
	            }
			}
            if (ParseUser.CurrentUser.TryGetValue("zombieHighScore", out val))
            {
                if (inIsExact || val > GetPersistentInt("zombieHighScore"))
                {
                    SetPersistentInt("zombieHighScore", val);
                }
            }
            if (ParseUser.CurrentUser.TryGetValue("coins", out val))
            {
                if (inIsExact || val > GetGems())
                {
                    SetGems(val);
                }
            }
            if (ParseUser.CurrentUser.TryGetValue("bones", out val))
            {
                if (inIsExact || val > GetCash())
                {
                    SetCash(val);
                }
            }
            // The categories mirror ParseSync, so each field read here is one that sync writes.
            foreach (Item item in ItemManager.sInstance.items)
            {
                if (item.category == Item.Category.kWeapon)
                {
                    if (ParseUser.CurrentUser.TryGetValue("itemUpgrade_" + item.name.Replace(" ", "_"), out val))
                    {
                        if (inIsExact || val > GetItemUpgrade(item.name))
                        {
                            SetItemUpgrade(item.name, val);
                        }
                    }
                    if (ParseUser.CurrentUser.TryGetValue("canPurchase_" + item.name, out val))
                    {
                        if (inIsExact || val > GetItemPurchasable(item.name))
                        {
                            SetItemPurchasable(item.name, val);
                        }
                    }
                    if (ParseUser.CurrentUser.TryGetValue("itemCount_" + item.name, out val))
                    {
                        if (inIsExact || val > GetItemCount(item.name))
                        {
                            SetItemCount(item.name, val);
                        }
                    }
                }
                else if (item.category == Item.Category.kUpgrade)
                {
                    if (ParseUser.CurrentUser.TryGetValue("itemUpgrade_" + item.name.Replace(" ", "_"), out val))
                    {
                        if (inIsExact || val > GetItemUpgrade(item.name))
                        {
                            SetItemUpgrade(item.name, val);
                        }
                    }
                }
                else
                {
                    if (ParseUser.CurrentUser.TryGetValue("itemCount_" + item.name, out val))
                    {
                        if (inIsExact || val > GetItemCount(item.name))
                        {
                            SetItemCount(item.name, val);
                        }
                    }
                }
            }
            if (ParseUser.CurrentUser.TryGetValue("level", out val))
            {
                // && binds tighter than ||, so this reads inIsExact || (val > 0 && val > level).
                // An exact restore takes any value; otherwise only a higher positive level is
                // taken.
                if (inIsExact || val > 0 && val > GetLevel())
                {
                    SetLevel(val);
                    if (Achievement.sInstance)
                    {
                        // The rank set follows the new level at index level - 1, so level 3 picks
                        // entry 2.
                        mRankAchievement = Achievement.sInstance.badgeSystemAchievements[GetLevel() - 1];
                    }
                }
            }
            // Pushing the merged values back leaves the server holding the larger value of each
            // pair as well.
            ParseSync();
        }
        else
        {
            ParseLogin();
        }
    }

	/// <summary>
	/// Allow user to login and Automatically create one if doesn't already exist.
	/// Obtain High Scores from new device from Parse
	/// </summary>
	public void ParseLogin()
	{
		StartCoroutine(_ParseLogin());	
	}
	/// <summary>
	/// Picks one of three paths: refresh a cached Parse user, log in with the device id, or do
	/// nothing when there is no network. Each successful path ends by restoring or syncing and by
	/// resuming Facebook if the account has a facebookId.
	/// </summary>
	public IEnumerator _ParseLogin()
	{
		bool isRestore = false;
		bool isExactRestore = false;


		// Set before any login or signup uses it; _ParseSignup relies on it as well.
		sDeviceID = SystemInfo.deviceUniqueIdentifier;
		if (ParseUser.CurrentUser != null)
		{
			// A cached user is refreshed from the server first. A failed fetch only logs, and the
			// code below carries on with the cached copy.
			Task<ParseUser> t = ParseExtensions.FetchAsync<ParseUser>(ParseUser.CurrentUser);
			while (!t.IsCompleted)
			{
				yield return null;
			}
			if (!t.IsFaulted && !t.IsCanceled)
			{
				// A successful fetch always merges server values in and reads the server's
				// isRestore flag.
				ParseUser.CurrentUser.TryGetValue("isRestore", out isRestore);
				ParseRestore();
			}
			else if (t.IsFaulted || t.IsCanceled)
			{
				Debug.Log("FetchAsync faulted " + t.Exception);
			}
			// When the isRestore flag is set, another upward merge runs and the flag is cleared
			// and saved. Otherwise pending checkpoint scores are replayed and the local values are
			// pushed.
			if (isRestore)
			{
				ParseRestore();
				ParseUser.CurrentUser["isRestore"] = false;
				ParseUser.CurrentUser.SaveAsync();
			}
			else
			{
				SaveFailedScores();
				ParseSync();
			}
			string id;
			if (ParseUser.CurrentUser.TryGetValue("facebookId", out id))
			{
				FBLogin();
			}
		}
		else if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			Task<ParseUser> t = ParseUser.LogInAsync(sDeviceID, sDeviceID);
			while (!t.IsCompleted)
			{
				yield return null;
			}
			if (t.IsFaulted || t.IsCanceled)
			{
				Debug.Log("Parse Login Failed");
				// Any login failure falls back to signup, which tries a login of its own
				// afterwards.
				ParseSignup();
			}
			else
			{
				// A device that has never synced takes the server values exactly, even when they
				// are lower. After that, only the server's isRestore flag triggers a restore, and
				// that one merges upward.
				if (!HasPersistentKey("syncEver"))
				{
					isRestore = true;
					isExactRestore = true;
				}
				else
				{
					ParseUser.CurrentUser.TryGetValue("isRestore", out isRestore);
				}
				if (isRestore)
				{
					ParseRestore(isExactRestore);
					ParseUser.CurrentUser["isRestore"] = false;
					ParseUser.CurrentUser.SaveAsync();
				}
				else
				{
					SaveFailedScores();
					ParseSync();
				}
				string id;
				if (ParseUser.CurrentUser.TryGetValue("facebookId", out id))
				{
					FBLogin();
				}
			}
		}
	}
	
    void Start()
    {
        // Missing equipment keys get defaults: character 0 and weapon 0, with -1 meaning nothing
        // worn for head, torso and legs.
        if (!PlayerPrefsObscured.HasKey("characterId"))
        {
            SetCharacterId(0);
        }
        if (!PlayerPrefsObscured.HasKey("weaponId"))
        {
            SetWeaponId(0);
            SetItemUpgrade("Weapon0", 4);
        }
        // An equipped item whose count has dropped below 1 is unequipped. Weapon 0 is exempt, so
        // with weapon 3 equipped and a Weapon3 count of 0 the id goes back to 0.
        if (GetWeaponId() > 0 && GetItemCount("Weapon" + GetWeaponId()) < 1)
        {
            SetWeaponId(0);
        }
        if (!PlayerPrefsObscured.HasKey("headId"))
        {
            SetHeadId(-1);
        }
        if (GetHeadId() >= 0 && GetItemCount("Head" + GetHeadId()) < 1)
        {
            SetHeadId(-1);
        }
        if (!PlayerPrefsObscured.HasKey("torsoId"))
        {
            SetTorsoId(-1);
        }
        if (GetTorsoId() >= 0 && GetItemCount("Torso" + GetTorsoId()) < 1)
        {
            SetTorsoId(-1);
        }
        if (!PlayerPrefsObscured.HasKey("legsId"))
        {
            SetLegsId(-1);
        }
        if (GetLegsId() >= 0 && GetItemCount("Legs" + GetLegsId()) < 1)
        {
            SetLegsId(-1);
        }

        // GetLevel reads 0 when nothing is stored. Raising it to 1 keeps
        // badgeSystemAchievements[GetLevel() - 1] below from indexing -1.
        if (GetLevel() == 0)
        {
            SetLevel(1);
        }

        // Only the Weapon1 flag is checked: if it was never written, Weapon1 to Weapon6 all start
        // as not purchasable.
        if (!PlayerPrefsObscured.HasKey("itemPurchasable_Weapon1"))
        {
            SetItemPurchasable("Weapon1", 0);
            SetItemPurchasable("Weapon2", 0);
            SetItemPurchasable("Weapon3", 0);
            SetItemPurchasable("Weapon4", 0);
            SetItemPurchasable("Weapon5", 0);
            SetItemPurchasable("Weapon6", 0);
        }
        // Runs only while Achievement.sInstance exists. Level 3 opens Weapon1 to Weapon3, level 10
        // opens Weapon4 and Weapon5, and level 16 opens Weapon6; flags are only ever raised to 1
        // here.
        if (Achievement.sInstance)
        {
            mRankAchievement = Achievement.sInstance.badgeSystemAchievements[GetLevel() - 1];

            // Unlock weapons by ranking up/backup plan
            if (GetLevel() >= 3)
            {
                SetItemPurchasable("Weapon1", 1);
                SetItemPurchasable("Weapon2", 1);
                SetItemPurchasable("Weapon3", 1);
            }
            if (GetLevel() >= 10)
            {
                SetItemPurchasable("Weapon4", 1);
                SetItemPurchasable("Weapon5", 1);
            }
            if (GetLevel() >= 16)
            {
                SetItemPurchasable("Weapon6", 1);
            }
            // Owning at least one copy of a weapon also makes it purchasable, whatever the level.
            if (GetItemCount("Weapon1") >= 1)
            {
                SetItemPurchasable("Weapon1", 1);
            }
            if (GetItemCount("Weapon2") >= 1)
            {
                SetItemPurchasable("Weapon2", 1);
            }
            if (GetItemCount("Weapon3") >= 1)
            {
                SetItemPurchasable("Weapon3", 1);
            }
            if (GetItemCount("Weapon4") >= 1)
            {
                SetItemPurchasable("Weapon4", 1);
            }
            if (GetItemCount("Weapon5") >= 1)
            {
                SetItemPurchasable("Weapon5", 1);
            }
            if (GetItemCount("Weapon6") >= 1)
            {
                SetItemPurchasable("Weapon6", 1);
            }

        }

        // Backup
        if (GetItemUpgrade("Weapon0") != 4)
        {
            // Weapon0's upgrade is forced to 4 on every start.
            SetItemUpgrade("Weapon0", 4);
        }

        PlayGameServices.enableDebugLog(true);
        // position the toasts near the top of the screen
        PlayGameServices.setWelcomeBackToastSettings(GPGToastPlacement.Top, -50);
        PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, -50);
        // Both the success and the failure event go to OnSignInSucceeded, which checks isSignedIn
        // itself, so one handler covers either outcome.
        GPGManager.authenticationSucceededEvent += OnSignInSucceeded;
        GPGManager.authenticationFailedEvent += OnSignInSucceeded;
        PlayGameServices.authenticate();
    }

    void OnSignInSucceeded(string param)
    {
        // Both subscriptions are dropped on the first callback, so the handler runs once for each
        // Start.
        GPGManager.authenticationSucceededEvent -= OnSignInSucceeded;
        GPGManager.authenticationFailedEvent -= OnSignInSucceeded;
        if (PlayGameServices.isSignedIn())
        {
            // submit all scores for this player to the server
            PlayGameServices.submitScore(GetGooglePlayZombieLeaderboardId(), GetZombieHighScore());
            PlayGameServices.submitScore(GetGooglePlayCoinsLeaderboardId(), GetMostGems());
            PlayGameServices.submitScore(GetGooglePlayLeaderboardId(GetCharacterId()), GetHighScore(GetCharacterId()));
            PlayGameServices.submitScore(GetGooglePlayLeaderboardId(-1), GetHighScore(-1));

            // unlock any achievements the player has already earned offline
            string[] ids = GetPersistentString("achievements").Split(',');
            foreach (string entry in ids)
            {
                for (int i = 0; i < kAchievementIds.Length; i++)
                {
                    if (kAchievementIds[i] == entry)
                    {
                        PlayGameServices.unlockAchievement(kAchievementGoogleIds[i], true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records high score
    /// </summary>
    /// <param name="inScore"></param>
    /// <returns>True if this score is a record.</returns>
    public bool RecordScore(int inScore)
    {
        // Two records are checked: the current character's and the overall one stored under
        // highScore. A score of 900 against bests of 800 and 1000 sets only the character record
        // and still returns true.
        bool bRecord = false;
        if (inScore > GetHighScore(GetCharacterId()))
        {
            bRecord = true;
            SetHighScore(GetCharacterId(), inScore);
        }
        if (inScore > GetHighScore(-1))
        {
            bRecord = true;

            SetHighScore(-1, inScore);
            if (FB.IsLoggedIn)
            {
				// The 'Share on Facebook' label must match the string OnGuiAlertClick compares, or
				// the share never happens.
				UiManager.AddAlert(string.Empty, "New High Score", new string[2] { "Share on Facebook", "No Thanks" });
                Dictionary<string, string> query = new Dictionary<string, string>();
                query["score"] = GetHighScore(-1).ToString();
                FB.API("/me/scores", Facebook.HttpMethod.POST, 
                    delegate(FBResult r) { FbDebug.Log("Result: " + r.Text); }, query);
            }
        }

        // submit the high scores to the leaderboards
        if (PlayGameServices.isSignedIn())
        {
            // Both leaderboards get the stored bests on each call, whether or not a record was
            // set.
            PlayGameServices.submitScore(GetGooglePlayLeaderboardId(GetCharacterId()), GetHighScore(GetCharacterId()));
            PlayGameServices.submitScore(GetGooglePlayLeaderboardId(-1), GetHighScore(-1));
        }
        return bRecord;
    }

    void OnGuiAlertClick(string inButtonName)
    {
        // The button text is compared, so it must stay in step with the label RecordScore passes
        // to UiManager.AddAlert; any other button does nothing here.
        if (inButtonName == "Share on Facebook")
        {
            Dictionary<string, string[]> properties = new Dictionary<string, string[]>();

            string linkAndroid = "https://itunes.apple.com/app/idYOUR_APP_ID";
            linkAndroid = "http://play.google.com/store/apps/details?id=com.obnotia.zks_google";

            // The post quotes the overall best, GetHighScore(-1), which RecordScore has just
            // updated.
            FB.Feed(string.Empty, linkAndroid, "I got a New High Score of " + GetHighScore(-1) + " on Zombie Killer Squad!",
                "ZKS is an endless runner mobile Zombie", "Download Zombie Killer Squad now", "http://assets.example/zks600x600.png",
                string.Empty, string.Empty, string.Empty, string.Empty, properties);
        }
    }

    /// <summary>
    /// Records zombie high score
    /// </summary>
    /// <param name="inScore"></param>
    /// <returns>True if this score is a record.</returns>
    public bool RecordZombieScore(int inScore)
    {
        bool bRecord = false;

        // Same pattern as RecordScore, with a single record to check.
        if (inScore > GetZombieHighScore())
        {
            bRecord = true;

            SetZombieHighScore(inScore);
        }

        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.submitScore(GetGooglePlayZombieLeaderboardId(), GetZombieHighScore());
        }


        return bRecord;
    }

    /// <summary>
    /// Records most gems high score
    /// </summary>
    /// <param name="inScore"></param>
    /// <returns>True if this score is a record.</returns>
    public bool RecordCoins(int inScore)
    {
        bool bRecord = false;

        // mostGems lives on the Parse user. Without a current user GetMostGems reads 0 and
        // SetMostGems writes nothing, so every positive score counts as a record.
        if (inScore > GetMostGems())
        {
            bRecord = true;

            SetMostGems(inScore);
        }

        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.submitScore(GetGooglePlayCoinsLeaderboardId(), GetMostGems());
        }


        return bRecord;
    }

    public static string GetGooglePlayLeaderboardId(int id)
    {
        string[] leaderboardId = {
                                     "LEADERBOARD_ID_ANY", //	Most Distance (Giveaway) KEEP
				                     "LEADERBOARD_ID_0", //	Brian
				                     "LEADERBOARD_ID_1", //	Roach
				                     "LEADERBOARD_ID_2", //	Maggie
				                     "LEADERBOARD_ID_3", //	Old Man
		                             "LEADERBOARD_ID_4" //	Skinny Jean
			                     };
        // The index is id + 1, so -1 (any character) maps to the first entry and character 0 to
        // the second. Ids outside -1 to 4 throw IndexOutOfRangeException.
        return leaderboardId[id + 1];
    }
    public static string GetGooglePlayZombieLeaderboardId() {
        return "LEADERBOARD_ID_ZOMBIES"; //	Most Zombies
    }
    public static string GetGooglePlayCoinsLeaderboardId()
    {
        return "LEADERBOARD_ID_COINS"; //	Most Coins
    }

    /// <summary>
    /// Gets whether a specific item can be purchased.
    /// </summary>
    /// <param name="inName"></param>
    /// <returns></returns>
    public int GetItemPurchasable(string inName)
    {
        // Owning at least one overrides the stored flag, so an owned item reads 1 even when its
        // flag is 0.
        if (GetItemCount(inName) > 0)
        {
            return 1;
        }
        return GetPersistentInt("itemPurchasable_" + inName);
    }

    /// <summary>
    /// Get upgrade level for a specific item.
    /// </summary>
    /// <param name="inName"></param>
    /// <returns></returns>
    public int GetItemUpgrade(string inName)
    {
        // Stored under the raw item name, unlike the Parse field, which swaps spaces for
        // underscores.
        return GetPersistentInt("itemUpgrade_" + inName);
    }

    /// <summary>
    /// Gets how much a type of item we have.
    /// </summary>
    /// <param name="inName">The name of the item, Grenade, Weapon0, etc</param>
    public int GetItemCount(string inName)
    {
        return GetPersistentInt("itemCount_" + inName);
    }

    /// <summary>
    /// Gets current weapon id the player has equiped.
    /// </summary>
    public int GetWeaponId()
    {
        return PlayerPrefsObscured.GetInt("weaponId", 0);
    }
    
    /// <summary>
    /// Gets current character that the user has selected. Characters should be unlockable.
    /// </summary>
    public int GetCharacterId()
    {
        // Ids of kMaxCharacters (5) or more are reset to 0 and saved, which also raises
        // onCharacterId. A missing key reads as 0.
        int id = PlayerPrefsObscured.GetInt("characterId", 0);
        if (id >= kMaxCharacters)
        {
            id = 0;
            SetCharacterId(0);
        }
        return id;
    }

    /// <summary>
    /// Get hat of player
    /// </summary>
    public int GetHeadId()
    {
        // A missing key reads 0 here, but Start writes -1 for a missing head, torso or legs key,
        // so after Start an empty slot reads -1.
        return PlayerPrefsObscured.GetInt("headId", 0);
    }

    /// <summary>
    /// Get torso upgrade 
    /// </summary>
    public int GetTorsoId()
    {
        return PlayerPrefsObscured.GetInt("torsoId", 0);
    }

    /// <summary>
    /// Get Leg upgrade id
    /// </summary>
    public int GetLegsId()
    {
        return PlayerPrefsObscured.GetInt("legsId", 0);
    }

    /// <summary>
    /// Gets level of user.
    /// </summary>
    public int GetLevel()
    {
        return GetPersistentInt("level");
    }

    /// <summary>
    /// Gets gems in the gem pouch
    /// </summary>
    public int GetGems()
    {
        // Gems are stored under the key 'coins' and cash under 'bones'; ParseSync and ParseRestore
        // use the same names for the server fields.
        return GetPersistentInt("coins");
    }

    /// <summary>
    /// Gets cash in the wallet
    /// </summary>
    public int GetCash()
    {
        return GetPersistentInt("bones");
    }

    /// <summary>
    /// Gets a high score for a particular character.
    /// </summary>
    /// <param name="inCharacterId">Character to get highscore for. -1 to get leaderboard for any character</param>
    /// <returns></returns>
    public int GetHighScore(int inCharacterId)
    {
        // Character -1 maps to the key 'highScore' and character 2 to 'highScore2'.
        string id = (inCharacterId == -1) ? string.Empty : inCharacterId.ToString();
        return GetPersistentInt("highScore" + id);
    }

    /// <summary>
    /// Gets the zombie high score.
    /// </summary>
    /// <returns></returns>
    public int GetZombieHighScore()
    {
        return GetPersistentInt("zombieHighScore");
    }

    /// <summary>
    /// Gets longest distance user ran
    /// </summary>
    /// <returns></returns>
    public float GetLongestDistance()
    {
        // This and the stats below are read from the current Parse user rather than from local
        // prefs, so they read 0 while no user is logged in.
        return GetParseUserFloat("longestDistance");
    }

    /// <summary>
    /// Gets the most gems the user ever earned.
    /// </summary>
    /// <returns></returns>
    public int GetMostGems()
    {
        return GetParseUserInt("mostGems");
    }

    /// <summary>
    /// Total amount of runs made.
    /// </summary>
    /// <returns></returns>
    public int GetTotalGames()
    {
        return GetParseUserInt("totalGames");
    }

    /// <summary>
    /// Gets total distance for achievement.
    /// </summary>
    /// <returns></returns>
    public float GetTotalDistance()
    {
        return GetParseUserFloat("totalDistance");
    }

    /* Rank/Achievement Stat */
    public float GetRankDistance() { return GetParseUserFloat("rankTotalDistance"); }
    /// <summary>
    /// The rank counters are zeroed by ClearRankValues and grow only through the rank Increment
    /// methods while their goal is open.
    /// </summary>
    public int GetRankGems() { return GetParseUserInt("rankTotalGems"); }
    public int GetRankAmmo() { return GetParseUserInt("rankTotalAmmo"); }
    public int GetRankKills() { return GetParseUserInt("rankTotalKills"); }
    public int GetRankAmmoPickup() { return GetParseUserInt("rankAmmoPickup"); }
    public int GetRankBoostPickup() { return GetParseUserInt("rankBoostPickups"); }
    public int GetRankBumpNGun() { return GetParseUserInt("rankBumpAndGun"); }
    public int GetRankBumpNRun() { return GetParseUserInt("rankBumpAndRun"); }
    public int GetRankJumps() { return GetParseUserInt("rankJumps"); }
    public float GetRankNoKillDistance() { return GetParseUserFloat("rankRunNoKills"); }
    public int GetRankMounts() { return GetParseUserInt("rankMounts"); }
    public int GetRankRolls() { return GetParseUserInt("rankRolls"); }
    public int GetRankZombieHeads() { return GetParseUserInt("rankZombieHeads"); }
    public float GetRankScore() { return GetParseUserInt("rankScore"); }

    public int GetRankBulls() { return GetParseUserInt("rankBulls"); }
    public int GetRankCrows() { return GetParseUserInt("rankCrows"); }
    public int GetRankGravityGems() { return GetParseUserInt("rankGravityGems"); }
    public int GetRankHexaCoins() { return GetParseUserInt("rankHexaCoins"); }
    public int GetRankClownZombieHeads() { return GetParseUserInt("rankClownZombieHeads"); }

    /* Totals/Stats */
    public int GetTotalKills() { return GetParseUserInt("totalKills"); }
    public int GetTotalGems() { return GetParseUserInt("totalGems"); }
    public int GetTotalMounts() { return GetParseUserInt("totalMounts"); }
    public int GetTotalAmmoUsed() { return GetParseUserInt("totalAmmo"); }
    public int GetTotalZombieHeads() { return GetParseUserInt("totalZombieHeads"); }
    public int GetTotalRolls() { return GetParseUserInt("totalRolls"); }
    public int GetTotalJumps() { return GetParseUserInt("totalJumps"); }
    public int GetTotalBoostsPickup() { return GetParseUserInt("totalBoostPickups"); }
    public int GetTotalBumpAndRun() { return GetParseUserInt("totalBumpAndRun"); }
    /// <summary>
    /// The key spelled with three l's matches the one IncrementRankDistance writes.
    /// </summary>
    public float GetTotalNoKillDistance() { return GetParseUserFloat("totalRunNoKillls"); }
    public int GetTotalBumpAndGun() { return GetParseUserInt("totalBumpAndGun"); }
    public int GetTotalAmmoPickups() { return GetParseUserInt("totalAmmoPickup"); }

    // Specific weapon kills
    public int GetCrossbowKills() { return GetParseUserInt("totalCrossbowKills"); }
    public int GetSniperKills() { return GetParseUserInt("totalSniperKills"); }
    /// <summary>
    /// Reads the field spelled totalShelbyKills, the one IncrementRankKills writes for weapon 3.
    /// </summary>
    public int GetShelblyKills() { return GetParseUserInt("totalShelbyKills"); }
    public int GetElLaserKills() { return GetParseUserInt("totalElLaserKills"); }
    public int GetNoobTubeKills() { return GetParseUserInt("totalNoobTubeKills"); }
    public int GetSpecificWeaponKills(string weaponId)
    {
        int killValue = 0;

        // Only Weapon4 and Weapon5 have a mapping; any other id returns 0.
        if (weaponId == "Weapon4")
        {
            killValue = GetElLaserKills();
        }
        else if (weaponId == "Weapon5")
        {
            killValue = GetNoobTubeKills();
        }

        return killValue;
    }
    /// <summary>
    /// Get GameStats object for current session.
    /// </summary>
    /// <returns></returns>
    public GameStats GetGameStats()
    {
        return mGameStats;
    }

    /// <summary>
    /// Resets stats for next run.
    /// </summary>
    public void ResetGameStats()
    {
        // Resets the same object in place instead of creating a new one.
        mGameStats.Reset();
    }
    /// <summary>
    /// Is the user currently being chased.
    /// </summary>
    /// <returns></returns>
    public bool GetIsChased()
    {
        return bIsChased;
    }

    /// <summary>
    /// Set character id
    /// </summary>
    public void SetCharacterId(int id)
    {
        // The value is stored before the event fires, so listeners that read it back get the new
        // id.
        PlayerPrefsObscured.SetInt("characterId", id);
        if (onCharacterId != null)
        {
            onCharacterId(id);
        }
    }
    public delegate void CharacterIdHandler(int id);
    public static event CharacterIdHandler onCharacterId;

    public void SetHeadId(int id)
    {
        PlayerPrefsObscured.SetInt("headId", id);
        if (onHeadId != null)
        {
            onHeadId(id);
        }
    }

    public void SetTorsoId(int id)
    {
        PlayerPrefsObscured.SetInt("torsoId", id);
        if (onTorsoId != null)
        {
            onTorsoId(id);
        }
    }

    public void SetLegsId(int id)
    {
        PlayerPrefsObscured.SetInt("legsId", id);
        if (onLegsId != null)
        {
            onLegsId(id);
        }
    }

    /// <summary>
    /// Set weapon id
    /// </summary>
    public void SetWeaponId(int id)
    {
        PlayerPrefsObscured.SetInt("weaponId", id);
        if (onWeaponId != null)
        {
            onWeaponId(id);
        }
    }

    /// <summary>
    /// Sets the level for the user.
    /// </summary>
    /// <param name="level"></param>
    public void SetLevel(int level)
    {
        // Unlike the equipment setters, this raises no event and doesn't refresh mRankAchievement;
        // Start and ParseRestore do that.
        SetPersistentInt("level", level);
    }

    /// <summary>
    /// Increments the level for the user.
    /// </summary>
    public void IncrementLevel()
    {
        SetPersistentInt("level", GetLevel() + 1);   
    }
    
    /// <summary>
    /// Sets the gems the user has
    /// </summary>
    /// <param name="gems"></param>
    public void SetGems(int gems)
    {
        // Listeners of onGemsChange receive the new total, not the difference.
        SetPersistentInt("coins", gems);
        if (onGemsChange != null)
        {
            onGemsChange(gems);
        }
    }
    public delegate void GemHandler(int gems);
    public static event GemHandler onGemsChange;

    /// <summary>
    /// Sets the is chased var. Should only be set through the zombie manager.
    /// </summary>
    public void SetIsChased(bool inValue)
    {
        // Every call with true counts a bump-and-run toward all-time stats, even outside a run.
        // The per-run chased count grows only while the run is active, and false just clears the
        // flag.
        bIsChased = inValue;
        if (inValue)
        {
            IncrementBumpAndRun();
        }
        if (inValue && GetGameStats().IsRunning())
        {
            GetGameStats().IncrementChasedCount();
        }
    }

    /* Rank & Achievement Stats */
    /// <summary>
    /// Increment the total gem collection of the user rank
    /// </summary>
    public void IncrementRankGems(int gems)
    {
        // Without Achievement.sInstance nothing is counted, not even the rank total.
        if(Achievement.sInstance == null)
        {
            return;
        }
        
        // Rank progress counts only while this rank's goal is unmet and spans several runs
        // (bIsMultiRun). With a goal of 500 and 480 stored, adding 30 gives 510, which marks the
        // goal achieved and lets LevelUpCheckNew decide on a level-up. Later calls skip the block
        // once bAchieved is set.
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kCrystals].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kCrystals].bIsMultiRun)
        {
            IncrementParseUserInt("rankTotalGems", gems);
            if (GetParseUserInt("rankTotalGems") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kCrystals].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kCrystals].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    /// <summary>
    /// Increment the total kill collection of the user rank and increment weapon kills based on id
    /// </summary>
    public void IncrementRankKills(int kills)
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // All-time kills are counted before the rank check. The weapon id picks the per-weapon
        // counter for ids 1 to 5, so kills with weapon 0 add only to the total.
        IncrementParseUserInt("totalKills", kills);
        switch (GetWeaponId())
        {
            case 1: IncrementParseUserInt("totalSniperKills", kills); break;
            case 2: IncrementParseUserInt("totalCrossbowKills", kills); break;
            case 3: IncrementParseUserInt("totalShelbyKills", kills); break;
            case 4: IncrementParseUserInt("totalElLaserKills", kills); break;
            case 5: IncrementParseUserInt("totalNoobTubeKills", kills); break;
            default: break;
        }

        // Same open-goal test as IncrementRankGems, using the insects goal.
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kInsects].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kInsects].bIsMultiRun)
        {
            IncrementParseUserInt("rankTotalKills", kills);
            if (GetParseUserInt("rankTotalKills") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kInsects].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kInsects].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    /// <summary>
    /// Increment the total distance traveled of the user rank
    /// </summary>
    public void IncrementRankDistance(float distance)
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // Distance counts as no-kill only while this run has no insect kills, so after the first
        // kill the rest of the run is left out.
        if(GetGameStats().GetInsects() == 0)
        {
            IncrementParseUserFloat("totalRunNoKillls", distance);
        }

        // The block runs if either the distance goal or the no-kill goal is still open, and both
        // thresholds are checked inside on each call.
        if ((!mRankAchievement.achievementInfos[(int)Achievement.Type.kDistance].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kDistance].bIsMultiRun)
            || (!mRankAchievement.achievementInfos[(int)Achievement.Type.kNoKillDistance].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kNoKillDistance].bIsMultiRun))
        {
            IncrementParseUserFloat("rankTotalDistance", distance);
            if (GetGameStats().GetInsects() == 0)
            {
                IncrementParseUserFloat("rankRunNoKills", distance);
            }
            
            if (GetParseUserFloat("rankTotalDistance") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kDistance].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kDistance].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }

            if (GetParseUserFloat("rankRunNoKills") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kNoKillDistance].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kNoKillDistance].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    /// <summary>
    /// Increment the total score collection of the user rank
    /// </summary>
    public void IncremenetRankScore(int score)
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kScore].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kScore].bIsMultiRun)
        {
            IncrementParseUserInt("rankScore", score);
            if (GetParseUserInt("rankScore") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kScore].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kScore].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    /// <summary>
    /// Increment the total ammo collection of the user rank
    /// </summary>
    public void IncremenetRankAmmo(int ammo)
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // All-time ammo grows on every call; only the rank counter depends on the goal being open.
        IncrementParseUserInt("totalAmmo", ammo);
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kAmmoUsed].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kAmmoUsed].bIsMultiRun)
        {
            IncrementParseUserInt("rankTotalAmmo", ammo);
            if (GetParseUserInt("rankTotalAmmo") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kAmmoUsed].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kAmmoUsed].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    public void IncremenetRankMount(int mount)
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // Same shape as IncremenetRankAmmo: the all-time mounts count first, then the rides goal.
        IncrementParseUserInt("totalMounts", mount);
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kRides].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kRides].bIsMultiRun)
        {
            IncrementParseUserInt("rankMounts", mount);
            if (GetParseUserInt("rankMounts") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kRides].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kRides].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    /* Game Stats Stats */
    public void IncremenetRankJumps()
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // Counts one jump per call, both all-time and toward the rank.
        IncrementParseUserInt("totalJumps", 1);
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kJumps].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kJumps].bIsMultiRun)
        {
            IncrementParseUserInt("rankJumps", 1);
            if (GetParseUserInt("rankJumps") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kJumps].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kJumps].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }
    public void IncremenetRankRolls()
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // Counts one roll per call, with the same open-goal test.
        IncrementParseUserInt("totalRolls", 1);
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kRolls].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kRolls].bIsMultiRun)
        {
            IncrementParseUserInt("rankRolls", 1);
            if (GetParseUserInt("rankRolls") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kRolls].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kRolls].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }
    public void IncrementRankAmmoPickup()
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // Counts one ammo pickup per call.
        IncrementParseUserInt("totalAmmoPickup", 1);
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kAmmoPickup].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kAmmoPickup].bIsMultiRun)
        {
            IncrementParseUserInt("rankAmmoPickup", 1);
            if (GetParseUserInt("rankAmmoPickup") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kAmmoPickup].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kAmmoPickup].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }
    public void IncrementRankZombieHeads()
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // Counts one zombie head per call.
        IncrementParseUserInt("totalZombieHeads", 1);
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kZombieHeads].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kZombieHeads].bIsMultiRun)
        {
            IncrementParseUserInt("rankZombieHeads", 1);
            if (GetParseUserInt("rankZombieHeads") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kZombieHeads].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kZombieHeads].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    public void IncrementBumpAndRun()
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // Called from SetIsChased for each chase that starts.
        IncrementParseUserInt("totalBumpAndRun", 1);
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kBumpAndRun].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kBumpAndRun].bIsMultiRun)
        {
            IncrementParseUserInt("rankBumpAndRun", 1);
            if (GetParseUserInt("rankBumpAndRun") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kBumpAndRun].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kBumpAndRun].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    public void IncremementBoosts()
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // Counts one boost pickup per call.
        IncrementParseUserInt("totalBoostPickups", 1);
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kBoosts].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kBoosts].bIsMultiRun)
        {
            IncrementParseUserInt("rankBoostPickups", 1);
            if (GetParseUserInt("rankBoostPickups") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kBoosts].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kBoosts].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    public void IncrementBulls()
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // Bulls, crows, gravity gems and hexa coins have no all-time counter here; only the rank
        // counter grows.
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kBulls].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kBulls].bIsMultiRun)
        {
            IncrementParseUserInt("rankBulls", 1);
            if (GetParseUserInt("rankBulls") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kBulls].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kBulls].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    public void IncremenetCrows()
    {
        // There is no Achievement.sInstance check here, so callers need mRankAchievement already
        // set.
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kCrows].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kCrows].bIsMultiRun)
        {
            IncrementParseUserInt("rankCrows", 1);
            if (GetParseUserInt("rankCrows") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kCrows].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kCrows].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    public void IncrementGravityGem()
    {
        // Same precondition as IncremenetCrows: mRankAchievement must already be set.
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kGravityGems].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kGravityGems].bIsMultiRun)
        {
            IncrementParseUserInt("rankGravityGems", 1);
            if (GetParseUserInt("rankGravityGems") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kGravityGems].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kGravityGems].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    public void IncrementHexaCoins()
    {
        // Same precondition as IncremenetCrows.
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kHexaCoins].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kHexaCoins].bIsMultiRun)
        {
            IncrementParseUserInt("rankHexaCoins", 1);
            if (GetParseUserInt("rankHexaCoins") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kHexaCoins].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kHexaCoins].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    public void IncremementBumpAndGun()
    {
        if (Achievement.sInstance == null)
        {
            return;
        }
        // The all-time count comes first, then the bump-and-gun goal.
        IncrementParseUserInt("totalBumpAndGun", 1);
        if (!mRankAchievement.achievementInfos[(int)Achievement.Type.kBumpAndGun].bAchieved && mRankAchievement.achievementInfos[(int)Achievement.Type.kBumpAndGun].bIsMultiRun)
        {
            IncrementParseUserInt("rankBumpAndGun", 1);
            if (GetParseUserInt("rankBumpAndGun") >= mRankAchievement.achievementInfos[(int)Achievement.Type.kBumpAndGun].amount)
            {
                mRankAchievement.achievementInfos[(int)Achievement.Type.kBumpAndGun].bAchieved = true;
                Achievement.sInstance.LevelUpCheckNew();
            }
        }
    }

    public void IncrementClownZombieHeads()
    {

    }
    /// <summary>
    /// Set the amount of cash the user has.
    /// </summary>
    /// <param name="cash"></param>
    public void SetCash(int cash)
    {
        // Stored under 'bones', and onCashChange listeners get the new total.
        SetPersistentInt("bones", cash);
        if (onCashChange != null)
        {
            onCashChange(cash);
        }
    }
    public delegate void CashHandler(int cash);
    public static event CashHandler onCashChange;

    /// <summary>
    /// Sets high score.
    /// </summary>
    /// <param name="inCharacterId">The characterId this highscore is for.</param>
    /// <param name="score"></param>
    public void SetHighScore(int inCharacterId, int score)
    {
        // Character -1 writes the overall key 'highScore'; 0 to 4 write highScore0 to highScore4.
        string id = (inCharacterId == -1) ? string.Empty : inCharacterId.ToString();
        SetPersistentInt("highScore" + id, score);
    }

    /// <summary>
    /// Sets the zombie high score.
    /// </summary>
    /// <param name="score"></param>
    public void SetZombieHighScore(int score)
    {
        SetPersistentInt("zombieHighScore", score);
    }

    public void SetTotalDistance(float val)
    {
        // This and the Parse-backed setters below change only the in-memory Parse user. The values
        // reach the server on the next ParseSync save, and nothing is written while no user is
        // logged in.
        SetParseUserFloat("totalDistance", val);
    }

    public void SetTotalGames(int val)
    {
        SetParseUserInt("totalGames", val);
    }

    public void SetMostGems(int val)
    {
        SetParseUserInt("mostGems", val);
    }

    public void SetLongestDistance(float val)
    {
        SetParseUserFloat("longestDistance", val);
    }

    public void SetTotalGems(int val)
    {
        SetParseUserInt("totalGems", val);
    }

    public void SetItemUpgrade(string name, int upgrade)
    {
        // Keyed by the raw item name, as GetItemUpgrade reads it.
        SetPersistentInt("itemUpgrade_" + name, upgrade);
    }

    /// <summary>
    /// Set item count for a particular item.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="val"></param>
    public void SetItemCount(string name, int val)
    {
        // onItemCount gets the item name and the new count after the value is stored.
        SetPersistentInt("itemCount_" + name, val);
        if (onItemCount != null)
        {
            onItemCount(name, val);
        }
    }

    public void SetItemPurchasable(string name, int val)
    {
        SetPersistentInt("itemPurchasable_" + name, val);
    }

    /// <summary>
    /// Unlocks an achievement.
    /// </summary>
    /// <param name="inId">Id of achievement to unlock.</param>
    public void UnlockAchievement(string inId)
    {
        // Achievements are kept as one comma-separated string, and an id already present is
        // ignored. Unlocking 'b' on 'a' gives 'a,b', and on an empty list gives 'b'. Nothing is
        // sent to Play Games here; OnSignInSucceeded replays the list.
        string achStr = GetPersistentString("achievements");
        string[] ids = achStr.Split(',');
        foreach (string entry in ids)
        {
            if (inId == entry)
            {
                return;
            }
        }
        if (achStr != string.Empty)
        {
            achStr += ",";
        }
        achStr += inId;
        SetPersistentString("achievements", achStr);
    }

    private void UnlockAchievements(string list)
    {
        // Splits on commas and unlocks each part, so ids already stored are skipped by
        // UnlockAchievement.
        string[] arr = list.Split(',');
        foreach (string achievement in arr)
        {
            UnlockAchievement(achievement);
        }
    }

    /// <summary>
    /// Returns if given achievement is unlocked.
    /// </summary>
    /// <param name="inId"></param>
    /// <returns></returns>
    public bool IsAchievementUnlocked(string inId)
    {
        string achStr = GetPersistentString("achievements");
        string[] ids = achStr.Split(',');
        // Ids must match whole entries, so 'a' is not found in 'ab,c'.
        foreach (string entry in ids)
        {
            if (inId == entry)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks to see if user has all weapons unlocked
    /// </summary>
    public bool CheckIfUserHasAllWeapons()
    {
        // Only Weapon1 to Weapon3 are checked: each must be owned with an upgrade above 3, which
        // is the level 4 that Start gives Weapon0.
        if(GetItemCount("Weapon1") > 0 && GetItemCount("Weapon2") > 0 && GetItemCount("Weapon3") > 0 &&
            GetItemUpgrade("Weapon1") > 3 && GetItemUpgrade("Weapon2") > 3 && GetItemUpgrade("Weapon3") > 3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts the weapons the user has unlocked
    /// </summary>
    public int GetTotalWeaponsUnlocked()
    {
        int totalWeapons = 0;
        // The loop covers Weapon1 to Weapon5 (up to kMaxWeapons - 1) and sums counts, so a count
        // above 1 adds more than one.
        for (int i = 1; i < User.kMaxWeapons; i++)
        {
            totalWeapons += GetItemCount("Weapon" + i);
        }
        return totalWeapons;
    }

    /// <summary>
    /// Counts the weapons the user has fully upgraded
    /// </summary>
    public int GetTotalWeaponsUpgraded()
    {
        int totalUpgrades = 0;
        for (int i = 1; i < User.kMaxWeapons; i++)
        {
            // An upgrade of 4 or more counts as full; Weapon0 is left out of the count.
            if(GetItemUpgrade("Weapon" + i) >= 4)
            {
                totalUpgrades++;
            }
        }
        return totalUpgrades;
    }

    /// <summary>
    /// Clear all stat values
    /// </summary>
    public void ClearRankValues()
    {
        // Zeroes the rank counters on the Parse user so the next rank's multi-run goals start from
        // nothing; the all-time totals are kept.
        SetParseUserInt("rankTotalGems", 0);
        SetParseUserInt("rankTotalKills", 0);
        SetParseUserFloat("rankTotalDistance", 0f);
        SetParseUserFloat("rankRunNoKills", 0f);
        SetParseUserInt("rankTotalAmmo", 0);
        SetParseUserInt("rankScore", 0);
        SetParseUserInt("rankMounts", 0);
        SetParseUserInt("rankZombieHeads", 0);
        SetParseUserInt("rankRolls", 0);
        SetParseUserInt("rankJumps", 0);
        SetParseUserInt("rankBoostPickups", 0);
        SetParseUserInt("rankBumpAndGun", 0);
        SetParseUserInt("rankBumpAndRun", 0);
        SetParseUserInt("rankRunNoKills", 0);
        SetParseUserInt("rankAmmoPickup", 0);
        SetParseUserInt("rankBulls", 0);
        SetParseUserInt("rankCrows", 0);
        SetParseUserInt("rankGravityGems", 0);
        SetParseUserInt("rankHexaCoins", 0);
        SetParseUserInt("rankClownZombieHeads", 0);
    }

    /* Stat Get/Set/Increments */

    public int GetParseUserInt(string inName)
    {
        // Returns 0 when there is no current user, and the value is kept at 0 when the field can't
        // be read.
        int amount = 0;
        if (ParseUser.CurrentUser != null)
        {
            ParseUser.CurrentUser.TryGetValue(inName, out amount);
        }
        return amount;
    }

    /// <summary>
    /// Reads, adds and writes on the local user object: a stored 7 plus 3 becomes 10, and a missing
    /// field counts as 0. Nothing is saved to the server here.
    /// </summary>
    public void IncrementParseUserInt(string inName, int inAmount)
    {
        if (ParseUser.CurrentUser != null)
        {
            int amount = 0;
            ParseUser.CurrentUser.TryGetValue(inName, out amount);
            ParseUser.CurrentUser[inName] = inAmount + amount;
        }
    }

    public void SetParseUserInt(string inName, int inValue)
    {
        if (ParseUser.CurrentUser != null)
        {
            ParseUser.CurrentUser[inName] = inValue;
        }
    }

    public float GetParseUserFloat(string inName)
    {
        // Float version of GetParseUserInt, used for distances.
        float amount = 0;
        if (ParseUser.CurrentUser != null)
        {
            ParseUser.CurrentUser.TryGetValue(inName, out amount);
        }
        return amount;
    }

    void IncrementParseUserFloat(string inName, float inAmount)
    {
        if (ParseUser.CurrentUser != null)
        {
            // Same read-add-write as IncrementParseUserInt, for distance fields.
            float amount = 0f;
            ParseUser.CurrentUser.TryGetValue(inName, out amount);
            ParseUser.CurrentUser[inName] = inAmount + amount;
        }
    }

    public void SetParseUserFloat(string inName, float inValue)
    {
        // Overwrites the field on the local user object; it is saved with the next ParseSync.
        if (ParseUser.CurrentUser != null)
        {
            ParseUser.CurrentUser[inName] = inValue;
        }
    }
}
