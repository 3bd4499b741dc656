/*
 * Builds the showroom's visuals from Unity primitives: materials, shapes, lights and world-space
 * TextMeshPro labels. Mat copies every material from one cached base, which is a material taken
 * from a game valuable's prefab or the Standard shader, and clears inherited texture maps so only
 * the given colour shows. Prim, Box, Lamp, Canvas and Text each create a GameObject under a parent
 * in local coordinates and return it for further setup. Text uses the shared Font, so FontReady
 * has to succeed first for labels to get the game's font.
 */
using UnityEngine;



using TMPro;



namespace Showroom;







// Small helpers for assembling the range out of Unity primitives and TMP text.



internal static class Build



{



    private static Material baseMat;



    private static Shader standard;







    internal static TMP_FontAsset Font;







    /// <summary>
    /// Borrows the energy HUD's font, then the health HUD's, then TMP's default. It returns false
    /// while none of these exist, so callers can retry, and once Font is set later calls return at
    /// once.
    /// </summary>
    internal static bool FontReady()



    {



        if (Font) return true;



        var text = (EnergyUI.instance && EnergyUI.instance.Text) ? EnergyUI.instance.Text

                 : (HealthUI.instance ? HealthUI.instance.Text : null);



        Font = (text && text.font) ? text.font : TMP_Settings.defaultFontAsset;



        return Font;



    }







    internal static Material Mat(Color col, float gloss, float metal, Color emission, float alpha = 1f)



    {



        // The base material and Standard shader are looked up on the first call, and the lookup
        // repeats on each call while both are still missing.
        if (!baseMat && !standard)



        {



            var vase = Resources.Load<GameObject>("Valuables/03 Medium/Valuable Manor Vase");



            if (vase)



            {



                var mr = vase.GetComponentInChildren<MeshRenderer>(true);



                if (mr) baseMat = mr.sharedMaterial;



            }



            standard = Shader.Find("Standard");



        }







        // Transparency needs the Standard shader. With alpha 0.5 and Standard found, the material
        // is transparent; without Standard, the alpha only goes into the colour and the opaque
        // path is taken.
        bool transparent = alpha < 0.999f && standard;



        Material m = transparent ? new Material(standard)

                    : baseMat ? new Material(baseMat)



                    : new Material(standard ? standard : Shader.Find("Diffuse"));



        m.name = "Showroom";



        m.mainTexture = Texture2D.whiteTexture;



        col.a = alpha;



        m.color = col;



        if (m.HasProperty("_Glossiness")) m.SetFloat("_Glossiness", gloss);



        if (m.HasProperty("_Metallic")) m.SetFloat("_Metallic", metal);







        // Made-up paint must not inherit texture art from the base material.



        foreach (var prop in new[] { "_BumpMap", "_MetallicGlossMap", "_OcclusionMap", "_DetailAlbedoMap", "_DetailNormalMap", "_ParallaxMap" })



            if (m.HasProperty(prop)) m.SetTexture(prop, null);







        // Emission is switched on only if some channel is above 0.001. Otherwise it is blacked out
        // so a copied base material cannot glow.
        if (emission.maxColorComponent > 0.001f && m.HasProperty("_EmissionColor"))



        {



            m.EnableKeyword("_EMISSION");



            m.SetColor("_EmissionColor", emission);



            if (m.HasProperty("_EmissionMap")) m.SetTexture("_EmissionMap", Texture2D.whiteTexture);



            m.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;



        }



        else



        {



            m.DisableKeyword("_EMISSION");



            if (m.HasProperty("_EmissionColor")) m.SetColor("_EmissionColor", Color.black);



        }







        // Sets the Standard shader's blend state by hand, because setting _Mode alone does not
        // update the keywords or the render queue.
        if (transparent)



        {



            if (m.HasProperty("_Mode")) m.SetFloat("_Mode", 2f);



            m.SetOverrideTag("RenderType", "Transparent");



            m.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);



            // A destination factor of One makes the blend additive: the colour, weighted by alpha,
            // is added to what lies behind. With ZWrite off, the surface writes no depth.
            m.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);



