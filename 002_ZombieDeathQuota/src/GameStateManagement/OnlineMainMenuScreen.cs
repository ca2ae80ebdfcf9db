#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using ZombieDeathQuota;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The online menu: join an open lobby through Quick Match, or host a lobby
    /// (open to Quick Match, or for friends and invited players). The lobby
    /// screen goes on top of it and comes back here when it is left.
    /// </summary>
    class OnlineMainMenuScreen : MenuScreen
    {
        #region Fields

        bool musicVolumeRestored;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public OnlineMainMenuScreen()
            : base("Online Multiplayer")
        {
            MenuEntry quickMatchMenuEntry = new MenuEntry("Quick Match");
            MenuEntry createOpenLobbyMenuEntry = new MenuEntry("Create Open Lobby");
            MenuEntry createFriendsLobbyMenuEntry = new MenuEntry("Create Friends Lobby");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            quickMatchMenuEntry.Selected += QuickMatchMenuEntrySelected;
            createOpenLobbyMenuEntry.Selected += CreateOpenLobbyMenuEntrySelected;
            createFriendsLobbyMenuEntry.Selected += CreateFriendsLobbyMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(quickMatchMenuEntry);
            MenuEntries.Add(createOpenLobbyMenuEntry);
            MenuEntries.Add(createFriendsLobbyMenuEntry);
            MenuEntries.Add(backMenuEntry);

            MenuItemStartPositionX = -314;
            MenuItemStartPositionY = 150;

            musicVolumeRestored = false;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Joins a random open lobby, as a guest.
        /// </summary>
        void QuickMatchMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (!CanPlayOnline(e.PlayerIndex))
            {
                return;
            }

            if (OnlineMultiplayerManager.JoinSession_QuickMatch(e.PlayerIndex))
            {
                AudioManager.PlaySound_UIAccept();

                ScreenManager.AddScreen(new OnlineLobbyScreen(LobbyType.OpenLobby, false, false), e.PlayerIndex);
            }
            else
            {
                AudioManager.PlaySound(SoundNames.UIOnline_CouldNotJoin);

                ShowMessage("Could not find an open lobby to join.", e.PlayerIndex);
            }
        }


        /// <summary>
        /// Hosts a lobby that Quick Match can find.
        /// </summary>
        void CreateOpenLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            CreateLobby(LobbyType.OpenLobby, e.PlayerIndex);
        }


        /// <summary>
        /// Hosts a lobby for friends and invited players.
        /// </summary>
        void CreateFriendsLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            CreateLobby(LobbyType.PrivateLobby, e.PlayerIndex);
        }


        /// <summary>
        /// The host's lobby screen creates the session itself.
        /// </summary>
        void CreateLobby(LobbyType lobby_type, PlayerIndex playerIndex)
        {
            if (!CanPlayOnline(playerIndex))
            {
                return;
            }

            AudioManager.PlaySound_UIAccept();

            ScreenManager.AddScreen(new OnlineLobbyScreen(lobby_type, true, false), playerIndex);
        }


        /// <summary>
        /// The pad's profile must be signed in to Live with online privileges, and the
        /// game must not be the trial. If not, say so.
        /// </summary>
        bool CanPlayOnline(PlayerIndex playerIndex)
        {
            if (OnlineMultiplayerHelpers.DoesGamerHaveRequirementForOnlinePlay(playerIndex, true))
            {
                return true;
            }

            AudioManager.PlaySound_UIAccept();

            if (GuideHelpers.IsInTrialMode())
            {
                ShowMessage("Online play is not available in the trial.", playerIndex);
            }
            else
            {
                MessageBoxScreen signInMessageBox = new MessageBoxScreen("Please sign in to a live enabled account.");

                signInMessageBox.Accepted += SignInMessageBoxAccepted;
                signInMessageBox.Cancelled += MessageBoxClosed;

                ScreenManager.AddScreen(signInMessageBox, playerIndex);
            }

            return false;
        }


        void ShowMessage(string message, PlayerIndex playerIndex)
        {
            MessageBoxScreen messageBox = new MessageBoxScreen(message);

            messageBox.Accepted += MessageBoxClosed;
            messageBox.Cancelled += MessageBoxClosed;

            ScreenManager.AddScreen(messageBox, playerIndex);
        }


        void SignInMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIBack();

            if (!Guide.IsVisible)
            {
                Guide.ShowSignIn(1, true);
            }
        }


        void MessageBoxClosed(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIBack();
        }


        protected override void OnCancel(PlayerIndex playerIndex)
        {
            AudioManager.PlaySound_UIBack();

            base.OnCancel(playerIndex);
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
            // The lobby turns the music down: back here, it comes back up.
            if (coveredByOtherScreen)
            {
                musicVolumeRestored = false;
            }
            else if (!musicVolumeRestored)
            {
                AudioManager.SetMusicVolume(1f);
                musicVolumeRestored = true;
            }

            UIRenderer.RobotDimmer_Dim(otherScreenHasFocus, coveredByOtherScreen);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// What the selected entry does, in the lobby's info box.
        /// </summary>
        string GetHelpInfoTextOrNULL()
        {
            switch (GetMenuItemIndex())
            {
                case 0:
                    return "Join an open lobby found using\nQuick Match, chat is disabled.\n";
                case 1:
                    return "Host a lobby that can be found\nusing Quick Match, chat is disabled.\n";
                case 2:
                    return "Host a lobby that cannot be found\nusing Quick Match, for friends and\ninvited players, chat is enabled.\n";
                default:
                    return null;
            }
        }


        public override void Draw(GameTime gameTime)
        {
            if (!Stereo3D.IsIn3DMode())
            {
                DrawOnlineMenuInfo();
            }
            else
            {
                Renderer.S3D_SetViewAndViewport(true);
                DrawOnlineMenuInfo();

                Renderer.S3D_SetViewAndViewport(false);
                DrawOnlineMenuInfo();
            }

            base.Draw(gameTime);
        }


        void DrawOnlineMenuInfo()
        {
            UIRenderer.DrawDarkenedBar(TransitionAlpha);
            UIRenderer.Draw_OnlineLobbyHelpText(TransitionAlpha, GetHelpInfoTextOrNULL());
            UIRenderer.DrawBottomBarText_AcceptCancel(TransitionAlpha);
        }

        #endregion
    }
}
