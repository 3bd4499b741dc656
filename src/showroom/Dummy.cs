/*
 * Builds and runs a training dummy. Create assembles a base, a tilting body on a pivot, a numbered
 * label and two hit colliders, and Hit is the single entry point for damage, kill, stun and freeze
 * results. Hit feeds the running totals, a five-second window behind Dps, a floating Popup and a
 * flinch impulse that Update turns into a damped wobble. Stats clear after a gap longer than the
 * configured reset time, either on the next hit or when ResetIfIdle is polled.
 */
using System.Collections.Generic;

using System.Linq;

using UnityEngine;



using TMPro;



namespace Showroom;







// A training dummy standing on a weighted base, with a damage counter above its head.



internal class Dummy : MonoBehaviour



{



    internal int Index;



    internal float Distance;



    internal Collider[] Colliders;



    internal Bounds Bounds;







    internal int Total;



    internal int Hits;



    /// <summary>
    /// -1 means no hit has been recorded yet.
    /// </summary>
    internal int Last = -1;



    internal string LastText = "-";



    /// <summary>
    /// Largest single damage value, kept across resets.
    /// </summary>
    internal int Best;



    internal string Weapon = "-";



    private float lastHitTime = -999f;



    /// <summary>
    /// Time and damage of each damage-dealing hit, oldest first.
    /// </summary>
    private readonly List<KeyValuePair<float, int>> recent = new List<KeyValuePair<float, int>>();







    /// <summary>
    /// Divides the damage of the last five seconds by the time since the oldest of those hits, with
    /// a floor of one second. Hits of 20 at t=10 and 30 at t=12, read at t=13, give 50/3, about
    /// 16.7; a single fresh hit of 40 gives 40. Reading the property also prunes the list.
    /// </summary>
    internal float Dps



    {



        get



        {



            float now = Time.time;



            recent.RemoveAll(r => now - r.Key > 5f);



            if (recent.Count == 0) return 0f;



            float span = Mathf.Max(1f, now - recent[0].Key);



            return recent.Sum(r => r.Value) / Mathf.Min(5f, span);



        }



    }







    private Transform pivot;



    /// <summary>
    /// Pitch and roll in degrees, and their rate, for the flinch spring.
    /// </summary>
    private Vector2 tilt;



    private Vector2 tiltVel;







    /// <summary>
    /// The dummy is turned 180 degrees about Y, and its label shows index plus one.
    /// </summary>
    internal static Dummy Create(Transform parent, Vector3 localPos, int index, float distance)



