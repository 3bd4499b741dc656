/*
 * Registers the mod with BepInEx, binds its settings and applies every Harmony patch in the
 * assembly. It then creates one hidden, persistent object that hosts the Guard and Range
 * components. Other classes read the static config entries and Log, which are only set once Awake
 * has run, and T picks English or French text from the Language setting.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace Showroom;

[BepInPlugin(GUID, NAME, VERSION)]
public class Plugin : BaseUnityPlugin
{
    public const string GUID = "Norletia.Showroom";
    public const string NAME = "Showroom";
    public const string VERSION = "1.0.0";

    internal static ManualLogSource Log;
    internal static ConfigEntry<bool> CfgNoDamage, CfgSteady, CfgUnbreakable, CfgRefill, CfgRange;
    internal static ConfigEntry<float> CfgResetAfter;
    internal static ConfigEntry<string> CfgLanguage;

    internal static bool French
    {
        get
        {
            // A null value counts as auto, and trimming and lowering let values such as " FR" or
            // "fr-FR" match.
            var l = (CfgLanguage.Value ?? "auto").Trim().ToLowerInvariant();
            // A value starting with fr forces French and one starting with en forces English;
            // anything else, including auto or "de", follows the system language.
            return l.StartsWith("fr") || (!l.StartsWith("en") && Application.systemLanguage == SystemLanguage.French);
        }
    }

    internal static string T(string en, string fr) => French ? fr : en;

    private void Awake()
    {
        Log = Logger;
        CfgNoDamage = Config.Bind("Protection", "NoPlayerDamage", true,
            "Nobody can be hurt or killed in the shop (shopkeeper's gun, grenades, friendly fire, falls). Each player needs the mod for their own protection.");
        CfgSteady = Config.Bind("Protection", "SteadyItems", true,
            "Items standing still only move when someone grabs them: explosions, the shopkeeper's head and items swung by other players no longer push them. Host only.");
        CfgUnbreakable = Config.Bind("Protection", "UnbreakableItems", true,
            "Items can't be broken by impacts, explosions, bullets or swings, except the one the shopkeeper is judging. Host only.");
        CfgRefill = Config.Bind("Protection", "FreeTests", true,
            "Batteries of shop items refill once the item has been put down for 2 seconds, so testing a gun or a melee weapon costs nothing. Host only.");
        CfgRange = Config.Bind("Test room", "TestRoom", true,
            "Adds a door in the shop leading to a test room with three dummies and a damage screen. The host and every player who wants to use it need the mod.");
        // BepInEx clamps values outside 3 to 120 seconds to the nearest bound.
        CfgResetAfter = Config.Bind("Test room", "ResetAfterSeconds", 12f,
            new ConfigDescription("A dummy's totals reset after this many seconds without a hit.",
                new AcceptableValueRange<float>(3f, 120f)));
        CfgLanguage = Config.Bind("Language", "Language", "auto", "auto, en or fr. auto follows your system language.");

        new Harmony(GUID).PatchAll(typeof(Plugin).Assembly);

        var go = new GameObject(NAME);
        // HideAndDontSave keeps the object out of the hierarchy and scene saves, and
        // DontDestroyOnLoad keeps Guard and Range alive across scene loads.
        go.hideFlags = HideFlags.HideAndDontSave;
        DontDestroyOnLoad(go);
        go.AddComponent<Guard>();
        go.AddComponent<Range>();
        Log.LogInfo($"{NAME} {VERSION} loaded");
    }
}
