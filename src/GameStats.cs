/*
 * Tracks one run's statistics. Reset starts a run by zeroing the counters and setting both
 * multipliers to 1. Each Increment method bumps a local counter and usually forwards the event to
 * User.sInstance. The first crossing of a threshold unlocks an achievement. Distance becomes score
 * through the kill-streak multiplier, which Stop drops back to 1. Score, distance, gems, medpacks,
 * the multipliers and the submitted flag use CodeStage ObscuredTypes, so reads cast them back to
 * plain int or float.
 */
using UnityEngine;

public class GameStats
{
	int mShotsFired = 0;
	/// <summary>
	/// Keeps the fractional distance, so partial meters carry over between IncrementDistance calls.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat mDistance = 0.0f;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mScore = 0;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mGems = 0;

	int mCrystals = 0;
	int mRubies = 0;
	int mJumps = 0;
	int mRolls = 0;
	int mBullJugs = 0;

	int mBarrels = 0;
	int mDonkies = 0;
	int mBulls = 0;
	int mStorks = 0;
	int mUndergrounds = 0;
	int mInsects = 0;
	int mBullDestroys = 0;
	int mRollUnders = 0;
	bool mIsRunning = false;
	/// <summary>
	/// Whole meters already turned into score, so each meter is scored only once.
	/// </summary>
	int mLastDistance = 0;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mMedpacks = 0;

	int mMultInsects = 0;
	/// <summary>
	/// Starts at 0 and becomes 1 only when Reset runs, so Reset must come before IncrementInsects,
	/// which indexes with mMultiplier-1.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mMultiplier = 0;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mCoinMultiplier = 0;
	/// <summary>
	/// Holds 1 or 0 in an obscured int in place of a bool.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mIsSubmitted = 0;
	bool mIsHighScore = false;
	int mTotalMounts = 0;

	// achievements handled by user
	bool achvShots = false;
	/// <summary>
	/// Reset never clears these flags, so each achievement is requested at most once per GameStats
	/// instance.
	/// </summary>
	bool achvScore = false;
	bool achvCoins = false;
	bool achvMounts = false;
	bool achvZombies = false;

	int mAmmoPickups = 0;
	int mZombieHeads = 0;
	int mClownZombieHeads = 0;
	int mBoostsPickup = 0;
	int mChasedCount = 0;
	int mHexaCoins = 0;
	
	int mGravityGems = 0;


	public void Reset() 
	{
		mTotalMounts = 0;
		mIsSubmitted = 0;
		mIsHighScore = false;

		mShotsFired = 0;
		mLastDistance = 0;
		mScore = 0;
		mDistance = 0.0f;
		mRolls = 0;
		mBarrels = 0;
		mBulls = 0;
		mCrystals = 0;
		mDonkies = 0;
		mGems = 0;
		mInsects = 0;
		mMedpacks = 0;
		mBullJugs = 0;
		mJumps = 0;
		mRubies = 0;
		mStorks = 0;
		mUndergrounds = 0;

		mBullDestroys = 0;
		mRollUnders = 0;
	
		mMultInsects = 0;
		// Both multipliers are 1 and not 0 here, so distance and gems count from the start of the
		// run.
		mMultiplier = 1;
		mCoinMultiplier = 1;

		mIsRunning = true;

		mAmmoPickups = 0;
		mZombieHeads = 0;
		mClownZombieHeads = 0;
		mBoostsPickup = 0;
		mChasedCount = 0;
		mHexaCoins = 0;
		mGravityGems = 0;
	}

	public bool IsHighScore()
	{
		return mIsHighScore;
	}

	public void SetIsHighScore(bool val)
	{
		mIsHighScore = val;
	}
	
	public bool IsSubmitted()
	{
		return (int) mIsSubmitted == 1;
	}

	public void SetIsSubmitted(bool val)
	{
		mIsSubmitted = val ? 1 : 0;
	}