    {



        var go = new GameObject("Showroom Dummy " + (index + 1));



        go.transform.SetParent(parent, false);



        go.transform.localPosition = localPos;



        go.transform.localRotation = Quaternion.Euler(0, 180, 0);



        var dummy = go.AddComponent<Dummy>();



        dummy.Index = index;



        dummy.Distance = distance;







        var skin = Build.Mat(new Color(0.74f, 0.6f, 0.4f), 0.1f, 0f, Color.black);



        var wood = Build.Mat(new Color(0.42f, 0.28f, 0.16f), 0.2f, 0f, Color.black);



        var steel = Build.Mat(new Color(0.22f, 0.23f, 0.26f), 0.5f, 0.8f, Color.black);

        var target = Build.Mat(new Color(0.85f, 0.12f, 0.1f), 0.3f, 0f, new Color(0.25f, 0.02f, 0.02f));

        var white = Build.Mat(new Color(0.92f, 0.92f, 0.9f), 0.3f, 0f, Color.black);

        var straw = Build.Mat(new Color(0.55f, 0.45f, 0.3f), 0.1f, 0f, Color.black);







        var root = go.transform;



        Build.Prim(PrimitiveType.Cylinder, root, new Vector3(0, 0.05f, 0), new Vector3(0.7f, 0.05f, 0.7f), steel);



        // Everything above the base hangs from this pivot, so the flinch tilts the body while the
        // base stays still.
        dummy.pivot = new GameObject("Pivot").transform;



        dummy.pivot.SetParent(root, false);



        dummy.pivot.localPosition = new Vector3(0, 0.10f, 0);



        var body = dummy.pivot;







        // Post, torso, head, a crossbar for arms with shoulder knobs, and two straw bands



        Build.Prim(PrimitiveType.Cylinder, body, new Vector3(0, 0.40f, 0),     new Vector3(0.09f, 0.40f, 0.09f), wood);

        Build.Prim(PrimitiveType.Capsule,  body, new Vector3(0, 1.15f, 0),     new Vector3(0.52f, 0.45f, 0.42f), skin);

        Build.Prim(PrimitiveType.Sphere,   body, new Vector3(0, 1.78f, 0),     new Vector3(0.34f, 0.36f, 0.34f), skin);

        Build.Box (body, new Vector3(0, 1.42f, 0), new Vector3(1.00f, 0.09f, 0.09f), wood);

        Build.Prim(PrimitiveType.Sphere,   body, new Vector3( 0.52f, 1.42f, 0), new Vector3(0.14f, 0.14f, 0.14f), skin);

        Build.Prim(PrimitiveType.Sphere,   body, new Vector3(-0.52f, 1.42f, 0), new Vector3(0.14f, 0.14f, 0.14f), skin);

        Build.Prim(PrimitiveType.Cylinder, body, new Vector3(0, 0.9f, 0),  new Vector3(0.44f, 0.02f, 0.37f), straw); // hip band

        Build.Prim(PrimitiveType.Cylinder, body, new Vector3(0, 1.58f, 0), new Vector3(0.30f, 0.02f, 0.28f), straw); // neck band







        // Archery-style target painted on the chest, each ring slightly in front of the



        // last so they do not z-fight: white, red, white, red bullseye



        var facing = Quaternion.Euler(90, 0, 0);



        Build.Prim(PrimitiveType.Cylinder, body, new Vector3(0, 1.18f, 0.205f), new Vector3(0.36f, 0.006f, 0.36f), white, false, facing);

        Build.Prim(PrimitiveType.Cylinder, body, new Vector3(0, 1.18f, 0.212f), new Vector3(0.26f, 0.006f, 0.26f), target, false, facing);

        Build.Prim(PrimitiveType.Cylinder, body, new Vector3(0, 1.18f, 0.219f), new Vector3(0.16f, 0.006f, 0.16f), white, false, facing);

        Build.Prim(PrimitiveType.Cylinder, body, new Vector3(0, 1.18f, 0.226f), new Vector3(0.07f, 0.006f, 0.07f), target, false, facing);







        // Number above its head



        var canvas = Build.Canvas(root, new Vector3(0f, 2.35f, 0f), new Vector2(200f, 120f), 0.004f);



        Build.Text(canvas, (index + 1).ToString(), 90f, new Color(1f, 0.6f, 0.15f),



                   TextAlignmentOptions.Center, Vector2.zero, new Vector2(200f, 120f));







        // Hit colliders: the torso and the post



        var hurt = go.AddComponent<CapsuleCollider>();



        hurt.center = new Vector3(0f, 1.35f, 0f);



        hurt.height = 1.45f;



        hurt.radius = 0.28f;



        var foot = go.AddComponent<BoxCollider>();



        foot.center = new Vector3(0f, 0.35f, 0f);



        foot.size = new Vector3(0.14f, 0.7f, 0.14f);



        // The colliders sit on the root, not the pivot, so the flinch never moves the hit area.
        dummy.Colliders = new Collider[] { hurt, foot };



        go.layer = 0;



        // A world-space box of 0.9 by 2.3 by 0.9 centred 1.1 up, taken at creation; it does not
        // follow the dummy if it moves later.
        dummy.Bounds = new Bounds(go.transform.position + Vector3.up * 1.1f, new Vector3(0.9f, 2.3f, 0.9f));



        return dummy;



    }







    /// <summary>
    /// Kind 1 is a kill, 2 a stun and 3 a freeze lasting the given seconds; any other value is
    /// plain damage. from is the world point the blow came from.
    /// </summary>
    internal void Hit(int damage, int kind, float seconds, string weapon, Vector3 from)



