// The start: does Unity's part for the daily-reward screen. It creates the scene's objects, fills
// their serialized fields as a scene does (private ones by reflection, as Unity's loader does),
// runs frames, clicks the buttons named on the command line and prints the screen.
using CustomMenu;
using DailyReward;
using Ragdoll.Menu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using Avatar = DailyReward.Avatar;

/// <summary>
/// Builds the screen's objects and reads them back; the fields below stay reachable after Build so
/// Main and the tests can click, inspect and print.
/// </summary>
internal class Scene
{
    // Day by day: the gift's type and amount; the skin is a Mage
    static readonly (DailyRewardType type, int amount)[] Gifts =
    {
        (DailyRewardType.Coin, 100), (DailyRewardType.Souls, 20), (DailyRewardType.Energy, 5),
        (DailyRewardType.Coin, 300), (DailyRewardType.Souls, 50), (DailyRewardType.Energy, 10),
        (DailyRewardType.Skin, 0), (DailyRewardType.Coin, 600), (DailyRewardType.Souls, 100),
        (DailyRewardType.Energy, 15), (DailyRewardType.Coin, 1000), (DailyRewardType.Souls, 200),
        (DailyRewardType.Energy, 20), (DailyRewardType.Coin, 2000), (DailyRewardType.Souls, 300)
    };

    // Per type: slightlyMax, normallyMin, normallyMax, manyMin
    static readonly (DailyRewardType type, int[] ranges)[] Ranges =
    {
        (DailyRewardType.Coin, new[] { 150, 151, 700, 701 }),
        (DailyRewardType.Souls, new[] { 40, 41, 150, 151 }),
        (DailyRewardType.Energy, new[] { 8, 9, 15, 16 })
    };

    internal DailyRewardComponent daily;
    /// <summary>
    /// The same list object the component receives, so a test's setUp can change a range before the
    /// first frame's Start uses it.
    /// </summary>
    internal List<RewardSkin> rewardSkins;