	public void Resume()
	{
		mIsRunning = true;
	}

	/// <summary>
	/// Ending the streak loses the score multiplier, while the coin multiplier keeps its value
	/// until the next Reset or SetCoinMultiplier.
	/// </summary>
	public void Stop()
	{
		mIsRunning = false;
		mMultiplier = 1;
		mMultInsects = 0;

	}

	public bool IsRunning()
	{
		return mIsRunning;
	}

	public int GetShotsFired()
	{
		return mShotsFired;
	}

	public int GetScore()
	{
		return (int) mScore;
	}

	public float GetDistance()
	{
		return (float) mDistance;
	}

	public int GetGems()
	{
		return (int) mGems;
	}

	public int GetCrystals() { return mCrystals; }
	public int GetRubies() { return mRubies; }
	public int GetJumps() { return mJumps; }
	public int GetRolls() { return mRolls; }
	public int GetBullJugs() { return mBullJugs; }
	public int GetBarrels() { return mBarrels; }
	public int GetDonkies() { return mDonkies; }
	public int GetBulls() {  return mBulls; }
	public int GetBullDestroys() { return mBullDestroys; }
	public int GetStorks() {  return mStorks; }
	public int GetUndergrounds() { return mUndergrounds; }
	public int GetInsects() {  return mInsects; }
	public int GetMultInsects() {  return mMultInsects; }
	public int GetMultiplier() {  return (int) mMultiplier; }
	public int GetCoinMultiplier() {  return (int) mCoinMultiplier; }
	public int GetMedpacks() { return (int) mMedpacks; }
	public int GetRollUnders() { return mRollUnders; }
	public int GetAmmoPickups() { return mAmmoPickups; }
	public int GetZombieHeads() { return mZombieHeads; }
	public int GetClownZombieHeads() { return mClownZombieHeads; }
	public int GetBoostPickup() { return mBoostsPickup; }
	public int GetChasedCount() { return mChasedCount; }
	public int GetHexaCoins() { return mHexaCoins; }
	public int GetGravityGems() { return mGravityGems; }

	public void IncrementShotsFired() 
	{
		mShotsFired++;
		if (!achvShots && mShotsFired >= 50)
		{
			achvShots = true;
			User.sInstance.UnlockAchievement("achievement_gunslinger");
		}

		// The ammo rank goes up on every shot, not just until the achievement.
		User.sInstance.IncremenetRankAmmo(1);
	}

	public void IncrementScore(int inScore)
	{
		mScore += inScore;
		User.sInstance.IncremenetRankScore(inScore);

		if (!achvScore && mScore >= 5000)
		{
			achvScore = true;
			User.sInstance.UnlockAchievement("achievement_run_n_gun");
		}
	}

	public void IncrementDistance(float inDistance)
	{
		mDistance += inDistance;
		// Example: mLastDistance 10, mDistance 10.6 plus 0.7 gives 11.3, so (11-10) times a
		// multiplier of 3 adds 3 score and mLastDistance becomes 11, leaving 0.3 for later calls.
		if ((int) (float) mDistance >= mLastDistance)
		{
			IncrementScore(((int)(float) mDistance - mLastDistance) * mMultiplier);
			mLastDistance = (int) (float) mDistance;
		}

		// User gets the raw distance, without the multiplier.
		User.sInstance.IncrementRankDistance(inDistance);
	}

	public void IncrementGems(int inGems) 
	{
		// Example: 5 gems with coin multiplier 2 add 10 here, but User's rank gets only 5.
		mGems += inGems * mCoinMultiplier;
		User.sInstance.IncrementRankGems(inGems);

		if (!achvCoins && mGems >= 500)
		{
			achvCoins = true;
			User.sInstance.UnlockAchievement("achievement_money_bag");
		}
	}

	public void IncrementCrystals(int inCrystals) { mCrystals += inCrystals; }
	public void IncrementRubies(int inRubies) { mRubies += inRubies; }

