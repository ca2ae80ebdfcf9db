/*
 * Acts as the first screen: on its first update it loads the saved player settings once, starts
 * its own half-second exit and pushes the title screen. When DebugQuickStart.ShouldQuickStart() is
 * true it instead stops the title music, drops itself at once and goes straight to level 0 of a
 * single-player game with a full loadout. While it exists it only draws a black screen faded by
 * its transition alpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LanmeLin;
using ZombieDeathQuota;

namespace GameStateManagement
{
    /// <summary>
    /// Carries the controller index with a menu event, so handlers such as
    /// LevelSelectScreen.PlayGameMenuEntrySelected can pass it on to LoadingScreen.Load.
    /// </summary>
    internal class PlayerIndexEventArgs : EventArgs
	{
		PlayerIndex playerIndex;
		public PlayerIndexEventArgs(PlayerIndex playerIndex)
		{
			this.playerIndex = playerIndex;
		}
		public PlayerIndex PlayerIndex
		{
			get { return playerIndex; }
		}
	}

    internal class BootScreen : GameScreen
    {
        ContentManager content;
        /// <summary>
        /// Counts Update calls so the settings load and the move to the title screen happen only on
        /// the first one.
        /// </summary>
        int logoCounter;

        public BootScreen()
        {
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // A zero on-transition means the black screen is fully shown from its first frame.
            TransitionOnTime = new TimeSpan(0);
            this.logoCounter = 0;
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
        }

        public override void UnloadContent()
        {
            this.content.Unload();
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // base.Update(gameTime,otherScreenHasFocus,false) adds the screen....
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);


            if (DebugQuickStart.ShouldQuickStart())
            {
                AudioManager.StopTitleScreenMusic();

                // RemoveScreen drops the screen at once, with no fade-out, before the loading
                // screen takes over.
                this.ScreenManager.RemoveScreen(this);

                LoadingScreen.Load(this.ScreenManager, true, PlayerIndex.One,
                    new GameplayScreen(0, LevelStartExtraName.AllFullLoadout, LevelStartExtraName.Default_Extra_Not_Available, GameType.SinglePlayer));

                return;
            }




			if (this.logoCounter == 0)
			{
                PlayerBadgesLevelsScoringAndSettings.LoadFile_Once(false);
			}
			

			if (this.logoCounter == 0)
            {
                // ExitScreen begins the 0.5 second fade-out set in the constructor, while the
                // title screen is added over it in the same frame.
                ExitScreen();
                this.ScreenManager.AddScreen(new TitleScreen(), null);              
            }

            this.logoCounter++;
        }


        public override void Draw(GameTime gameTime)
        {          
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            spriteBatch.Begin();
            // TransitionAlpha falls as the screen fades out, so the black cover thins while the
            // title screen appears.
            UIRenderer.DrawBlackScreen(this.TransitionAlpha);
            spriteBatch.End();
        }
    }
}
