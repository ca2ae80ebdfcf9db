/*
 * Shows a full-screen purchase image with buy and back prompts, fading in and out over half a
 * second. Each Update checks trial mode, and once the game is no longer a trial the screen closes
 * itself. HandleInput lets Back or B leave the screen, and lets the controlling player press X to
 * start a purchase. Draw renders the image once, or twice in stereo 3D mode with the left-eye and
 * then the right-eye view and viewport.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LanmeLin;



namespace GameStateManagement
{
    internal class BuySplashScreen : GameScreen
    {
        ContentManager content;
        Texture2D logoTexture;
        int logoCounter;



        /// <summary>
        /// Set when the screen has begun leaving, either from Back/B or from trial mode ending;
        /// while it is set, X no longer starts a purchase.
        /// </summary>
        bool exiting_splash;
        

        //-------------------------------------------------------------------------------
        public BuySplashScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            logoCounter = 0;
            exiting_splash = false;
        }

        //-------------------------------------------------------------------------------
        public override void LoadContent()
        {

            if (content == null)
            {
                // The content manager is created only on the first load, so a repeat LoadContent
                // reuses it; UnloadContent releases every asset it loaded.
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }


            logoTexture = content.Load<Texture2D>("BuySplash");
        }


        //-------------------------------------------------------------------------------
        public override void UnloadContent()
        {
            content.Unload();
        }



        //-------------------------------------------------------------------------------
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            logoCounter++;


            // This runs on every Update, so as soon as the trial ends, for example after a
            // purchase succeeds, the screen starts its 0.5 second transition off.
            if (ZombieDeathQuota.GuideHelpers.IsInTrialMode() == false)
            {
                //...unitl finished
               ExitScreen();
               exiting_splash = true;
            }
        }


        //-------------------------------------------------------------------------------
        public override void HandleInput(InputState input)
        {

            if (IsUIControlAllowed() == true)
            {
                if (input.HasAnyonePushedBackOrB() == true)
                {
                    ZombieDeathQuota.AudioManager.PlaySound_UIBack();


                    exiting_splash = true;
                    ExitScreen();
                }

                // Checked after the Back test so that pressing Back and X in the same frame exits
                // without also starting a purchase.
                if (exiting_splash == false)
                {
                    // A purchase needs a specific player to act for, so when there is no
                    // controlling player X is ignored.
                    if (ControllingPlayer != null)
                    {
                        if (input.IsASingleButtonPressed(Buttons.X, (PlayerIndex)ControllingPlayer) == true)
                        {
                            //X
                            ZombieDeathQuota.AudioManager.PlaySound_UIAccept();


                            ZombieDeathQuota.GuideHelpers.TryToBuy((PlayerIndex)ControllingPlayer);
                        }
                    }
                }



            }

            base.HandleInput(input);
        }



        //-------------------------------------------------------------------------------
        public override void Draw(GameTime gameTime)
        {
            if (ZombieDeathQuota.Stereo3D.IsIn3DMode() == false)
            {
                DrawCatalogue();
            }
            else
            {
                //left eye
                ZombieDeathQuota.Renderer.S3D_SetViewAndViewport(true);
                DrawCatalogue();

                //right eye
                ZombieDeathQuota.Renderer.S3D_SetViewAndViewport(false);
                DrawCatalogue();
            }
        }

        //-------------------------------------------------------------------------------
        void DrawCatalogue()
        {
            // The colour carries the transition alpha, so the image fades with the screen's on and
            // off transitions.
            Color col = TransitionAlphaColourPM;

            SpriteBatch sp = ScreenManager.SpriteBatch;
            // The image is stretched over a fixed 1280 by 720 rectangle rather than the current
            // viewport size.
            int width = 1280;
            int height = 720;


            ZombieDeathQuota.Stereo3D.Begin_No3D();

            sp.Draw(logoTexture,
               new Rectangle(0, 0,
                   width, height),

               col);

            ZombieDeathQuota.Stereo3D.End();
            // The prompt text is drawn after the sprite pass ends, with the same transition alpha,
            // so it fades together with the image.
            ZombieDeathQuota.UIRenderer.DrawBuyAndBackText(TransitionAlpha);
        }
    }
}
