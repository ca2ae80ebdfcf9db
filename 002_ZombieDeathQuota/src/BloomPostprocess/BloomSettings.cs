/*
 * Holds named sets of bloom post-process parameters: a threshold, blur amount, intensity and
 * saturation for the bloom and base images, plus a bloom colour. Three shared presets sit in
 * public static fields. SetLevelsBloomSetting swaps the ZDQNormalBloom preset between full bloom
 * and a version whose bloom intensity is zero, depending on the level or a fog flag. Each call
 * builds a new object, so any reference taken from ZDQNormalBloom before the call still points to
 * the old settings.
 */
using Microsoft.Xna.Framework;



namespace BloomPostprocess
{
    //--------------------------------------------------------------
    public class BloomSettings
    {
        public readonly string Name;

        public readonly float BloomThreshold;
        public readonly float BlurAmount;
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        /// <summary>
        /// BloomColour is the only field that is not readonly, so it can still be changed after
        /// construction; the other values are fixed once the constructor runs.
        /// </summary>
        public Vector4 BloomColour;


        /// <summary>
        /// These presets are public static fields rather than readonly, so SetLevelsBloomSetting
        /// can replace ZDQNormalBloom at run time.
        /// </summary>
        public static BloomSettings ZDQNormalBloom = new BloomSettings("NormalBloom", 0.35f, 3.0f, 1.0f, 1.0f, 1.0f, 1.0f, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
        public static BloomSettings ZDQSlowMoBloom = new BloomSettings("SlowMoBloom", 0.05f, 1.0f, 1.35f, 1.0f, 0.1f, 0.7f, new Vector4(0.7f, 0.9f, 1.0f, 1.0f));
        /// <summary>
        /// Differs from the normal preset only in having BloomIntensity 0, which leaves the base
        /// image at full intensity with no bloom added.
        /// </summary>
        public static BloomSettings ZDQNoBloom = new BloomSettings("NoBloom", 0.35f, 3.0f, 0.0f, 1.0f, 1.0f, 1.0f, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));



        //-------------------------------------------------------------
        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
            // The seven-argument constructor gives a white, fully opaque bloom colour (all four
            // components 1).
            BloomColour = Vector4.One;
        }


        //-------------------------------------------------------------
        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation, Vector4 bloom_Colour)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
            BloomColour = bloom_Colour;
        }


        //-------------------------------------------------------------
        public static void SetLevelsBloomSetting(ZombieDeathQuota.WorldLevelName level)
        {
            // For example, level Second gives foggy_no_bloom true, so ZDQNormalBloom becomes the
            // zero-intensity "NoBloom" values; any other level restores the 0.35 threshold and
            // full-intensity bloom.
            bool foggy_no_bloom = (level == ZombieDeathQuota.WorldLevelName.Second || level == ZombieDeathQuota.WorldLevelName.Sixth);

            if (foggy_no_bloom == false)
            {
                ZDQNormalBloom = new BloomSettings("NormalBloom", 0.35f, 3.0f, 1.0f, 1.0f, 1.0f, 1.0f, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            }
            else
            {
                ZDQNormalBloom = new BloomSettings("NoBloom", 0.35f, 3.0f, 0.0f, 1.0f, 1.0f, 1.0f, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            }
        }


        //-------------------------------------------------------------
        public static void SetLevelsBloomSetting(bool foggy_no_bloom)
        {
            // Same switch as the level overload, but the caller decides directly whether the level
            // counts as foggy.
            if (foggy_no_bloom == false)
            {
                ZDQNormalBloom = new BloomSettings("NormalBloom", 0.35f, 3.0f, 1.0f, 1.0f, 1.0f, 1.0f, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            }
            else
            {
                ZDQNormalBloom = new BloomSettings("NoBloom", 0.35f, 3.0f, 0.0f, 1.0f, 1.0f, 1.0f, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            }
        }
    }
}