	public void IncrementHexaCoins() { mHexaCoins++; User.sInstance.IncrementHexaCoins(); }

	public void IncrementRolls() 
	{ 
		mRolls++; 
		User.sInstance.IncremenetRankRolls();
	}

	public void IncrementJumps() 
	{ 
		mJumps++; 
		User.sInstance.IncremenetRankJumps();
	}

	public void IncrementBullJugs() { mBullJugs++; }
	public void IncrementBullDestroyed() { mBullDestroys++; }


	public void IncrementBarrels() { mBarrels++; }

	public void IncrementDonkies() 
	{ 
		mDonkies++; 
		// Donkeys, bulls and storks all feed mTotalMounts, so any two mounts in one run unlock
		// joyriding.
		mTotalMounts++;

		if (!achvMounts && mTotalMounts >= 2)
		{
			achvMounts = true;
			User.sInstance.UnlockAchievement("achievement_joyriding");
		}

		User.sInstance.IncremenetRankMount(1);
	}

	public void IncrementBulls() 
	{ 
		mBulls++;
		mTotalMounts++;
		User.sInstance.IncrementBulls();

		if (!achvMounts && mTotalMounts >= 2)
		{
			achvMounts = true;
			User.sInstance.UnlockAchievement("achievement_joyriding");
		}
	}

	public void IncrementStorks() 
	{ 
		mStorks++;
		mTotalMounts++;
		User.sInstance.IncremenetCrows();

		if (!achvMounts && mTotalMounts >= 2)
		{
			achvMounts = true;
			User.sInstance.UnlockAchievement("achievement_joyriding");
		}
	}

	public void IncrementUndergrounds() 
	{ 
		mUndergrounds++; 
		// Achievement.sInstance may be absent, so the call is skipped when it is null.
		if (Achievement.sInstance != null)
			Achievement.sInstance.OnUnderground();
	}

	public void IncrementInsects() 
	{ 
		mInsects++;
		mMultInsects++;

		User.sInstance.IncrementRankKills(1);

		if (User.sInstance.GetIsChased())
		{
			User.sInstance.IncremementBumpAndGun();
		}

		if (!achvZombies && mInsects >= 25)
		{
			achvZombies = true;
			User.sInstance.UnlockAchievement("achievement_marksman");
		}

		// numZombiesNextMultiplier[m-1] is the number of kills needed to go from multiplier m to
		// m+1. Example: with {5,10}, 5 kills give 2, the counter restarts, 10 more give 3, and
		// past the array's length the multiplier stays put.
		if (mMultiplier-1 < User.sInstance.numZombiesNextMultiplier.Length &&
		    mMultInsects >= User.sInstance.numZombiesNextMultiplier[mMultiplier-1])
		{
			mMultInsects = 0;
			mMultiplier++;
		}
	}

	public void IncrementMedpacks() { mMedpacks++; }
	public void IncrementRollUnders() { mRollUnders++; }

	public void IncrementAmmoPickups() { mAmmoPickups++; 
		User.sInstance.IncrementRankAmmoPickup();
	}

	public void IncrementZombieHeads() 
	{ 
		mZombieHeads++; 
		User.sInstance.IncrementRankZombieHeads();
	}

	public void IncrementClownZombieHeads() 
	{
		mClownZombieHeads++; 
		User.sInstance.IncrementClownZombieHeads();
	}

	public void IncrementBoostPickups() 
	{
		mBoostsPickup++; 
		User.sInstance.IncremementBoosts();
	}

	public void IncremementGravityGemPickup() 
	{
		mGravityGems++; 
		User.sInstance.IncrementGravityGem();
	}

	public void IncrementChasedCount() { mChasedCount++; }
	/// <summary>
	/// The new value holds until the next Reset.
	/// </summary>
	public void SetCoinMultiplier(int val) { mCoinMultiplier = val; }
}
