/*
 * Holds the data for one day's gift, the sprite that goes with each hero, and the icons for each
 * gift type chosen by amount. A Skin gift needs SetSkinReward to run before its icon or skinPrize
 * is read, because both start empty. Coin, Souls and Energy gifts get their icon from the
 * RewardSkin of the same type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace DailyReward
{
    internal enum DailyRewardType
    {
        Coin,
        Souls,
        Energy,
        Skin
    }

    // One day's gift
    [System.Serializable]
    internal class DailyRewardAsset
    {
        [SerializeField]
        DailyRewardType type;

        [SerializeField]
        int amount;

        // The hero of a Skin gift
        [SerializeField]
        HeroType hero;

        internal Sprite icon;

        internal CharacterData skinPrize;

        internal DailyRewardType GetDailyRewardType()
        {
            return type;
        }

        internal int GetAmount()
        {
            return amount;
        }

        internal int GetDouble()
        {
            // For an amount of 50 this returns 100.
            return amount * 2;
        }

        // The gift shows its hero's avatar and unlocks that hero's character
        internal void SetSkinReward(List<Avatar> avatars)
        {
            // The first avatar with this hero is used. If no avatar matches, Find returns null and
            // GetSprite throws.
            icon = avatars.Find(a => a.GetCharacterType() == hero).GetSprite();
            skinPrize = LoadManager.LoadCharacterData(hero);
        }
    }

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
        /// Tiers are tested in order: slightly (from 0 up to slightlyMax), then normally, then
        /// many. So with slightlyMax 100, normallyMin 101, normallyMax 500 and manyMin 501, an
        /// amount of 300 picks normally. Left at this default, every non-negative amount picks
        /// slightly.
        /// </summary>
        [SerializeField]
        internal int slightlyMax = int.MaxValue;

        [SerializeField]
        internal int normallyMin = int.MinValue;

        [SerializeField]
        internal int normallyMax = int.MaxValue;

        [SerializeField]
        internal int manyMin = int.MinValue;
    }
}
