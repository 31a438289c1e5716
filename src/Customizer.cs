using System.Collections.Generic;
using UnityEngine;

namespace DailyReward
{
    // Gives each day of the screen its look: normal or selected, claimed or not
    internal class Customizer : MonoBehaviour
    {
        // One day per gift, in the same order
        [SerializeField]
        internal List<Day> days = new List<Day>();

        private List<DailyRewardAsset> gifts;

        private int selectedDay = -1;

        internal void CustomizeAllToNormal()
        {
            gifts = FindObjectOfType<DailyRewardComponent>().gifts;
            selectedDay = -1;
            for (int i = 0; i < days.Count; i++)
            {
                SetLook(i, false, false, gifts[i].icon, gifts[i].GetAmount(), gifts[i].GetDailyRewardType());
            }
        }

        internal void CustimizeSelectedDay(int id, Sprite icon, int amount, DailyRewardType type)
        {
            selectedDay = id;
            SetLook(id, true, false, icon, amount, type);
        }

        internal void CustomizeSelectedClaimedDay(int id, Sprite icon, DailyRewardType type)
        {
            selectedDay = id;
            SetLook(id, true, true, icon, gifts[id].GetAmount(), type);
        }

        // Claiming the selected day plays its claimed animation
        internal void CustomizeNormalClaimedDay(int id, Sprite icon, DailyRewardType type)
        {
            SetLook(id, false, true, icon, gifts[id].GetAmount(), type);
            if (id == selectedDay)
            {
                selectedDay = -1;
                days[id].StartRoutine();
            }
        }

        // Every day before the selected one shows as claimed
        internal void CustomizeAllToNormalClaimed()
        {
            for (int i = 0; i < selectedDay; i++)
            {
                SetLook(i, false, true, gifts[i].icon, gifts[i].GetAmount(), gifts[i].GetDailyRewardType());
            }
        }

        // A claimed day hides its text mini window, and a Skin shows no amount
        private void SetLook(int id, bool selected, bool claimed, Sprite icon, int amount, DailyRewardType type)
        {
            var day = days[id];
            day.rewardNormal.gameObject.SetActive(!selected);
            day.rewardSelected.gameObject.SetActive(selected);
            (selected ? day.rewardSelectedIcon : day.rewardNormalIcon).sprite = icon;
            (selected ? day.daySelected : day.dayNormal).text = (id + 1).ToString();
            (selected ? day.selectedTextMiniWindow : day.normalTextMiniWindow).gameObject.SetActive(!claimed);
            (selected ? day.rewardAmountSelected : day.rewardAmountNormal).text = type == DailyRewardType.Skin ? "" : amount.ToString();
        }
    }
}
