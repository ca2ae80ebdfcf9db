/*
 * Shows the lobby menu for an online session and fills the screen behind it with session and score
 * boards and character selection. The constructor wires the menu events and builds the entry list
 * for either host or guest. On its first Update, the host creates the lobby (unless it is coming
 * back after gameplay) and a guest checks that the session has remote players; either screen
 * leaves if this fails. HandleInput lets a second pad join as local player two, and Update routes
 * that pad's left and right presses to its own character selector. Start, or a remote start
 * command, goes through StartGame, which applies both chosen skins to the World players and loads
 * OnlineGameplayScreen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;

using ZombieDeathQuota;

namespace GameStateManagement
{
    class OnlineLobbyScreen : MenuScreen
    {
        /// <summary>
        /// Decides the menu layout and whether the game mode can be changed;
        /// HostHasChanged_RebuildMainMenu updates it.
        /// </summary>
        bool isHost;

        LobbyType lobbyPrivacy;

        /// <summary>
        /// Set after the first Update so lobby creation or the guest's session check runs only
        /// once.
        /// </summary>
        bool haveTriedToCreateLobby;
        bool isReturningToOldLobbyAfterGameplay;

        int counterLobbyScreen;


        /// <summary>
        /// These index gameModeNames and scoreRulesNames. The slider handlers and
        /// SetSelectedMenuItem keep them in range, and RebuildMainMenu resets both to 0.
        /// </summary>
        int gameModeSetting = 0;
        int scoreRulesSetting = 0;

        /// <summary>
        /// Game mode labels. The index of the chosen one is what the host sends to guests with menu
        /// id 1.
        /// </summary>
        string[] gameModeNames =
        {
            "Activation3",
            "Activation8",
            "Activation64",
            "Deathmatch"
        };
        string[] scoreRulesNames =
        {
            "Kills + Activations",
            "Kills Only",
            "Activations Only"
        };

        MenuEntry invitePlayerMenuEntry;
        MenuEntrySlider gameModeMenuEntry;
        MenuEntrySlider scoreRulesMenuEntry;
        MenuEntrySlider characterNameMenuEntry;
        MenuEntry startMenuEntry;

        int hack_i_player_to_ping;



        /// <summary>
        /// player1Character is driven by the menu's character entry and player2Character by the
        /// second local pad's left and right presses in Update.
        /// </summary>
        CharacterSelector player1Character;
        CharacterSelector player2Character;

        /// <summary>
        /// Set when a second pad successfully joins in HandleInput.
        /// </summary>
        bool isLocalPlayerTwoPlaying = false;
        PlayerIndex localPlayerTwoIndex = PlayerIndex.One;


        public OnlineLobbyScreen(LobbyType lobby_type, bool is_host_of_session, bool is_returning_to_Lobby_after_gameplay)
            : base("Online Lobby")
        {
            player1Character = new CharacterSelector(false);
            player2Character = new CharacterSelector(true);

            isHost = is_host_of_session;
            lobbyPrivacy = lobby_type;
            isReturningToOldLobbyAfterGameplay = is_returning_to_Lobby_after_gameplay;
            haveTriedToCreateLobby = false;
            counterLobbyScreen = 0;

            gameModeSetting = 0;
            scoreRulesSetting = 0;

            MenuItemStartPositionX = -314;
            MenuItemStartPositionY = 150;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            invitePlayerMenuEntry = new MenuEntry("Invite Player");
            characterNameMenuEntry = new MenuEntrySlider("Character ");
            // Kept hidden but still added to the menu, so it takes up an index (2 for the host, 1
            // for a guest) and its left and right handlers change player 1's character.
            characterNameMenuEntry.Hack_MakeInvisible();

            // These start without text; SetMenuEntryText fills them in.
            gameModeMenuEntry = new MenuEntrySlider(string.Empty);
            scoreRulesMenuEntry = new MenuEntrySlider(string.Empty);
            startMenuEntry = new MenuEntry("Start");

            hack_i_player_to_ping = 0;


            invitePlayerMenuEntry.Selected += InvitePlayerMenuEntrySelected;
            characterNameMenuEntry.PushedLeft += CharacterName_MenuEntryPushedLeft;
            characterNameMenuEntry.PushedRight += CharacterName_MenuEntryPushedRight;
            gameModeMenuEntry.PushedLeft += GameModeMenuEntryPushedLeft;
            gameModeMenuEntry.PushedRight += GameModeMenuEntryPushedRight;
            scoreRulesMenuEntry.PushedLeft += ScoreRulesMenuEntryPushedLeft;
            scoreRulesMenuEntry.PushedRight += ScoreRulesMenuEntryPushedRight;
            startMenuEntry.Selected += StartMenuEntrySelected;


            // This also resets both settings to 0 and sets the title from the lobby privacy.
            RebuildMainMenu(isHost);



            AudioManager.SetMusicVolumeForLobby();

        }

        /// <summary>
        /// Turns highlighting and up/down movement on or off together for the listed entries.
        /// </summary>
        public void SetMenuItems_AllowHighlighting(bool allow)
        {
            invitePlayerMenuEntry.allowHighlighting = allow;
            gameModeMenuEntry.allowHighlighting = allow;
            scoreRulesMenuEntry.allowHighlighting = allow;
            startMenuEntry.allowHighlighting = allow;
            this.allowMenuMovementUpAndDown = allow;
        }


        /// <summary>
        /// True when the highlighted entry is at index 0 or 1. The result is passed to the lobby
        /// text drawing.
        /// </summary>
        bool OverStartOrInviteMenuItem()
        {
            int selected_menu_index = GetMenuItemIndex();

            if (selected_menu_index == 1)   //invite is 1
            {
                return true;
            }
            else if (selected_menu_index == 0)  //start is 0
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Host: index 0 (Start) gives "Start" and any other index gives "Invite". A guest always
        /// gets "Invite".
        /// </summary>
        string GetMenuSelectionTextButtonA()
        {
            if (isHost)
            {
                int selectedentry = GetMenuItemIndex();

                if (selectedentry == 0)    // index 0 is Start
                {
                    return "Start";
                }
                else
                {
                    return "Invite";
                }
            }

            return "Invite";
        }

        /// <summary>
        /// Always returns a string. A guest gets only the waiting line, and the host also gets the
        /// open or closed lobby text followed by the text about robots.
        /// </summary>
        string GetHelpInfoTextOrNULL()
        {
            int menu_index = GetMenuItemIndex();

            bool is_lobby_open = (lobbyPrivacy == LobbyType.OpenLobby);

            string message_info = (isHost) ? "You are the host.\n\n" : "Waiting for the host to start.\n\n";

            string message_info_extra = "You can start the level and fight\nrobots until other players join.\nThe robots will then disappear.\n";

            string message_open_info = "This lobby can be found using\nQuick Match, chat is disabled.\n\n";
            string message_closed_info = "This lobby cannot be found using\nQuick Match, chat is enabled.\n\n";

            if (isHost)
            {
                if (is_lobby_open)
                {
                    message_info += message_open_info;
                    message_info += message_info_extra;
                }
                else
                {
                    message_info += message_closed_info;
                    message_info += message_info_extra;
                }
            }

            return message_info;
        }

        /// <summary>
        /// Receives a menu change sent from the host. Only menu 1 (game mode) is handled, and
        /// out-of-range values are ignored. Example: (1, 3) selects "Deathmatch", while (1, 4) or
        /// (1, -1) changes nothing.
        /// </summary>
        internal void SetSelectedMenuItem(int menu_index, int menu_item_index)
        {
            if (menu_index == 1)
            {
                if (menu_item_index >= 0)
                {
                    if (menu_item_index < this.gameModeNames.Length)
                    {
                        this.gameModeSetting = menu_item_index;
                        AudioManager.PlaySound_UIMoveSlider();
                        SetMenuEntryText();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the slider labels from the current indices, so it has to run after every change
        /// to them.
        /// </summary>
        void SetMenuEntryText()
        {
            gameModeMenuEntry.Text = "Game Mode";
            gameModeMenuEntry.rightSideText = gameModeNames[gameModeSetting];

            if (isHost)
            {
                scoreRulesMenuEntry.Text = "Scoring";
                scoreRulesMenuEntry.rightSideText = scoreRulesNames[scoreRulesSetting];
            }
            else
            {
                scoreRulesMenuEntry.Text = "Scoring";
                scoreRulesMenuEntry.rightSideText = scoreRulesNames[scoreRulesSetting];
            }
        }

        void SetTitleText(bool is_host_machine)
        {
            string friends_lobby_title = "Friends and Recent Lobby";
            string open_lobby_title = "Open Lobby";


            if (lobbyPrivacy == LobbyType.PrivateLobby)
            {
                this.SetMenuScreenTitle(friends_lobby_title);
            }
            else if (lobbyPrivacy == LobbyType.OpenLobby)
            {
                this.SetMenuScreenTitle(open_lobby_title);
            }
            else
            {
                this.SetMenuScreenTitle(" ");
            }
        }

        /// <summary>
        /// Used when the host role moves to or from this machine. The menu is rebuilt and both
        /// settings go back to 0.
        /// </summary>
        public void HostHasChanged_RebuildMainMenu(bool is_host_machine)
        {
            this.isHost = is_host_machine;
            RebuildMainMenu(is_host_machine);
        }

        private void RebuildMainMenu(bool is_host_machine)
        {
            // The settings are reset before SetMenuEntryText so the labels show the first names.
            gameModeSetting = 0;
            scoreRulesSetting = 0;

            ClearMenuEntriesAndReset();
            SetMenuEntryText();
            SetTitleText(is_host_machine);

            // Host order is Start (0), Invite (1), Character (2), and a guest's is Invite (0),
            // Character (1). GetMenuSelectionTextButtonA and IsOnCharacterSelectMenuItem depend on
            // these positions.
            if (is_host_machine)
            {
                MenuEntries.Add(startMenuEntry);
                MenuEntries.Add(invitePlayerMenuEntry);
            }
            else
            {
                MenuEntries.Add(invitePlayerMenuEntry);
            }

            MenuEntries.Add(characterNameMenuEntry);
        }

        /// <summary>
        /// Index 2 for the host and 1 for a guest, matching the order built in RebuildMainMenu.
        /// </summary>
        bool IsOnCharacterSelectMenuItem()
        {
            if(isHost)
                return ((2) == GetMenuItemIndex());
            return ((1) == GetMenuItemIndex());
        }


        /// <summary>
        /// Only the host can change the mode. Each change is sent as menu 1 so guests copy it
        /// through SetSelectedMenuItem. At 0 nothing changes and no sound plays.
        /// </summary>
        void GameModeMenuEntryPushedLeft(object sender, PlayerIndexEventArgs e)
        {
            if (isHost)
            {
                if (gameModeSetting > 0)
                {
                    gameModeSetting--;
                    AudioManager.PlaySound_UIMoveSlider();

                    if(OnlineMultiplayerManager.Got_FirstLocalPlayer())
                        OnlineMultiplayerManager.sessionMember_FirstLocalPlayer.SendMessage_MenuItemChanged(1, gameModeSetting);
                }
            }

            SetMenuEntryText();
        }

        void GameModeMenuEntryPushedRight(object sender, PlayerIndexEventArgs e)
        {
            if (isHost)
            {
                // The upper limit is gameModeNames.Length - 1, which is 3.
                if (gameModeSetting < gameModeNames.Length - 1)
                {
                    gameModeSetting++;
                    AudioManager.PlaySound_UIMoveSlider();

                    if (OnlineMultiplayerManager.Got_FirstLocalPlayer())
                        OnlineMultiplayerManager.sessionMember_FirstLocalPlayer.SendMessage_MenuItemChanged(1, gameModeSetting);
                }
            }
        
            SetMenuEntryText();
        }

        /// <summary>
        /// Unlike the game mode slider, the scoring slider isn't limited to the host and sends no
        /// message.
        /// </summary>
        void ScoreRulesMenuEntryPushedLeft(object sender, PlayerIndexEventArgs e)
        {
            if (scoreRulesSetting > 0)
            {
                scoreRulesSetting--;
                AudioManager.PlaySound_UIMoveSlider();
            }

            SetMenuEntryText();
        }

        void ScoreRulesMenuEntryPushedRight(object sender, PlayerIndexEventArgs e)
        {
            if (scoreRulesSetting < scoreRulesNames.Length - 1)
            {
                scoreRulesSetting++;
                AudioManager.PlaySound_UIMoveSlider();
            }

            SetMenuEntryText();
        }


        void CharacterName_MenuEntryPushedLeft(object sender, PlayerIndexEventArgs e)
        {
            // The sound plays only when the selector reports that the selection moved.
            if(player1Character.PlayerPushed_Left())
                AudioManager.PlaySound_UIMoveSlider();
            SetMenuEntryText();
        }
        void CharacterName_MenuEntryPushedRight(object sender, PlayerIndexEventArgs e)
        {
            if(player1Character.PlayerPushed_Right())
                AudioManager.PlaySound_UIMoveSlider();
            SetMenuEntryText();
        }

        /// <summary>
        /// While only one local player is in the session, a Start or A press from a pad other than
        /// ControllingPlayer tries to add that pad as local player two. base.HandleInput runs in
        /// every case afterwards, so the same press also reaches the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex push_idx = PlayerIndex.One;
            if (!OnlineMultiplayerManager.AreTwoLocalPlayersInTheSession())
			{
                if (input.HasAnyonePushedStartOrA(out push_idx))
                {
                    // With no ControllingPlayer set, no second pad can join.
                    if (this.ControllingPlayer != null && !push_idx.Equals((PlayerIndex)this.ControllingPlayer))
                    {
                        // With no free place, the press is ignored here.
                        if (OnlineMultiplayerManager.AreThereAnyFreePlacesInSession())
                        {
                            bool player_has_online_requirements = false;
                            string guest_name = " ";
                            string sponsor_name = " ";
                            // On failure the out values decide the popup: missing online
                            // requirements gives the sign-in prompt, and otherwise the guest and
                            // sponsor names fill the guest message.
                            if (OnlineMultiplayerManager.CheckWhetherPlayerIsSignedIntoLiveEnabledAccount(push_idx, true, ref player_has_online_requirements, ref guest_name, ref sponsor_name))
                            {
                                // The second pad is stored on the ScreenManager before joining the
                                // session, and the second player's online check reads it back.
                                ScreenManager.SetPlayerTwoIndex((int)push_idx);

                                OnlineMultiplayerManager.AddLocalPlayerTwo(push_idx);
                                this.isLocalPlayerTwoPlaying = true;
                                this.localPlayerTwoIndex = push_idx;
                            }
                            else
                            {
                                if (player_has_online_requirements == false)
                                {
                                    PlayerTwoDoesNotHaveRequirementsForOnlinePlayPopup(push_idx);
                                }
                                else
                                {
                                    // player playing on wrong sponsorship
                                    PlayerTwoDoesNotHaveRequirementsForOnlinePlayPopup_GuestMismatch(push_idx, guest_name, sponsor_name);
                                }
                            }
                        }
                    }
                }
            }

            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (PlayersHaveSignedOut())
            {
                LeaveScreenCloseNetworkSession();
            }


            // Runs on the first Update only, because the flag is set at the end whether or not the
            // step succeeded.
            if (!haveTriedToCreateLobby)
            {
                if (isHost)
                {
                    if (!isReturningToOldLobbyAfterGameplay)
                    {
                        // Any lobby type other than OpenLobby is created as private.
                        bool is_lobby_private = (lobbyPrivacy != LobbyType.OpenLobby);

                        // try to create
                        if (!OnlineMultiplayerManager.CreateLobby(OnlineMultiplayerManager.GetSignedInGamerFromJoypadIndex(this.ControllingPlayer), is_lobby_private))
                        {
                            LeaveScreenCloseNetworkSession();
                        }
                    }
                }
                else
                {
                    // A guest leaves if the session is gone or has no more than one remote player.
                    if (!(OnlineMultiplayerManager.SessionIsAliveAndHasMoreThanOneRemotePlayer()))
                    {
                        LeaveScreenCloseNetworkSession();
                    }
                }

                haveTriedToCreateLobby = true;
            }

            // The menu only drives player 1's character, so the second local player's left and
            // right presses are read straight from the ScreenManager for player2Character.
            if (OnlineMultiplayerManager.sessionMember_SecondLocalPlayer != null)
            {
                PlayerIndex? sessionmember_player_index = OnlineMultiplayerManager.sessionMember_SecondLocalPlayer.GetJoypadIndex();
                if (sessionmember_player_index != null)
                {
                    if (this.ScreenManager.HACK_HasPushedLeft((PlayerIndex)sessionmember_player_index))
                    {
                        player2Character.PlayerPushed_Left();
                    }

                    if (this.ScreenManager.HACK_HasPushedRight((PlayerIndex)sessionmember_player_index))
                    {
                        player2Character.PlayerPushed_Right();
                    }
                }
            }
            // Both selectors are updated every frame, even when their pads gave no input.
            player1Character.Update();
            player2Character.Update();

            counterLobbyScreen++;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        void LeaveScreenCloseNetworkSession()
        {
            // The session manager is told before the screen exits.
            OnlineMultiplayerManager.LobbyLeaderHasLeftLobbyRoom();

            ExitScreen();
        }

        bool PlayersHaveSignedOut()
        {
            bool is_game_in_trial = GuideHelpers.IsInTrialMode();

            if (ControllingPlayer == null)
            {
                return false;
            }
            PlayerIndex playerIndex = (PlayerIndex)ControllingPlayer;

            // Check to see if they still identify as online capable

            bool does_gamer_have_requirements = OnlineMultiplayerHelpers.DoesGamerHaveRequirementForOnlinePlay(playerIndex, true);

            if (does_gamer_have_requirements == false)
            {
                return false;
            }

            if (OnlineMultiplayerManager.AreTwoLocalPlayersInTheSession())
            {
                if (OnlineMultiplayerHelpers.DoesGamerHaveRequirementForOnlinePlay((PlayerIndex)ScreenManager.GetPlayerTwoIndex(), true) == false)
                {
                    return false;
                }
            }

            return is_game_in_trial;
        }

        public override void OnMenuMovedUpOrDown()
        {
            // The move sound plays only on the host.
            if (isHost)
            {
                AudioManager.PlaySound_UIMove();
            }
            base.OnMenuMovedUpOrDown();
        }

        /// <summary>
        /// Opens the system invite for ControllingPlayer unless the guide is already showing. Any
        /// exception from the guide calls is swallowed, so the lobby stays open.
        /// </summary>
        void InvitePlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIAccept();

            try
            {
                if (ControllingPlayer != null)
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.ShowGameInvite((PlayerIndex)ControllingPlayer, null);
                    }
                }
            }
            catch
            {
            }
        }

        void StartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Events with no arguments are ignored.
            if (e == null)
                return;

            MultiplayerMessageGameMode game_mode = MultiplayerMessageGameMode.Activate;

            AudioManager.PlaySound_UIAccept();

            // The start message is sent only if the pressing pad has a session member. The session
            // state changes in every case.
            SessionMember session_member = OnlineMultiplayerManager.GetSessionMember(e.PlayerIndex);

            if (session_member != null)
                session_member.SendMessage_StartGame();

            OnlineMultiplayerManager.SetNetworkSessionState_StartGameplaySession();

            // The screen moves to gameplay only when the session manager reports it is ready.
            if (OnlineMultiplayerManager.IsReadyToGotoGameplayScreen())
            {
                if (this.gameModeSetting == 0)
                {
                    game_mode = MultiplayerMessageGameMode.Activate;
                }
                else if (this.gameModeSetting == 1)
                {
                    game_mode = MultiplayerMessageGameMode.Deathmatch;
                }

                StartGame(e.PlayerIndex, game_mode);
            }
        }

        /// <summary>
        /// The chosen characters are applied to the World players before loading. The game type is
        /// TwoPlayer only when two local players are in the session.
        /// </summary>
        public void StartGame(PlayerIndex player_index, MultiplayerMessageGameMode game_mode)
        {
            World.delaPlayer1.SetPlayerSkin(this.player1Character.GetCurrentlySelectedCharacter());
            World.ericPlayer2.SetPlayerSkin(this.player2Character.GetCurrentlySelectedCharacter());

            GameType game_type = (OnlineMultiplayerManager.AreTwoLocalPlayersInTheSession()) ? GameType.TwoPlayer : GameType.SinglePlayer;

            LoadingScreen.Load(ScreenManager, true, player_index, new OnlineGameplayScreen(game_type));
        }

        public void StartGame_RemoteCommand(MultiplayerMessageGameMode game_mode)
        {
            // Falls back to PlayerIndex.One when ControllingPlayer is unset.
            PlayerIndex? player_index = PlayerIndex.One;
            if (ControllingPlayer != null)
            {
                player_index = ControllingPlayer;
            }

            StartGame((PlayerIndex)player_index, game_mode);

            return;
        }

        /// <summary>
        /// Back opens a confirmation box instead of leaving right away.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            AudioManager.PlaySound_UIBack();
            DoYouWantToLeaveTheLobbyPopup(playerIndex);
        }

        /// <summary>
        /// Always returns false. Accepting the box leaves the lobby, and cancelling it only plays
        /// the back sound.
        /// </summary>
        protected bool DoYouWantToLeaveTheLobbyPopup(PlayerIndex playerIndex)
        {
            AudioManager.PlaySound_UIAccept();

            string messageBoxText = "Are you sure you want to leave this lobby?";

            MessageBoxScreen confirmQuitLobbyMessageBox = new MessageBoxScreen(messageBoxText);

            confirmQuitLobbyMessageBox.Accepted += ConfirmMessageBox;
            confirmQuitLobbyMessageBox.Cancelled += CancelMessageBox;

            ScreenManager.AddScreen(confirmQuitLobbyMessageBox, playerIndex);
            
            return false;
        }

        private void ConfirmMessageBox(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIAccept();
            LeaveScreenCloseNetworkSession();
        }
        private void CancelMessageBox(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIBack();
        }

        /// <summary>
        /// Accepting this box opens the system sign-in for one pane, limited to online accounts, if
        /// the guide isn't already showing.
        /// </summary>
        protected bool PlayerTwoDoesNotHaveRequirementsForOnlinePlayPopup(PlayerIndex playerIndex)
        {
            AudioManager.PlaySound_UIAccept();
            
            string messageBoxText = "Please sign in to a live enabled account.";

            MessageBoxScreen confirmMessageBox = new MessageBoxScreen(messageBoxText);
            
            confirmMessageBox.Accepted += PlayerTwoDoesNotHaveRequirements_ConfirmMessageBox;
            confirmMessageBox.Cancelled += PlayerTwoDoesNotHaveRequirements_CancelMessageBox;

            ScreenManager.AddScreen(confirmMessageBox, playerIndex);
            
            return false;
        }

        private void PlayerTwoDoesNotHaveRequirements_ConfirmMessageBox(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIBack();
            if (!Guide.IsVisible)
            {
                Guide.ShowSignIn(1, true);
            }
        }
        private void PlayerTwoDoesNotHaveRequirements_CancelMessageBox(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound_UIBack();
        }


        /// <summary>
        /// Both buttons of this box are wired to the same handler, which only plays the back sound.
        /// </summary>
        protected bool PlayerTwoDoesNotHaveRequirementsForOnlinePlayPopup_GuestMismatch(PlayerIndex playerIndex, string guest_name, string sponsor_name)
        {
            AudioManager.PlaySound_UIAccept();

            string sponsor_name_message = "Guest " + guest_name + " cannot play\nwithout guest sponsor" + OnlineMultiplayerManager.GetGuestSponsorName_HackReturnsFullstop(guest_name);
            string messageBoxText = sponsor_name_message;

            MessageBoxScreen confirmMessageBox = new MessageBoxScreen(messageBoxText);
            
            confirmMessageBox.Accepted += PlayerTwoDoesNotHaveRequirements_CancelMessageBox;
            confirmMessageBox.Cancelled += PlayerTwoDoesNotHaveRequirements_CancelMessageBox;

            ScreenManager.AddScreen(confirmMessageBox, playerIndex);

            return false;
        }

        public override void Draw(GameTime gameTime)
        {
            // The lobby info is drawn before base.Draw, so the menu entries appear on top of it.
            DrawOnlineLobbyInfo();

            base.Draw(gameTime);
        }

        private void DrawOnlineLobbyInfo()
        {
            // Every layer fades in and out with the screen's transition.
            float percentToDisplay = TransitionAlpha;
            bool is_lobby_open = (lobbyPrivacy == LobbyType.OpenLobby);

            // Draw darkened bar
            UIRenderer.DrawDarkenedBar_WholeScreen(percentToDisplay);

            // Draw info, centered, on darkened bar

            string helptextOrNULL = GetHelpInfoTextOrNULL();

            // Passed to the lobby text drawing: true only when there is room in the session and at
            // most one local player is in it.
            bool free_places_and_one_local_player_only = OnlineMultiplayerManager.AreThereAnyFreePlacesInSession() && !OnlineMultiplayerManager.AreTwoLocalPlayersInTheSession();

            UIRenderer.Draw_OnlineLobbySelectText(percentToDisplay, OverStartOrInviteMenuItem(), GetMenuSelectionTextButtonA(), free_places_and_one_local_player_only, helptextOrNULL);

            SpriteFont font = UIRenderer.uiFontSmall;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Color textColour = new Color(percentToDisplay, percentToDisplay, percentToDisplay, percentToDisplay);

            // The boards are drawn between Begin_No3D and End. The session board starts at (600,
            // 33) and the score board at (600, 307).
            Stereo3D.Begin_No3D();
            {
                {
                    int big_board_offset_x = 600;
                    int big_board_start_y = 33;
                    int score_board_start_y = 307;

                    OnlineMultiplayerManager.DrawPlayersInSessionBoard(big_board_offset_x, big_board_start_y, percentToDisplay, is_lobby_open);
                    OnlineMultiplayerManager.DrawScoreBoard(big_board_offset_x, score_board_start_y, percentToDisplay);
                }
            }
            Stereo3D.End();

            bool is_one_of_the_dudes_character_select = IsOnCharacterSelectMenuItem();
            bool is_2nd_player_local = OnlineMultiplayerManager.Got_SecondLocalPlayer();

            // Character selection is drawn last, on top of the boards.
            UIRenderer.DrawDudesForCharacterSelectOnlineMultiplayer(player1Character, player2Character, is_one_of_the_dudes_character_select, is_2nd_player_local, TransitionAlpha);
        }
    }
}
