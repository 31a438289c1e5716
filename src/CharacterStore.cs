namespace UnityEngine.UI.Extensions.CharacterStore
{
    internal enum HeroType
    {
        Knight,
        Archer,
        Mage,
        Ninja
    }

    // A hero of the store and whether the player has unlocked it
    internal class CharacterData
    {
        internal HeroType hero;

        internal bool isUnlocked;
    }

    // Keeps the heroes' unlocked state in PlayerPrefs
    internal static class LoadManager
    {
        internal static CharacterData LoadCharacterData(HeroType hero)
        {
            return new CharacterData { hero = hero, isUnlocked = PlayerPrefs.GetInt("unlocked" + hero) == 1 };
        }

        internal static void SaveCharacterData(CharacterData character)
        {
            PlayerPrefs.SetInt("unlocked" + character.hero, character.isUnlocked ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
