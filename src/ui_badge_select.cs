/*
 * Shows the player's current badge, rank description and a row of requirement markers. OnEnable
 * sets the badge texture from User's level. UpdateAchievementStatus then reads that level's
 * requirements from Achievement.sInstance, counts how many the player has met, and gives that many
 * leading buttons the achieved texture. GetAchievementRankValue loads rank values into shared
 * fields just before each comparison, so that call and the comparison must stay paired.
 */
using UnityEngine;
using System.Collections.Generic;

public class ui_badge_select : MonoBehaviour
{
    public TPMeshTextureEx badgeButton;
    public TPMeshTextureEx[] AchievementButtons;

    public TextMesh rankName;

    public string achievedTextureName;
    public string notAchievedTextureName;
    public string[] badgeTextureNames;

    private int mRankValue = 0;
    private float mRankFloatValue = 0;

    void OnEnable()
    {
        if (User.sInstance != null)
        {
            // GetLevel is used from 1 as an index into badgeTextureNames.
            badgeButton.texture = badgeTextureNames[User.sInstance.GetLevel() - 1];
            rankName.text = User.sInstance.mRankAchievement.description;
        }

        // UpdateView runs even without a user and then redraws whatever texture the badge already
        // holds.
        badgeButton.UpdateView();

        UpdateAchievementStatus();
    }

    public void UpdateAchievementStatus()
    {
        // Number of requirements met so far, which is also the index of the next button to mark.
        int achievedCount = 0;
        
        if (Achievement.sInstance == null || User.sInstance == null)
        {
            return;
        }

        // The same level minus one is passed here as is used for the badge texture index.
        AchievementLevel currentAchivementLevel = Achievement.sInstance.GetCurrentBadgeRequirements(User.sInstance.GetLevel() - 1);

        List<AchievementInfo> filteredTypeAchievementList = new List<AchievementInfo>();

        List<string> filteredItemAchievementList = new List<string>();

        // create lists for filtered infos
        if (currentAchivementLevel != null)
        {
            // Counted requirements with a target of zero are dropped, so they neither count as met
            // nor take a button.
            foreach (AchievementInfo ainfo in currentAchivementLevel.achievementInfos)
            {
                if (ainfo.amount != 0)
                {
                    filteredTypeAchievementList.Add(ainfo);
                }
            }
            
            // Item, upgrade and weapon-kill strings are merged into one list; the kill requirement
            // is a single string and is skipped when empty.
            for (int i = 0; i < currentAchivementLevel.ItemsNeededForLevel.Length; i++)
            {
                filteredItemAchievementList.Add(currentAchivementLevel.ItemsNeededForLevel[i]);
            }

            for (int i = 0; i < currentAchivementLevel.UpgradeableNeededForLevel.Length; i++)
            {
                filteredItemAchievementList.Add(currentAchivementLevel.UpgradeableNeededForLevel[i]);
            }

            if (currentAchivementLevel.WeaponKillsNeeded != string.Empty)
            {
                filteredItemAchievementList.Add(currentAchivementLevel.WeaponKillsNeeded);
            }
        }

       

        // Met requirements fill buttons from index 0 in order, so a button's position does not
        // match a specific requirement; requirements met beyond the last button are not shown.
        for (int i = 0; i < filteredTypeAchievementList.Count; i++)
        {
            
            
            // Loads the current value for this type into mRankValue or mRankFloatValue, which the
            // comparisons below read.
            GetAchievementRankValue(filteredTypeAchievementList[i].type);
            // Distance, no-kill distance and score compare the float value and all other types the
            // integer value; the achievedCount test keeps writes inside AchievementButtons.
            if ((filteredTypeAchievementList[i].type == Achievement.Type.kDistance) 
               || (filteredTypeAchievementList[i].type == Achievement.Type.kNoKillDistance)
               || (filteredTypeAchievementList[i].type == Achievement.Type.kScore))
            {
                if (mRankFloatValue >= filteredTypeAchievementList[i].amount && achievedCount < AchievementButtons.Length)
                {
                    AchievementButtons[achievedCount].texture = achievedTextureName;
                    achievedCount++;
                }
            }
            else
            {
                if (mRankValue >= filteredTypeAchievementList[i].amount && achievedCount < AchievementButtons.Length)
                {
                    AchievementButtons[achievedCount].texture = achievedTextureName;
                    achievedCount++;
                }
            }
        }

        for (int i = 0; i < filteredItemAchievementList.Count; i++)
        {
            string item = filteredItemAchievementList[i];
            // Strings are read as name_level for upgrades, weapon-count for kills, and anything
            // else as an item name, with '_' checked first; Convert.ToInt32 throws on a
            // non-numeric number part. Example: abc-50 is met when the player has 50 or more kills
            // with abc.
            if (item.Contains("_"))
            {
                
                // upgrades
                string[] upgradeVariables = item.Split('_');
                if (User.sInstance.GetItemUpgrade(upgradeVariables[0]) >= System.Convert.ToInt32(upgradeVariables[1]))
                {
                    if (achievedCount < AchievementButtons.Length)
                    {
                        AchievementButtons[achievedCount].texture = achievedTextureName;
                        achievedCount++;
                    }
                }
            }
            else if (item.Contains("-"))
            {
                // weapon kills
                string[] killWeaponVars = item.Split('-');
                if (User.sInstance.GetSpecificWeaponKills(killWeaponVars[0]) >= System.Convert.ToInt32(killWeaponVars[1]))
                {
                    if (achievedCount < AchievementButtons.Length)
                    {
                        AchievementButtons[achievedCount].texture = achievedTextureName;
                        achievedCount++;
                    }
                }
            }
            else
            {
                // items
                if (User.sInstance.GetItemCount(item) >= 1)
                {
                    if (achievedCount < AchievementButtons.Length)
                    {
                        AchievementButtons[achievedCount].texture = achievedTextureName;
                        achievedCount++;
                    }
                }
            }
        }

        // Buttons from achievedCount up to index 2 are reset to the not-achieved texture; with 1
        // met, buttons 1 and 2 are reset. This loop reaches index 2 whatever the array length, so
        // AchievementButtons needs at least three entries.
        for (int i = achievedCount; i < 3; i++)
        {
            AchievementButtons[i].texture = notAchievedTextureName;
        }

        // Texture names take effect only when UpdateView runs, so every button is redrawn after
        // the assignments.
        for (int i = 0; i < AchievementButtons.Length; i++)
        {
            AchievementButtons[i].UpdateView();
        }
    }

