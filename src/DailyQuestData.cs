using UnityEngine;

internal enum DailyStatName
{
    takeDailyReward
}

// Counts the statistics that the daily quests look at
internal class DailyQuestData : MonoBehaviour
{
    // Null while the scene has none
    internal static DailyQuestData Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    internal void AddStatistic(DailyStatName stat)
    {
        PlayerPrefs.SetInt("DailyQuest." + stat, PlayerPrefs.GetInt("DailyQuest." + stat) + 1);
        PlayerPrefs.Save();
    }
}
