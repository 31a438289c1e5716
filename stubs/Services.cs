// Stand-ins for the services that have no server here: sign-in, interstitial ads and logging
// (GGManager), rewarded videos (AdsModel) and analytics (AnalyticsModuleManager). None of them
// reaches a network; each logs what it would do.
using System;
using UnityEngine;

public static class GGManager
{
    // No sign-in server: false unless a test sets it
    public static bool isLoginSuccess;

    public static bool isTutorial;

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void showAD(int id)
    {
        Log("GGManager: interstitial ad " + id + " would show");
    }
}

public class AdsModel : MonoBehaviour
{
    public static AdsModel Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    // Plays no video and rewards at once, as a video watched to its end does
    public void ShowVideoForReward(Action onRewarded)
    {
        Debug.Log("AdsModel: rewarded video watched");
        onRewarded();
    }
}

public class AnalyticsModuleManager : MonoBehaviour
{
    public static AnalyticsModuleManager instance { get; private set; }

    public DevToDev devToDev { get; } = new DevToDev();

    private void Awake()
    {
        instance = this;
    }

    public class DevToDev
    {
        public void LogTutorialStep(int step)
        {
            Debug.Log("Analytics: tutorial step " + step);
        }

        public void IncrementDailyReward()
        {
            Debug.Log("Analytics: daily reward incremented");
        }
    }
}
