/*
 * Holds one day's tile, with its image and text fields for the normal and the selected look.
 * StartRoutine shows the claimed-selected animator object for 1.32 seconds and then hides it
 * again.
 */
using Ragdoll.Menu;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DailyReward
{
    internal class Day : MonoBehaviour
    {
        [SerializeField]
        internal bool isChestDay;

        [Header("Normal")]
        [SerializeField]
        internal Image rewardNormal;
        [SerializeField]
        internal Image rewardNormalIcon;
        [SerializeField]
        internal Text rewardAmountNormal;
        [SerializeField]
        internal Text dayNormal;
        [SerializeField]
        internal Image normalTextMiniWindow;

        [Header("Selected")]
        [SerializeField]
        internal Image rewardSelected;
        [SerializeField]
        internal Image rewardSelectedIcon;
        [SerializeField]
        internal Text rewardAmountSelected;
        [SerializeField]
        internal Text daySelected;
        [SerializeField]
        internal Image selectedTextMiniWindow;

        [SerializeField]
        internal Animator ClaimedSelectedAnimator;

        private Coroutine routine;

        internal void StartRoutine()
        {
            // A call made while the routine is still running is ignored, so the timer is not
            // restarted.
            if (routine == null)
                routine = StartCoroutine(SetNextSelectedOnCurrentClaimed());
        }

        private IEnumerator SetNextSelectedOnCurrentClaimed()
        {
            ClaimedSelectedAnimator.gameObject.SetActive(true);

            yield return new WaitForSeconds(1.32f);
            
            ClaimedSelectedAnimator.gameObject.SetActive(false);

            // Clearing the handle lets the next StartRoutine play the effect again.
            routine = null;
        }
    }
}
