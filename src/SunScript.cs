/*
 * Runs a looping day/night cycle. A clock, curTime, is turned into a fraction of dayNightLength.
 * That fraction places the sun and moon opposite each other around a pivot and picks the phase of
 * the day. Within each phase, the sky gradient, ambient light, global shader colours and sun and
 * moon tints are blended between inspector key colours. StartMethod sets everything to match the
 * current time at once. Update, while GameController allows it, moves the clock forward each frame
 * and blends within the current phase. Dusk reuses the dawn blend methods with the fraction
 * reversed, and the first frame past some boundaries switches the sun, moon or stars on or off.
 */
using System.Collections.Generic;
using UnityEngine;

public class SunScript : MonoBehaviour {

    /// <summary>
    /// Seconds into the current cycle. Update pulls it back below dayNightLength by subtracting
    /// whole cycles, and every phase test divides it by dayNightLength.
    /// </summary>
    public float curTime;
    /// <summary>
    /// Radius of the sun and moon orbit. The sun starts this far above the pivot and the moon the
    /// same distance below it, so rotating both by the same angle keeps them opposite.
    /// </summary>
    public float distanceFromCenterToSunMoon;

    public GameObject sunObject;
    public GameObject moonObject;

    public GameObject sunRotatinPivotPoint;

    public ParticleSystem stars;
    public ParticleSystem fallingStars;

    public List<ParticleSystem> cloudsList;

    [Tooltip("Time of whole day in seconds")]
    public float dayNightLength = 100f;


    /// <summary>
    /// Depth-wall key colours for each phase. They reach shaders only while the fourth-chapter
    /// background is active (see setDepthWallGradient).
    /// </summary>
    [System.Serializable] public class DepthWallColors
    {
        public Color wallDepth_nightColor;
        [Space(6)] public Color wallDepth_dawnBeginColor;
        [Space(6)] public Color wallDepth_dawnMiddleColor;
        [Space(6)] public Color wallDepth_postDawnBeginColor;
        [Space(6)] public Color wallDepth_dayBeginColor;
        [Space(6)] public Color wallDepth_dayMiddleColor;
    }

    /// <summary>
    /// Each phase blends a top and bottom pair, and setSkyGradient writes the pair into the two
    /// colour slots of SpriteDiffuseGradientMaterial.
    /// </summary>
    [Header("Sky gradient colors")]
    public Color sky_nightColorTop;
    public Color sky_nightColorBottom;

    [Space(6)] public Color sky_dawnBeginColorTop;
    public Color sky_dawnBeginColorBottom;

    [Space(6)] public Color sky_dawnMiddleColorTop;
    public Color sky_dawnMiddleColorBottom;

    [Space(6)] public Color sky_postDawnBeginColorTop;
    public Color sky_postDawnBeginColorBottom;

    [Space(6)] public Color sky_dayBeginColorTop;
    public Color sky_dayBeginColorBottom;

    [Space(6)] public Color sky_dayMiddleColorTop;
    public Color sky_dayMiddleColorBottom;

    /// <summary>
    /// Key colours for RenderSettings.ambientLight. Whatever blend is applied also drives the
    /// rocket and title tints through SetAmbientColor.
    /// </summary>
    [Header("Ambient colors")]
    public Color ambient_nightColor; 

    [Space(6)] public Color ambient_dayColor;

    [Space(6)] public Color ambient_dawnBeginColor;

    [Space(6)] public Color ambient_dawnMiddleColor;

    [Space(6)] public Color ambient_postDawnBeginColor;


    [Header("Sun texture, flare and glow colors")]
    public Color sunGlow_nightColor; 
    public Color sunFlare_nightColor;
    public Color sunTexture_nightColor;

    [Space(6)] public Color sunGlow_dawnBeginColor;
    public Color sunFlare_dawnBeginColor;
    public Color sunTexture_dawnBeginColor;

    [Space(6)] public Color sunGlow_dawnMiddleColor;
    public Color sunFlare_dawnMiddleColor;
    public Color sunTexture_dawnMiddleColor;

    [Space(6)] public Color sunGlow_postDawnBeginColor;
    public Color sunFlare_postDawnBeginColor;
    public Color sunTexture_postDawnBeginColor;

    [Space(6)] public Color sunGlow_dayColor;
    public Color sunFlare_dayColor;
    /// <summary>
    /// Used at both ends of the daytime span, with sunTexture_dayMiddleColor at its centre, so the
    /// texture goes out and back during the day.
    /// </summary>
    public Color sunTexture_dayBeginEndColor;
    public Color sunTexture_dayMiddleColor;

