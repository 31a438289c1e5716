using UnityEngine;

namespace Ragdoll.Menu
{
    internal class Menu : MonoBehaviour
    {
        // The menu's "reward ready" mark on its bonus button
        [SerializeField]
        GameObject bonusReadyMark;

        internal void ActivateBonusButtonOnReady()
        {
            bonusReadyMark.SetActive(true);
        }

        internal void EveryBonusBack()
        {
            bonusReadyMark.SetActive(false);
        }
    }
}
