/*
 * Harmony prefixes skip four SemiFunc player checks whenever Range.Holds is true for the player
 * involved. Two postfixes keep Range.Live in step with which HurtColliders are enabled.
 */
using HarmonyLib;

namespace Showroom;

[HarmonyPatch(typeof(SemiFunc), "PlayerCausingRuckusHost")]
internal static class NoRuckus2
{
    /// <summary>
    /// Returning false from a Harmony prefix skips the original method, so a player Range.Holds is
    /// never reported; for any other player the original runs unchanged.
    /// </summary>
    private static bool Prefix(PlayerAvatar _player) => !Range.Holds(_player);
}

[HarmonyPatch(typeof(SemiFunc), "PlayerDamagingPlayer")]
internal static class NoRuckus3
{
    private static bool Prefix(PlayerAvatar _attacker) => !Range.Holds(_attacker);
}

[HarmonyPatch(typeof(SemiFunc), "PlayerDamagingPlayerHost")]
internal static class NoRuckus4
{
    private static bool Prefix(PlayerAvatar _attacker) => !Range.Holds(_attacker);
}

[HarmonyPatch(typeof(SemiFunc), "PlayerCarryThrust")]
internal static class NoRuckus5
{
    private static bool Prefix(PlayerAvatar _carrier) => !Range.Holds(_carrier);
}

[HarmonyPatch(typeof(HurtCollider), "OnEnable")]
internal static class TrackHurtOn
{
    /// <summary>
    /// Paired with the OnDisable patch below, a collider is added each time it is enabled and
    /// removed each time it is disabled.
    /// </summary>
    private static void Postfix(HurtCollider __instance) => Range.Live.Add(__instance);
}

[HarmonyPatch(typeof(HurtCollider), "OnDisable")]
internal static class TrackHurtOff
{
    private static void Postfix(HurtCollider __instance) => Range.Live.Remove(__instance);
}
