/*
 * Shows one achievement row: a level name and colour taken from the achievement's idx, its
 * description wrapped by TextSize, and unlocked or locked imagery with the matching trophy. Set
 * stores the achievement it receives. Because of that, UpdateAllSlots can redraw every row in the
 * scene from the stored data by passing null.
 */
using UnityEngine;

public class ui_achievement_slot : MonoBehaviour
{
    public static ui_achievement_slot sSlot;
    
    public GameObject image;
    public GameObject achievementUnlockedImage;
	public GameObject achievementLockedImage;
    public GameObject[] UnlockTrophyLevels;
    
    public TextMesh description;
    public TextMesh descLine0;
    public TextMesh descLine1;
	public GameObject expand;
  
    private AchievementInfo mAchievement;
    private int maxCharPerLine = 50;

    void Start()
    {
        expand.SetActive(true);
        sSlot = null;
    }

    /// <summary>
    /// Passing null reuses the last stored achievement, so the first call on a slot must pass one.
    /// </summary>
    public void Set(AchievementInfo achievement = null)
    {
        if (achievement != null)
        {
            mAchievement = achievement;
        }
        bool bIsAchieved;

	    // mAchievement.idx is used as the level for the name and colour and also as the index into
	    // UnlockTrophyLevels, so that array needs an entry for each idx in use.
	    Color textColor = GetLevelTextColor(mAchievement.idx);
        description.text = GetAchievementLevel(mAchievement.idx);
		// The renderer's own material, so each row keeps the colour of its level.
		description.renderer.material.color = textColor;

        descLine0.text = TextSize.ResolveTextSize(mAchievement.description, maxCharPerLine);

        bIsAchieved = mAchievement.bAchieved;
        if (bIsAchieved)
        {
			achievementLockedImage.SetActive(false);
            achievementUnlockedImage.SetActive(true);
            UnlockTrophyLevels[mAchievement.idx].SetActive(true);
        }
        else
        {
            achievementUnlockedImage.SetActive(false);
            achievementLockedImage.SetActive(true);
        }
    }

    public static void Collapse()
    {
    }

	public static void UpdateAllSlots()
	{

        foreach (ui_achievement_slot slot in UnityEngine.Object.FindObjectsOfType(typeof(ui_achievement_slot)))
		{
		    slot.Set(null);
		}
	}

    public void OnPress(string inName)
    {
        
    }



    private void Buy(bool inIsCash)
    {
    }

    private string GetAchievementLevel(int idx)
    {
        string returnString = string.Empty;

        switch (idx)
        {
            case (int)AchievementInfo.Level.kBronze:
                returnString = "Bronze";
                break;
            case (int)AchievementInfo.Level.kSilver:
                returnString = "Silver";
                break;
            case (int)AchievementInfo.Level.kGold:
                returnString = "Gold";
                break;
            default:
                break;
        }

        return returnString;
    }
    

    private Color GetLevelTextColor(int idx)
    {
        // Gray stays for an idx that matches no level. Components are divided by 255 to reach
        // Unity's 0 to 1 range, e.g. 243f / 255f is about 0.953.
        Color returnValue = Color.gray;

        switch (idx)
        {
            case (int)AchievementInfo.Level.kBronze:
                returnValue = new Color(243f / 255f, 131f / 255f, 63f / 255f, 1f);
                break;
            case (int)AchievementInfo.Level.kSilver:
                returnValue = new Color(202f / 255f, 202f / 255f, 202f / 255f, 1f);

                break;
            case (int)AchievementInfo.Level.kGold:
                returnValue = new Color(255f / 255f, 199f / 255f, 63f / 255f, 1f);
                break;
            default:
                break;
        }

        return returnValue;
    }
}
