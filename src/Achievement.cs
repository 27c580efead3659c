using UnityEngine;
using System.Collections.Generic;

public class Achievement : MonoBehaviour
{
    public const string kPlayerPrefName = "mistrt";

	public static Achievement sInstance;

	/// <summary>
	/// The position of each value is also the index used into a badge level's achievementInfos and
	/// into singleRunAchievements. For example, ScoreCheck reads achievementInfos[2] because kScore
	/// is 2. Inserting or reordering members shifts every one of those lookups, so each badge level
	/// must list its goals in this order.
	/// </summary>
	public enum Type {
		kInsects=0,
		kCrystals,
		kScore,
		kRides,
		kAmmoUsed,
		kZombieHeads,
		kRolls,
		kJumps,
		kBoosts,
		kBumpAndGun,
		kNoKillDistance,
		kZombieMultiKills,
		kBumpAndRun,
		kAmmoPickup,
		kDistance,
		kBulls,
		kCrows,
		kGravityGems,
		kHexaCoins,
		kClownZombieHeads,
		/// <summary>
		/// kTotal is the count of real types and sizes the per-type arrays. It must stay last.
		/// </summary>
		kTotal,
	};
	
	public AchievementLevel[] singleRunAchievements;
	public AchievementLevel[] lifetimeAchievements;
	public AchievementLevel[] badgeSystemAchievements;
	private bool bHasCompletedAllSR = true;
	private bool bHasCompletedAllMR = true;
	
	
	public GameObject ui_popup_achievement;
	public GameObject ui_popup_levelup;
	public GameObject ui_popup_multirun;
	
	private ui_quest_display ui_quest_displayScript;
	private ui_levelup_display ui_levelup_displayScript;
	private GameObject ui_questDisplay;
	private GameObject ui_levelupDisplay;
	
	private GameObject AchievementVfx;
	private GameObject LevelUpVfx;
	private GameObject MultiRunVfx;
	private GameObject mUiVfx;
	
	public float chickenRunDistance = 5000f;
	public int LazerUnlockKills = 500;
	public int GrenadeLauncherKills = 500;
	public int EpicLazerKills = 1000;
	
	User mUser = null;
	public AchievementLevel mLevel = null;
	
	private int[] mInfoIdx;
	private int[] singleRunLevel;
	private float mMountDistanceStamp = 0f;
	
	
	
	void Awake () {
		DontDestroyOnLoad(gameObject);
		// Whichever instance wakes last becomes sInstance. The object survives scene loads.
		sInstance = this;
	}
	
	// Use this for initialization
	void Start () {
		
		// This must be allocated before SetupSingleRunAchievements writes into it.
		singleRunLevel = new int[(int)Type.kTotal];
		for (int i=0; i < (int)Type.kTotal; i++) {
			singleRunLevel[i] = 0;
		}
		
		SetupSingleRunAchievements();
		// Both setups run before RegisterListeners because it reads bHasCompletedAllSR.
		SetupLifetimeAchievements();
		RegisterListeners();
	}
	
	public AchievementInfo GetInfo(int idx) {
		// Returns the first tier of the single-run set at idx. The set must have at least one
		// tier.
		return singleRunAchievements[idx].achievementInfos[0];
	}
	
