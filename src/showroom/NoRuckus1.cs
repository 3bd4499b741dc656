/*
 * Skips SemiFunc.PlayerCausingRuckus for any player that Range.Holds accepts.
 */
using HarmonyLib;



namespace Showroom;











// A player held by the range never counts as causing a ruckus.



[HarmonyPatch(typeof(SemiFunc), "PlayerCausingRuckus")]



internal static class NoRuckus1



{



    private static bool Prefix(PlayerAvatar _player) => !Range.Holds(_player);



}
