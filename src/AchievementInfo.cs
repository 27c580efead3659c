using UnityEngine;
using System;

/// <summary>
/// Serializable so the record can be edited and saved inline wherever it is held as a field.
/// </summary>
[System.Serializable]
public class AchievementInfo : System.Object
{
    public enum Level { kBronze = 0, kSilver, kGold };
    
    public Achievement.Type     type;            // type of feature to measure
    public int                  amount;          // amount to achieve
    public int                  idx;
    public string               achievementID;   // string shown as parse.com key to keep track of achievements
    
    public bool                 bAchieved;
    public bool                 bIsMultiRun;
    public string               description = "TODO DESCRIPTION";
    public string               rewardItem;

}
