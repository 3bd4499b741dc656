/*
 * Harmony prefixes that keep shielded shop items whole; returning false skips the game method, and
 * otherwise the original runs unchanged.
 */
using HarmonyLib;



namespace Showroom;











// Shielded shop items take no hurt-collider damage.



[HarmonyPatch(typeof(HurtCollider), "PhysObjectHurt")]



internal static class SkipPhysHurt



{



    /// <summary>
    /// Skipping makes PhysObjectHurt report false, and this patch also acts when only steadying is
    /// on.
    /// </summary>
    private static bool Prefix(PhysGrabObject physGrabObject, ref bool __result)



    {



        if (!Plugin.CfgUnbreakable.Value && !Plugin.CfgSteady.Value) return true;



        if (!Guard.Shielded(physGrabObject)) return true;



        __result = false;



        return false;



    }



}



[HarmonyPatch(typeof(PhysGrabObjectImpactDetector), "Break")]



internal static class SkipBreak



{



    private static bool Prefix(PhysGrabObjectImpactDetector __instance)



    {



        if (!Plugin.CfgUnbreakable.Value || !Guard.InShop) return true;



        // A detector with no PhysGrabObject is not shielded, so Break runs for it.
        return !Guard.Shielded(__instance.GetComponent<PhysGrabObject>());



    }



}



[HarmonyPatch(typeof(ItemMelee), "MeleeBreak")]



internal static class SkipMeleeBreak



{



    private static bool Prefix(ItemMelee __instance)



    {



        if (!Plugin.CfgUnbreakable.Value || !Guard.InShop) return true;



        return !Guard.Shielded(__instance.GetComponent<PhysGrabObject>());



    }



}