    public Material glowSunMaterial;
    public SpriteRenderer sunFlareSR;
    public SpriteRenderer sunTextureSR;
    public MeshRenderer sunTextureMR;

    /// <summary>
    /// The moon glow has only two keys. updateFirstHalfOfDawn blends between them, and StartMethod
    /// picks one by comparing the fraction with dawnTimeMid and duskTimeMid.
    /// </summary>
    [Header("Moon glow colors")]
    public Color moonGlow_dawnBeginColor;
    public Color moonGlow_dawnMiddleColor;
    public Material glowMoonMaterial;

    /// <summary>
    /// Blends of these keys go to the global shader colour _AmbientImitation.
    /// </summary>
    [Header("Platform ambient colors")]
    public Color platformAmbient_nightColor;

    [Space(6)] public Color platformAmbient_dawnBeginColor;

    [Space(6)] public Color platformAmbient_dawnMiddleColor;

    [Space(6)] public Color platformAmbient_postDawnBeginColor;

    [Space(6)] public Color platformAmbient_dayBeginColor;

    [Space(6)] public Color platformAmbient_dayMiddleColor;

    [Header("Depth wall ambient colors")]
    public DepthWallColors depthWallColors;
    public Material SpriteDiffuseGradientMaterial;

    /// <summary>
    /// Fractions of the cycle. Update's phase tests assume preDawnTimeBegin &lt; dawnTimeBegin &lt;
    /// dawnTimeMid &lt; dawnTimeEnd &lt; postDawnTimeEnd &lt; preDuskTimeBegin, and neighbouring
    /// values must differ because their gaps are divisors. With the defaults, each dawn step lasts
    /// 0.05 of the cycle, which is 5 seconds of a 100-second day.
    /// </summary>
    [Header("Dawn times")]
    [Range(0f, 1f)]
    public float preDawnTimeBegin = 0.15f;
    [Range(0f, 1f)]
    public float dawnTimeBegin = 0.2f;
    [Range(0f, 1f)]
    public float dawnTimeMid = 0.25f;
    [Range(0f, 1f)]
    public float dawnTimeEnd = 0.3f;
    [Range(0f, 1f)]
    public float postDawnTimeEnd = 0.35f;

    /// <summary>
    /// Dusk plays the dawn blends backwards, so pre-dusk undoes post-dawn and post-dusk ends back
    /// at the night keys.
    /// </summary>
    [Header("Dusk times")]
    [Range(0f, 1f)]
    public float preDuskTimeBegin = 0.65f;
    [Range(0f, 1f)]
    public float duskTimeBegin = 0.7f;
    [Range(0f, 1f)]
    public float duskTimeMid = 0.75f;
    [Range(0f, 1f)]
    public float duskTimeEnd = 0.8f;
    [Range(0f, 1f)]
    public float postDuskTimeEnd = 0.85f;

    [Header("Sun object light intensity")]
    [Range(0f, 1f)]
    public float sunObjectDayIntensity = 0.5f;
    [Range(0f, 1f)]
    public float sunObjectDuskBeginIntensity = 2f;
    [Range(0f, 1f)]
    public float sunObjectDuskEndIntensity = 1.5f;

    [Header("Moon object light intensity")]
    [Range(0f, 1f)]
    public float moonObjectNightIntensity = 0.5f;
    [Range(0f, 1f)]
    public float moonObjectPreDawnBeginIntensity = 0.4f;
    [Range(0f, 1f)]
    public float moonObjectPreDawnEndIntensity = 0.1f;

    


    public GameObject SunGlowObject;
    public GameObject SunFlareObject;
    public GameObject SunTextureObject;

    public Vector2 sunSize;
    public Vector2 sunFlareSize;

    /// <summary>
    /// Size multiplier reached near the horizon. A value of 1 turns the horizon scaling off in
    /// SetMoonSunSize and setSunAndMoonPosition.
    /// </summary>
    public float SunHorizonScaleEffect = 1.0f;
    public float MoonHorizonScaleEffect = 1.0f;

    public GameObject MoonGlowObject;
    public GameObject MoonTextureObject;
    public MeshRenderer moonTextureMR;
    public Color moonTextureColor;
    public Vector2 moonSize;
    /// <summary>
    /// Time.time of the last sky write. It lets setSkyGradient limit non-instant writes to one per
    /// second.
    /// </summary>
    private float updatedLastTime;

