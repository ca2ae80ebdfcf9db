/*
 * Batches zombie models for drawing through one CustomModel. LoadAndInitialiseContent loads the
 * model, the shader and two textures, and must run first. Each frame, ClearZombieDrawList empties
 * the batch and the AddZombieDrawList overloads queue an animation frame, a world matrix and a
 * brightness for each zombie. DrawZombies or DrawZombiesForMenu then restores the default device
 * state and draws the whole batch with World.ViewProjectionMatrix.
 */
using System.Collections.Generic;
using LanmeLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZombieDeathQuota
{
    public class MonsterRenderer
    {
        public GraphicsDevice graphicsDevice;
        public SpriteBatch spriteBatch;
        public ContentManager contentManager;

        public Model zombieModel;
        public CustomModel cmodel;
        private float brightness;

        #region Cursor Stuff
        Vector3 cursorPosVec3;
        CanvasInt3 cursorPosInt3;

        #endregion

        float hack_iAnimFrame;
        int[] hack_AnimFrameCycleRemap = { 0, 1, 2 };

        #region Debug
        public List<Vector4> HACK_DebugRenderPos;

        #endregion Debug

        public MonsterRenderer()
        {
            graphicsDevice = null;
            spriteBatch = null;
            contentManager = null;
            zombieModel = null;

            HACK_DebugRenderPos = new List<Vector4>();
        }

        public void LoadAndInitialiseContent(GraphicsDevice graphicsDev, ContentManager content, SpriteBatch spritebatch)
        {
            graphicsDevice = graphicsDev;
            contentManager = content;
            spriteBatch = spritebatch;

            cmodel = contentManager.Load<CustomModel>("Zombie");
            cmodel.SetTexturesAndEffects(graphicsDev, contentManager.Load<Effect>("PersonShader"), contentManager.Load<Texture2D>("ZombieStandard"), contentManager.Load<Texture2D>("ZombieStandardGlowEyes"));
        }

        public void ClearZombieDrawList()
        {
            cmodel.ClearDrawList();
        }

        /// <summary>
        /// Brightness fills all four components of the first vector; the second vector and the
        /// final value are zero.
        /// </summary>
        public void AddZombieDrawList(Matrix world, float l_brightness, int iframe)
        {
            cmodel.AddToDrawList(iframe, world, new Vector4(l_brightness), new Vector4(), 0);
        }

        public void AddZombieDrawList(Matrix world, float l_brightness, int iframe, bool is_headless)
        {
            // The final value is 1 for a headless zombie and 0 otherwise.
            cmodel.AddToDrawList(iframe, world, new Vector4(l_brightness), new Vector4(), is_headless ? 1f : 0f);
        }

        public void AddZombieDrawList(Matrix world, float l_brightness, int iframe, bool is_headless, ZombieTypes zombie_type)
        {
            // The final value is 0 for GreenRunner zombies and 1 for every other type.
            bool switch_to_dm_shader = zombie_type == ZombieTypes.GreenRunner;
            cmodel.AddToDrawList(iframe, world, new Vector4(l_brightness), new Vector4(), switch_to_dm_shader ? 0f : 1f);
        }

        public void AddZombieDrawList(Matrix world, float l_brightness, int iframe, float eye_brightness)
        {
            // Unlike the other overloads, this one passes a final value that varies with
            // eye_brightness instead of being fixed at 0 or 1.
            eye_brightness = GeneralMathsHelpers.Clamp0To1(eye_brightness);
            cmodel.AddToDrawList(iframe, world, new Vector4(l_brightness), new Vector4(), eye_brightness);
        }

        public void DrawZombies()
        {
            // Resetting the device state first means the batch draws under default state, whatever
            // was rendered before it.
            Renderer.SetDeviceState_BacktoDefault();
            cmodel.Draw(graphicsDevice, World.ViewProjectionMatrix);
        }

        public void DrawZombiesForMenu(Vector3 colourize_tex_color, Vector3 eye_pos)
        {
            Renderer.SetDeviceState_BacktoDefault();
            cmodel.DrawRobotBatchesMenu(graphicsDevice, World.ViewProjectionMatrix, colourize_tex_color, eye_pos);
        }
    }
}
