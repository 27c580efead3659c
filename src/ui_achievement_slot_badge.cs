/*
 * Shows one badge requirement row: a title, progress split into the current value in descLine0
 * (ending in a slash) and the target in descLine1, and a light or dark background pair for not met
 * or met. Set handles counted achievements. Its call to GetAchievementTypeName picks the title
 * and, as a side effect, loads the player's current value into mRankValue or mRankFloatValue,
 * which Set then compares with the target. SetItem handles requirements given as strings and sets
 * bIsItem, after which Set calls, including those from UpdateAllSlots, leave the row alone. All
 * values are read from User.sInstance, ItemManager.sInstance and Achievement.sInstance.
 */
using UnityEngine;

public class ui_achievement_slot_badge : MonoBehaviour
{
    public static ui_achievement_slot_badge sSlot;

    public TextMesh description;
    public TextMesh descLine0;
    public TextMesh descLine1;
	public GameObject expand;

    public GameObject backgroundLight;
    public GameObject backgroundDark;
    public GameObject backgroundLight2;
    public GameObject backgroundDark2;

    /// <summary>
    /// The stored achievement, reused when Set is called with null.
    /// </summary>
    private AchievementInfo mAchievement;
    /// <summary>
    /// Current progress for the shown achievement, filled by GetAchievementTypeName; for any type
    /// only one of the two is loaded and the other stays zero.
    /// </summary>
    private int mRankValue = 0;
    private float mRankFloatValue = 0;

    private string itemName;
    /// <summary>
    /// Once true, Set returns without changing anything; only Start clears it.
    /// </summary>
    private bool bIsItem = false;

    /// <summary>
    /// Start clears bIsItem, so a SetItem call made before this object's Start no longer guards the
    /// row against Set, though the text it wrote remains.
    /// </summary>
    void Start()
    {
        expand.SetActive(true);
        sSlot = null;
        bIsItem = false;
    }

    public void Set(int idx = 0, AchievementInfo achievement = null)
    {
        if (bIsItem == false)
        {
            if (achievement != null)
            {
                mAchievement = achievement;
            }
        


            // This call must come first: it resets and fills the rank values that every comparison
            // below reads.
            description.text = GetAchievementTypeName(mAchievement.type, mAchievement.bIsMultiRun);
            
            // Distance, no-kill distance and score keep their value in the float field; every
            // other type uses the integer field.
            if ((mAchievement.type == Achievement.Type.kDistance)
               || (mAchievement.type == Achievement.Type.kNoKillDistance)
               || (mAchievement.type == Achievement.Type.kScore))
            {
                
                // The shown value is capped at the target, e.g. with a target of 100, 140 done
                // shows 100/100 and 40 done shows 40/100.
                if (mRankFloatValue >= mAchievement.amount)
                {
                    descLine0.text = mAchievement.amount.ToString();
                }
                else
                {
                    descLine0.text = mRankFloatValue.ToString();
                }

                descLine0.text += "/";
            }
            else
            {
                if (mRankValue >= mAchievement.amount)
                {
                    descLine0.text = mAchievement.amount.ToString();
                }
                else
                {
                    descLine0.text = mRankValue.ToString();
                }
                
                descLine0.text += "/";

            }
            
            // The row is met when either value reaches the target. Because the unloaded value is
            // zero, a target of zero or less counts as met for any type, including
            // kZombieMultiKills, which loads no value.
            bool bIsAchieved = false;
            if ((mRankValue >= mAchievement.amount)
                || (mRankFloatValue >= mAchievement.amount))
            {
                bIsAchieved = true;
            }

            descLine1.text = mAchievement.amount.ToString();


            if (bIsAchieved)
            {
                SetAchievementBackground(true);
            }
            else
            {
                SetAchievementBackground(false);
            }
            
        }


    }