    {



        float now = Time.time;



        // A hit after a longer gap starts a fresh session, but Best is kept.
        if (now - lastHitTime > Plugin.CfgResetAfter.Value)



        { Total = 0; Hits = 0; recent.Clear(); }



        lastHitTime = now;



        Hits++;



        Weapon = string.IsNullOrEmpty(weapon) ? "-" : weapon;







        string popup;



        if (kind == 1) { LastText = "KILL"; popup = "KILL"; Last = damage; }



        else if (kind == 2) { LastText = Plugin.T($"stun {seconds:0.0}s", $"étourdi {seconds:0.0}s"); popup = Plugin.T("STUN", "ÉTOURDI"); Last = 0; }



        else if (kind == 3) { LastText = Plugin.T($"freeze {seconds:0.0}s", $"gelé {seconds:0.0}s"); popup = Plugin.T("FREEZE", "GELÉ"); Last = 0; }



        else { Last = damage; LastText = damage.ToString(); popup = damage.ToString(); }







        // Only damage and kills count toward Total, Best and Dps.
        if (kind == 0 || kind == 1)



        {



            Total += damage;



            if (damage > Best) Best = damage;



            recent.Add(new KeyValuePair<float, int>(now, damage));



        }







        Popup(popup, kind == 1 ? new Color(1f, 0.25f, 0.2f) : kind >= 2 ? new Color(0.5f, 0.85f, 1f) : DamageColor(damage));







        // Flinch: it tips away from the blow and settles back



        Vector3 d = transform.InverseTransformDirection((transform.position - from).normalized);



        // Held between 6 and 40: 20 damage gives 11, and 200 gives 40.
        float punch = Mathf.Clamp(6f + damage * 0.25f, 6f, 40f);



        // The forward part of the push away from the source becomes pitch, and the sideways part
        // becomes roll.
        tiltVel += new Vector2(d.z, -d.x) * punch;



    }







    /// <summary>
    /// Unlike the reset inside Hit, this one also clears the last-hit text and the weapon.
    /// </summary>
    internal void ResetIfIdle()



    {



        if (Hits > 0 && Time.time - lastHitTime > Plugin.CfgResetAfter.Value)



        {



            Total = 0; Hits = 0; Last = -1; LastText = "-"; Weapon = "-";



            recent.Clear();



        }



    }







    /// <summary>
    /// 100 and above is red, 40 orange, 15 yellow, and anything lower is white.
    /// </summary>
    private static Color DamageColor(int dmg)



        => dmg >= 100 ? new Color(1f, 0.3f, 0.2f) : dmg >= 40 ? new Color(1f, 0.6f, 0.15f)



         : dmg >= 15 ? new Color(1f, 0.9f, 0.3f) : Color.white;







    private void Popup(string text, Color col)



    {



        // No popup is made until a font has been found.
        if (!Build.Font) return;



        var go = new GameObject("Popup");



        go.transform.SetParent(transform, false);



        // A random sideways offset keeps rapid numbers from piling onto one spot.
        go.transform.localPosition = new Vector3(Random.Range(-0.25f, 0.25f), 2.0f, 0f);



        var canvas = Build.Canvas(go.transform, Vector3.zero, new Vector2(400f, 140f), 0.005f);



        var t = Build.Text(canvas, text, 110f, col, TextAlignmentOptions.Center, Vector2.zero, new Vector2(400f, 140f));



        t.fontStyle = FontStyles.Bold;



        go.AddComponent<Popup>().Text = t;



    }







    /// <summary>
    /// A semi-implicit spring with stiffness 60 and damping 4.5 pulls the tilt back to zero with a
    /// slight overshoot.
    /// </summary>
    private void Update()



    {



        // Spring back to rest with a little wobble



        tiltVel += (-tilt) * 60f * Time.deltaTime - tiltVel * 4.5f * Time.deltaTime;



        tilt += tiltVel * Time.deltaTime;



        tilt = Vector2.ClampMagnitude(tilt, 25f);



        if (pivot) pivot.localRotation = Quaternion.Euler(tilt.x, 0f, tilt.y);



    }



}







// Damage number that drifts up over the target, faces the player and fades away



internal class Popup : MonoBehaviour



{



    internal TextMeshProUGUI Text;



    private float t;







    private void Update()



    {



        t += Time.deltaTime;



        transform.localPosition += Vector3.up * (0.9f * Time.deltaTime);



        Camera cam = (GameDirector.instance && GameDirector.instance.MainCamera)



                   ? GameDirector.instance.MainCamera : Camera.main;



        if (cam) transform.rotation = Quaternion.LookRotation(transform.position - cam.transform.position) * Quaternion.Euler(0, 180, 0);







        if (Text)



        {



            var c = Text.color;



            // Alpha is 1.6 - 1.3t, clamped: fully opaque until about 0.46 s and gone by about 1.23
            // s. The object is destroyed after 1.3 s.
            c.a = Mathf.Clamp01(1.6f - t * 1.3f);



            Text.color = c;



        }



        if (t > 1.3f) Destroy(gameObject);



    }



}
