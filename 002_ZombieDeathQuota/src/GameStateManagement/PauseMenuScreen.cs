#region Using Statements
using System;
using Microsoft.Xna.Framework;
using ZombieDeathQuota;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The pause menu comes up over the top of the game (which fades to half black
    /// behind it), giving the player options to resume, change the options of the
    /// pad that paused, or quit to the title.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused")
        {
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Level");

            resumeGameMenuEntry.Selected += ResumeGameMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        #endregion

        #region Handle Input

        void ResumeGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIAccept();

            ResumeGame();
        }


        /// <summary>
        /// B resumes the game too.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            AudioManager.PlaySound_UIBack();

            ResumeGame();
        }


        /// <summary>
        /// The level music carries on; the gameplay screen turns the rumble back on
        /// once it has the input again.
        /// </summary>
        void ResumeGame()
        {
            AudioManager.ResumeAllLevelMusic();

            ExitScreen();
        }


        /// <summary>
        /// The options of the pad that chose them (in co-op, that player's look settings).
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIAccept();

            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }


        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIAccept();

            const string message = "Are you sure you want to quit this level?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            confirmQuitMessageBox.Cancelled += ConfirmQuitMessageBoxCancelled;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the title screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIAccept();

            AudioManager.StopLevel_SoundEffectsAndMusic_AlsoRumble();
            RumbleManager.SetState_IsInGameLevel(false);
            RumbleManager.StopAllRumble();

            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new TitleScreen());
        }


        void ConfirmQuitMessageBoxCancelled(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIBack();
        }


        public override void OnMenuMovedUpOrDown()
        {
            AudioManager.PlaySound_UIMove();
            base.OnMenuMovedUpOrDown();
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            if (!Stereo3D.IsIn3DMode())
            {
                DrawPauseInfo();
            }
            else
            {
                Renderer.S3D_SetViewAndViewport(true);
                DrawPauseInfo();

                Renderer.S3D_SetViewAndViewport(false);
                DrawPauseInfo();
            }

            base.Draw(gameTime);
        }


        void DrawPauseInfo()
        {
            UIRenderer.DrawDarkenedBar(TransitionAlpha);
            UIRenderer.DrawBottomBarText_SelectResumeGame(TransitionAlpha);
        }

        #endregion
    }
}