    /// <summary>
    /// The string's form picks the branch. A string with '_' is an upgrade written as name_level;
    /// otherwise one with '-' is a weapon-kill requirement written as weapon-count. The two total
    /// names are matched exactly, and anything else is an item to unlock. A string containing both
    /// signs is read as an upgrade, and Convert.ToInt32 throws on a non-numeric number part.
    /// </summary>
    public void SetItem(string itemName)
    {
        if (itemName.Contains("_"))
        {
            // upgrades
            string[] upgradeVariables = itemName.Split('_');

            // Example: Donkey_3 gives the mount text with level 3 and shows 1/1 once User reports
            // upgrade level 3 or higher, otherwise 0/1.
            if (upgradeVariables[0] == "Donkey")
            {
               description.text = "Updgrade Mount Duration to level "; 
            }
            else
            {
                description.text = "Upgrade " + ItemManager.sInstance.GetItemDescription(upgradeVariables[0]) + " to level ";
            }
            
            description.text += System.Convert.ToInt32(upgradeVariables[1]);
            descLine1.text = "1";
            if (User.sInstance.GetItemUpgrade(upgradeVariables[0]) >= System.Convert.ToInt32(upgradeVariables[1]))
            {
                SetAchievementBackground(true);
                descLine0.text = "1/";
            }
            else
            {
                descLine0.text = "0/";
                SetAchievementBackground(false);
            }
            bIsItem = true;
            
        }
        else if (itemName.Contains("-"))
        {
            // weapon kills
            string[] killWeaponVars = itemName.Split('-');
            // Example: abc-50 shows the player's kills with abc over 50, with the target text
            // copied as written after the dash, and is met at 50 kills or more; unlike Set, the
            // current count is not capped.
            description.text = "Get Kills with " + ItemManager.sInstance.GetItemDescription(killWeaponVars[0]);
            descLine0.text = User.sInstance.GetSpecificWeaponKills(killWeaponVars[0]).ToString();
            descLine0.text += "/";
            descLine1.text = killWeaponVars[1];
            if (User.sInstance.GetSpecificWeaponKills(killWeaponVars[0]) >= System.Convert.ToInt32(killWeaponVars[1]))
            {
                SetAchievementBackground(true);
            }
            else
            {
                SetAchievementBackground(false);
            }

			bIsItem = true;
        }
        else if (itemName == "TotalWeaponsUnlocked" ||
                 itemName == "TotalWeaponsUpgraded")
        {
            // The targets for both totals come from Achievement.sInstance.mLevel, not from the
            // string.
            if (itemName == "TotalWeaponsUnlocked")
            {
                description.text = "Total Weapons Unlocked";
                descLine0.text = User.sInstance.GetTotalWeaponsUnlocked().ToString();
                descLine0.text += "/";
                descLine1.text = Achievement.sInstance.mLevel.TotalWeaponsUnlocked.ToString();
                SetAchievementBackground(User.sInstance.GetTotalWeaponsUnlocked() >= Achievement.sInstance.mLevel.TotalWeaponsUnlocked);
            }
            else
            {
                description.text = "Total Weapons Fully Upgraded";
                descLine0.text = User.sInstance.GetTotalWeaponsUpgraded().ToString();
                descLine0.text += "/";
                descLine1.text = Achievement.sInstance.mLevel.TotalWeaponsUpgraded.ToString();
                SetAchievementBackground(User.sInstance.GetTotalWeaponsUpgraded() >= Achievement.sInstance.mLevel.TotalWeaponsUpgraded);
            }
            bIsItem = true;
        }
        else
        {
            // items
            description.text = "Unlock " + ItemManager.sInstance.GetItemDescription(itemName);
            descLine0.text = User.sInstance.GetItemCount(itemName).ToString();
            descLine0.text += "/";
            descLine1.text = "1";
            // An item is met once the player owns at least one; the owned count is shown uncapped,
            // so owning 2 shows 2/1.
            if (User.sInstance.GetItemCount(itemName) >= 1)
            {
                SetAchievementBackground(true);
            }
            else
            {
                SetAchievementBackground(false);
            }
            bIsItem = true;
        }
    }

    public static void Collapse()
    {
    }

    /// <summary>
    /// Redraws every badge row in the scene from its stored achievement. Rows filled through
    /// SetItem are skipped by the bIsItem check in Set, and every other row must already hold an
    /// achievement.
    /// </summary>
    public static void UpdateAllSlots()
    {
        int idx = 0;
        foreach (ui_achievement_slot_badge slot in UnityEngine.Object.FindObjectsOfType(typeof(ui_achievement_slot_badge)))
        {
            slot.Set(idx, null);
            idx ++;
        }
    }

    public void OnPress(string inName)
    {

    }



    private void Buy(bool inIsCash)
    {
    }

