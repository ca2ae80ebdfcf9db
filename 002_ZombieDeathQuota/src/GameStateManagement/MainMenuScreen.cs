#region Using Statements
using System;
using Microsoft.Xna.Framework;
using ZombieDeathQuota;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The main menu, opened from the title screen. Any pad can work it; the pad
    /// that chooses an entry is player one and controls the screen it opens.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Fields

        MenuEntry singlePlayerMenuEntry;
        MenuEntry twoPlayerMenuEntry;
        MenuEntry onlineMenuEntry;
        MenuEntry optionsMenuEntry;
        MenuEntry creditsMenuEntry;
        MenuEntry bririniaMenuEntry;
        MenuEntry catalogueMenuEntry;
        MenuEntry buyMenuEntry;
        MenuEntry exitMenuEntry;

        bool isInTrialMode;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base(" ")
        {
            singlePlayerMenuEntry = new MenuEntry("Single Player");
            twoPlayerMenuEntry = new MenuEntry("Two Player Co-op");
            onlineMenuEntry = new MenuEntry("Online Multiplayer");
            optionsMenuEntry = new MenuEntry("Options");
            creditsMenuEntry = new MenuEntry("Credits");
            bririniaMenuEntry = new MenuEntry("Bririnia the Dog");
            catalogueMenuEntry = new MenuEntry("Catalogue");
            buyMenuEntry = new MenuEntry("Buy Full Game");
            exitMenuEntry = new MenuEntry("Exit");

            singlePlayerMenuEntry.Selected += SinglePlayerMenuEntrySelected;
            twoPlayerMenuEntry.Selected += TwoPlayerMenuEntrySelected;
            onlineMenuEntry.Selected += OnlineMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            bririniaMenuEntry.Selected += BririniaMenuEntrySelected;
            catalogueMenuEntry.Selected += CatalogueMenuEntrySelected;
            buyMenuEntry.Selected += BuyMenuEntrySelected;
            exitMenuEntry.Selected += ExitMenuEntrySelected;

            isInTrialMode = GuideHelpers.IsInTrialMode();

            BuildMenu();
        }


        /// <summary>
        /// The buy entry is only there in the trial.
        /// </summary>
        void BuildMenu()
        {
            ClearMenuEntriesAndReset();

            MenuEntries.Add(singlePlayerMenuEntry);
            MenuEntries.Add(twoPlayerMenuEntry);
            MenuEntries.Add(onlineMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(bririniaMenuEntry);
            MenuEntries.Add(catalogueMenuEntry);

            if (isInTrialMode)
            {
                MenuEntries.Add(buyMenuEntry);
            }

            MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Opens a screen from the menu for the pad that chose it, which becomes player one.
        /// </summary>
        void OpenScreen(GameScreen screen, PlayerIndex playerIndex)
        {
            AudioManager.PlaySound_UIAccept();

            ScreenManager.GetInputForPlayer1().Hack_SetControllingPlayerIndex((int)playerIndex);

            ScreenManager.AddScreen(screen, playerIndex);
        }


        void SinglePlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OpenScreen(new LevelSelectScreen(), e.PlayerIndex);
        }


        void TwoPlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OpenScreen(new PlayerSelectScreen(), e.PlayerIndex);
        }


        void OnlineMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OpenScreen(new OnlineMainMenuScreen(), e.PlayerIndex);
        }


        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OpenScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }


        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OpenScreen(new CreditsScreen(), e.PlayerIndex);
        }


        void BririniaMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OpenScreen(new BririniaTheDogScreen(), e.PlayerIndex);
        }


        void CatalogueMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OpenScreen(new CatalogueScreen(), e.PlayerIndex);
        }


        void BuyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OpenScreen(new BuySplashScreen(), e.PlayerIndex);
        }


        void ExitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ConfirmExitPopup(e.PlayerIndex);
        }


        /// <summary>
        /// B asks to exit too.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            ConfirmExitPopup(playerIndex);
        }


        void ConfirmExitPopup(PlayerIndex playerIndex)
        {
            AudioManager.PlaySound_UIAccept();

            const string messageBoxText = "Are you sure you want to exit the game?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(messageBoxText);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
            confirmExitMessageBox.Cancelled += ConfirmExitMessageBoxCancelled;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }


        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }


        void ConfirmExitMessageBoxCancelled(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIBack();
        }


        public override void OnMenuMovedUpOrDown()
        {
            AudioManager.PlaySound_UIMove();
            base.OnMenuMovedUpOrDown();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Bought the game while the menu was up: the buy entry goes.
            bool is_in_trial_mode = GuideHelpers.IsInTrialMode();

            if (is_in_trial_mode != isInTrialMode)
            {
                isInTrialMode = is_in_trial_mode;
                BuildMenu();
            }

            UIRenderer.RobotDimmer_Dim(otherScreenHasFocus, coveredByOtherScreen);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        public override void Draw(GameTime gameTime)
        {
            if (!Stereo3D.IsIn3DMode())
            {
                DrawMainMenuInfo();
            }
            else
            {
                Renderer.S3D_SetViewAndViewport(true);
                DrawMainMenuInfo();

                Renderer.S3D_SetViewAndViewport(false);
                DrawMainMenuInfo();
            }

            base.Draw(gameTime);
        }


        void DrawMainMenuInfo()
        {
            UIRenderer.DrawDarkenedBar(TransitionAlpha);
            UIRenderer.DrawBottomBarText_Accept(TransitionAlpha);
        }

        #endregion
    }
}
