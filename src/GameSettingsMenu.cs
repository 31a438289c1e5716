/*
 * Opens the no-internet window; nothing here closes it again.
 */
using UnityEngine;

namespace DailyReward
{
    internal class GameSettingsMenu : MonoBehaviour
    {
        [SerializeField]
        GameObject noInternetWindow;

        internal void OpenNoInternet()
        {
            noInternetWindow.SetActive(true);
        }
    }
}