    /// <summary>
    /// Resets both rank fields, then loads the player's value for the type into the integer or
    /// float field. kZombieMultiKills and unlisted types leave both at zero, so those requirements
    /// could be met only by a target of zero or less, which the filter above already drops.
    /// </summary>
    private void GetAchievementRankValue(Achievement.Type type)
    {
        mRankValue = 0;
        mRankFloatValue = 0;
        switch (type)
        {
            case Achievement.Type.kAmmoPickup:
        
                mRankValue = User.sInstance.GetRankAmmoPickup();
                break;
            case Achievement.Type.kAmmoUsed:
                mRankValue = User.sInstance.GetRankAmmo();
                break;
            case Achievement.Type.kBoosts:
                mRankValue = User.sInstance.GetRankBoostPickup();
                break;
            case Achievement.Type.kBumpAndGun:
                mRankValue = User.sInstance.GetRankBumpNGun();
                break;
            case Achievement.Type.kBumpAndRun:
                mRankValue = User.sInstance.GetRankBumpNRun();
                break;
            case Achievement.Type.kCrystals:
                mRankValue = User.sInstance.GetRankGems();
                break;
            case Achievement.Type.kDistance:
                mRankFloatValue = User.sInstance.GetRankDistance();
                break;
            case Achievement.Type.kInsects:
                mRankValue = User.sInstance.GetRankKills();
                break;
            case Achievement.Type.kJumps:
                mRankValue = User.sInstance.GetRankJumps();
                break;
            case Achievement.Type.kNoKillDistance:
                mRankFloatValue = User.sInstance.GetRankNoKillDistance();
                break;
            case Achievement.Type.kRides:
                mRankValue = User.sInstance.GetRankMounts();
                break;
            case Achievement.Type.kRolls:
                mRankValue = User.sInstance.GetRankRolls();
                break;
            case Achievement.Type.kScore:
                mRankFloatValue = User.sInstance.GetRankScore();
                break;
            case Achievement.Type.kZombieHeads:
                mRankValue = User.sInstance.GetRankZombieHeads();
                break;
            case Achievement.Type.kZombieMultiKills:
                break;
            case Achievement.Type.kClownZombieHeads:
                mRankValue = User.sInstance.GetRankClownZombieHeads();
                break;
            case Achievement.Type.kHexaCoins:
                mRankValue = User.sInstance.GetRankHexaCoins();
                break;
            case Achievement.Type.kGravityGems:
                mRankValue = User.sInstance.GetRankGravityGems();
                break;
            case Achievement.Type.kBulls:
                mRankValue = User.sInstance.GetRankBulls();
                break;
            case Achievement.Type.kCrows:
                mRankValue = User.sInstance.GetRankCrows();
                break;
            default:
         
                break;
        }
    }
    
}
