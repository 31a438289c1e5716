using Newtonsoft.Json;
using System.Collections;
using UnityEngine;

namespace DailyReward
{
    // How far the daily gifts have come, kept in PlayerPrefs
    [JsonObject(MemberSerialization.Fields)]
    internal class DailyData
    {
        // The day whose gift is next
        internal int nextGiftID;

        // Ticks of the last claim, 0 while nothing was claimed
        internal long lastClaimTicks;
    }

    // Tells when the next gift is ready and holds the timer check
    [System.Serializable]
    internal class DailyTransitions
    {
        // Seconds that the next gift waits after a claim
        [SerializeField]
        internal float ResetTimerAsset = 24 * 60 * 60;

        internal DailyData data;

        internal MonoBehaviour owner;

        internal Coroutine checking;

        internal bool isDailyReady(long ticks, float resetTimerAsset)
        {
            return data.lastClaimTicks == 0 || ticks - data.lastClaimTicks >= System.TimeSpan.FromSeconds(resetTimerAsset).Ticks;
        }

        // Stops the timer check
        internal void EndCheckingForRoulette()
        {
            if (checking != null)
            {
                owner.StopCoroutine(checking);
                checking = null;
            }
        }
    }

    [System.Serializable]
    internal class BackgroundChecker
    {
    }

    // Loads which day is next, records the claims and brings
    // the next gift back once its wait has passed
    internal class TimeDailyManager : MonoBehaviour
    {
        private const string DataKey = "DailyData";

        [SerializeField]
        internal DailyTransitions transitions = new DailyTransitions();

        [SerializeField]
        internal GameSettingsMenu gameSettingsMenu;

        internal DailyData data;

        private DailyRewardComponent Screen
        {
            get { return (DailyRewardComponent)this; }
        }

        protected virtual void Awake()
        {
            data = JsonConvert.DeserializeObject<DailyData>(PlayerPrefs.GetString(DataKey)) ?? new DailyData();
            transitions.data = data;
            transitions.owner = this;
        }

        // The first set-up of the rewards
        private void Start()
        {
            Screen.SetupRewards(System.DateTime.Now);
            if (!IsReadyNow())
            {
                StartChecking();
            }
        }

        protected virtual void OnDestroy()
        {
            transitions.EndCheckingForRoulette();
        }

        // Records a claim now and moves on to the next gift
        internal void Click()
        {
            data.lastClaimTicks = System.DateTime.Now.Ticks;
            data.nextGiftID = data.nextGiftID < Screen.gifts.Count - 1 ? data.nextGiftID + 1 : 0;
            PlayerPrefs.SetString(DataKey, JsonConvert.SerializeObject(data));
            PlayerPrefs.Save();
            StartChecking();
        }

        private bool IsReadyNow()
        {
            return transitions.isDailyReady(System.DateTime.Now.Ticks, transitions.ResetTimerAsset);
        }

        private void StartChecking()
        {
            transitions.EndCheckingForRoulette();
            transitions.checking = StartCoroutine(CheckingForDaily());
        }

        // Tests once a second whether the next gift is ready, then sets the rewards up again
        private IEnumerator CheckingForDaily()
        {
            do
            {
                yield return new WaitForSeconds(1f);
            }
            while (!IsReadyNow());

            transitions.checking = null;
            Screen.SetupRewards(System.DateTime.Now);
        }
    }
}
