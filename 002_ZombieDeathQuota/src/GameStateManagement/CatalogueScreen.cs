/*
 * Shows the catalogue advert artwork with the shared advert video looping beside it, and closes
 * when the player presses Back or B. LoadContent loads the artwork and creates the video player.
 * Update and Draw both use that player, so LoadContent has to run before them. Update restarts
 * playback whenever the player is stopped. Draw takes the latest video frame and renders the
 * layout once, or once per eye in stereo 3D.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Video = Microsoft.Xna.Framework.Media.StandIn.Video;
using VideoPlayer = Microsoft.Xna.Framework.Media.StandIn.VideoPlayer;
using Microsoft.Xna.Framework.Content;
using RendavanXNAFramework;

using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

using ZombieDeathQuota;

namespace GameStateManagement
{
    /// <summary>
    /// The catalogue screen shows the advert artwork alongside a looping
    /// advert video, and closes when the player goes back.
    /// </summary>
    class CatalogueScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        Texture2D logoTexture;
        int logoCounter;

        Video video = null;
        VideoPlayer player = null;
        Texture2D videoTexture = null;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public CatalogueScreen()
        {
            // The screen fades in over half a second and fades out over half a second.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            logoCounter = 0;
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is created only on the first load, so calling LoadContent again
            // reuses the same manager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            logoTexture = content.Load<Texture2D>("CatalogueAdverts");

            // The video is taken from UIRenderer rather than loaded through this screen's content
            // manager, so only the artwork is released on unload. Only the player object is
            // created here.
            video = UIRenderer.advertVideo;
            player = new VideoPlayer();
        }

        /// <summary>
        /// Unload graphics content used by the screen.
        /// </summary>
        public override void UnloadContent()
        {
            // This unloads everything loaded through this screen's manager, which here is the
            // artwork texture.
            content.Unload();
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the screen. 
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            logoCounter++;

            // The player is Stopped on the first update and again whenever playback ends, so
            // setting IsLooped and calling Play restarts the advert in either case.
            if (player.State == MediaState.Stopped)
            {
                player.IsLooped = true;
                player.Play(video);
            }

        }

            
        #endregion


        #region Handle Input


        public override void HandleInput(InputState input)
        {
            // Input is acted on only when UI control is allowed, but base.HandleInput below still
            // runs either way.
            if (IsUIControlAllowed())
            {
                if (input.HasAnyonePushedBackOrB())
                {
                    // Play sound.
                    AudioManager.PlaySound_UIBack();

                    ExitScreen();
                }

            }

            base.HandleInput(input);
        }

        #endregion

      
        #region Draw

        public override void Draw(GameTime gameTime)
        {
            // The frame is fetched only while the video is playing or paused. When the player is
            // stopped, the previous frame is kept, or null before the first frame.
            if (player.State != MediaState.Stopped)
            {
                videoTexture = player.GetTexture();
            }
            

            // In stereo 3D the same layout is drawn twice, first with the viewport set for true
            // and then for false.
            if (!Stereo3D.IsIn3DMode())
            {
                DrawCatalogue();
            }
            else
            {
                Renderer.S3D_SetViewAndViewport(true);
                DrawCatalogue();

                Renderer.S3D_SetViewAndViewport(false);
                DrawCatalogue();
            }

        }

        private void DrawCatalogue()
        {
            Color col = TransitionAlphaColourPM;
            var spr = ScreenManager.SpriteBatch;

            int posX = 216;
            int posY = 98;
            int height = 490;
            // The width is truncated, so 490 * 0.8343 = 408.8 becomes 408. The 409-pixel source
            // strip is squeezed into 408 pixels.
            int width = (int)(height * 0.8343F);
            int vid_surround = 11;

            UIRenderer.DrawDarkenedBar_CatalogueScreen(TransitionAlpha);
            UIRenderer.DrawBottomBarText_Back(TransitionAlpha);

            
            Stereo3D.Begin_No3D();

                // With the current values this is 409 + 11 + 216 - 1 = 635, placing the right
                // column just past the left strip.
                float right_pos_x = 409 + vid_surround + posX - 1;

                spr.Draw(logoTexture, new Rectangle(posX, posY, width, height), new Rectangle(0, 0, 409, 490), col);
                // The 428x240 region at x 409 of the artwork is drawn at its natural size in the
                // top of the right column.
                spr.Draw(logoTexture, new Vector2(right_pos_x, posY), new Rectangle(409, 0, 428, 240), col);

                Stereo3D.End();

                // Before the first video frame arrives, only the artwork is drawn.
                if (videoTexture != null)
                {
                    int vw = videoTexture.Width; 

                    Stereo3D.Begin_No3D();

                    // The frame is drawn at its own size at y = 98 + 240 + 11 = 349, leaving an
                    // 11-pixel gap under the artwork region above.
                    spr.Draw(videoTexture, new Vector2(right_pos_x, posY + 240 + vid_surround), col);

                    Stereo3D.End();
                }
                
        }


        #endregion
    }
}
