/*
 * Applies the shop rules on the master client or in single player; only the invincibility refresh
 * runs on every client in the shop. Update rescans the scene once a second and adds a Track for
 * each new physics object, and FixedUpdate walks the tracks every physics step to apply shielding,
 * locking and refills. Both lists are static and are emptied whenever LevelGenerator.Instance
 * changes. The Harmony patches also read Shielded and InShop.
 */
using System.Collections.Generic;

using UnityEngine;



namespace Showroom;







// Keeps vanilla game rules from spoiling the shop.



//



//  - Unbreakable: items in the shop are made indestructible, except the one the



//    shopkeeper is dealing with.



//  - Steady: an item that has come to rest is held in place; held, cart and



//    shopkeeper items stay free, and moving a held item wakes the ones around it.



//  - Battery refill: once a battery item is put down, its charge goes back to full.



//  - No damage: the player is kept invincible while in the shop.



internal class Guard : MonoBehaviour



{



    private class Track



    {



        public PhysGrabObject Pgo;



        public Rigidbody Rb;



        public PhysGrabObjectImpactDetector Det;



        public ItemBattery Battery;



        /// <summary>
        /// Saved the first time the detector is seen, so shielding can be lifted later by restoring
        /// them.
        /// </summary>
        public bool OrigIndestructible, OrigDestroyDisable, FlagsSaved;



        public bool Locked;



        /// <summary>
        /// Seconds the item has been still without a break; it locks after 0.4.
        /// </summary>
        public float Rest;



        public float Idle;



        /// <summary>
        /// Full charge as first seen above zero; -1 until then.
        /// </summary>
        public float BatteryFull = -1f;



    }







    private static readonly List<Track> tracks = new List<Track>();



    /// <summary>
    /// Stops a second Track from being made for the same object.
    /// </summary>
    private static readonly HashSet<PhysGrabObject> known = new HashSet<PhysGrabObject>();



    private LevelGenerator lastLevel;



    private float scanTimer;



    private float invTimer;







    internal static bool InShop



        => SemiFunc.RunIsShop() && LevelGenerator.Instance && LevelGenerator.Instance.Generated;







    // True for the item the shopkeeper is currently dealing with.



    internal static bool ShopkeeperItem(PhysGrabObject pgo)



    {



        var sk = ShopKeeper.instance;



        if (!sk || !pgo) return false;



        if (sk.itemReactObject == pgo || sk.itemDenyBeamTarget == pgo) return true;



        // Also true when the shopkeeper's target lies inside the item's hierarchy.
        return sk.itemTarget && sk.itemTarget.IsChildOf(pgo.transform);



    }







    /// <summary>
    /// Players, enemies, the shopkeeper's current item and anything outside the shop are never
    /// shielded.
    /// </summary>
    internal static bool Shielded(PhysGrabObject pgo)



    {



        if (!pgo || !InShop) return false;



        if (pgo.isPlayer || pgo.isEnemy) return false;



        return !ShopkeeperItem(pgo);



    }







    private void Update()



    {



        var level = LevelGenerator.Instance;



        if (level != lastLevel)



        {



            lastLevel = level;



            tracks.Clear();



            known.Clear();



        }



        if (!InShop) return;







        if (Plugin.CfgNoDamage.Value)



        {



            invTimer -= Time.deltaTime;



            if (invTimer <= 0f)



            {



                // Refreshed every 0.2 s for 0.6 s, so each grant overlaps the next.
                invTimer = 0.2f;



                var player = PlayerAvatar.instance;



                if (player && player.playerHealth) player.playerHealth.InvincibleSet(0.6f);



            }



        }







        if (!SemiFunc.IsMasterClientOrSingleplayer()) return;



        if ((scanTimer -= Time.deltaTime) <= 0f)



        {



            scanTimer = 1.0f;



            foreach (var pgo in Object.FindObjectsOfType<PhysGrabObject>())



            {



                if (!pgo || pgo.isPlayer || pgo.isEnemy || known.Contains(pgo)) continue;



                known.Add(pgo);



                tracks.Add(new Track { Pgo = pgo, Rb = pgo.rb ? pgo.rb : pgo.GetComponent<Rigidbody>(),



                                       Det = pgo.impactDetector, Battery = pgo.GetComponent<ItemBattery>() });



            }



        }



    }







    // When a locked item starts moving, the locked items around and on top of it wake back up.



    private static void WakeAround(PhysGrabObject pgo, int depth)