	public void RegisterListeners() {
			
		int currentDistance;
		int idx = 0;
		
		// Cancelling first keeps repeated calls from stacking duplicate repeating checks. Several
		// branches below have no IsInvoking guard of their own.
		CancelInvoke();
		
		mInfoIdx = new int[(int)Type.kTotal];
		
		mUser = User.sInstance;
		
		// The level is 1-based, so level 1 maps to badgeSystemAchievements[0].
		currentDistance = (int)User.sInstance.GetLevel() -1;
		if (currentDistance < badgeSystemAchievements.Length)
		{
			mLevel = badgeSystemAchievements[currentDistance];
		}
		
		if (currentDistance < badgeSystemAchievements.Length || !bHasCompletedAllSR) {		
			// Only goal types present in the first badge level get a checker. That list decides
			// which stats are polled at every level.
			foreach (AchievementInfo info in badgeSystemAchievements[0].achievementInfos) {
				if (info.type == Achievement.Type.kScore) {
					if (!IsInvoking("ScoreCheck")) {
						// Random.Range with int arguments excludes the upper bound, so the first
						// call comes after 4 to 7 seconds and then every second. The random start
						// spreads the checks across different frames.
						InvokeRepeating("ScoreCheck",Random.Range(4,8),1.0f);
					}
				}
				else if (info.type == Achievement.Type.kCrystals) {
					if (!IsInvoking("CrystalsCheck"))
						InvokeRepeating("CrystalsCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kJumps) {
					mInfoIdx[(int)Type.kJumps] = idx;
					InvokeRepeating("JumpsCheck",1.0f,1.0f);
				}
				else if (info.type == Achievement.Type.kRolls) {
					mInfoIdx[(int)Type.kRolls] = idx;
					InvokeRepeating("RollsCheck",1.0f,1.0f);
				}
				else if (info.type == Achievement.Type.kInsects) {
					mInfoIdx[(int)Type.kInsects] = idx;
					InvokeRepeating("InsectsCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kRides) {
					mInfoIdx[(int)Type.kRides] = idx;
					InvokeRepeating("RidesCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kBoosts) {
					// Boosts never get a repeating check from here, so BoostCheck only runs if it
					// is invoked elsewhere.
					continue;
				}
				else if (info.type == Achievement.Type.kAmmoPickup) {
					mInfoIdx[(int)Type.kAmmoPickup] = idx;
					InvokeRepeating("AmmoPickupCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kAmmoUsed) {
					mInfoIdx[(int)Type.kAmmoUsed] = idx;
					InvokeRepeating("AmmoUsedCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kBumpAndGun) {
					mInfoIdx[(int)Type.kBumpAndGun] = idx;
					InvokeRepeating("BumpAndGunCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kBumpAndRun) {
					mInfoIdx[(int)Type.kBumpAndRun] = idx;
					InvokeRepeating("BumpAndRunCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kNoKillDistance) {
					mInfoIdx[(int)Type.kNoKillDistance] = idx;
					InvokeRepeating("NoKillDistanceCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kZombieHeads) {
					mInfoIdx[(int)Type.kZombieHeads] = idx;
					InvokeRepeating("ZombieHeadsCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kZombieMultiKills) {
					mInfoIdx[(int)Type.kZombieMultiKills] = idx;
					InvokeRepeating("ZombieMultiKillCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kDistance) {
					mInfoIdx[(int)Type.kDistance] = idx;
					InvokeRepeating("DistanceCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kHexaCoins) {
					mInfoIdx[(int)Type.kHexaCoins] = idx;
					InvokeRepeating("HexaCoinCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kClownZombieHeads) {
					mInfoIdx[(int)Type.kClownZombieHeads] = idx;
					InvokeRepeating("ClownZombiesHeadCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kGravityGems) {
					InvokeRepeating("GravityGemsCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kBulls) {
					InvokeRepeating("BullCheck",Random.Range(2,5),1.0f);
				}
				else if (info.type == Achievement.Type.kCrows) {
					InvokeRepeating("CrowCheck",Random.Range(2,5),1.0f);
				}				
			}
		}
	}
	
	public void SetupSingleRunAchievements() {
		foreach (AchievementLevel level in singleRunAchievements) {
			if (level.achievementInfos.Length == 0) continue;
			
			foreach (AchievementInfo info in level.achievementInfos) {
				if (User.sInstance.IsAchievementUnlocked(info.achievementID)) {
				
					info.bAchieved = true;
				}
				else {
					// For each type, this points at the first tier not yet unlocked. It assumes
					// info.idx equals that tier's position in achievementInfos, because the run
					// checks index by it. Any unmet tier clears the all-completed flag.
					singleRunLevel[(int)info.type] = info.idx;
					bHasCompletedAllSR = false;
					break;
				}
			}
		}
	}
	
	public void SetupLifetimeAchievements() {
		foreach (AchievementLevel level in lifetimeAchievements) {
			if (level.achievementInfos.Length == 0) continue;
			
			foreach (AchievementInfo info in level.achievementInfos) {
				if (User.sInstance.IsAchievementUnlocked(info.achievementID)) {
					info.bAchieved = true;
				}
				else
				{
					// Any lifetime goal not yet unlocked marks the set as incomplete. Every info
					// still gets its bAchieved flag refreshed.
					bHasCompletedAllMR = false;
				}
			}
		}
	}

	public void OnShopVisit() {
	}

	public void OnWebsiteVisit() {
	}

	public void OnFacebookAdd() {
	}
	
	public void OnUnderground() {
	}

	public AchievementLevel GetCurrentBadgeRequirements(int idx = 0)
	{
		// Returns null past the last badge level. A negative idx throws.
		if (idx < badgeSystemAchievements.Length )
		{
			return badgeSystemAchievements[idx];
		}
		return null;
	}
	
	public void LevelUpCheckNew() {
		bool bLevelUp = true;
		
		mUser = User.sInstance;
		int curLevel = User.sInstance.GetLevel()-1;

		//Already completed all
		if (IsMaxLevel())
		{
			return;
		}
		
		// An amount of 0 means the goal is not required. Bulls is the one type re-checked here
		// against the stored rank value rather than relying on its flag. The loop stops at the
		// first unmet, required goal.
		foreach (AchievementInfo info in mLevel.achievementInfos) {
			if (info.type == Achievement.Type.kBulls)
			{
				if (User.sInstance.GetRankBulls() >= info.amount)
				{
					info.bAchieved = true;
				}
			}
			if (!info.bAchieved && info.amount != 0) {
				bLevelUp = false;
				break;
			}
		}
		
		//Check for item requirements
		if (mLevel.ItemsNeededForLevel.Length != 0)
		{
			for (int ii = 0; ii < mLevel.ItemsNeededForLevel.Length; ii++)
            {
				if (User.sInstance.GetItemCount(mLevel.ItemsNeededForLevel[ii]) == 0)
					bLevelUp = false;
            }
		}
		
		//Check for upgradable requirements
		if (mLevel.UpgradeableNeededForLevel.Length != 0)
		{
			for (int ii = 0; ii < mLevel.UpgradeableNeededForLevel.Length; ii++)
			{
				// Each entry must be "name_level", for example "X_2", which requires upgrade 2 or
				// higher on X. An entry without an underscore, or with a non-numeric level, throws
				// here.
				string[] names = mLevel.UpgradeableNeededForLevel[ii].Split('_');
				if (User.sInstance.GetItemUpgrade(names[0]) < System.Convert.ToInt32(names[1]))
					bLevelUp = false;
			}
		}
		
		//Check for specific weapon kills
		if (User.sInstance.mRankAchievement.WeaponKillsNeeded != string.Empty)
		{
			// This is read from the user's current rank requirements rather than from mLevel. The
			// format is "name-count", for example "X-50". Any value that does not split into
			// exactly two parts is ignored.
			string[] names = User.sInstance.mRankAchievement.WeaponKillsNeeded.Split('-');
			if (names.Length == 2)
			{
				int whatever = mUser.GetSpecificWeaponKills(names[0]);
				if ( whatever < System.Convert.ToInt32(names[1]) )
					bLevelUp = false;
			}
		}
		
		//List of total weapon unlocked and upgraded.
		if (mLevel.TotalWeaponsUnlocked != 0)
		{
			int total = User.sInstance.GetTotalWeaponsUnlocked();
			if (total < mLevel.TotalWeaponsUnlocked)
				bLevelUp = false;
		}
		
		if (mLevel.TotalWeaponsUpgraded != 0)
		{
			int total = User.sInstance.GetTotalWeaponsUpgraded();
			if (total < mLevel.TotalWeaponsUpgraded)
				bLevelUp = false;
		}
		
		if (bLevelUp) {
			DisplayLevelUp();
			AchievementUnlock(mLevel.achievementID);
			
			// The reward is granted by setting its count to 1, not by adding to an existing count.
			if (mLevel.rewardItem != string.Empty) {
				User.sInstance.SetItemCount(mLevel.rewardItem,1);
			}
			
			if (mLevel.ItemsAvailableForPurchase.Length != 0)
            {
				foreach (string item_name in mLevel.ItemsAvailableForPurchase)
                {
					User.sInstance.SetItemPurchasable(item_name,1);

					// This item is also granted outright, but only when ItemManager already
					// reports it unlocked.
					if (item_name == "Weapon6"
						&& ItemManager.sInstance.IsWeaponUnlockedName(item_name))
					{
						User.sInstance.SetItemCount(item_name,1);
					}
				}
			}
			
			// Levels are 1-based and requirements are 0-based. Going from level 2 to 3 loads
			// badgeSystemAchievements[2]. Past the last entry, the level still rises but mLevel
			// and the rank values stay as they were.
			curLevel = User.sInstance.GetLevel()+1;
			mUser.SetLevel(curLevel);
			if (curLevel <= badgeSystemAchievements.Length) {
				mLevel = badgeSystemAchievements[curLevel-1];
				User.sInstance.mRankAchievement = mLevel;
				User.sInstance.ClearRankValues();
			}
			
			// The sync comes last so that it carries the new level, rewards and purchasable items
			// together.
			User.sInstance.ParseSync();
		}
	}

	bool IsMaxLevel()
	{
		// With N badge entries, reaching level N stops all further level-up checks.
		if (User.sInstance.GetLevel() >= badgeSystemAchievements.Length)
			return true;
		
		return false;
	}

	public void DebugLevelUp(int levelNum)
	{
		// levelNum is 1-based and must be at least 1. This swaps the requirements without changing
		// the stored level.
		if (levelNum <= badgeSystemAchievements.Length ) {
			mLevel = badgeSystemAchievements[levelNum-1];
			User.sInstance.mRankAchievement = mLevel;
			User.sInstance.ClearRankValues();
		}
	}

	void ScoreCheck() {
		if (mUser == null) mUser = User.sInstance;
	
		if ( mUser.GetGameStats().IsRunning()) {
			float val = mUser.GetGameStats().GetScore();
			// This passes when either this run's score or the stored rank best reaches the goal. A
			// best from an earlier run therefore completes the goal on the first tick of any later
			// run. The stored best is written only when this run beats it.
			if (val >= User.sInstance.mRankAchievement.achievementInfos[2].amount
				|| User.sInstance.GetRankScore() >= User.sInstance.mRankAchievement.achievementInfos[2].amount)
			{
				//Should we write the highscore
				if (User.sInstance.GetRankScore() < val)
					User.sInstance.SetParseUserFloat("rankScore",val);
				User.sInstance.mRankAchievement.achievementInfos[2].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}
	
	void CrystalsCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int val = mUser.GetGameStats().GetGems();
			if (val >= User.sInstance.mRankAchievement.achievementInfos[1].amount
				|| User.sInstance.GetRankGems() >= User.sInstance.mRankAchievement.achievementInfos[1].amount)
			{
				if (User.sInstance.GetRankGems() < val)
					User.sInstance.SetParseUserInt("rankTotalGems",val);
				User.sInstance.mRankAchievement.achievementInfos[1].bAchieved=true;
				LevelUpCheckNew();
			}
		}

	}

	void HexaCoinCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int val = mUser.GetGameStats().GetHexaCoins();
			if (val >= User.sInstance.mRankAchievement.achievementInfos[18].amount
				|| User.sInstance.GetRankHexaCoins() >= User.sInstance.mRankAchievement.achievementInfos[18].amount)
			{
				if (User.sInstance.GetRankHexaCoins() < val)
					User.sInstance.SetParseUserInt("rankHexaCoins",val);
				User.sInstance.mRankAchievement.achievementInfos[18].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}
	
	void JumpsCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int val = mUser.GetGameStats().GetJumps();
			if (val >= User.sInstance.mRankAchievement.achievementInfos[7].amount
				|| User.sInstance.GetRankJumps() >= User.sInstance.mRankAchievement.achievementInfos[7].amount)
			{
				if (User.sInstance.GetRankJumps() < val)
					User.sInstance.SetParseUserInt("rankJumps",val);
				User.sInstance.mRankAchievement.achievementInfos[7].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}

	void RollsCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int val = mUser.GetGameStats().GetRolls();
			if (val >= User.sInstance.mRankAchievement.achievementInfos[6].amount
				|| User.sInstance.GetRankRolls() >= User.sInstance.mRankAchievement.achievementInfos[6].amount)
			{
				if (User.sInstance.GetRankRolls() < val)
					User.sInstance.SetParseUserInt("rankRolls",val);
				User.sInstance.mRankAchievement.achievementInfos[6].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}
	
	void InsectsCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int val = mUser.GetGameStats().GetInsects();
			if (val >= User.sInstance.mRankAchievement.achievementInfos[0].amount
				|| User.sInstance.GetRankKills() >= User.sInstance.mRankAchievement.achievementInfos[0].amount)
			{
				if (User.sInstance.GetRankKills() < val)
					User.sInstance.SetParseUserInt("rankTotalKills",val);
				User.sInstance.mRankAchievement.achievementInfos[0].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}
	
	void BoostCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int bulls = mUser.GetGameStats().GetBulls() +
						mUser.GetGameStats().GetStorks() +
						mUser.GetGameStats().GetDonkies() +
						mUser.GetGameStats().GetBoostPickup();
						
			int idx = singleRunLevel[(int)Type.kBoosts];
			// The bound check stops indexing past the last tier once all tiers are done.
			if (idx <= singleRunAchievements[(int)Type.kBoosts].achievementInfos.Length-1)
			{
				AchievementInfo info = singleRunAchievements[(int)Type.kBoosts].achievementInfos[singleRunLevel[(int)Type.kBoosts]];
				if (bulls >= info.amount) {
					if (!User.sInstance.IsAchievementUnlocked(info.achievementID)) {
						AchievementUnlock(info.achievementID);
						
						if (info.rewardItem != string.Empty) {
							User.sInstance.SetItemCount(info.rewardItem,1);
						}
						
						info.bAchieved = true;
						System.Console.WriteLine("ACHIEVEMENT - "+info.achievementID+" Unlocked!!!");
						DisplayAchievementUnlock();
						// After the final tier, the popup is shown a second time as the check
						// cancels itself.
						singleRunLevel[(int)Type.kBoosts]++;
						
						if (singleRunLevel[(int)Type.kBoosts] == singleRunAchievements[(int)Type.kBoosts].achievementInfos.Length) {
							CancelInvoke("BoostCheck");
							DisplayAchievementUnlock();
						}
					}
				}
			}
		}
	}
	
	void ZombieHeadsCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int heads = mUser.GetGameStats().GetZombieHeads();
			if (heads >= User.sInstance.mRankAchievement.achievementInfos[5].amount
				|| User.sInstance.GetRankZombieHeads() >= User.sInstance.mRankAchievement.achievementInfos[5].amount)
			{
				if (User.sInstance.GetRankZombieHeads() < heads)
					User.sInstance.SetParseUserInt("rankZombieHeads",heads);
				User.sInstance.mRankAchievement.achievementInfos[5].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}

	void ClownZombiesHeadCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int heads = mUser.GetGameStats().GetClownZombieHeads();
			if (heads >= User.sInstance.mRankAchievement.achievementInfos[19].amount
				|| User.sInstance.GetRankClownZombieHeads() >= User.sInstance.mRankAchievement.achievementInfos[19].amount)
			{
				if (User.sInstance.GetRankClownZombieHeads() < heads)
					User.sInstance.SetParseUserInt("rankClownZombieHeads",heads);
				User.sInstance.mRankAchievement.achievementInfos[19].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}
	
	void BumpAndGunCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			// The goal counts only if the chase flag is set on the same tick the kill count is
			// met.
			bool used = mUser.GetIsChased();
			int insects = mUser.GetGameStats().GetInsects();
			if (insects >= User.sInstance.mRankAchievement.achievementInfos[9].amount
				|| User.sInstance.GetRankBumpNGun() >= User.sInstance.mRankAchievement.achievementInfos[9].amount)
			{
				if (used) {
				
					//Should we write the highscore
					if (User.sInstance.GetRankBumpNGun() < insects)
						User.sInstance.SetParseUserInt("rankBumpAndGun",insects);
					
					User.sInstance.mRankAchievement.achievementInfos[9].bAchieved=true;
					LevelUpCheckNew();
				}
			}
		}
	}
	
	void BumpAndRunCheck() {
		if (mUser == null) mUser = User.sInstance;
	
	
		if ( mUser.GetGameStats().IsRunning()) {
			int insects = mUser.GetGameStats().GetChasedCount();
			if (insects >= User.sInstance.mRankAchievement.achievementInfos[12].amount
				|| User.sInstance.GetRankBumpNRun() >= User.sInstance.mRankAchievement.achievementInfos[12].amount)
			{
				//Should we write the highscore
				if (User.sInstance.GetRankBumpNRun() < insects)
					User.sInstance.SetParseUserInt("rankBumpAndRun",insects);
				
				User.sInstance.mRankAchievement.achievementInfos[12].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}

	void AmmoPickupCheck() {
		if (mUser == null) mUser = User.sInstance;
	
		if ( mUser.GetGameStats().IsRunning()) {
			int pickups = mUser.GetGameStats().GetAmmoPickups();
			if (pickups >= User.sInstance.mRankAchievement.achievementInfos[13].amount
				|| User.sInstance.GetRankAmmoPickup() >= User.sInstance.mRankAchievement.achievementInfos[13].amount)
			{
				//Should we write the highscore
				if (User.sInstance.GetRankAmmoPickup() < pickups)
					User.sInstance.SetParseUserInt("rankAmmoPickup",pickups);
				
				User.sInstance.mRankAchievement.achievementInfos[13].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}
	
	void AmmoUsedCheck() {
		if (mUser == null) mUser = User.sInstance;
	
		if ( mUser.GetGameStats().IsRunning()) {
			int shots = mUser.GetGameStats().GetShotsFired();
			// singleRunLevel holds the next tier to test. It advances at most one tier per tick,
			// and the check cancels itself once the last tier is reached.
			int idx = singleRunLevel[(int)Type.kAmmoUsed];
			if (idx <= singleRunAchievements[(int)Type.kAmmoUsed].achievementInfos.Length-1)
			{
				AchievementInfo info = singleRunAchievements[(int)Type.kAmmoUsed].achievementInfos[singleRunLevel[(int)Type.kAmmoUsed]];
				if (shots >= info.amount) {
					if (!User.sInstance.IsAchievementUnlocked(info.achievementID)) {
						AchievementUnlock(info.achievementID);
						
						if (info.rewardItem != string.Empty) {
							User.sInstance.SetItemCount(info.rewardItem,1);
						}

						info.bAchieved = true;
						System.Console.WriteLine("ACHIEVEMENT - "+info.achievementID+" Unlocked!!!");
						DisplayAchievementUnlock();
						// The index only moves when the tier was newly unlocked in this call.
						singleRunLevel[(int)Type.kAmmoUsed]++;

						if (singleRunLevel[(int)Type.kAmmoUsed] == singleRunAchievements[(int)Type.kAmmoUsed].achievementInfos.Length) {
							CancelInvoke("AmmoUsedCheck");
						}
					}
				}
			}
		}
	}
	
	void NoKillDistanceCheck() {
		if (mUser == null) mUser = User.sInstance;
	
		if ( mUser.GetGameStats().IsRunning()) {
			int insects = mUser.GetGameStats().GetInsects();
			float distance = mUser.GetGameStats().GetDistance();
			
			if (distance >= User.sInstance.mRankAchievement.achievementInfos[10].amount
				|| User.sInstance.GetRankNoKillDistance() >= User.sInstance.mRankAchievement.achievementInfos[10].amount)
			{
				// Distance counts only while this run has zero kills. One kill blocks the goal for
				// the rest of the run.
				if (insects == 0) {
				
					//Should we write the highscore
					if (User.sInstance.GetRankNoKillDistance() < distance)
						User.sInstance.SetParseUserFloat("rankRunNoKills",distance);
					
					User.sInstance.mRankAchievement.achievementInfos[10].bAchieved=true;
					
					LevelUpCheckNew();
				}
			}
		
		}
	}
	
	void ZombieMultiKillCheck() {
		if (mUser == null) mUser = User.sInstance;
	
		if ( mUser.GetGameStats().IsRunning()) {
			float mult = mUser.GetGameStats().GetMultInsects();
			int idx = singleRunLevel[(int)Type.kZombieMultiKills];
			if (idx <= singleRunAchievements[(int)Type.kZombieMultiKills].achievementInfos.Length-1)
			{
				AchievementInfo info = singleRunAchievements[(int)Type.kZombieMultiKills].achievementInfos[singleRunLevel[(int)Type.kZombieMultiKills]];
				if (mult >= info.amount) {
					if (!User.sInstance.IsAchievementUnlocked(info.achievementID)) {
						AchievementUnlock(info.achievementID);
						
						if (info.rewardItem != string.Empty) {
							User.sInstance.SetItemCount(info.rewardItem,1);
						}

						info.bAchieved = true;
						System.Console.WriteLine("ACHIEVEMENT - "+info.achievementID+" Unlocked!!!");
						DisplayAchievementUnlock();
						singleRunLevel[(int)Type.kZombieMultiKills]++;
						if (singleRunLevel[(int)Type.kZombieMultiKills] == singleRunAchievements[(int)Type.kZombieMultiKills].achievementInfos.Length) {
							CancelInvoke("ZombieMultiKillCheck");
						}
					}
				}
			}
		}
	}

	void DistanceCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			float distance = mUser.GetGameStats().GetDistance();
			
			if (distance >= User.sInstance.mRankAchievement.achievementInfos[14].amount
				|| User.sInstance.GetRankDistance() >= User.sInstance.mRankAchievement.achievementInfos[14].amount)
			{
				//Should we write the highscore
				if (User.sInstance.GetRankDistance() < distance)
					User.sInstance.SetParseUserFloat("rankTotalDistance",distance);
				
				User.sInstance.mRankAchievement.achievementInfos[14].bAchieved=true;
				
				LevelUpCheckNew();
			}
		}
	}
	
	void RidesCheck() {
		if (mUser == null) mUser = User.sInstance;
	
		if ( mUser.GetGameStats().IsRunning()) {
			
			
			int donkeys = mUser.GetGameStats().GetDonkies();
			if (donkeys >= User.sInstance.mRankAchievement.achievementInfos[3].amount
				|| User.sInstance.GetRankMounts() >= User.sInstance.mRankAchievement.achievementInfos[3].amount)
			{
				//Should we write the highscore
				if (User.sInstance.GetRankMounts() < donkeys)
					User.sInstance.SetParseUserInt("rankMounts",donkeys);
				
				User.sInstance.mRankAchievement.achievementInfos[3].bAchieved=true;
				
				LevelUpCheckNew();
			}
		}
	}

	void GravityGemsCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int gems = mUser.GetGameStats().GetGravityGems();
			if (gems >= User.sInstance.mRankAchievement.achievementInfos[17].amount
				|| User.sInstance.GetRankGravityGems() >= User.sInstance.mRankAchievement.achievementInfos[17].amount)
			{
				if (User.sInstance.GetRankGravityGems() < gems)
					User.sInstance.SetParseUserInt("rankGravityGems",gems);
				User.sInstance.mRankAchievement.achievementInfos[17].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}
	
	void BullCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int gems = mUser.GetGameStats().GetBulls();
			if (gems >= User.sInstance.mRankAchievement.achievementInfos[15].amount
				|| User.sInstance.GetRankBulls() >= User.sInstance.mRankAchievement.achievementInfos[15].amount)
			{
				if (User.sInstance.GetRankBulls() < gems)
					User.sInstance.SetParseUserInt("rankBulls",gems);
				User.sInstance.mRankAchievement.achievementInfos[15].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}

	void CrowCheck() {
		if (mUser == null) mUser = User.sInstance;

		if ( mUser.GetGameStats().IsRunning()) {
			int gems = mUser.GetGameStats().GetStorks();
			if (gems >= User.sInstance.mRankAchievement.achievementInfos[16].amount
				|| User.sInstance.GetRankCrows() >= User.sInstance.mRankAchievement.achievementInfos[16].amount)
			{
				if (User.sInstance.GetRankCrows() < gems)
					User.sInstance.SetParseUserInt("rankCrows",gems);
				User.sInstance.mRankAchievement.achievementInfos[16].bAchieved=true;
				LevelUpCheckNew();
			}
		}
	}
	
	public void LevelUpCheck() {

		int unlocked = 0;
		foreach (AchievementInfo info in mLevel.achievementInfos) {
			if (CodeStage.AntiCheat.PlayerPrefsObscured.HasKey(kPlayerPrefName+info.idx)) {
				unlocked++;
			}
		}	
		
		// Only exactly three stored keys trigger the level-up. The keys are the prefix plus
		// info.idx, and they are deleted so that the next level starts counting from zero. The
		// popup appears 2 seconds later.
		if (unlocked == 3) {
			foreach (AchievementInfo info in mLevel.achievementInfos) {
				CodeStage.AntiCheat.PlayerPrefsObscured.DeleteKey(kPlayerPrefName+info.idx);
			}
			Invoke("DisplayLevelUp",2.0f);
			mUser.SetLevel(mUser.GetLevel()+1);
		}
	}
	
	public void AchievementUnlock(string id) {
		id = id.Trim();
		User.sInstance.UnlockAchievement( id );
	}
	
	public void DisplayAchievementUnlock(bool bIsMultiRun=false) {
		if (bIsMultiRun) {
			// A multi-run popup is created only if none is alive. The standard popup is shown as
			// well in both paths.
			if (!MultiRunVfx) {
				MultiRunVfx = Instantiate(ui_popup_multirun) as GameObject;
				Destroy(MultiRunVfx,2.0f);
			}
		}
		else
		{
			// The previous popup is destroyed before a new one is shown. On the multi-run path it
			// is not destroyed and simply expires on its own 2 second timer.
			if (AchievementVfx)
				Destroy(AchievementVfx);
		}
		AchievementVfx = Instantiate(ui_popup_achievement) as GameObject;
		Destroy(AchievementVfx,2.0f);
		
	}
	
	private void DisplayLevelUp() {
		// Only one level-up popup exists at a time. Each one removes itself after 2 seconds.
		if (LevelUpVfx)
			Destroy(LevelUpVfx);
		
		LevelUpVfx = Instantiate(ui_popup_levelup) as GameObject;
		Destroy(LevelUpVfx,2.0f);
	}
	
	void CheckWeaponUnlock() {
		if (mUser == null) mUser = User.sInstance;
	}
	
	void CheckLifetimeAchievement(AchievementInfo info) {
		switch (info.type) {
		case Type.kScore:
			// Lifetime goals use strict greater-than, so an amount of 100 needs 101. The unlocked
			// check keeps each goal from firing twice. Types without a case are ignored.
			if (mUser.GetHighScore(mUser.GetCharacterId()) > info.amount
				&& !User.sInstance.IsAchievementUnlocked( info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);	
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kCrystals:
			if (mUser.GetTotalGems() > info.amount
				&& !User.sInstance.IsAchievementUnlocked(info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);	
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kDistance:
			if (mUser.GetTotalDistance() > info.amount
				&& !User.sInstance.IsAchievementUnlocked( info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);	
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kInsects:
			if (mUser.GetTotalKills() > info.amount
				&& !User.sInstance.IsAchievementUnlocked(info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);	
				AchievementUnlock( info.achievementID );
			}
			break;
		case Type.kAmmoPickup:
			if (mUser.GetTotalAmmoPickups() > info.amount
				&& !User.sInstance.IsAchievementUnlocked(info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);	
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kAmmoUsed:
			if (mUser.GetTotalAmmoUsed() > info.amount
				&& !User.sInstance.IsAchievementUnlocked(info.achievementID))
			{	
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);	
				AchievementUnlock( info.achievementID );
			}
			break;
		case Type.kBoosts:
			if (mUser.GetTotalBoostsPickup() > info.amount
				&& !User.sInstance.IsAchievementUnlocked(info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);	
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kBumpAndGun:
			if (mUser.GetTotalBumpAndGun() > info.amount
				&& !User.sInstance.IsAchievementUnlocked( info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);	
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kBumpAndRun:
			if (mUser.GetTotalBumpAndRun() > info.amount
				&& !User.sInstance.IsAchievementUnlocked(info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);	
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kJumps:
			if (mUser.GetTotalJumps() > info.amount
				&& !User.sInstance.IsAchievementUnlocked(info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kRolls:
			if (mUser.GetTotalRolls() > info.amount
				&& !User.sInstance.IsAchievementUnlocked( info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kRides:
			if (mUser.GetTotalMounts() > info.amount
				&& !User.sInstance.IsAchievementUnlocked( info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);
				AchievementUnlock(info.achievementID);
			}
			break;
		case Type.kNoKillDistance:
			if (mUser.GetTotalNoKillDistance() > info.amount
				&& !User.sInstance.IsAchievementUnlocked(info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);
				AchievementUnlock( info.achievementID );
			}
			break;
		case Type.kZombieHeads:
			if (mUser.GetTotalZombieHeads() > info.amount
				&& !User.sInstance.IsAchievementUnlocked(info.achievementID))
			{
				info.bAchieved = true;
				if (info.rewardItem != string.Empty) {
					User.sInstance.SetItemCount(info.rewardItem,1);
				}
				DisplayAchievementUnlock(true);
				AchievementUnlock(info.achievementID);
			}
			break;
		default:
			break;
		}
	}
	
	public void CheckForTotalAchievements() {
	}
	
	public void ResetAchievements()
	{
		foreach (AchievementLevel level in lifetimeAchievements) {
			if (level.achievementInfos.Length == 0) continue;
			foreach (AchievementInfo info in level.achievementInfos) {
				// These keys are the achievement IDs themselves, not the prefix-plus-idx keys used
				// by LevelUpCheck.
				CodeStage.AntiCheat.PlayerPrefsObscured.DeleteKey(info.achievementID);
				info.bAchieved = false;
			}	
		}
		
		foreach (AchievementLevel level in singleRunAchievements) {
			if (level.achievementInfos.Length == 0) continue;
			
			foreach (AchievementInfo info in level.achievementInfos) {
				CodeStage.AntiCheat.PlayerPrefsObscured.DeleteKey(info.achievementID);
				info.bAchieved = false;
			}
		}
		
		foreach (AchievementLevel level in badgeSystemAchievements) {
			if (level.achievementInfos.Length == 0) continue;
			
			foreach (AchievementInfo info in level.achievementInfos) {
				CodeStage.AntiCheat.PlayerPrefsObscured.DeleteKey(info.achievementID);
				info.bAchieved = false;
			}
		}
		
		// The level goes back to 1 after every flag in all three sets has been cleared.
		mUser.SetLevel(1);
	}


}