    /// <summary>
    /// Sets the scene to curTime in a single call instead of blending. It places the sun, moon and
    /// stars first. It then applies the night keys inside the wrapped night window and the day
    /// glow, flare and ambient between postDawnTimeEnd and preDuskTimeBegin. Inside the dawn and
    /// dusk windows, only the moon glow and the moon's visibility are set here; the remaining
    /// colours come from Update's blending.
    /// </summary>
    public void StartMethod()
    {
        setSunAndMoonPosition();
        setStars();
        float normalizedTimePeriod = curTime / dayNightLength;
        // The night window wraps through 0. With the defaults, it covers fractions of 0.85 and
        // above and 0.15 and below, so curTime 90 in a 100-second day (0.9) counts as night.
        if (normalizedTimePeriod >= postDuskTimeEnd || normalizedTimePeriod <= preDawnTimeBegin)
        {
            SetAmbientColor(ambient_nightColor);
            setSkyGradient(sky_nightColorTop, sky_nightColorBottom);
            setDepthWallGradient(depthWallColors.wallDepth_nightColor);
            setPlatformAmbientColor(platformAmbient_nightColor);
            glowSunMaterial.SetColor("_TintColor", sunGlow_nightColor);
            sunFlareSR.color = sunFlare_nightColor;
            SetSunTextureColor(sunTexture_nightColor);
            setSunActive(false);
        }
       

        // The middle glow applies over [dawnTimeMid, duskTimeMid], the point at which
        // updateFirstHalfOfDawn finishes its moon glow blend.
        if (normalizedTimePeriod >= dawnTimeMid && normalizedTimePeriod <= duskTimeMid)
        {
            glowMoonMaterial.SetColor("_TintColor", moonGlow_dawnMiddleColor);
        }
        else
        {
            glowMoonMaterial.SetColor("_TintColor", moonGlow_dawnBeginColor);
        }

        // The moon is hidden only in the daytime span [postDawnTimeEnd, preDuskTimeBegin); it
        // stays visible through night, dawn and dusk.
        if (normalizedTimePeriod >= postDawnTimeEnd && normalizedTimePeriod < preDuskTimeBegin)
        {
            glowSunMaterial.SetColor("_TintColor", sunGlow_dayColor);
            sunFlareSR.color = sunFlare_dayColor;
            setMoonActive(false);
            SetAmbientColor(ambient_dayColor);
        }
        else
        {
            setMoonActive(true);
        }
        SetMoonTextureColor(moonTextureColor);
        SetMoonSunSize();
    }
    /// <summary>
    /// First resets the moon, sun and flare to their base sizes. It then grows them by (effect - 1)
    /// times a 0-to-1 factor that depends on the time.
    /// </summary>
    public void SetMoonSunSize()
    {
        moonTextureMR.transform.localScale = moonSize;
        sunTextureMR.transform.localScale = sunSize;
        SunFlareObject.transform.localScale = sunFlareSize;
        if (SunHorizonScaleEffect != 1.0f)
        {
            // The sun factor is 0 at the fraction 0.5 and reaches 1 at 0.25 or below and 0.75 or
            // above. Example: effect 1.5 at t = 0.375 gives |0.125| × 4 = 0.5, a multiplier of
            // 0.25, and 1.25 × sunSize.
            float clamedTimePeriod = Mathf.Clamp01(Mathf.Abs((0.5f - curTime / dayNightLength) * 4));
            float sizeMultiplier = (SunHorizonScaleEffect - 1.0f) * clamedTimePeriod;
            sunTextureMR.transform.localScale = sunSize + sunSize * sizeMultiplier;
            SunFlareObject.transform.localScale = sunFlareSize + sunFlareSize * sizeMultiplier;
        }
        if (MoonHorizonScaleEffect != 1.0f)
        {
            // The moon factor mirrors the sun's: 0 at t = 0 and t = 1, rising as t × 4 before the
            // half and as (1 - t) × 4 after it. Example: t = 0.9 gives 0.4.
            float clamedTimePeriod = Mathf.Clamp01(curTime / dayNightLength * 4);
            if (curTime / dayNightLength >= 0.5f)
            {
                 clamedTimePeriod = Mathf.Clamp01((1.0f - curTime / dayNightLength) * 4);
            }
            float sizeMultiplier = (MoonHorizonScaleEffect - 1.0f) * clamedTimePeriod;
            moonTextureMR.transform.localScale = moonSize + moonSize * sizeMultiplier;
        }
    }
    private void setSkyGradient(Color topColor, Color bottomColor, bool setInstantly = true)
    {
        // Every call in this class passes setInstantly as true, so the colours are written every
        // time. With false, writes happen at most once per second of Time.time.
        if (setInstantly || Time.time - updatedLastTime > 1)
        {
            updatedLastTime = Time.time;
            // Top colour goes into _Color2 and bottom colour into _Color.
            SpriteDiffuseGradientMaterial.SetColor("_Color2", topColor);
            SpriteDiffuseGradientMaterial.SetColor("_Color", bottomColor);
        }
    }

