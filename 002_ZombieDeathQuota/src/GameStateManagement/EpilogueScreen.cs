/*
 * Shows a full-screen thank-you image once play has ended, and returns to the title screen when
 * someone presses Start or A. Construction stops all music and saves the player file. LoadContent
 * fetches the image from the game's shared content manager. Update counts its calls, and once the
 * count reaches 60 it unlocks both the input check in HandleInput and the prompt drawn under the
 * image, so an early press is ignored. GotoTitleScreen passes a fresh background screen and title
 * screen to LoadingScreen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    class EpilogueScreen : GameScreen
    {
        Texture2D thankyouTexture;
        int counter;
        bool canGotoTitleScreen;

		public EpilogueScreen()
		{
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);

            counter = 0;
            canGotoTitleScreen = false;

            ZombieDeathQuota.AudioManager.StopAllMusic();
            ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings.SaveFile();
	    }

		public override void LoadContent()
		{
			ContentManager content = ScreenManager.Game.Content;
            thankyouTexture = content.Load<Texture2D>("ThankYouForPlaying");
		}
		public override void UnloadContent()
		{
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            // The test runs before the increment, so it first matches on the 61st Update call; the
            // flag is never cleared afterward.
            if (counter == 60)
                canGotoTitleScreen = true;
			
            counter++;
		}

        private void GotoTitleScreen()
        {
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new TitleScreen());
        }

        public override void HandleInput(InputState input)
        {
            if (canGotoTitleScreen && input.HasAnyonePushedStartOrA())
                GotoTitleScreen();

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            DrawThankyou();
        }

        private void DrawThankyou()
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            ZombieDeathQuota.Stereo3D.Begin_No3D();
            spriteBatch.Draw(thankyouTexture, new Rectangle(0, 0, 1280, 720), TransitionAlphaColourPM);
            ZombieDeathQuota.Stereo3D.End();

            if (canGotoTitleScreen)
                ZombieDeathQuota.UIRenderer.DrawBottomBarText_ToTitles(TransitionAlpha);
            
        }
	}
}