    /// <summary>
    /// AddComponent runs each Awake as it goes, but no Start runs until EngineLoop's first frame,
    /// so every field set here is in place for the screen's set-up.
    /// </summary>
    internal static Scene Build()
    {
        var scene = new Scene { daily = Add<DailyRewardComponent>("DailyReward") };
        foreach (var (type, amount) in Gifts)
        {
            // Each gift names the Mage, so the skin day's icon becomes the sprite named
            // avatar-Mage.
            scene.daily.gifts.Add(With(new DailyRewardAsset(), ("type", type), ("amount", amount), ("hero", HeroType.Mage)));
        }
        With(scene.daily, ("avatars", Enum.GetValues<HeroType>().Select(h => With(new Avatar(), ("type", h), ("sprite", new Sprite { name = "avatar-" + h }))).ToList()));
        // One skin per Ranges row, in the order Coin, Souls, Energy; With is called with no
        // fields, so it only returns the object.
        scene.rewardSkins = Ranges.Select(r => With(new RewardSkin
        {
            dailyRewardType = r.type,
            slightly = new Sprite { name = r.type + "-slightly" },
            normally = new Sprite { name = r.type + "-normally" },
            many = new Sprite { name = r.type + "-many" },
            slightlyMax = r.ranges[0],
            normallyMin = r.ranges[1],
            normallyMax = r.ranges[2],
            manyMin = r.ranges[3]
        })).ToList();
        With(scene.daily, ("rewardSkins", scene.rewardSkins));
        // Fill sets only serialized fields that are still null, and only with objects or
        // components, so the lists set above stay as they are.
        Fill(scene.daily);
        scene.daily.adsButton.gameObject.SetActive(false);
        // One Day per gift, named Day 1 to Day 15; the customizer pairs days[i] with gifts[i], so
        // the two counts must match.
        scene.daily.customizer.days = Gifts.Select((g, i) => Fill(Add<Day>("Day " + (i + 1)))).ToList();
        scene.daily.customizer.days.ForEach(d => d.ClaimedSelectedAnimator.gameObject.SetActive(false));
        // The balance, menu and tutorial handlers get objects of their own; FindObjectOfType sees
        // them only while those objects are active.
        Fill(Add<SoulsHandler>("Souls"));
        Fill(Add<EnergyHandler>("Energy"));
        Fill(Add<Menu>("Menu"));
        Fill(Add<CustomMenuManager>("CustomMenu"));
        Add<DailyQuestData>("DailyQuest");
        Add<AdsModel>("Ads");
        Add<AnalyticsModuleManager>("Analytics");
        return scene;
    }

    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    // Sets private serialized fields, as Unity's loader does
    internal static T With<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // Field looks through the base classes as well; a name found on no class runs out at a
            // null type and throws.
            Field(target.GetType(), field).SetValue(target, value);
        }
        return target;
    }

    internal static object Get(object target, string field)
    {
        return Field(target.GetType(), field).GetValue(target);
    }

    static FieldInfo Field(Type type, string name)
    {
        // GetField with NonPublic misses private fields declared on a base class, hence the climb
        // through BaseType.
        return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);
    }

    // Gives every empty serialized field its own object: a window starts hidden, a component shown
    static T Fill<T>(T component) where T : Component
    {
        // Walks each class from the component's own up to, but not including, Component, taking
        // only the fields each declares, so private fields of base classes are reached too.
        for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.GetCustomAttribute<SerializeField>() == null || field.GetValue(component) != null)
                {
                    continue;
                }
                var gameObject = new GameObject(field.Name);
                if (field.FieldType == typeof(GameObject))
                {
                    // A GameObject field becomes a hidden object, so the settings menu's
                    // noInternetWindow starts closed.
                    gameObject.SetActive(false);
                    field.SetValue(component, gameObject);
                }
                else if (typeof(Component).IsAssignableFrom(field.FieldType))
                {
                    // The field's type is known only at run time, so the generic AddComponent is
                    // closed over it by reflection; it also runs that component's Awake.
                    var add = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(field.FieldType);
                    field.SetValue(component, Fill((Component)add.Invoke(gameObject, null)));
                }
            }
        }
        return component;
    }

    // The claim and double buttons sit on the bonus object
    internal bool Shown(Button button)
    {
        // For example, right after a claim the bonus object is hidden, so claim and double count
        // as not shown while the ad button does.
        return button.gameObject.activeSelf && (button == daily.adsButton || daily.bonusButtonGameObject.activeSelf);
    }

    internal string Print()
    {
        var screen = new StringBuilder();
        foreach (var day in daily.customizer.days)
        {
            bool selected = day.rewardSelected.gameObject.activeSelf;
            // Each row reads whichever half of the day is active, and a hidden mini window prints
            // as claimed, e.g. "day 1   normal    claimed   Coin-slightly    100".
            screen.AppendFormat("{0,-7} {1,-9} {2,-9} {3,-16} {4}\n", "day " + (selected ? day.daySelected : day.dayNormal).text,
                selected ? "selected" : "normal",
                (selected ? day.selectedTextMiniWindow : day.normalTextMiniWindow).gameObject.activeSelf ? "" : "claimed",
                (selected ? day.rewardSelectedIcon : day.rewardNormalIcon).sprite?.name,
                (selected ? day.rewardAmountSelected : day.rewardAmountNormal).text);
        }
        var shown = new[] { ("claim", daily.button), ("double", daily.doubleButton), ("ads", daily.adsButton) }.Where(b => Shown(b.Item2)).Select(b => b.Item1);
        var noInternet = (GameObject)Get(daily.gameSettingsMenu, "noInternetWindow");
        var player = PlayerGlobalSettings.Instance;
        screen.AppendFormat("buttons shown: {0}\nno-internet window: {1}\ncoins {2}, souls {3}, energy {4}\n",
            string.Join(", ", shown.DefaultIfEmpty("none")), noInternet.activeSelf ? "open" : "closed", player.Coins, player.Souls, player.Energy);
        return screen.ToString();
    }
}

internal static class Program
{
    internal static void Main(string[] args)
    {
        // Frames run only when called: one second, 50 frames, lets Start set the rewards up before
        // the first print.
        var scene = Scene.Build();
        EngineLoop.Run(1);
        Console.Write(scene.Print());
        foreach (var arg in args)
        {
            // Only claim, double and ad map to buttons; the ad button prints as ads but is asked
            // for as ad.
            var button = arg == "claim" ? scene.daily.button : arg == "double" ? scene.daily.doubleButton : arg == "ad" ? scene.daily.adsButton : null;
            Console.WriteLine("\n> " + arg);
            if (button == null || !scene.Shown(button))
            {
                Console.WriteLine(button == null ? "no such button: " + arg : "the " + arg + " button is not shown");
                continue;
            }
            button.onClick.Invoke();
            // Two seconds of frames, 100 of them, let coroutines started by the click move on
            // before printing.
            EngineLoop.Run(2);
            Console.Write(scene.Print());
        }
        // Unload calls each OnDestroy, which stops the timer check, and empties the engine's lists
        // so a later Build starts from no objects.
        EngineLoop.Unload();
    }
}