    private void setDepthWallGradient(Color color)
    {
        // With any other background, _DepthWallAmbientImitation keeps whatever value it already
        // had.
        if (GameController.instance.activeBackground == GameController.Background.FourthChapter)
        {
            Shader.SetGlobalColor("_DepthWallAmbientImitation", color);
        }      
    }

    /// <summary>
    /// Star particles cover the night, from duskTimeMid through midnight to dawnTimeMid. The
    /// lifetime and the falling stars' duration both equal that span in seconds. With the defaults,
    /// this is (1 - 0.75 + 0.25) × 100 = 50 s.
    /// </summary>
    public void setStars()
    {
        stars.startLifetime = (1 - duskTimeMid + dawnTimeMid) * dayNightLength;
        var main = fallingStars.main;
        main.duration = (1 - duskTimeMid + dawnTimeMid) * dayNightLength;

        float normalizedTimePeriod = curTime / dayNightLength;
        // During the night, both systems are fast-forwarded by the time elapsed since duskTimeMid,
        // so they look as if they had started at dusk. Example: t = 0.1 gives 1 - 0.75 + 0.1 =
        // 0.35, which simulates 35 s.
        if (normalizedTimePeriod <= dawnTimeMid || normalizedTimePeriod >= duskTimeMid)
        {
            float timePeriodForSim = 0.0f;
            if (normalizedTimePeriod >= duskTimeMid)
            {
                timePeriodForSim = normalizedTimePeriod - duskTimeMid;
            }
            else if (normalizedTimePeriod <= dawnTimeMid)
            {
                timePeriodForSim = 1 - duskTimeMid + normalizedTimePeriod;
            }
            // Simulate is called with children and restart set to true, and Play then continues
            // from the simulated state.
            stars.Simulate(timePeriodForSim*dayNightLength, true, true);
            stars.Play();
            // Resets the star rotation each time stars start. Update then turns it by half a
            // revolution per full cycle.
            stars.transform.eulerAngles = new Vector3( 0f, 0f, 325f);
            fallingStars.Simulate(timePeriodForSim * dayNightLength, true, true);
            fallingStars.Play();
        }
        else
        {
            // Outside the night, existing particles are cleared as well as stopped, so none linger
            // into the day.
            stars.Clear();
            stars.Stop();
            fallingStars.Clear();
            fallingStars.Stop();
        }
    }
    /// <summary>
    /// Computes both positions from scratch on every call. It places the sun at angle 0 above the
    /// pivot and then rotates the sun and moon by offset × 360 degrees about z. The offset is 0
    /// midway between dawnTimeEnd and duskTimeBegin, which with the defaults is 0.3 + 0.4 / 2 =
    /// 0.5. For example, t = 0.25 gives an offset of -0.25, a rotation of -90 degrees.
    /// </summary>
    private void setSunAndMoonPosition()
    {
        sunObject.transform.position = sunRotatinPivotPoint.transform.position + new Vector3(0, distanceFromCenterToSunMoon, 0);
        moonObject.transform.position = sunRotatinPivotPoint.transform.position + new Vector3(0, -distanceFromCenterToSunMoon, 0);

        float offset = (curTime / dayNightLength) - (dawnTimeEnd + (duskTimeBegin - dawnTimeEnd) / 2);
        sunObject.transform.position = RotatingPlatformScript.RotatePointAroundPivot(sunObject.transform.position, sunRotatinPivotPoint.transform.position, new Vector3(0f, 0f, (offset * 360)));
        moonObject.transform.position = RotatingPlatformScript.RotatePointAroundPivot(moonObject.transform.position, sunRotatinPivotPoint.transform.position, new Vector3(0f, 0f, (offset * 360)));
        // The base sizes are set in SetMoonSunSize; this call only reapplies them when a horizon
        // effect is on.
        if (SunHorizonScaleEffect != 1.0f || MoonHorizonScaleEffect != 1.0f)
        {
            SetMoonSunSize();
        }
    }

    private void SetSunTextureColor(Color color)
    {
        // Renderer.material gives this renderer its own material instance, so the tint does not
        // spread to other renderers.
        sunTextureMR.material.SetColor("_TintColor", color);
    }

