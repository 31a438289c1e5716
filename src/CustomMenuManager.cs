/*
 * Holds the tutorial menu's two windows and its progress: Claim moves
 * PlayerGlobalSettings.CustomMenu from 0 to 1 and saves, leaving any other value alone, while Turn
 * and TurnClaim show or hide the menu and claim windows.
 */
using UnityEngine;

namespace CustomMenu
{
    // The tutorial's menu
    internal class CustomMenuManager : MonoBehaviour
    {
        [SerializeField]
        GameObject menuWindow;

        [SerializeField]
        GameObject claimWindow;

        // The tutorial's claim step is done
        internal void Claim()
        {
            if (PlayerGlobalSettings.Instance.CustomMenu == 0)
            {
                PlayerGlobalSettings.Instance.CustomMenu = 1;
                PlayerGlobalSettings.Instance.SaveToDefaultPath();
            }
        }

        internal void Turn(bool on)
        {
            menuWindow.SetActive(on);
        }

        internal void TurnClaim(bool on)
        {
            claimWindow.SetActive(on);
        }
    }
}
