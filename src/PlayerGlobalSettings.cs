/*
 * Keeps the tutorial step and the three balances as one JSON object in
 * save/PlayerGlobalSettings.json beside the program, with Fields serialization writing the
 * internal fields too. Instance reads the file once, or starts from zeros when it is missing, and
 * keeps that object; SaveToDefaultPath writes every field back, creating the folder first.
 */
using Newtonsoft.Json;
using System;
using System.IO;

// The player's progress and balances, kept in a JSON file
[JsonObject(MemberSerialization.Fields)]
internal class PlayerGlobalSettings
{
    private static readonly string DefaultPath = Path.Combine(AppContext.BaseDirectory, "save", "PlayerGlobalSettings.json");

    private static PlayerGlobalSettings instance;

    // Tutorial progress: 0 is the claim step
    internal int CustomMenu;

    internal int Coins;

    internal int Souls;

    internal int Energy;

    internal static PlayerGlobalSettings Instance
    {
        get
        {
            return instance ??= File.Exists(DefaultPath) ? JsonConvert.DeserializeObject<PlayerGlobalSettings>(File.ReadAllText(DefaultPath)) : new PlayerGlobalSettings();
        }
    }

    internal void SaveToDefaultPath()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(DefaultPath));
        File.WriteAllText(DefaultPath, JsonConvert.SerializeObject(this));
    }
}