    private void SetMoonTextureColor(Color color)
    {
        moonTextureMR.material.SetColor("_TintColor", color);
    }
    /// <summary>
    /// The glow, flare and texture are switched together, and their positions keep updating while
    /// they are hidden.
    /// </summary>
    public void setSunActive(bool active)
    {
        SunGlowObject.SetActive(active);
        SunFlareObject.SetActive(active);
        sunTextureMR.gameObject.SetActive(active);
    }
    /// <summary>
    /// The moon tint is reapplied on every toggle.
    /// </summary>
    public void setMoonActive(bool active)
    {
        MoonGlowObject.SetActive(active);
        moonTextureMR.gameObject.SetActive(active);
        SetMoonTextureColor(moonTextureColor);
    }
    /// <summary>
    /// A single ambient colour drives the scene ambient light, the rocket tint and the title tint.
    /// </summary>
    public void SetAmbientColor(Color color)
    {
        RenderSettings.ambientLight = color;
        SetRocketAmbientColorEdited(color);
        SetMainMenuTitleAmbientColorEdited(color);
    }

    public void SetRocketAmbientColorEdited(Color color)
    {
        // The rainbow and angel skins are skipped, so their material colour is left unchanged.
        if (GameController.instance.rocket.rocketType != RocketSkin.RainbowSkin && GameController.instance.rocket.rocketType != RocketSkin.AngelSkin)
        {
            HSBColor hsbaColor = new HSBColor(color);
            // The colour is converted to HSB, its saturation divided by 2.2 and its brightness
            // tripled, each clamped to 0..1. Example: s 0.44, b 0.2 becomes s 0.2, b 0.6.
            hsbaColor.s = Mathf.Clamp01(hsbaColor.s / 2.2f);
            hsbaColor.b = Mathf.Clamp01(hsbaColor.b * 3.0f);

            SetRocketAmbientColor(hsbaColor.ToColor());
        }
    }
    public void SetMainMenuTitleAmbientColorEdited(Color color)
    {
        // Same conversion as for the rocket, but with 2.5 and 3.3, so the title comes out slightly
        // paler and brighter.
        HSBColor hsbaColor = new HSBColor(color);
        hsbaColor.s = Mathf.Clamp01(hsbaColor.s / 2.5f);
        hsbaColor.b = Mathf.Clamp01(hsbaColor.b * 3.3f);
        color = hsbaColor.ToColor();
        // The title material is static and may be null; in that case only the derivation runs. The
        // title keeps its current alpha.
        if (LCTitleMeshScript.materialStat != null)
        {
            LCTitleMeshScript.materialStat.SetColor("_Color", new Color(color.r, color.g, color.b, LCTitleMeshScript.materialStat.GetColor("_Color").a));
        }
    }
    public void SetRocketAmbientColor(Color color)
    {
        // The body and every broken piece get the same colour, so a broken rocket matches the
        // intact one.
        GameController.instance.rocket.rocketBodyMR.material.SetColor("_Color", color);
        foreach (MeshRenderer brokenPieceMR in GameController.instance.rocket.brokenPiecesMR)
        {
            brokenPieceMR.material.SetColor("_Color", color);
        }
    }
    /// <summary>
    /// Blends the night keys toward the dawn-begin keys by a fraction p from 0 to 1. Post-dusk
    /// calls this with 1 - p, so the same colours play backwards.
    /// </summary>
    private void updatePreDawn(float partOfTimePeriod)    
    {
        setSkyGradient(Color.Lerp(sky_nightColorTop, sky_dawnBeginColorTop, partOfTimePeriod), Color.Lerp(sky_nightColorBottom, sky_dawnBeginColorBottom, partOfTimePeriod));
        setDepthWallGradient(Color.Lerp(depthWallColors.wallDepth_nightColor, depthWallColors.wallDepth_dawnBeginColor, partOfTimePeriod));
        setPlatformAmbientColor(Color.Lerp(platformAmbient_nightColor, platformAmbient_dawnBeginColor, partOfTimePeriod));
        SetAmbientColor(Color.Lerp(ambient_nightColor, ambient_dawnBeginColor, partOfTimePeriod));
        glowSunMaterial.SetColor("_TintColor", Color.Lerp(sunGlow_nightColor, sunGlow_dawnBeginColor, partOfTimePeriod));
        sunFlareSR.color = Color.Lerp(sunFlare_nightColor, sunFlare_dawnBeginColor, partOfTimePeriod);
        SetSunTextureColor(Color.Lerp(sunTexture_nightColor, sunTexture_dawnBeginColor, partOfTimePeriod));
    }
    /// <summary>
    /// Of the four phase blends, only this one changes the moon glow.
    /// </summary>
    private void updateFirstHalfOfDawn(float partOfTimePeriod)
    {
        setSkyGradient(Color.Lerp(sky_dawnBeginColorTop, sky_dawnMiddleColorTop, partOfTimePeriod), Color.Lerp(sky_dawnBeginColorBottom, sky_dawnMiddleColorBottom, partOfTimePeriod));
        setDepthWallGradient(Color.Lerp(depthWallColors.wallDepth_dawnBeginColor, depthWallColors.wallDepth_dawnMiddleColor, partOfTimePeriod));
        setPlatformAmbientColor(Color.Lerp(platformAmbient_dawnBeginColor, platformAmbient_dawnMiddleColor, partOfTimePeriod));
        SetAmbientColor(Color.Lerp(ambient_dawnBeginColor, ambient_dawnMiddleColor, partOfTimePeriod));
        glowSunMaterial.SetColor("_TintColor", Color.Lerp(sunGlow_dawnBeginColor, sunGlow_dawnMiddleColor, partOfTimePeriod));
        sunFlareSR.color = Color.Lerp(sunFlare_dawnBeginColor, sunFlare_dawnMiddleColor, partOfTimePeriod);
        SetSunTextureColor(Color.Lerp(sunTexture_dawnBeginColor, sunTexture_dawnMiddleColor, partOfTimePeriod));
        glowMoonMaterial.SetColor("_TintColor", Color.Lerp(moonGlow_dawnBeginColor, moonGlow_dawnMiddleColor, partOfTimePeriod));
    }
    private void updateSecondHalfOfDawn(float partOfTimePeriod)
    {
        setSkyGradient(Color.Lerp(sky_dawnMiddleColorTop, sky_postDawnBeginColorTop, partOfTimePeriod), Color.Lerp(sky_dawnMiddleColorBottom, sky_postDawnBeginColorBottom, partOfTimePeriod));
        setDepthWallGradient(Color.Lerp(depthWallColors.wallDepth_dawnMiddleColor, depthWallColors.wallDepth_postDawnBeginColor, partOfTimePeriod));
        setPlatformAmbientColor(Color.Lerp(platformAmbient_dawnMiddleColor, platformAmbient_postDawnBeginColor, partOfTimePeriod));
        SetAmbientColor(Color.Lerp(ambient_dawnMiddleColor, ambient_postDawnBeginColor, partOfTimePeriod));
        glowSunMaterial.SetColor("_TintColor", Color.Lerp(sunGlow_dawnMiddleColor, sunGlow_postDawnBeginColor, partOfTimePeriod));
        sunFlareSR.color = Color.Lerp(sunFlare_dawnMiddleColor, sunFlare_postDawnBeginColor, partOfTimePeriod);
        SetSunTextureColor(Color.Lerp(sunTexture_dawnMiddleColor, sunTexture_postDawnBeginColor, partOfTimePeriod));
    }

