/*
 * Plain data for one achievement level: its achievement entries, type, reward, description, and
 * item, upgrade and weapon fields.
 */
using UnityEngine;
using System;

/// <summary>
/// Serializable lets Unity save these public fields and show them in the inspector.
/// </summary>
[Serializable]
public class AchievementLevel {
	public AchievementInfo[] achievementInfos;
	public Achievement.Type type;
	public int rewardMultiplier;
	public string description;
	public string achievementID;
	public string rewardItem;
	public string[] ItemsNeededForLevel;
	public string[] UpgradeableNeededForLevel;
	public string WeaponKillsNeeded;
	public string[] ItemsAvailableForPurchase;
	public int TotalWeaponsUnlocked;
	public int TotalWeaponsUpgraded;
}
