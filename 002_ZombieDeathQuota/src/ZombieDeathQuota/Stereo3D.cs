using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Side by side stereoscopic 3D (3D TVs), and the SpriteBatch Begin/End every screen draws through.
    ///
    /// Everything 2D is laid out on a 1280x720 screen. Begin fits that layout into the current viewport,
    /// which is the whole screen, or one half: a split screen player's view, or one eye in 3D mode
    /// (Renderer.S3D_SetViewAndViewport). Begin also gives the HUD some depth in 3D mode,
    /// Begin_No3D keeps it flat on the screen (menus).
    ///
    /// The game draws all 2D through one SpriteBatch, UIRenderer.spriteBatch (ScreenManager.SpriteBatch and
    /// Renderer.spriteBatch are the same one).
    ///
    /// 3D mode starts off; the user setting turns it on for the levels with one view.
    /// </summary>
    public static class Stereo3D
    {
        const float LayoutWidth = 1280.0f;
        const float LayoutHeight = 720.0f;

        // half the distance between the eyes, in world units (metres)
        const float EyeSeparation = 0.0325f;
        // the arms are drawn very close to the eyes: less separation or they tear apart
        const float EyeSeparation_ArmRenderingScale = 0.25f;
        // closer focus than this reduces the separation, so near things stay comfortable to look at
        const float FocalDistance_FullSeparation = 10.0f;
        const float FocalDistance_MinimumSeparationScale = 0.25f;

        // how far each eye's HUD is moved (in 1280 layout pixels) to float it in front of the screen
        const float HUDParallaxPixels = 6.0f;

        // the depth fades in over the first second of a level
        const int FadeInFrames = 30;

        static readonly string[] userSetting_3DModeNames = { "Off", "On - Low", "On - Medium", "On - High" };
        static readonly float[] userSetting_3DModeStrengths = { 0.0f, 0.5f, 0.75f, 1.0f };

        static int userSetting_3DMode = 0;   // index into the names - 0 is off
        static bool isIn3DMode = false;
        static float fadeIn = 1.0f;

        //*******************************************************************************************
        // SCREEN MODE
        //*******************************************************************************************
        public static bool IsIn3DMode()
        {
            return isIn3DMode;
        }

        /// <summary>
        /// Called as a level loads, once World.gameType is set: 3D is for the levels with one view,
        /// a split screen game already gives each player half the screen.
        /// </summary>
        public static void SetScreenMode()
        {
            isIn3DMode = (userSetting_3DMode != 0) && (World.IsTwoPlayerGame() == false);
        }

        public static void ResetForNewLevel()
        {
            fadeIn = 0.0f;
        }

        /// <summary>
        /// Once a gameplay frame.
        /// </summary>
        public static void Update()
        {
            fadeIn = Math.Min(1.0f, fadeIn + (1.0f / FadeInFrames));
        }

        /// <summary>
        /// How far each eye sits from the centre of the head (0 when not in 3D mode).
        /// </summary>
        public static float GetStereoStrength_EyeSeparation(bool for_arm_rendering, float diagonal_distance)
        {
            if (isIn3DMode == false)
            {
                return 0.0f;
            }

            float separation = EyeSeparation * GetStrength();

            if (for_arm_rendering)
            {
                separation *= EyeSeparation_ArmRenderingScale;
            }

            separation *= MathHelper.Clamp(diagonal_distance / FocalDistance_FullSeparation, FocalDistance_MinimumSeparationScale, 1.0f);

            return separation;
        }

        static float GetStrength()
        {
            return userSetting_3DModeStrengths[userSetting_3DMode] * fadeIn;
        }

        //*******************************************************************************************
        // USER SETTING (OPTIONS MENU)
        //*******************************************************************************************
        public static string UserSetting_3DModeGetDescription()
        {
            return userSetting_3DModeNames[userSetting_3DMode];
        }

        /// <summary>
        /// Returns true if the setting changed.
        /// </summary>
        public static bool UserSetting_3DModePushedRight()
        {
            if (userSetting_3DMode >= userSetting_3DModeNames.Length - 1)
            {
                return false;
            }

            userSetting_3DMode++;
            SetScreenMode();
            return true;
        }

        /// <summary>
        /// Returns true if the setting changed.
        /// </summary>
        public static bool UserSetting_3DModePushedLeft()
        {
            if (userSetting_3DMode <= 0)
            {
                return false;
            }

            userSetting_3DMode--;
            SetScreenMode();
            return true;
        }

        //*******************************************************************************************
        // SPRITEBATCH BEGIN/END
        //*******************************************************************************************
        /// <summary>
        /// For the HUD and screen effects: in 3D mode they float a little in front of the screen.
        /// </summary>
        public static void Begin()
        {
            Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
        }

        public static void Begin(SpriteSortMode sort_mode, BlendState blend_state)
        {
            BeginSpriteBatch(sort_mode, blend_state, null, true);
        }

        /// <summary>
        /// For menus and full screen pictures: flat on the screen, also in 3D mode.
        /// </summary>
        public static void Begin_No3D()
        {
            Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);
        }

        public static void Begin_No3D(SpriteSortMode sort_mode, BlendState blend_state)
        {
            Begin_No3D(sort_mode, blend_state, null);
        }

        public static void Begin_No3D(SpriteSortMode sort_mode, BlendState blend_state, SamplerState sampler_state)
        {
            BeginSpriteBatch(sort_mode, blend_state, sampler_state, false);
        }

        public static void End()
        {
            UIRenderer.spriteBatch.End();
        }

        static void BeginSpriteBatch(SpriteSortMode sort_mode, BlendState blend_state, SamplerState sampler_state, bool with_depth)
        {
            SpriteBatch sprite_batch = UIRenderer.spriteBatch;
            Matrix layout_to_viewport = GetLayoutToViewportMatrix(sprite_batch.GraphicsDevice, with_depth);

            sprite_batch.Begin(sort_mode, blend_state, sampler_state, null, null, null, layout_to_viewport);
        }

        /// <summary>
        /// Squashes the 1280x720 layout into the viewport. With depth, in 3D mode, each eye's view is moved
        /// towards the other eye (crossed), which brings the 2D in front of the screen.
        /// </summary>
        static Matrix GetLayoutToViewportMatrix(GraphicsDevice graphics_device, bool with_depth)
        {
            Viewport viewport = graphics_device.Viewport;

            Matrix layout_to_viewport = Matrix.CreateScale(viewport.Width / LayoutWidth, viewport.Height / LayoutHeight, 1.0f);

            bool is_one_eye_of_two = viewport.Width < graphics_device.PresentationParameters.BackBufferWidth;

            if (with_depth && isIn3DMode && is_one_eye_of_two)
            {
                bool is_left_eye = viewport.X == 0;
                float parallax = HUDParallaxPixels * GetStrength();

                layout_to_viewport = Matrix.CreateTranslation(is_left_eye ? parallax : -parallax, 0.0f, 0.0f) * layout_to_viewport;
            }

            return layout_to_viewport;
        }

    }
}