    /// <summary>
    /// It ends on ambient_dayColor and sunTexture_dayBeginEndColor, the values the daytime span
    /// starts from, so entering the day causes no visible jump.
    /// </summary>
    private void updatePostDawn(float partOfTimePeriod)
    {
        setSkyGradient(Color.Lerp(sky_postDawnBeginColorTop, sky_dayBeginColorTop, partOfTimePeriod), Color.Lerp(sky_postDawnBeginColorBottom, sky_dayBeginColorBottom, partOfTimePeriod));
        setDepthWallGradient(Color.Lerp(depthWallColors.wallDepth_postDawnBeginColor, depthWallColors.wallDepth_dayBeginColor, partOfTimePeriod));
        setPlatformAmbientColor(Color.Lerp(platformAmbient_postDawnBeginColor, platformAmbient_dayBeginColor, partOfTimePeriod));
        SetAmbientColor(Color.Lerp(ambient_postDawnBeginColor, ambient_dayColor, partOfTimePeriod));
        glowSunMaterial.SetColor("_TintColor", Color.Lerp(sunGlow_postDawnBeginColor, sunGlow_dayColor, partOfTimePeriod));
        sunFlareSR.color = Color.Lerp(sunFlare_postDawnBeginColor, sunFlare_dayColor, partOfTimePeriod);
        SetSunTextureColor(Color.Lerp(sunTexture_postDawnBeginColor, sunTexture_dayBeginEndColor, partOfTimePeriod));
    }

    private void setPlatformAmbientColor(Color color)
    {
        Shader.SetGlobalColor("_AmbientImitation", color);
    }