            m.SetInt("_ZWrite", 0);



            m.DisableKeyword("_ALPHATEST_ON");



            m.EnableKeyword("_ALPHABLEND_ON");



            m.DisableKeyword("_ALPHAPREMULTIPLY_ON");



            m.renderQueue = 3000;



        }



        return m;



    }







    /// <summary>
    /// Makes a primitive on the Default layer. Unless solid is set, its collider is removed so
    /// decoration cannot block players or hits.
    /// </summary>
    internal static Transform Prim(PrimitiveType type, Transform parent, Vector3 pos,



                                   Vector3 scale, Material m, bool solid = false, Quaternion? rot = null)



    {



        var go = GameObject.CreatePrimitive(type);



        go.name = type.ToString();



        go.layer = 0; // Default layer



        // DestroyImmediate removes the collider at once, before any physics step can see it.
        if (!solid) Object.DestroyImmediate(go.GetComponent<Collider>());



        go.transform.SetParent(parent, false);



        go.transform.localPosition = pos; go.transform.localRotation = rot ?? Quaternion.identity;



        go.transform.localScale = scale;



        var r = go.GetComponent<MeshRenderer>();



        r.sharedMaterial = m;



        r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;



        r.allowOcclusionWhenDynamic = false;



        return go.transform;



    }







    internal static Transform Box(Transform parent, Vector3 pos, Vector3 scale, Material m, bool solid = false, Quaternion? rot = null)



        => Prim(PrimitiveType.Cube, parent, pos, scale, m, solid, rot);







    internal static Light Lamp(Transform parent, Vector3 pos, Color col, float range, float intensity,



                               LightType type = LightType.Point, float angle = 60, Quaternion? rot = null)



    {



        var go = new GameObject("Light");



        go.transform.SetParent(parent, false);



        go.transform.localPosition = pos; go.transform.localRotation = rot ?? Quaternion.identity;



        var l = go.AddComponent<Light>();



        l.type = type; l.color = col; l.range = range; l.intensity = intensity;



        l.spotAngle = angle;



        l.shadows = LightShadows.None;



        return l;



    }







    /// <summary>
    /// Size is in canvas units and scale converts them to world units, so 200 by 120 at 0.004 spans
    /// 0.8 by 0.48. The canvas is turned 180 degrees about Y relative to its parent.
    /// </summary>
    internal static RectTransform Canvas(Transform parent, Vector3 pos, Vector2 size, float scale)



    {



        var go = new GameObject("Canvas", typeof(RectTransform));



        go.transform.SetParent(parent, false);



        var rect = (RectTransform)go.transform;



        rect.localPosition = pos;



        rect.localRotation = Quaternion.Euler(0, 180, 0);



        rect.sizeDelta = size;



        rect.localScale = Vector3.one * scale;



        var c = go.AddComponent<Canvas>();



        c.renderMode = RenderMode.WorldSpace;



        return rect;



    }







    internal static TextMeshProUGUI Text(RectTransform parent, string text, float size, Color color,



                                         TextAlignmentOptions align, Vector2 pos, Vector2 box)



    {



        var go = new GameObject("Text", typeof(RectTransform));



        go.transform.SetParent(parent, false);



        var rect = (RectTransform)go.transform;



        // With pivot and anchors at the top-left corner, pos is an offset from the parent's
        // top-left, and positive y goes up.
        rect.pivot = rect.anchorMin = rect.anchorMax = new Vector2(0f, 1f);



        rect.anchoredPosition = pos; rect.sizeDelta = box;



        var t = go.AddComponent<TextMeshProUGUI>();



        t.font = Font;



        t.fontSize = size;



        t.color = color;



        t.alignment = align;



        t.enableWordWrapping = false;



        t.overflowMode = TextOverflowModes.Overflow;



        t.richText = true;



        t.raycastTarget = false;



        t.text = text;



        return t;



    }



}
