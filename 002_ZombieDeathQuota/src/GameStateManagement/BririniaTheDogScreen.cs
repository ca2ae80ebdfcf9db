#region File Description
//-----------------------------------------------------------------------------
// The Bririnia the dog screen for ZDQ
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using ZombieDeathQuota;
using GameStateManagement;
#endregion



namespace GameStateManagement
{
    /// <summary>
    /// The screen which shows Bririnia the dog
    /// </summary>
    internal class BririniaTheDogScreen : GameScreen
    {
        ContentManager content;
        Texture2D logoTexture;
        int logoCounter; // screen timeout counter
        AnimateCyberBririnia cyberBririnia; // Bririnia

        /// <summary>
        /// Constructs the Bririnia Screen.
        /// </summary>
        public BririniaTheDogScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            logoCounter = 0;

            cyberBririnia = new AnimateCyberBririnia();
            UIRenderer.bgImageAnim.WorshipBririnia(true);
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            logoTexture = content.Load<Texture2D>("BririniaScreen");
        }

        /// <summary>
        /// Unload graphics content used by the screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        #region Update and Draw

        /// <summary>
        /// Updates the state of the screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Count the time.
            logoCounter++;

            cyberBririnia.Update();
        }

        
        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (IsUIControlAllowed() == true)
            {
                if ((input.HasAnyonePushedBackOrB() == true))
                {
                    AudioManager.PlaySound_UIBack();
                    // The user has canceled with the "back" button. Go back to the main menu.

                    UIRenderer.bgImageAnim.WorshipBririnia(false);

                    ExitScreen();
                }
                else if (input.HasAnyonePushed_Y() == true)
                {
                    cyberBririnia.ActivateBririniaResponse();
                }
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            DrawBririniaScreen();
        }

        void DrawBririniaScreen()
        {
            Color colour = TransitionAlphaColourPM;

            SpriteBatch batch = ScreenManager.SpriteBatch;

            Stereo3D.Begin_No3D();
            //in ZDQ I adjusted this by hand!!!!
            int draw_x = 200; int draw_y = 160;
            float scale = 1.1f;
            int renderWidth = (int)(278 * scale);
            int renderHeight = (int)(369 * scale);
            batch.Draw(logoTexture, new Rectangle(draw_x, draw_y, renderWidth, renderHeight), cyberBririnia.GetAnimFrameRect(), colour);
            Stereo3D.End();

            UIRenderer.DrawBririniaTheDogInfo(TransitionAlpha, cyberBririnia.wisdomAlpha, cyberBririnia.wisdomOfBririnia);
            UIRenderer.DrawBririniaTheDogCreditLine(TransitionAlpha);
        }

        #endregion
    }
}