    void Update()
    {
        // The clock and every visual stay frozen while updateBackground is false.
        if (GameController.instance.updateBackground)
        {
            // The old fraction is kept from before the increment, so boundary checks can tell that
            // a threshold was crossed during this frame.
            //from 0 to 1
            float normalizedOldTimePeriod = curTime / dayNightLength;

            curTime += Time.deltaTime;
            //from 0 to 1
            float normalizedTimePeriod = curTime / dayNightLength;

            // The loop also handles a frame longer than a full cycle. The fraction was taken
            // before the wrap, so on the wrap frame it can be just above 1. Example: 99.9 + 0.2 in
            // a 100-second day gives 1.001, while curTime becomes 0.1.
            while (curTime > dayNightLength)
            {
                curTime -= dayNightLength;
            }
            // Called on every frame in which the clock runs.
            MusicManager.instance.setAmbience();

            // deltaTime / dayNightLength × 360 / 2 degrees per frame turns the stars half a
            // revolution per full cycle.
            stars.transform.Rotate(new Vector3(0f, 0f, (Time.deltaTime / dayNightLength * 360) / 2f));
            setSunAndMoonPosition();

            if (normalizedTimePeriod > preDawnTimeBegin && normalizedTimePeriod < postDawnTimeEnd)
            {
                if (normalizedTimePeriod > preDawnTimeBegin && normalizedTimePeriod < dawnTimeBegin)//pre dawn
                {
                    // Example: t = 0.17 gives (0.17 - 0.15) / 0.05 = 0.4 of the way from night to
                    // dawn begin.
                    float partOfTimePeriod = ((normalizedTimePeriod - preDawnTimeBegin) / (dawnTimeBegin - preDawnTimeBegin));
                    updatePreDawn(partOfTimePeriod);
                }
                else if (normalizedTimePeriod >= dawnTimeBegin && normalizedTimePeriod < dawnTimeMid) // first half of dawn 
                {
                    float partOfTimePeriod = ((normalizedTimePeriod - dawnTimeBegin) / (dawnTimeMid - dawnTimeBegin));
                    updateFirstHalfOfDawn(partOfTimePeriod);
                }
                else if (normalizedTimePeriod >= dawnTimeMid && normalizedTimePeriod < dawnTimeEnd)// second half of dawn
                {
                    float partOfTimePeriod = ((normalizedTimePeriod - dawnTimeMid) / (dawnTimeEnd - dawnTimeMid));
                    updateSecondHalfOfDawn(partOfTimePeriod);
                }
                else // post dawn
                {
                    float partOfTimePeriod = ((normalizedTimePeriod - dawnTimeEnd) / (postDawnTimeEnd - dawnTimeEnd));
                    updatePostDawn(partOfTimePeriod);
                }
                if(normalizedTimePeriod >= dawnTimeBegin && normalizedTimePeriod < postDawnTimeEnd)
                {
                    float sunIntensity = (normalizedTimePeriod - dawnTimeBegin) / (postDawnTimeEnd - dawnTimeBegin);                    
                }
                //enabling sun object
                if (normalizedTimePeriod == preDawnTimeBegin || normalizedOldTimePeriod < preDawnTimeBegin)
                {
                    // The old fraction is below preDawnTimeBegin only on the first frame inside
                    // the window, so the sun is switched on once.
                    setSunActive(true);
                }            
            }
            else if (normalizedTimePeriod > preDuskTimeBegin && normalizedTimePeriod < postDuskTimeEnd)
            {
                // Each dusk step calls the matching dawn blend with 1 - p. Example: t = 0.67 gives
                // p = 0.4 and updatePostDawn(0.6).
                if (normalizedTimePeriod > preDuskTimeBegin && normalizedTimePeriod < duskTimeBegin)//pre dusk
                {
                    float partOfTimePeriod = ((normalizedTimePeriod - preDuskTimeBegin) / (duskTimeBegin - preDuskTimeBegin));
                    updatePostDawn(1 - partOfTimePeriod);
                }
                else if (normalizedTimePeriod >= duskTimeBegin && normalizedTimePeriod < duskTimeMid) // first half of dusk 
                {
                    float partOfTimePeriod = ((normalizedTimePeriod - duskTimeBegin) / (duskTimeMid - duskTimeBegin));
                    updateSecondHalfOfDawn(1 - partOfTimePeriod);
                }
                else if (normalizedTimePeriod >= duskTimeMid && normalizedTimePeriod < duskTimeEnd)// second half of dusk 
                {
                    // Fires on the first frame past duskTimeMid, where setStars begins its night
                    // and simulates almost no time.
                    if (normalizedTimePeriod == duskTimeMid || normalizedOldTimePeriod < duskTimeMid)
                    {
                        setStars();
                    }
                    float partOfTimePeriod = ((normalizedTimePeriod - duskTimeMid) / (duskTimeEnd - duskTimeMid));
                    updateFirstHalfOfDawn(1 - partOfTimePeriod);
                }
                else // post dusk
                {
                    float partOfTimePeriod = ((normalizedTimePeriod - duskTimeEnd) / (postDuskTimeEnd - duskTimeEnd));
                    updatePreDawn(1 - partOfTimePeriod);
                }
                if (normalizedTimePeriod >= preDuskTimeBegin && normalizedTimePeriod < duskTimeEnd)
                {
                    float moonIntensity = (normalizedTimePeriod - preDuskTimeBegin) / (duskTimeEnd - preDuskTimeBegin);
                }
                //enabling moon object
                if (normalizedTimePeriod == preDuskTimeBegin || normalizedOldTimePeriod < preDuskTimeBegin)
                {
                    // Switched on at the first frame past preDuskTimeBegin, so the moon is visible
                    // for all of dusk.
                    setMoonActive(true);
                }
            }
            else if (normalizedTimePeriod >= postDawnTimeEnd && normalizedTimePeriod <= preDuskTimeBegin)
            {
                //between dawn and dusk
                float partOfTimeBetween = ((normalizedTimePeriod - postDawnTimeEnd) / (preDuskTimeBegin - postDawnTimeEnd));
                // Across the daytime span, the sky, depth wall, platform and sun texture go from
                // the begin keys to the middle keys and back again. Ambient, glow and flare keep
                // the values post-dawn left. Example: t = 0.4 gives (0.4 - 0.35) / 0.3 ≈ 0.167,
                // which blends 0.333 toward the middle keys.
                if (partOfTimeBetween < 0.5f)
                {
                    setSkyGradient(Color.Lerp(sky_dayBeginColorTop, sky_dayMiddleColorTop, partOfTimeBetween / 0.5f), Color.Lerp(sky_dayBeginColorBottom, sky_dayMiddleColorBottom, partOfTimeBetween / 0.5f));
                    setDepthWallGradient(Color.Lerp(depthWallColors.wallDepth_dayBeginColor, depthWallColors.wallDepth_dayMiddleColor, partOfTimeBetween / 0.5f));
                    setPlatformAmbientColor(Color.Lerp(platformAmbient_dayBeginColor, platformAmbient_dayMiddleColor, partOfTimeBetween / 0.5f));
                    SetSunTextureColor(Color.Lerp(sunTexture_dayBeginEndColor, sunTexture_dayMiddleColor, partOfTimeBetween / 0.5f));
                }
                else
                {
                    setSkyGradient(Color.Lerp(sky_dayMiddleColorTop, sky_dayBeginColorTop, (partOfTimeBetween - 0.5f) / 0.5f), Color.Lerp(sky_dayMiddleColorBottom, sky_dayBeginColorBottom, (partOfTimeBetween - 0.5f) / 0.5f));
                    setDepthWallGradient(Color.Lerp(depthWallColors.wallDepth_dayMiddleColor, depthWallColors.wallDepth_dayBeginColor, (partOfTimeBetween - 0.5f) / 0.5f));
                    setPlatformAmbientColor(Color.Lerp(platformAmbient_dayMiddleColor, platformAmbient_dayBeginColor, (partOfTimeBetween - 0.5f) / 0.5f));
                    SetSunTextureColor(Color.Lerp(sunTexture_dayMiddleColor, sunTexture_dayBeginEndColor, (partOfTimeBetween - 0.5f) / 0.5f));
                }

                //disabling moon object
                if (normalizedTimePeriod == postDawnTimeEnd || normalizedOldTimePeriod < postDawnTimeEnd)
                {
                    // Hidden on the first frame of the daytime span.
                    setMoonActive(false);
                }
            }
            else
            {
                // No colours are blended during the night; they stay where the last post-dusk
                // frame left them, close to the night keys.
                float partOfTimeBetween = 0.0f;
                if (normalizedTimePeriod > postDuskTimeEnd)
                {
                    partOfTimeBetween = (normalizedTimePeriod - postDuskTimeEnd) / ((1 - postDuskTimeEnd) + preDawnTimeBegin);
                }
                else
                {
                    partOfTimeBetween = ((normalizedTimePeriod + 1) - postDuskTimeEnd) / ((1 - postDuskTimeEnd) + preDawnTimeBegin);
                }
                //disabling sun object   
                if (normalizedTimePeriod == postDuskTimeEnd || normalizedOldTimePeriod < postDuskTimeEnd)
                {
                    // Hidden on the first frame past postDuskTimeEnd. After the wrap, the old
                    // fraction is near 1, so this does not fire again.
                    setSunActive(false);
                }
            }
        }
    }
}
