#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZombieDeathQuota;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// This screen is shown when the active game ends.
    /// </summary>
    class GameOverScreen : GameScreen
    {
        int gameoverFrameCounter = 0;

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameOverScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            gameoverFrameCounter = 0;
            ZombieDeathQuota.AudioManager.StopLevel_SoundEffectsAndMusic_AlsoRumble();
        }


        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
        }


        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Saves the level stats and returns to the title screen after a delay.
        /// </summary>
        public override void Update(GameTime gameTime,
                                                       bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            gameoverFrameCounter++;

            //save high score on this frame
            if (gameoverFrameCounter == 15)
            {
                ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings.SendLevelStatsToSaveSettings(false, ZombieDeathQuota.World.gameType);
                ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings.SaveFile();
            }



            if (gameoverFrameCounter == 90)
            {
                ReturnToTitleScreen();
            }

        }


        /// <summary>
        /// Responds to user input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }


        /// <summary>
        /// Loads the background and title screens.
        /// </summary>
        void ReturnToTitleScreen()
        {
            LoadingScreen.Load(ScreenManager, false, null,
                                                   new BackgroundScreen(),new TitleScreen());
        }


        /// <summary>
        /// Draws the game over message.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (Stereo3D.IsIn3DMode() == false)
            {
                DrawGameOverYouDied();
                return;
            }

            Renderer.S3D_SetViewAndViewport(true);
            DrawGameOverYouDied();
            Renderer.S3D_SetViewAndViewport(false);
            DrawGameOverYouDied();
        }

        private void DrawGameOverYouDied()
        {
            // Darken down any other screens that were drawn beneath the popup.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Stereo3D.Begin_No3D();
            UIRenderer.DrawBlackScreen(this.TransitionAlpha);
            SpriteFont font = UIRenderer.uiFontSmall;

            float scaleFactor = 1.5f;

            Color userColor = this.TransitionAlphaColourPM;
            string text = "MISSION FAILED";

            Vector2 textDimensions = font.MeasureString(text) * scaleFactor;

            float positionFromTopY = 360f - textDimensions.Y * 0.66f;
            float centreOfScreen_x = 640f;
            Vector2 textPosition = new Vector2(centreOfScreen_x - textDimensions.X * 0.5f,
                                               positionFromTopY);

            spriteBatch.DrawString(font, text, textPosition, userColor, 0f, new Vector2(0), scaleFactor, SpriteEffects.None, 0);

            Stereo3D.End();
        }

        #endregion
    }
}
