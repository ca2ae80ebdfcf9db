using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using ZombieDeathQuota;

namespace GameStateManagement
{
    /// <summary>
    /// The title screen shows the start logo and waits for a player
    /// to press Start or A before moving on to the main menu.
    /// </summary>
    class TitleScreen : GameScreen
    {

        ContentManager content;
        int logoCounter;

        public TitleScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            logoCounter = 0;
        }


        /// <summary>
        /// Creates the local ContentManager of this screen.
        /// </summary>
        public override void LoadContent()
        {          
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            ZDQII.Info("Should load background in UIRenderer");
        }

        #region Updating & Handle Input
        /// <summary>
        /// Unloads the content held by the local ContentManager of this screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }


        /// <summary>
        /// Updates the title screen and starts the title music on its second frame.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            RumbleManager.SetState_IsInGameLevel(false);


            if (logoCounter == 1)
            {
                if (coveredByOtherScreen == false) {
                    AudioManager.PlayTitleScreenMusic();
                    AudioManager.SetMusicVolume(1f); // raise the volume of menu music after it's faded from a level
                }
            }

            logoCounter++;

            UIRenderer.RobotDimmer_Brighten(otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Ignores any input and requires any player who has signed in to press A or Start.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if ( IsUIControlAllowedTitle() && input.HasAnyonePushedStartOrA() ) {
               
                ExitScreen();
                ScreenManager.AddScreen(new MainMenuScreen(), null);
                AudioManager.PlaySound_UIAccept();
                
            }
            
            base.HandleInput(input);
        }

        #endregion





        #region Draw


        /// <summary>
        /// Draws the title screen.
        /// </summary>
        public override void Draw(GameTime gameTime) {

            ZDQII.Info("RemoveSelsatixLogo");
            if (Stereo3D.IsIn3DMode() == false ) {

                UIRenderer.Draw_StartLogo(TransitionAlpha);
                UIRenderer.DrawSelsatixInfo(TransitionAlpha);
            } else { 
                Renderer.S3D_SetViewAndViewport(true);

                UIRenderer.Draw_StartLogo(TransitionAlpha);
                UIRenderer.DrawSelsatixInfo(TransitionAlpha);

                Renderer.S3D_SetViewAndViewport(false);

                UIRenderer.Draw_StartLogo(TransitionAlpha);
                UIRenderer.DrawSelsatixInfo(TransitionAlpha);
            }
        }
        #endregion

    }

}
