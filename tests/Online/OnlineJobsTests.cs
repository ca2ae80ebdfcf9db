namespace ZombieDeathQuota.Tests.Online
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Net;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>
    /// Issue 11: the online jobs through the real game and the pads. The other machine is a second view
    /// of the game's session, driven here with the session stand-in and the game's own PacketMessenger. The game is
    /// paid for by each test (online play is refused in the trial) and a trial again afterwards.
    /// </summary>
    [Collection(GameCollection.Name)]
    public sealed class OnlineJobsTests : IDisposable
    {
        readonly GameHarness game;
        readonly List<NetworkSession> otherMachines = new List<NetworkSession>();

        public OnlineJobsTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        public void Dispose()
        {
            game.OnGameThread(() =>
            {
                otherMachines.ForEach(view => view.Dispose());
                Guide.SetPaidForTests(false);
                OnlineMultiplayerManager.EndNetworkSessionClearManager("test end");
            });
        }

        [Fact]
        public void InTheTrialTheOnlineMenuAndAnInvitationAreRefused()
        {
            GoToOnlineMenu(paid: false);

            game.Tap(Buttons.A);                                    // Quick Match
            Assert.True(game.RunUntilTop("MessageBoxScreen"));
            Assert.Equal("Online play is not available in the trial.\n\n", MessageText(game.TopScreen));
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("OnlineMainMenuScreen"));

            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);                                    // Create Open Lobby
            Assert.True(game.RunUntilTop("MessageBoxScreen"));
            Assert.Empty(FindSessions(null));

            // nor is an invitation taken up
            game.Tap(Buttons.B);
            NetworkSession host = CreateOtherMachinesSession(OnlineMultiplayerHelpers.SessionProperties_FriendsAndInvitesLobby);
            game.OnGameThread(() => Guide.AcceptInviteForTests(Gamer.SignedInGamers[PlayerIndex.One], host));
            Assert.True(game.RunUntilTop("OnlineMainMenuScreen"));
            Assert.Empty(game.OnGameThread(() => host.RemoteGamers));
        }

        [Fact]
        public void AnInvitationAcceptedOnTheMainMenuTakesTheGameIntoTheInvitingLobbyAsAGuest()
        {
            game.OnGameThread(() => Guide.SetPaidForTests(true));
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("MainMenuScreen"));
            NetworkSession friends = CreateOtherMachinesSession(OnlineMultiplayerHelpers.SessionProperties_FriendsAndInvitesLobby);
            NetworkSession newer = CreateOtherMachinesSession(OnlineMultiplayerHelpers.SessionProperties_OpenLobby);

            game.OnGameThread(() => Guide.AcceptInviteForTests(Gamer.SignedInGamers[PlayerIndex.One], friends));
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));
            Assert.Equal(new[] { "BackgroundScreen", "TitleScreen", "OnlineMainMenuScreen", "OnlineLobbyScreen" }, game.Screens.Select(screen => screen.GetType().Name));
            Assert.Equal("Player1", game.OnGameThread(() => friends.RemoteGamers.Single().Gamertag));
            Assert.Empty(game.OnGameThread(() => newer.RemoteGamers));
            Assert.False(game.OnGameThread(() => OnlineMultiplayerManager.IsHostMachine()));
            Assert.Equal(LobbyType.PrivateLobby, game.OnGameThread(() => OnlineMultiplayerManager.GetLobbyPrivacyType()));
        }

        [Fact]
        public void WhenTheHostLeavesTheGamerWhoJoinedFirstOfThoseLeftHostsAndOnlyTheGamesOwnPlayerGetsTheHostsLobby()
        {
            // another machine hosts a friends lobby, as the game does, another joins it, then the game by an invitation
            game.OnGameThread(() => Guide.SetPaidForTests(true));
            NetworkSession host = CreateOtherMachinesSession(OnlineMultiplayerHelpers.SessionProperties_FriendsAndInvitesLobby);
            NetworkSession first_guest = JoinAsOtherMachine("FirstGuest");
            game.OnGameThread(() =>
            {
                host.AllowHostMigration = true;
                Guide.AcceptInviteForTests(Gamer.SignedInGamers[PlayerIndex.One], host);
            });
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));
            Assert.Equal(new[] { "Invite Player", "Character " }, MenuTexts());

            // the host leaves: the first guest hosts, and the game's lobby stays a guest's
            game.OnGameThread(() => host.Dispose());
            game.Run(2);
            Assert.True(game.OnGameThread(() => first_guest.IsHost));
            Assert.Equal(new[] { "Invite Player", "Character " }, MenuTexts());

            // the first guest leaves: the game's player hosts, and its lobby is now the host's
            game.OnGameThread(() => first_guest.Dispose());
            game.Run(2);
            Assert.True(game.OnGameThread(() => OnlineMultiplayerManager.IsHostMachine()));
            Assert.Equal(new[] { "Start", "Invite Player", "Character " }, MenuTexts());
        }

        [Fact]
        public void AnOpenLobbyIsHostedForQuickMatchAndLeavingItAsksFirstAndEndsTheSession()
        {
            GoToOnlineMenu();
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);                                    // Create Open Lobby
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));

            AvailableNetworkSession found = Assert.Single(FindSessions(OnlineMultiplayerHelpers.SessionProperties_OpenLobby));
            Assert.Equal(1, found.CurrentGamerCount);
            Assert.True(game.OnGameThread(() => OnlineMultiplayerManager.IsHostMachine() && OnlineMultiplayerManager.IsOpenLobby()));

            game.Tap(Buttons.B);                                    // "Are you sure…": B stays
            Assert.True(game.RunUntilTop("MessageBoxScreen"));
            game.Tap(Buttons.B);
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));
            Assert.Single(FindSessions(null));

            game.Tap(Buttons.B);                                    // A leaves
            Assert.True(game.RunUntilTop("MessageBoxScreen"));
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("OnlineMainMenuScreen"));
            Assert.Empty(FindSessions(null));
        }

        [Fact]
        public void AFriendsLobbyIsHiddenFromQuickMatchAndTakesACharacterAndASecondPad()
        {
            GoToOnlineMenu();
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);                                    // Create Friends Lobby
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));

            Assert.Empty(FindSessions(OnlineMultiplayerHelpers.SessionProperties_OpenLobby));
            AvailableNetworkSession found = Assert.Single(FindSessions(null));
            Assert.Equal(LobbyType.PrivateLobby, game.OnGameThread(() => OnlineMultiplayerManager.GetLobbyPrivacyType()));

            int skin = game.OnGameThread(() => (int)Character(1).GetCurrentlySelectedCharacter());
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.DPadRight);                            // Character
            Assert.Equal((skin + 1) % 4, game.OnGameThread(() => (int)Character(1).GetCurrentlySelectedCharacter()));

            game.Tap(Buttons.A, pad: 2);                            // player two joins from the second pad
            game.Run(2);
            Assert.True(game.OnGameThread(() => OnlineMultiplayerManager.AreTwoLocalPlayersInTheSession()));
            Assert.Equal(PlayerIndex.Two, game.OnGameThread(() => OnlineMultiplayerManager.sessionMember_SecondLocalPlayer.GetJoypadIndex()));
            Assert.Equal(2, Assert.Single(FindSessions(null)).CurrentGamerCount);
        }

        [Fact]
        public void QuickMatchJoinsAnOpenSessionAsAGuestThatTheHostStartsEndsAndLeaves()
        {
            NetworkSession host = CreateOtherMachinesSession(OnlineMultiplayerHelpers.SessionProperties_OpenLobby);

            GoToOnlineMenu();
            game.Tap(Buttons.A);                                    // Quick Match
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));
            Assert.False(game.OnGameThread(() => OnlineMultiplayerManager.IsHostMachine()));
            Assert.Equal("Player1", game.OnGameThread(() => host.RemoteGamers.Single().Gamertag));

            // the host starts: its start message and the session's game take the guest into the match
            game.OnGameThread(() =>
            {
                new PacketMessenger().SendNetworkDataNow_ReliableMessage_StartGame(host.LocalGamers[0]);
                host.StartGame();
            });
            Assert.True(game.RunUntilTop("OnlineGameplayScreen"));

            // the host's movement messages place its player, bring its kills and its clock; its time up, it ends the game
            SendMovement(host, new Vector3(100, 5, 100), kills: 3, frame: OnlineWorld.NUM_INTRO_FRAMES_TO_START_OF_GAMEPLAY + OnlineWorld.NUM_GAMEPLAY_FRAMES_PER_SESSION);
            game.RunWithoutDrawing(2);
            Assert.True(game.OnGameThread(() => World.onlineWorld.HasGameplayTimeRunOut()));
            Assert.Equal(3, game.OnGameThread(() => OnlineMultiplayerManager.GetSessionMember(host.LocalGamers[0].Id).playerKills));

            game.OnGameThread(() => host.EndGame());
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));
            Assert.Contains(("Host", 3), LastGameScores());

            // the host leaving ends the session: back to the main menu
            game.OnGameThread(() => host.Dispose());
            Assert.True(game.RunUntilTop("MainMenuScreen"));
            Assert.False(game.OnGameThread(() => OnlineMultiplayerManager.IsGameplayInProgress()));
        }

        [Fact]
        public void AnotherMachineJoinsTheLobbyAndTheHostsStartTakesBothIntoTheMatch()
        {
            GoToOnlineMenu();
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);                                    // Create Open Lobby
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));

            NetworkSession other = JoinAsOtherMachine("Other");
            game.Run(2);
            Assert.Equal(new[] { "Player1", "Other" }, game.OnGameThread(() => OnlineMultiplayerManager.sessionMembersList.Select(m => m.gamertagName).ToArray()));

            game.Tap(Buttons.A);                                    // Start
            Assert.Contains(Receive(other), message => message.Type == MultiplayerMessageType.StartGameplay);
            Assert.Equal(NetworkSessionState.Playing, game.OnGameThread(() => other.SessionState));
            Assert.True(game.RunUntilTop("OnlineGameplayScreen"));
        }

        [Fact]
        public void TheMatchExchangesPositionsShotsKillsAndDeathsAndEndsInTheLobbyWithTheScores()
        {
            NetworkSession other = HostAMatchWithAnotherMachine();
            byte other_id = game.OnGameThread(() => other.LocalGamers[0].Id);
            int host_id = game.OnGameThread(() => OnlineMultiplayerManager.sessionMember_FirstLocalPlayer.networkID);
            game.RunWithoutDrawing(OnlineWorld.NUM_INTRO_FRAMES_TO_START_OF_GAMEPLAY);

            // positions, both ways: the other machine stands in front of the host's player, who fires at it
            Vector3 host_position = game.OnGameThread(() => World.delaPlayer1.GetPosition());
            Message moved = Receive(other).Last(message => message.Type == MultiplayerMessageType.MovementData);
            Assert.True(Vector3.Distance(host_position, moved.Position) < 0.1f);

            Ray aim = game.OnGameThread(() => World.delaPlayer1.GetShootingRay());
            SendMovement(other, aim.Position + aim.Direction * 3);
            game.RunWithoutDrawing(1);
            Assert.True(game.OnGameThread(() => Vector3.Distance(aim.Position + aim.Direction * 3, Dummy(other_id).GetPosition())) < 0.1f);

            game.Trigger(false, 1);
            game.RunWithoutDrawing(1);
            game.Trigger(false, 0);
            Message shot = Assert.Single(Receive(other), message => message.Type == MultiplayerMessageType.MovementData_HittingOnePlayer);
            Assert.Equal(other_id, shot.HitId);
            Assert.True(shot.Firing);

            // the other machine dies of it (every frame of dying says so): one kill for the host; the other's own
            // kills come in its messages
            SendMovement(other, aim.Position + aim.Direction * 3, kills: 2, dying: true, killer: host_id, deaths: 1);
            SendMovement(other, aim.Position + aim.Direction * 3, kills: 2, dying: true, killer: host_id, deaths: 1);
            game.RunWithoutDrawing(2);
            Assert.Equal((1, 0), game.OnGameThread(() => (OnlineMultiplayerManager.sessionMember_FirstLocalPlayer.playerKills, OnlineMultiplayerManager.sessionMember_FirstLocalPlayer.numDeaths)));
            Assert.Equal((2, 1), game.OnGameThread(() => (OnlineMultiplayerManager.GetSessionMember(other_id).playerKills, OnlineMultiplayerManager.GetSessionMember(other_id).numDeaths)));
            Assert.Equal(1, Receive(other).Last().Kills);

            // the other machine shoots back: the hit is taken on the host's machine (a new life is shielded for 150 frames)
            game.RunWithoutDrawing(150);
            SendMovement(other, aim.Position + aim.Direction * 3, kills: 2, hit: host_id);
            game.RunWithoutDrawing(1);
            Assert.Equal(DellaOnlineExtra.MAX_HEALTH - 16, Receive(other).Last().Health);

            // the scoreboard, held on Back
            game.Press(Buttons.Back);
            game.Screenshot(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zdq-online-scoreboard.png"));
            Assert.True(game.OnGameThread(() => World.delaPlayer1.GetScoreboardAlpha()) > 0);
            game.Release(Buttons.Back);

            // time up: the host ends the session's game, and both go back to the lobby with the last game's scores
            game.OnGameThread(() => World.onlineWorld.ReceiveHostsGameplayTimeInFrames(OnlineWorld.NUM_INTRO_FRAMES_TO_START_OF_GAMEPLAY + OnlineWorld.NUM_GAMEPLAY_FRAMES_PER_SESSION + 1));
            game.RunWithoutDrawing(1);
            Assert.Equal(NetworkSessionState.Lobby, game.OnGameThread(() => other.SessionState));
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));
            Assert.Equal(new[] { ("Other", 2), ("Player1", 1) }, LastGameScores().Take(2));
        }

        [Fact]
        public void TheInHudPauseMenuQuitsTheMatchAndTheHostLeavingHandsItOnToTheOthers()
        {
            NetworkSession other = HostAMatchWithAnotherMachine();
            game.RunWithoutDrawing(OnlineWorld.NUM_INTRO_FRAMES_TO_START_OF_GAMEPLAY);

            game.Tap(Buttons.Start);
            Assert.True(game.OnGameThread(() => World.delaPlayer1.OMP_IsPaused()));
            game.Tap(Buttons.B);
            Assert.False(game.OnGameThread(() => World.delaPlayer1.OMP_IsPaused()));

            game.Tap(Buttons.Start);
            game.Tap(Buttons.DPadDown);                             // Sensitivity, Look Up, Quit
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);
            Assert.Equal("OnlineGameplayScreen", game.TopScreenType);
            game.Tap(Buttons.A);                                    // Quit needs A twice
            Assert.True(game.RunUntilTop("MainMenuScreen"));

            Assert.True(game.OnGameThread(() => other.IsHost && other.SessionState == NetworkSessionState.Playing));
        }

        #region The game and the other machine

        void GoToOnlineMenu(bool paid = true)
        {
            game.OnGameThread(() => Guide.SetPaidForTests(paid));
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("MainMenuScreen"));
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);                                    // Online Multiplayer
            Assert.True(game.RunUntilTop("OnlineMainMenuScreen"));
        }

        NetworkSession HostAMatchWithAnotherMachine()
        {
            GoToOnlineMenu();
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("OnlineLobbyScreen"));
            NetworkSession other = JoinAsOtherMachine("Other");
            game.Run(2);
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("OnlineGameplayScreen"));
            return other;
        }

        /// <summary>The other machine hosts a session, as the game would.</summary>
        NetworkSession CreateOtherMachinesSession(NetworkSessionProperties properties)
        {
            NetworkSession view = game.OnGameThread(() => NetworkSession.Create(NetworkSessionType.PlayerMatch,
                new[] { new SignedInGamer(PlayerIndex.One, "Host") }, OnlineMultiplayerManager.MaxGamers, 0, properties));
            otherMachines.Add(view);
            return view;
        }

        AvailableNetworkSessionCollection FindSessions(NetworkSessionProperties filter)
        {
            return game.OnGameThread(() => NetworkSession.Find(NetworkSessionType.PlayerMatch, new[] { new SignedInGamer(PlayerIndex.One, "Seeker") }, filter));
        }

        NetworkSession JoinAsOtherMachine(string gamertag)
        {
            NetworkSession view = game.OnGameThread(() => NetworkSession.Join(NetworkSession.Find(NetworkSessionType.PlayerMatch,
                new[] { new SignedInGamer(PlayerIndex.One, gamertag) }, null).Single()));
            otherMachines.Add(view);
            return view;
        }

        /// <summary>A movement message of the other machine's player, written by the game's PacketMessenger.</summary>
        void SendMovement(NetworkSession view, Vector3 position, int kills = 0, int frame = 0, int hit = -1,
            bool dying = false, int killer = 0, int deaths = 0)
        {
            game.OnGameThread(() =>
            {
                PacketMessenger messenger = new PacketMessenger();
                messenger.WriteMessage_CharacterMovementData(position, 0f, true, true, false, false, hit >= 0, hit >= 0, Math.Max(hit, 0),
                    kills, 0, frame, dying, killer, deaths, DellaOnlineExtra.MAX_HEALTH, false, false);
                view.LocalGamers[0].SendData(messenger.packetWriter, SendDataOptions.InOrder);
            });
        }

        record Message(MultiplayerMessageType Type, Vector3 Position, bool Firing, int HitId, int Kills, int Health);

        /// <summary>What the other machine received from the game since it last looked, read by the game's PacketMessenger.</summary>
        List<Message> Receive(NetworkSession view)
        {
            return game.OnGameThread(() =>
            {
                view.Update();
                List<Message> messages = new List<Message>();
                PacketMessenger messenger = new PacketMessenger();
                LocalNetworkGamer gamer = view.LocalGamers[0];
                while (gamer.IsDataAvailable)
                {
                    gamer.ReceiveData(messenger.packetReader, out NetworkGamer sender);
                    bool alive = false, on_map = false;
                    MultiplayerMessageType type = messenger.ReadMessage_MessageType(ref alive, ref on_map);
                    if (sender.IsLocal)
                    {
                        continue;
                    }
                    if (type == MultiplayerMessageType.StartGameplay)
                    {
                        messages.Add(new Message(type, default, false, 0, 0, 0));
                        continue;
                    }
                    Vector3 position = default;
                    float heading = 0;
                    bool invincible = false, hurt = false, firing = false, flag1 = false, flag2 = false;
                    int hit_id = 0, kills = 0, skin = 0, killer = 0, deaths = 0, frame = 0, health = 0;
                    messenger.ReadMessage_CharacterMovementData(ref position, ref heading, ref invincible, ref hurt, ref firing,
                        type == MultiplayerMessageType.MovementData_HittingOnePlayer, ref hit_id, ref kills, ref skin,
                        type == MultiplayerMessageType.MovementData_Dieing, ref killer, ref deaths, ref frame, ref flag1, ref flag2, ref health);
                    messages.Add(new Message(type, position, firing, hit_id, kills, health));
                }
                return messages;
            });
        }

        OnlineWorldPlayerDummy Dummy(int network_id)
        {
            return World.onlineWorld.GetWorldPlayerDummyModel(OnlineMultiplayerManager.GetSessionMember(network_id).dummyModelIndex);
        }

        CharacterSelector Character(int player)
        {
            object lobby = game.TopScreen;
            return (CharacterSelector)lobby.GetType().GetField("player" + player + "Character", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lobby);
        }

        /// <summary>The top screen's menu entries (the lobby's).</summary>
        string[] MenuTexts()
        {
            return game.OnGameThread(() =>
            {
                object lobby = game.TopScreen;
                var entries = (System.Collections.IEnumerable)lobby.GetType().BaseType.GetProperty("MenuEntries", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lobby);
                return entries.Cast<object>().Select(entry => (string)entry.GetType().GetProperty("Text").GetValue(entry)).ToArray();
            });
        }

        static string MessageText(object message_box)
        {
            return (string)message_box.GetType().GetField("message", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(message_box);
        }

        /// <summary>The lobby's "Last Game" board: gamertag and kills, best first.</summary>
        (string, int)[] LastGameScores()
        {
            return game.OnGameThread(() => ((OnlinePlayerScore[])typeof(OnlineMultiplayerManager)
                .GetField("lastGameScores", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
                .Where(score => score.isValid).Select(score => (score.gamertag, score.kills)).ToArray());
        }

        #endregion
    }
}
