using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace DailyReward
{
    [System.Serializable]
    internal class Avatar
    {
        [SerializeField]
        HeroType type;

        [SerializeField]
        Sprite sprite;

        internal HeroType GetCharacterType()
        {
            return type;
        }

        internal Sprite GetSprite()
        {
            return sprite;
        }
    }

    [System.Serializable]
    internal class RewardSkin
    {
        [SerializeField]
        internal DailyRewardType dailyRewardType;

        [Space(10)]
        [SerializeField]
        internal Sprite slightly;

        [Space(10)]
        [SerializeField]
        internal Sprite normally;

        [Space(10)]
        [SerializeField]
        internal Sprite many;

        /// <summary>
        /// The defaults make the ranges as wide as possible, so an unconfigured entry always gets
        /// the slightly icon for any amount of 0 or more.
        /// </summary>
        [SerializeField]
        internal int slightlyMax = int.MaxValue;

        [SerializeField]
        internal int normallyMin = int.MinValue;

        [SerializeField]
        internal int normallyMax = int.MaxValue;

        /// <summary>
        /// Ranges are only honoured in the order slightly, normally, many, so overlapping ranges go
        /// to the earlier icon.
        /// </summary>
        [SerializeField]
        internal int manyMin = int.MinValue;
    }
}