    /// <summary>
    /// Besides returning the title, this resets both rank fields and loads the player's current
    /// value for the type from User. The multi-run flag changes only the wording, not which value
    /// is read; e.g. kAmmoPickup reads GetRankAmmoPickup either way. kZombieMultiKills loads
    /// nothing and leaves both fields at zero, and unlisted types get the title Badge Stuff with
    /// zero progress.
    /// </summary>
    private string GetAchievementTypeName(Achievement.Type type, bool bIsMultiRun)
    {
        string returnString = string.Empty;
        mRankValue = 0;
        mRankFloatValue = 0;
        switch (type)
        {
            case Achievement.Type.kAmmoPickup:
                if (bIsMultiRun)
                {
                    returnString = "Pickup Ammo";
                }
                else
                {
                    returnString = "Pickup Ammo in Single Run";
                }
                mRankValue = User.sInstance.GetRankAmmoPickup();
                break;
            case Achievement.Type.kAmmoUsed:
                if (bIsMultiRun)
                {
                    returnString = "Use Ammo";
                }
                else
                {
                    returnString = "Use Ammo in Single Run";
                }
                mRankValue = User.sInstance.GetRankAmmo();
                break;
            case Achievement.Type.kBoosts:
                returnString = "Pickup Boosts";
                mRankValue = User.sInstance.GetRankBoostPickup();
                break;
            case Achievement.Type.kBumpAndGun:
                returnString = "Kill while chased";
                mRankValue = User.sInstance.GetRankBumpNGun();
                break;
            case Achievement.Type.kBumpAndRun:
                if (bIsMultiRun)
                {
                    returnString = "Number of times chased";
                }
                else
                {
                    returnString = "Number of times chased in Single Run";
                }
                mRankValue = User.sInstance.GetRankBumpNRun();
                break;
            case Achievement.Type.kCrystals:
                if (bIsMultiRun)
                {
                    returnString = "Collect Coins";
                }
                else
                {
                    returnString = "Collect Coins in Single Run";
                }
                mRankValue = User.sInstance.GetRankGems();
                break;
            case Achievement.Type.kDistance:
                returnString = "Distance Ran";
                mRankFloatValue = User.sInstance.GetRankDistance();
                break;
            case Achievement.Type.kInsects:
                if (bIsMultiRun)
                {
                    returnString = "Kill Zombies";
                }
                else
                {
                    returnString = "Kill Zombies in Single Run";
                }
                mRankValue = User.sInstance.GetRankKills();
                break;
            case Achievement.Type.kJumps:
                if (bIsMultiRun)
                {
                    returnString = "Jumps";
                }
                else
                {
                    returnString = "Jumps in Single Run";
                }
                mRankValue = User.sInstance.GetRankJumps();
                break;
            // Both wordings are identical for this type.
            case Achievement.Type.kNoKillDistance:
                if (bIsMultiRun)
                {
                    returnString = "No Kill Distance";
                }
                else
                {
                    returnString = "No Kill Distance";
                }
                mRankFloatValue = User.sInstance.GetRankNoKillDistance();
                break;
            case Achievement.Type.kRides:
                if (bIsMultiRun)
                {
                    returnString = "Mounts Used";
                }
                else
                {
                    returnString = "Mounts Used in Single Run";
                }
                mRankValue = User.sInstance.GetRankMounts();
                break;
            case Achievement.Type.kRolls:
                if (bIsMultiRun)
                {
                    returnString = "Rolls";
                }
                else
                {
                    returnString = "Rolls in Single Run";
                }
                mRankValue = User.sInstance.GetRankRolls();
                break;
            case Achievement.Type.kScore:
                returnString = "Score";
                mRankFloatValue = User.sInstance.GetRankScore();
                break;
            case Achievement.Type.kZombieHeads:
                if (bIsMultiRun)
                {
                    returnString = "Jump On Heads";
                }
                else
                {
                    returnString = "Jump On Heads in Single Run";
                }
                mRankValue = User.sInstance.GetRankZombieHeads();
                break;
            case Achievement.Type.kZombieMultiKills:
                returnString = "Multi Kills";
                break;
            case Achievement.Type.kClownZombieHeads:
                if (bIsMultiRun)
                {
                    returnString = "Jump on Clown Heads";
                }
                else
                {
                    returnString = "Jump on Clown Heads Single Run";
                }
                mRankValue = User.sInstance.GetRankClownZombieHeads();
                break;
            case Achievement.Type.kHexaCoins:
                if (bIsMultiRun)
                {
                    returnString = "Collect Hexa Coins";
                }
                else
                {
                    returnString = "Collect Hexa Coins in Single Run";
                }
                mRankValue = User.sInstance.GetRankHexaCoins();
                break;
			case Achievement.Type.kGravityGems:
				if (bIsMultiRun)
                {
                    returnString = "Collect Magnets";
                }
                else
                {
                    returnString = "Collect Magnets in Single Run";
                }
                mRankValue = User.sInstance.GetRankGravityGems();
				break;
			case Achievement.Type.kBulls:
				if (bIsMultiRun)
                {
                    returnString = "Bull Rampages";
                }
                else
                {
                    returnString = "Bull Rampages in Single Game";
                }
                mRankValue = User.sInstance.GetRankBulls();
				break;
			case Achievement.Type.kCrows:
				if (bIsMultiRun)
                {
                    returnString = "Crow Flights";
                }
                else
                {
                    returnString = "Crow Flights in Single Game";
                }
                mRankValue = User.sInstance.GetRankCrows();
				break;
            default:
                returnString = "Badge Stuff";
                break;
        }

        return returnString;
    }

    /// <summary>
    /// Met rows show the dark pair and all others the light pair, so exactly two of the four
    /// objects are active after any call.
    /// </summary>
    private void SetAchievementBackground(bool bIsAchieved)
    {
        if (bIsAchieved)
        {
            backgroundLight.SetActive(false);
            backgroundLight2.SetActive(false);
            backgroundDark.SetActive(true);
            backgroundDark2.SetActive(true);
        }
        else
        {
            backgroundLight.SetActive(true);
            backgroundLight2.SetActive(true);
            backgroundDark.SetActive(false);
            backgroundDark2.SetActive(false);
        }
    }
}