    {



        // depth limits the chain: each woken item wakes its own neighbours with one less, so 3
        // reaches three layers out.
        if (depth <= 0 || !pgo) return;



        bool any = false;



        Bounds b = default;



        foreach (var col in pgo.GetComponentsInChildren<Collider>())



        {



            if (!col || col.isTrigger) continue;



            if (!any) { b = col.bounds; any = true; } else b.Encapsulate(col.bounds);



        }



        if (!any) return;



        // The box around the item's solid colliders is padded 0.3 sideways, 0.2 vertically and 0.6
        // more on top. Neighbours are caught by their centre of mass.
        b.Expand(new Vector3(0.3f, 0.2f, 0.3f));



        b.max += Vector3.up * 0.6f; // items resting on top



        foreach (var t in tracks)



        {



            if (!t.Locked || !t.Pgo || t.Pgo == pgo || !t.Rb) continue;



            if (!b.Contains(t.Rb.worldCenterOfMass)) continue;



            t.Pgo.OverrideKinematic(0f);



            t.Locked = false;



            t.Rest = 0f;



            WakeAround(t.Pgo, depth - 1);



        }



    }







    private void FixedUpdate()



    {



        if (!InShop || !SemiFunc.IsMasterClientOrSingleplayer()) return;



        float dt = Time.fixedDeltaTime;



        // The loop runs backwards so RemoveAt does not skip entries.
        for (int i = tracks.Count - 1; i >= 0; i--)



        {



            var t = tracks[i];



            if (!t.Pgo) { tracks.RemoveAt(i); continue; }



            var pgo = t.Pgo;



            bool held = pgo.grabbed || (pgo.playerGrabbing != null && pgo.playerGrabbing.Count > 0);



            bool sk = ShopkeeperItem(pgo);



            bool cart = t.Det && t.Det.inCart;







            if (t.Det)



            {



                if (!t.FlagsSaved)



                {



                    t.OrigIndestructible = t.Det.isIndestructible;



                    t.OrigDestroyDisable = t.Det.destroyDisable;



                    t.FlagsSaved = true;



                }



                // The flags are set again every step, so an item loses its shield while the
                // shopkeeper has it. With the option off, it gets its saved flags back.
                bool shield = Plugin.CfgUnbreakable.Value && !sk;



                t.Det.isIndestructible = shield || t.OrigIndestructible;



                t.Det.destroyDisable = shield || t.OrigDestroyDisable;



            }







            if (Plugin.CfgSteady.Value && t.Rb && pgo.isActive && pgo.spawned && !pgo.dead)



            {



                // Held, shopkeeper and cart items stay free; anything else that has



                // settled is locked in place.



                if (held || sk || cart)



                {



                    if (t.Locked) { pgo.OverrideKinematic(0f); t.Locked = false; WakeAround(pgo, 3); }



                    t.Rest = 0f;



                }



                else if (t.Locked)



                {



                    // The lock is set again every step while it lasts.
                    pgo.OverrideKinematic(0.3f);



                }



                else if (!t.Rb.isKinematic)



                {



                    // Any motion above these limits, about 0.14 in speed or 0.5 in angular speed,
                    // resets the timer.
                    bool still = t.Rb.linearVelocity.sqrMagnitude < 0.02f && t.Rb.angularVelocity.sqrMagnitude < 0.25f;



                    t.Rest = still ? t.Rest + dt : 0f;



                    if (t.Rest > 0.4f) { pgo.OverrideKinematic(0.3f); t.Locked = true; }



                }



            }



            else if (t.Locked)



            {



                // With steadying off or the item inactive, a leftover lock is released.
                t.Locked = false;



                if (pgo.isActive) pgo.OverrideKinematic(0f);



            }







            if (t.Battery && Plugin.CfgRefill.Value)



            {



                if (t.BatteryFull < 0f && t.Battery.batteryLife > 0f) t.BatteryFull = t.Battery.batteryLife;



                t.Idle = held ? 0f : t.Idle + dt;



                // After two seconds unheld, the battery refills once it is more than half a unit
                // below full. With full at 100, a charge of 99.4 refills and 99.6 does not.
                if (t.BatteryFull > 0f && t.Idle > 2f && t.Battery.batteryLife < t.BatteryFull - 0.5f)



                {



                    t.Battery.SetBatteryLife(Mathf.RoundToInt(t.BatteryFull));



                    t.Idle = 0f;



                }



            }



        }



    }



}
