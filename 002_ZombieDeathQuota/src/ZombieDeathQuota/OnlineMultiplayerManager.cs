#region File Description
//-----------------------------------------------------------------------------
// OnlineMultiplayerManager.cs
//
// Main class to control the Online X Box Live Parts of both ZDQ and Universal Soldier
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
#endregion

namespace ZombieDeathQuota
{
    /// <summary>
    /// This is the main class that does all the comms with X Box Live
    /// </summary>
    public static class OnlineMultiplayerManager
    {
        public const int MaxGamers = 6;
        const int MaxLocalGamers = 2;

        static NetworkSession networkSession = null;

        public static PacketMessenger packetMessenger = null;

        static string errorMessage = " ";

        // All the friendly players in the session
        static Dictionary<int, SessionMember> sessionMembers = new Dictionary<int, SessionMember>(MaxGamers);

        // A convenient way to get all the session members out in the order they joined the sessions
        public static List<SessionMember> sessionMembersList = new List<SessionMember>();

        // Copy of the play data from last game
        public static SessionMember sessionMember_FirstLocalPlayer = null;
        public static SessionMember sessionMember_SecondLocalPlayer = null;

        static OnlineScreen activeMultiplayerScreen = OnlineScreen.NotMultiplayer;

        static OnlinePlayerScore[] lastGameScores = new OnlinePlayerScore[MaxGamers];

        // Used to sort the scoreboard every frame
        static Point[] sortSessionMemberOrder = new Point[MaxGamers];

        static OnlineMultiplayerManager()
        {
            for (int i = 0; i < MaxGamers; ++i)
            {
                lastGameScores[i] = new OnlinePlayerScore();
                sortSessionMemberOrder[i] = new Point();
            }
        }

        public static void Debug_AddScoreDummyData()
        {
            lastGameScores[0].Initialize("Zorvenix", 300, 123, 999, false);
            lastGameScores[1].Initialize("MasterOf", 17, 9, 32, true);
            lastGameScores[2].Initialize("Universal", 80, 89, 999, false);
            lastGameScores[3].Initialize("Soldier", 80, 89, 999, true);
        }

        /// <summary>
        /// Need to clear out the session info by hand as I cannot rely on the game management system doing it
        /// As on the host machine, there is no OnlineMultiplayerSessionCreatorScreen which is the screen
        /// that traditionally manages the network session: IMPORTANT FUNCTION
        /// </summary>
        public static void EndNetworkSessionClearManager(string need_to_not_forget)
        {
            if (networkSession != null)
            {
                try
                {
                    networkSession.Dispose();
                }
                catch
                {
                    // This doesn't always happen... not sure why
                }

                networkSession = null;

                packetMessenger.Clear();

                errorMessage = " ";

                sessionMembers.Clear();

                sessionMembersList.Clear();

                sessionMember_FirstLocalPlayer = null;
                sessionMember_SecondLocalPlayer = null;

                activeMultiplayerScreen = OnlineScreen.NotMultiplayer;
            }
        }

        public static void InitilizeAndHookInvitationEvents()
        {
            // Create the message transposer
            packetMessenger = new PacketMessenger();

            // For the game invitation we'll have to add a handler since the invitations are being handled
            // internally by the network session class.
            NetworkSession.InviteAccepted += new EventHandler<InviteAcceptedEventArgs>(OnlineMultiplayerManager.InviteAcceptedEventHandler);
        }

        public static LobbyType GetLobbyPrivacyType()
        {
            return OnlineMultiplayerHelpers.GetLobbyPrivacyType(networkSession);
        }

        public static bool IsOpenLobby()
        {
            try
            {
                SPLobbyPrivacy privacy = (SPLobbyPrivacy)networkSession.SessionProperties[(int)(SPKeys.LobbyPrivacyKEY)].Value;
                switch (privacy)
                {
                    case SPLobbyPrivacy.FriendsAndInvitesLobby:
                        return false;
                    case SPLobbyPrivacy.OpenLobby:
                        return true;
                    default:
                        break;
                }
            }
            catch
            {
            }

            // Default to full open lobby
            return true;
        }

        public static bool IsHostMachine()
        {
            try
            {
                return networkSession.IsHost;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsGameplayInProgress()
        {
            try
            {
                return (networkSession.SessionState == NetworkSessionState.Playing);
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Do we have a first local player
        /// </summary>
        public static bool Got_FirstLocalPlayer()
        {
            if (sessionMember_FirstLocalPlayer == null)
                return false;
            return true;
        }

        /// <summary>
        /// Do we have a local second local player
        /// </summary>
        public static bool Got_SecondLocalPlayer()
        {
            if (sessionMember_SecondLocalPlayer == null)
                return false;
            return true;
        }

        /// <summary>
        /// Returns true if and only if there are two local players waiting for the game to start!
        /// </summary>
        public static bool AreTwoLocalPlayersInTheSession()
        {
            if (sessionMember_FirstLocalPlayer != null && sessionMember_SecondLocalPlayer != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Return the Session Member given the network gamer
        /// </summary>
        public static SessionMember GetSessionMember(NetworkGamer network_gamer)
        {
            if (network_gamer == null)
                return null;

            return GetSessionMember(network_gamer.Id);
        }

        /// <summary>
        /// Return the Session Member given the gamer ID
        /// </summary>
        public static SessionMember GetSessionMember(int network_gamer_id)
        {
            if (sessionMembers.ContainsKey(network_gamer_id))
            {
                return sessionMembers[network_gamer_id];
            }

            return null;
        }

        /// <summary>
        /// Return the Session Member given the player index
        /// </summary>
        public static SessionMember GetSessionMember(PlayerIndex? player_index)
        {
            if (player_index == null)
                return null;

            if (sessionMember_FirstLocalPlayer != null)
            {
                PlayerIndex? local_sessionmember_index = sessionMember_FirstLocalPlayer.GetJoypadIndex();
                if (local_sessionmember_index != null && player_index.Value == local_sessionmember_index.Value)
                {
                    return sessionMember_FirstLocalPlayer;
                }
            }

            if (sessionMember_SecondLocalPlayer != null)
            {
                PlayerIndex? local_sessionmember_index = sessionMember_SecondLocalPlayer.GetJoypadIndex();
                if (local_sessionmember_index != null && player_index.Value == local_sessionmember_index.Value)
                {
                    return sessionMember_SecondLocalPlayer;
                }
            }

            return null;
        }

        /// <summary>
        /// Return the local Session Member given the network gamer ID
        /// </summary>
        public static SessionMember GetSessionMember_OnlyIfLocal(int network_gamer_id)
        {
            if (sessionMember_FirstLocalPlayer != null)
            {
                if (network_gamer_id == sessionMember_FirstLocalPlayer.networkID)
                {
                    return sessionMember_FirstLocalPlayer;
                }
            }

            if (sessionMember_SecondLocalPlayer != null)
            {
                if (network_gamer_id == sessionMember_SecondLocalPlayer.networkID)
                {
                    return sessionMember_SecondLocalPlayer;
                }
            }

            return null;
        }

        /// <summary>
        /// Return the local character given the network gamer ID
        /// </summary>
        public static Dela GetWorldCharacter_OnlyIfLocal(int network_gamer_id)
        {
            if (sessionMember_FirstLocalPlayer != null)
            {
                if (network_gamer_id == sessionMember_FirstLocalPlayer.networkID)
                {
                    return World.delaPlayer1;
                }
            }

            if (sessionMember_SecondLocalPlayer != null)
            {
                if (network_gamer_id == sessionMember_SecondLocalPlayer.networkID)
                {
                    return World.ericPlayer2;
                }
            }

            return null;
        }

        public static int GetLocalPlayerSessionID_UnreliableIfUnavailable(SplitscreenPlayer player_side)
        {
            if (player_side == SplitscreenPlayer.One_LHS_Della)
            {
                if (sessionMember_FirstLocalPlayer != null)
                {
                    return sessionMember_FirstLocalPlayer.networkID;
                }
            }
            else
            {
                if (sessionMember_SecondLocalPlayer != null)
                {
                    return sessionMember_SecondLocalPlayer.networkID;
                }
            }

            return 0;
        }

        public static int GetLocalPlayerScore_UnreliableIfUnavailable(SplitscreenPlayer player_side)
        {
            if (player_side == SplitscreenPlayer.One_LHS_Della)
            {
                if (sessionMember_FirstLocalPlayer != null)
                {
                    return sessionMember_FirstLocalPlayer.CalculatePlayerScore();
                }
            }
            else
            {
                if (sessionMember_SecondLocalPlayer != null)
                {
                    return sessionMember_SecondLocalPlayer.CalculatePlayerScore();
                }
            }

            return 0;
        }

        /// <summary>
        /// Use to render the dot on the timeline that shows the score difference between local players and the remote players... in a fun way!
        /// </summary>
        public static int GetTopPlayerScoreDuringGameplay()
        {
            int top_player_score = 0;

            for (int i = 0; i < sessionMembersList.Count; ++i)
            {
                top_player_score = Math.Max(sessionMembersList[i].CalculatePlayerScore(), top_player_score);
            }

            return top_player_score;
        }

        public static SessionMember GetSessionMemberHost()
        {
            if (sessionMember_FirstLocalPlayer != null)
            {
                if (sessionMember_FirstLocalPlayer.IsHostOnLocalMachine())
                    return sessionMember_FirstLocalPlayer;
            }

            if (sessionMember_SecondLocalPlayer != null)
            {
                if (sessionMember_SecondLocalPlayer.IsHostOnLocalMachine())
                    return sessionMember_SecondLocalPlayer;
            }

            return null;
        }

        /// <summary>
        /// This also maintains the SortedDictionary of SessionMember so I don't need to sort the list
        /// </summary>
        public static bool SortedDictionary_AddSessionMember(SessionMember new_player)
        {
            if (new_player == null)
                return false;

            int new_player_id = new_player.networkID;

            if (sessionMembers.ContainsKey(new_player_id))
            {
                return false;
            }

            sessionMembers.Add(new_player_id, new_player);

            sessionMembersList.Add(new_player);

            return true;
        }

        /// <summary>
        /// This also maintains the sorted dictionary of SessionMember so I don't need to sort the list
        /// </summary>
        public static bool SortedDictionary_RemoveSessionMember(int network_gamer_id)
        {
            if (!sessionMembers.ContainsKey(network_gamer_id))
            {
                return false;
            }

            sessionMembersList.Remove(sessionMembers[network_gamer_id]);

            sessionMembers.Remove(network_gamer_id);

            return true;
        }

        public static bool IsGamerASessionMember(int network_gamer_id)
        {
            return sessionMembers.ContainsKey(network_gamer_id);
        }

        public static bool IsGamerASessionMember(NetworkGamer network_gamer)
        {
            if (network_gamer == null)
                return false;
            return sessionMembers.ContainsKey(network_gamer.Id);
        }

        /// <summary>
        /// Sanity check - can be removed on final release
        /// </summary>
        public static void BuildInfoAboutCurrentPlayers()
        {
            if (networkSession.AllGamers != null)
            {
                if (networkSession.AllGamers.Count > 0)
                {
                    PlayerIndex player_index = (PlayerIndex)GameStateManagement.ScreenManager.Input_HACK_Player1.controllingPlayerIndex;

                    for (int i = 0; i < networkSession.AllGamers.Count; ++i)
                    {
                        NetworkGamer gamer = networkSession.AllGamers[i];
                        if (gamer != null)
                        {
                            bool is_local = gamer.IsLocal;
                        }
                    }

                    SignedInGamer controlling_sign_in = Gamer.SignedInGamers[player_index];
                }
            }
        }

        /// <summary>
        /// Use this to tell other friendly players what we are up to
        /// </summary>
        public static void SetRichPresenceInfo()
        {
        }

        /// <summary>
        /// Builds up the signed in gamer from the joypad index specified
        /// </summary>
        public static SignedInGamer GetSignedInGamerFromJoypadIndex(PlayerIndex? player_index)
        {
            SignedInGamer signed_in_gamer = null;
            if (player_index == null)
                return null;

            try
            {
                signed_in_gamer = Gamer.SignedInGamers[player_index.Value];
            }
            catch
            {
            }

            return signed_in_gamer;
        }

        /// <summary>
        /// Create a new session by setting up the network session object and tag it as a valid entry
        /// </summary>
        public static bool CreateLobby(SignedInGamer signed_in_gamer, bool is_friends_and_invites_lobby)
        {
            if (Gamer.SignedInGamers.Count == 0)
            {
                return false;
            }
            if (signed_in_gamer == null)
            {
                return false;
            }

            // Start a new multiplayer session on demand!
            return CreateSession(signed_in_gamer, is_friends_and_invites_lobby);
        }

        /// <summary>
        /// Creates a session
        /// </summary>
        public static bool CreateSession(SignedInGamer signed_in_gamer, bool is_friends_and_invites_lobby)
        {
            if (signed_in_gamer == null)
                return false;

            bool ok = true;

            try
            {
                // Create a new network session
                NetworkSessionProperties lobby = OnlineMultiplayerHelpers.GetLobby(is_friends_and_invites_lobby);
                List<SignedInGamer> gamers = new List<SignedInGamer>();
                gamers.Add(signed_in_gamer);
                int numPrivateSlots = 0;

                networkSession = NetworkSession.Create(NetworkSessionType.PlayerMatch, gamers, MaxGamers, numPrivateSlots, lobby);

                // Allow other players to join last minute if they choose to...
                networkSession.AllowHostMigration = true;
                networkSession.AllowJoinInProgress = true;

                HookSessionEvents();

            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Create a session from any available open lobby and join it
        /// </summary>
        public static bool JoinSession_QuickMatch(PlayerIndex player_index)
        {
            // Join a session on demand based on a match type!
            bool ok = false;
            ok = JoinSession(player_index);

            return ok;
        }

        /// <summary>
        /// Seek out an open session and join it - used both for quickmatch and when we are invited to the session
        /// </summary>
        static bool JoinSession(PlayerIndex player_index)
        {
            try
            {
                SignedInGamer signed_in_gamer = GetSignedInGamerFromJoypadIndex(player_index);
                if (signed_in_gamer == null)
                    return false;

                List<SignedInGamer> gamers = new List<SignedInGamer>();
                gamers.Add(signed_in_gamer);

                using (AvailableNetworkSessionCollection available_sessions = NetworkSession.Find(NetworkSessionType.PlayerMatch, gamers, OnlineMultiplayerHelpers.SessionProperties_OpenLobby))
                {
                    // Join a random session - could be more nuanced about this...
                    networkSession = DecideWhichSessionToJoin(available_sessions);

                    if (networkSession == null)
                        return false;

                    // Set up the session managment...
                    HookSessionEvents();
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }

            return true;
        }

        static NetworkSession DecideWhichSessionToJoin_OLD(AvailableNetworkSessionCollection available_sessions)
        {
            if (available_sessions == null)
                return null;

            if (available_sessions.Count == 0)
                return null;

            for (int i = 0; i < available_sessions.Count; ++i)
            {
                if (available_sessions[i].OpenPublicGamerSlots > 0 && available_sessions[i].CurrentGamerCount < MaxGamers)
                {
                    return NetworkSession.Join(available_sessions[i]);
                }
            }
            return null;
        }

        static NetworkSession DecideWhichSessionToJoin(AvailableNetworkSessionCollection available_sessions)
        {
            if (available_sessions == null)
                return null;

            if (available_sessions.Count == 0)
                return null;

            const int max_available_sessions = 24;

            // Doing this because we do not know how long the "available_sessions" will be available for
            Dictionary<int, AvailableNetworkSession> local_session_state_copy = new Dictionary<int, AvailableNetworkSession>(max_available_sessions);

            for (int i = 0; i < available_sessions.Count; ++i)
            {
                if (available_sessions[i].OpenPublicGamerSlots > 0 && available_sessions[i].CurrentGamerCount < MaxGamers)
                {
                    local_session_state_copy.Add(local_session_state_copy.Count, available_sessions[i]);
                }
            }

            if (local_session_state_copy.Count > 0)
            {
                int random_session = LanmeLin.GenerateRandom.Integer(0, local_session_state_copy.Count);
                if (local_session_state_copy.ContainsKey(random_session))
                {
                    // Join the session
                    return NetworkSession.Join(local_session_state_copy[random_session]);
                }
            }

            return null;
        }

        /// <summary>
        /// Update the our network session
        /// </summary>
        public static void UpdateNetworkSession()
        {
            if (networkSession == null)
                return;

            try
            {
                // Update the network session state tied to a game screen
                networkSession.Update();
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
        }

        /// <summary>
        /// Similar to UpdateNetworkSession except it just receives data - this needs to be done first
        /// </summary>
        public static void UpdateNetworkSession_ReadData()
        {
            if (networkSession == null)
                return;

            try
            {
                ReadIncomingPacketsData(sessionMember_FirstLocalPlayer);
                ReadIncomingPackets_Discard(sessionMember_SecondLocalPlayer);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks for input bound packets from our peer players
        /// </summary>
        static void ReadIncomingPacketsData(SessionMember local_session_member)
        {
            if (local_session_member == null)
                return;

            if (local_session_member.localNetworkGamer == null)
                return;

            try
            {
                LocalNetworkGamer lng = local_session_member.localNetworkGamer;
                while (lng.IsDataAvailable)
                {
                    NetworkGamer sender_remote_player = null;

                    // Get a packet from the local gamer
                    lng.ReceiveData(packetMessenger.packetReader, out sender_remote_player);

                    if (!sender_remote_player.IsLocal) // Don't want to read our own packets...!
                    {
                        // Data was sent from this gamer, retrieve it
                        bool is_alive = false;
                        bool is_on_map = false;

                        MultiplayerMessageType message_type = packetMessenger.ReadMessage_MessageType(ref is_alive, ref is_on_map);

                        // Some message types are handled immediately - others just return the raw data below
                        switch (message_type)
                        {
                            case MultiplayerMessageType.MovementData:
                                HandleIncomingMessage_CharacterMovementData(sender_remote_player, is_alive, is_on_map, false, false);
                                break;

                            case MultiplayerMessageType.MovementData_HittingOnePlayer:
                                HandleIncomingMessage_CharacterMovementData(sender_remote_player, is_alive, is_on_map, true, false);
                                break;

                            case MultiplayerMessageType.MovementData_Dieing:
                                HandleIncomingMessage_CharacterMovementData(sender_remote_player, is_alive, is_on_map, false, true);
                                break;

                            case MultiplayerMessageType.StartGameplay:
                                // Host has decided to start the game... let's go for it...!
                                packetMessenger.ReadMessage_StartGame(local_session_member);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        static void ReadIncomingPackets_Discard(SessionMember local_session_member)
        {
            if (local_session_member == null)
                return;

            if (local_session_member.localNetworkGamer == null)
                return;

            try
            {
                LocalNetworkGamer lng = local_session_member.localNetworkGamer;
                while (lng.IsDataAvailable)
                {
                    NetworkGamer sender_remote_player = null;
                    // Get a packet from the local gamer - don't process... let it expire...
                    lng.ReceiveData(packetMessenger.packetReader, out sender_remote_player);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends the data package for the given local player
        /// </summary>
        public static void SendDataPackage_LocalPlayer(SplitscreenPlayer playerNameAndView)
        {
            if (networkSession == null)
                return;

            if (playerNameAndView == SplitscreenPlayer.One_LHS_Della)
            {
                SendDataPackage(sessionMember_FirstLocalPlayer);
            }
            else if (playerNameAndView == SplitscreenPlayer.Two_RHS_Eric)
            {
                SendDataPackage(sessionMember_SecondLocalPlayer);
            }
        }

        public static void SendDataPackage_FirstLocalPlayer()
        {
            if (networkSession == null)
                return;

            SendDataPackage(sessionMember_FirstLocalPlayer);
        }

        public static void SendDataPackage_SecondLocalPlayer()
        {
            if (networkSession == null)
                return;

            SendDataPackage(sessionMember_SecondLocalPlayer);
        }

        static void SendDataPackage(SessionMember local_session_member)
        {
            if (local_session_member == null)
                return;

            if (local_session_member.localNetworkGamer == null)
                return;

            try
            {
                LocalNetworkGamer lng = local_session_member.localNetworkGamer;

                // FINALLY send the data!
                packetMessenger.SendNetworkDataNow(lng);
            }
            catch
            {
            }
        }

        public static void SendMessage_CharacterMovementData(Vector3 position, float head_heading, bool is_alive, bool is_on_map, bool is_invincible, 
                                                             bool was_hit_this_frame, bool is_firing, bool did_hit_opponent, int hit_opponent_id, 
                                                             int score_kills, int score_captures, int gameplay_frame_number, bool are_we_dieing, 
                                                             int id_of_killer_if_dieing, int current_death_count, int player_health,
                                                             bool frame_number_extra_flag1, bool frame_number_extra_flag2)
        {
            packetMessenger.WriteMessage_CharacterMovementData(position, head_heading, is_alive, is_on_map, is_invincible, was_hit_this_frame, is_firing, did_hit_opponent, hit_opponent_id,
                                                               score_kills, score_captures, gameplay_frame_number, are_we_dieing, id_of_killer_if_dieing, current_death_count,
                                                               player_health, frame_number_extra_flag1, frame_number_extra_flag2);
        }

        public static void HandleIncomingMessage_CharacterMovementData(NetworkGamer sender, bool is_alive, bool is_on_map, bool did_hit_opponent, bool is_dieing)
        {
            // Hardcoded and blocked out just to make the code more contiguous
            Vector3 position = new Vector3();
            float head_heading = 0f;
            bool is_invincible = false;
            bool was_hit_this_frame = false;
            bool is_firing = false;
            int hit_opponent_id = 0;
            int score_kills = 0;
            int score_captures = 0;
            int gameplay_frame_number = 0;
            int id_of_killer_if_dieing = 0;
            int current_death_count = 0;
            int player_health = 0;
            bool frame_number_extra_flag1 = false;
            bool frame_number_extra_flag2 = false;

            packetMessenger.ReadMessage_CharacterMovementData(ref position, ref head_heading, ref is_invincible, ref was_hit_this_frame, ref is_firing, 
                                                              did_hit_opponent, ref hit_opponent_id, ref score_kills, ref score_captures, 
                                                              is_dieing, ref id_of_killer_if_dieing, ref current_death_count, ref gameplay_frame_number,
                                                              ref frame_number_extra_flag1, ref frame_number_extra_flag2, ref player_health);

            // Update the score for this player
            SessionMember player_remote_store = GetSessionMember(sender);
            if (player_remote_store != null)
            {
                if (!IsHostMachine() && player_remote_store.IsHost_UseForRemotePlayers())
                {
                    // Update the gameplay timer
                    World.onlineWorld.ReceiveHostsGameplayTimeInFrames(gameplay_frame_number);
                }

                // Read data about the state of the game
                player_remote_store.ReceiveNetworkUpdate_KillsAndCapturesAndHealth(score_kills, 0, player_health);
                player_remote_store.ReceiveNetworkUpdate_DeathCount(current_death_count, (byte)id_of_killer_if_dieing);

                // Check we hit someone - if so, store end so the host can let everyone know
                if (did_hit_opponent)
                {
                    SessionMember sm = OnlineMultiplayerManager.GetSessionMember_OnlyIfLocal(hit_opponent_id);
                    Dela wc = OnlineMultiplayerManager.GetWorldCharacter_OnlyIfLocal(hit_opponent_id);
                    if (sm != null)
                    {
                        OnlineWorldPlayerDummy mr = World.onlineWorld.GetWorldPlayerDummyModel(sm.dummyModelIndex);
                        if (mr != null && wc != null)
                        {
                            // If we have registered a hit... if we are on the host machine... update the database
                            World.onlineWorld.RegisterHitsAndTakeDamage(wc, mr, player_remote_store.networkID);
                        }
                    }
                }

                // Write data needed to display remote player models on the screen - remove this if we ever move to an AI driven AA system!
                OnlineWorldPlayerDummy mr_ = World.onlineWorld.GetWorldPlayerDummyModel(player_remote_store.dummyModelIndex);
                mr_.SetRenderPositionAndHeadingAndVisualStates(sender.Id, player_remote_store.isLocalPlayer, player_remote_store.playerSide, position, head_heading, is_alive, is_on_map, is_firing, is_invincible, was_hit_this_frame, 
                                                               frame_number_extra_flag1);
                mr_.SetSkin(score_captures);
            }
        }

        /// <summary>
        /// A shortcut to tell us whether we are currently in an online game or just keeping the code warm!
        /// </summary>
        public static bool AreWeInAnOnlineMode()
        {
            // Only really needed for debugging the full online screen set - otherwise tied to the world.gameTypeIsOnline value
            return World.gameTypeIsOnline;
        }

        /// <summary>
        /// Check whether the host can start the game and if or not...
        /// </summary>
        static internal bool IsReadyToGotoGameplayScreen()
        {
            return true;
        }

        #region Debug only accessors - remove on final release

        public static string GetGamersInSession()
        {
            string gamers = " ";

            if (networkSession == null)
                return gamers;

            if (networkSession.AllGamers == null)
                return gamers;

            gamers = "Gamers";

            for (int player_index = 0; player_index < networkSession.AllGamers.Count; ++player_index)
            {
                gamers += "\n";
                gamers += "DisplayName " + networkSession.AllGamers[player_index].DisplayName;
                gamers += "Gamertag " + networkSession.AllGamers[player_index].Gamertag;
            }

            return gamers;
        }

        static void Debug_OutputNetworkSessionState()
        {
        }

        #endregion

        #region Guest Check Code for Offline Times

        static internal bool CheckWhetherPlayerIsSignedIntoLiveEnabledAccount(PlayerIndex playerIndex, bool allow_guests, 
                                                                              ref bool guest_sponsor_mismatch, ref string guest_name, ref string sponsor_name)
        {
            // Check for:
            // * Guests welcome
            // * Guestpassing being naughty by abusing multiplayer games
            IfGuest_IsTheGuestsSponsorFirstSessionMember(playerIndex, ref guest_sponsor_mismatch, ref guest_name, ref sponsor_name);
            if (guest_sponsor_mismatch)
            {
                return false;
            }

            return OnlineMultiplayerHelpers.DoesGamerHaveRequirementForOnlinePlay(playerIndex, allow_guests);
        }

        public static bool IfGuest_IsTheGuestsSponsorFirstSessionMember(PlayerIndex playerIndex, 
                                                                        ref bool guest_sponsor_mismatch, ref string guest_name, ref string sponsor_name)
        {
            try
            {
                if (networkSession == null)
                {
                    return false;
                }

                if (Gamer.SignedInGamers == null)
                {
                    return false;
                }

                if (Gamer.SignedInGamers.Count <= 0)
                {
                    return false;
                }

                SignedInGamer signed_in_gamer = Gamer.SignedInGamers[playerIndex];
                if (signed_in_gamer == null)
                {
                    return false;
                }

                if (signed_in_gamer.Privileges.AllowOnlineSessions == false)
                {
                    return false;
                }

                if (!signed_in_gamer.IsSignedInToLive)
                {
                    return false;
                }

                if (signed_in_gamer.IsGuest)
                {
                    // Check for session members to see if this guest is the guest of the first player - otherwise it is cheating!
                    if (networkSession.LocalGamers != null)
                    {
                        if (networkSession.LocalGamers.Count > 0)
                        {
                            bool sponsor_guest_pairing_is_ok = OnlineMultiplayerHelpers.AreGamertagsGuestSponsorAndGuest(networkSession.LocalGamers[0].Gamertag, signed_in_gamer.Gamertag);
                            if (!sponsor_guest_pairing_is_ok)
                            {
                                guest_name = signed_in_gamer.Gamertag;
                                sponsor_name = networkSession.LocalGamers[0].Gamertag;

                                guest_sponsor_mismatch = true;

                                return false;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return true;
        }

        public static string GetGuestSponsorName_HackReturnsFullstop(string guest_name)
        {
            string sponsor_name = ".";

            try
            {
                // A guest name is constructed as [SponsorName] + " " + [restof_name]
                // I don't like this at all, but it works, but it will definitely fail if a sponsor chooses 2 different gamertags with a space in when in between two words!!!!!!!!!!!!!!!!!!

                // Any, it's worked on the first player... so they get the guest access...

                int num_chars_to_check = guest_name.Length - 3;
                if (num_chars_to_check <= 0)
                    return sponsor_name;

                if (Gamer.SignedInGamers == null)
                {
                    return sponsor_name;
                }

                if (Gamer.SignedInGamers.Count <= 0)
                {
                    return sponsor_name;
                }

                for (int signed_in_gamer_index = 0; signed_in_gamer_index < Gamer.SignedInGamers.Count; ++signed_in_gamer_index)
                {
                    SignedInGamer signed_in_gamer = Gamer.SignedInGamers[signed_in_gamer_index];
                    string local_stored_gametag = signed_in_gamer.Gamertag;
                    if (signed_in_gamer != null && signed_in_gamer.IsGuest == false && local_stored_gametag.Length >= num_chars_to_check)
                    {
                        for (int local_gamer_chars = 0; local_gamer_chars < num_chars_to_check; ++local_gamer_chars)
                        {
                            if (local_stored_gametag[local_gamer_chars] != guest_name[local_gamer_chars])
                                break;

                            if (local_gamer_chars == num_chars_to_check - 1)
                            {
                                // We found the sponsor!!!
                                return (" " + local_stored_gametag + ".");
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return sponsor_name;
        }

        #endregion

        /// <summary>
        /// The lobby leader has left the game, so break up the game but not the screens!
        /// </summary>
        public static void LobbyLeaderHasLeftLobbyRoom()
        {
            try
            {
                EndNetworkSessionClearManager("LocalYouTheHostLeftTheLobby");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Watch out for new joiners...
        /// </summary>
        public static bool AreThereAnyFreePlacesInSession()
        {
            try
            {
                if (networkSession.AllGamers.Count < MaxGamers)
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// For basic anti-social behaviour
        /// </summary>
        public static void KickNetworkGamer(NetworkGamer net_gamer)
        {
            if (net_gamer == null)
                return;

            // We should never be kicking out the host player!!!!

            try
            {
                if (!net_gamer.IsLocal)
                {
                    net_gamer.Machine.RemoveFromSession();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enables the voice chat so local player can talk and we can output remote player's voices over the PA!
        /// Once we start playing, use a similar method to disable them whenever we pause/enter other menus
        /// </summary>
        public static void SetVoiceChatAbility(bool local_voice_chat_enabled, bool remote_voice_chat_enabled)
        {
            try
            {
                foreach (LocalNetworkGamer local_gamer in networkSession.LocalGamers)
                {
                    if (local_gamer != null && !local_gamer.IsDisposed && !local_gamer.HasLeftSession)
                    {
                        foreach (NetworkGamer player in networkSession.AllGamers)
                        {
                            if (player.IsLocal)
                            {
                                local_gamer.EnableSendVoice(player, local_voice_chat_enabled);
                            }
                            else
                            {
                                local_gamer.EnableSendVoice(player, remote_voice_chat_enabled);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// During lobbying, if user presses X, this adds a second local player to the game!
        /// </summary>
        static internal bool AddLocalPlayerTwo(PlayerIndex playerIndex)
        {
            bool result = true;

            SignedInGamer signed_in_gamer = GetSignedInGamerFromJoypadIndex(playerIndex);
            if (signed_in_gamer == null)
                return false;

            try
            {
                if (networkSession.LocalGamers.Count > 1)
                    return false;

                networkSession.AddLocalGamer(signed_in_gamer);
            }
            catch
            {
                result = false;
            }

            return result;
        }

        internal static bool SessionIsAliveAndHasMoreThanOneRemotePlayer()
        {
            try
            {
                if (networkSession == null)
                    return false;

                if (networkSession.IsDisposed)
                    return false;

                if (networkSession.RemoteGamers.Count == 0)
                    return false;
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool FindNextAvailableDummyModelIndex(out int dummy_model_index)
        {
            dummy_model_index = 0;

            bool is_used = false;

            for (int l_index = 0; l_index < OnlineMultiplayerManager.MaxGamers; ++l_index)
            {
                is_used = false;
                for (int player_index = 0; player_index < sessionMembersList.Count; ++player_index)
                {
                    if (l_index == sessionMembersList[player_index].dummyModelIndex)
                    {
                        is_used = true;
                        break;
                    }
                }

                if (!is_used)
                {
                    dummy_model_index = l_index;
                    return true;
                }
            }

            return false;
        }

        public static void DeAllocateDummyModel(int network_gamer_Id)
        {
            World.onlineWorld.ClearDummyModelForSessionMember(network_gamer_Id);
        }

        public static void FindPings(int i_player_to_ping)
        {
            if (networkSession == null)
                return;

            try
            {
                if (networkSession.IsDisposed)
                    return;

                if (networkSession.RemoteGamers.Count == 0)
                    return;

                for (int player_index = 0; player_index < sessionMembersList.Count; ++player_index)
                {
                    if (player_index == i_player_to_ping && !sessionMembersList[player_index].isLocalPlayer)
                    {
                        if (sessionMember_FirstLocalPlayer != null)
                        {
                            sessionMember_FirstLocalPlayer.StartMeasuringPing();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public static void SetNetworkSessionState_StartGameplaySession()
        {
            SetNetworkSessionState(NetworkSessionState.Playing);
        }

        public static void SetNetworkSessionState_EndGameplaySession()
        {
            SetNetworkSessionState(NetworkSessionState.Lobby);

        }

        static void SetNetworkSessionState(NetworkSessionState session_state)
        {
            if (networkSession == null)
                return;

            try
            {
                if (networkSession.IsDisposed)
                    return;

                if (session_state == NetworkSessionState.Playing)
                {
                    networkSession.StartGame();
                }
                else
                {
                    if (session_state == NetworkSessionState.Lobby)
                    {
                        networkSession.EndGame();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Says which screen to go to if we are disconnected from the network session.
        /// 
        /// This method is used to stop the game from rendering the online screen over the top of the main menu and summary screen...
        /// </summary>
        public static EndSessionToScreen ShouldExitOnlineGameplayScreen()
        {
            if (networkSession == null)
                return EndSessionToScreen.MainMenu;

            try
            {
                if (networkSession.SessionState == NetworkSessionState.Ended)
                {
                    return EndSessionToScreen.MainMenu;
                }

                if (networkSession.SessionState == NetworkSessionState.Lobby)
                {
                    return EndSessionToScreen.BackToLobby;                    
                }
            }
            catch
            {
            }

            return EndSessionToScreen.DoNotEndSession;
        }

        public static void HACK_ClearPolledSwitchesForPlayers()
        {
            World.delaPlayer1.onlineExtraInfo.ClearPolledSwitchesForThisFrame();
            World.ericPlayer2.onlineExtraInfo.ClearPolledSwitchesForThisFrame();
        }

        public static void ClearPlayerScoresAndScoreboard()
        {
            ClearScoreboard();
            for (int session_member_index = 0; session_member_index < sessionMembersList.Count; ++session_member_index)
            {
                SessionMember sm = sessionMembersList[session_member_index];
                if (sm != null)
                {
                    sm.ResetForNextGameplaySession();
                }
            }
        }

        public static void ClearScoreboard()
        {
            for (int i = 0; i < lastGameScores.Length; ++i)
            {
                lastGameScores[i].Clear();
            }
        }

        public static void UpdateScoreboard()
        {
            ClearScoreboard();

            // Sort the player names we have with an insert sort so we get the order we want!
            Point[] scores = new Point[sessionMembersList.Count];

            for (int session_member_index = 0; session_member_index < sessionMembersList.Count; ++session_member_index)
            {
                SessionMember sm = sessionMembersList[session_member_index];
                scores[session_member_index] = new Point(sm.CalculatePlayerScore(), session_member_index);
            }

            // Insert Sort my scores here!
            for (int i = 0; i < scores.Length; ++i)
            {
                for (int j = i + 1; j < scores.Length; ++j)
                {
                    // Descending sort - compare the X part of the score
                    if (scores[i].X < scores[j].X)
                    {
                        Point temp = scores[i];
                        scores[i] = scores[j];
                        scores[j] = temp;
                    }
                }
            }

            // Now copy this out so we can display the scoreboard with a high score at the top
            for (int i = 0; i < scores.Length; ++i)
            {
                int index = scores[i].Y;
                SessionMember sm = sessionMembersList[index];
                bool local = sm.isLocalPlayer;
                if (i < lastGameScores.Length)
                {
                    lastGameScores[i].Initialize(sm.gamertagName, sm.playerKills, sm.numDeaths, sm.playerCaptures, local);
                }
            }
        }

        /// <summary>
        /// Returns the position in the world for the local player to be spawned at
        /// </summary>
        public static Vector4 GetSpawnLocationForInitialLoad(SplitscreenPlayer side)
        {
            SessionMember player = sessionMember_FirstLocalPlayer;
            if (side == SplitscreenPlayer.Two_RHS_Eric)
                player = sessionMember_SecondLocalPlayer;

            int index = 0;
            if (player != null)
            {
                index = player.networkID;
            }

            return World.onlineWorld.GetSpawnPoint_CycleIndexIfInvalid(index);
        }

        public static bool DoWeHaveAnyRemotePlayers()
        {
            for (int player_index = 0; player_index < sessionMembersList.Count; ++player_index)
            {
                if (!sessionMembersList[player_index].isLocalPlayer)
                    return true;
            }

            return false;
        }

        #region Event Handlers

        /// <summary>
        /// This is called when a player has accepted a game invitation while playing the game.
        /// 
        /// There are essentially two game types the game invite can refer to accoridng to the x box manual:
        /// 
        ///    > Game in Progress
        ///    > Game that has not started
        /// 
        /// </summary>
        public static void InviteAcceptedEventHandler(object sender, InviteAcceptedEventArgs e)
        {
            try
            {
                if (e == null)
                    return;

                if (e.Gamer == null)
                    return;

                SignedInGamer signed_in_gamer = e.Gamer;
                if (signed_in_gamer == null)
                    return;

                if (e.IsCurrentSession)
                {
                    // We are already waiting for the game to start and have been invited, so just join!

                    // Check we are allowed to be a local player
                    if (!OnlineMultiplayerHelpers.DoesGamerHaveRequirementForOnlinePlay(signed_in_gamer, false))
                        return;

                    // Ignore if we're already in this local player session
                    if (OnlineMultiplayerHelpers.IsGamerAlreadyInSession(networkSession, signed_in_gamer))
                        return;

                    // If we're full then return!!!!
                    if (networkSession.AllGamers.Count >= OnlineMultiplayerManager.MaxGamers)
                        return;

                    if (networkSession.LocalGamers.Count >= OnlineMultiplayerManager.MaxLocalGamers)
                        return;

                    // This is too niggly to implement at the present time...
                    if (OnlineMultiplayerManager.IsGameplayInProgress() && networkSession.LocalGamers.Count > 0)
                        return;

                    // Add the invited gamer to the current session.
                    networkSession.AddLocalGamer(signed_in_gamer);
                }
                else
                {
                    // Exit any current session
                    EndNetworkSessionClearManager("ClearUp GoToLobby");

                    // Check we are allowed to be a local player
                    if (!OnlineMultiplayerHelpers.DoesGamerHaveRequirementForOnlinePlay(signed_in_gamer, false))
                        return;

                    // Join directly - don't faff about with the session info as we're invited - so trust that whoever sent us
                    // the invite made sure it was a valid on - eg. for an open lobby not a private lobby etc. etc.
                    SignedInGamer[] gamers = new SignedInGamer[1];
                    gamers[0] = signed_in_gamer;
                    networkSession = NetworkSession.JoinInvited(gamers);
                    HookSessionEvents();
                    CloseEverytingAndTakeInvitation(signed_in_gamer.PlayerIndex);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
        }

        static void CloseEverytingAndTakeInvitation(PlayerIndex? controlling_player)
        {
            // Stop all music, sorry... there's no other way... I did t'ry dear...
            AudioManager.PauseAllLevelMusic();

            // Stop the gamepad rumble effects too...
            RumbleManager.SetState_IsInGameLevel(false);
            RumbleManager.StopAllRumble();

            LobbyType lobby_type = OnlineMultiplayerHelpers.GetLobbyPrivacyType(networkSession);

            GameStateManagement.ScreenManager gsm = GameStateManagement.ScreenManager.GetGlobalScreenManager();
            // Go to home screen then back in again - hence why this code loads all screens!
            GameStateManagement.LoadingScreen.Load(gsm, false, controlling_player,
                                                   new GameStateManagement.BackgroundScreen(),
                                                   new GameStateManagement.TitleScreen(),
                                                   new GameStateManagement.OnlineMainMenuScreen(),
                                                   new GameStateManagement.OnlineLobbyScreen(lobby_type, false, false));
        }

        static void HookSessionEvents()
        {
            // Hook session events
            networkSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(GamerJoinedEventHandler);
            networkSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(GamerLeftEventHandler);
            networkSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(SessionEndedEventHandler);
            networkSession.HostChanged += new EventHandler<HostChangedEventArgs>(HostChanged_EventHandler);
            networkSession.GameStarted += new EventHandler<GameStartedEventArgs>(GameStarted_EventHandler);
            networkSession.GameEnded += new EventHandler<GameEndedEventArgs>(GameEnded_EventHandler);
        }

        public static bool AddSessionMember(NetworkGamer network_gamer)
        {
            try
            {
                if (network_gamer == null)
                    return false;

                int network_gamer_id = network_gamer.Id;
                bool is_local = network_gamer.IsLocal;

                if (!IsGamerASessionMember(network_gamer_id))
                {
                    // This should never really happen unless PC and Xbox not in AA sync...
                    if (networkSession.AllGamers.Count > MaxGamers)
                    {
                        if (!network_gamer.IsLocal && network_gamer.Machine != null)
                        {
                            // Don't really need this... but kick 'em off just in case...
                            network_gamer.Machine.RemoveFromSession();
                        }

                        return false;
                    }

                    SessionMember player_member = new SessionMember(network_gamer);

                    // At this point, create a new session member if we are a local player...
                    if (is_local)
                    {
                        if (sessionMember_FirstLocalPlayer == null)
                        {
                            sessionMember_FirstLocalPlayer = player_member;
                            sessionMember_FirstLocalPlayer.SetSplitscreenMode(false, SplitscreenPlayer.One_LHS_Della);
                        }
                        else
                        {
                            if (sessionMember_SecondLocalPlayer == null)
                            {
                                sessionMember_SecondLocalPlayer = player_member;
                                // If you are about to add another player to the lobby, it has to be local...
                                if (!IsGameplayInProgress())
                                {
                                    // Enable Splitscreen
                                    sessionMember_FirstLocalPlayer.SetSplitscreenMode(true, SplitscreenPlayer.One_LHS_Della);
                                    sessionMember_SecondLocalPlayer.SetSplitscreenMode(true, SplitscreenPlayer.Two_RHS_Eric);

                                    // Store the player index - this should be checked when a user logs in... 
                                    PlayerIndex? pi = player_member.GetJoypadIndex();
                                    if (pi != null)
                                    {
                                        GameStateManagement.ScreenManager.GetGlobalScreenManager().SetPlayerTwoIndex((int)pi.Value);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Drag host along...
                        SessionMember sm_host = GetSessionMemberHost();

                        if (sessionMember_FirstLocalPlayer != null)
                        {
                            // Debug - just send it immediately...
                            if (IsHostMachine() && IsGameplayInProgress())
                            {
                                if (sm_host != null)
                                {
                                    sm_host.SendMessage_StartGame();
                                }
                            }
                        }
                    }

                    player_member.DesignateDummyModelIndex();

                    // Add to the sorted dictionary - this keeps the lookup fast...
                    SortedDictionary_AddSessionMember(player_member);

                    // Tell the lobby to update the record of the number of gamers...
                    GameStateManagement.ScreenManager.SendMessageToOnlineScreens("New Player Joined");

                    UIRenderer.AddInfoBoard_PlayerJoined(player_member.gamertagName);
                    if (is_local == false)
                    {
                        AudioManager.PlaySound(SoundNames.UIOnline_Joined);
                    }

                    // Rest communication for safety...
                    if (IsOpenLobby())
                    {
                        OnlineMultiplayerManager.SetVoiceChatAbility(false, false);
                    }

                    Update_SplitscreenModeForLocalsState();

                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        static void Update_SplitscreenModeForLocalsState()
        {
        }

        public static bool RemoveSessionMember(NetworkGamer network_gamer)
        {
            if (network_gamer == null)
                return false;

            try
            {
                int network_gamer_id = network_gamer.Id;

                if (sessionMembers.ContainsKey(network_gamer_id))
                {
                    if (!network_gamer.IsLocal)
                    {
                        AudioManager.PlaySound(SoundNames.UIOnline_PlayerLeft);
                        UIRenderer.AddInfoBoard_PlayerLeft(network_gamer.Gamertag);
                    }

                    if (sessionMember_FirstLocalPlayer != null)
                    {
                        if (network_gamer_id == sessionMember_FirstLocalPlayer.networkID)
                        {
                            sessionMember_FirstLocalPlayer = null;

                            // Tell on line screens that the host has left and should appropriately sort themselves out...!
                            GameStateManagement.ScreenManager.SendMessageToOnlineScreens("RemoveSessionMember P1 Left");

                            // Also we must send a message to the main game screen... if we don't, we will carry on "AS IF" we are still ALIVE - EW!
                            GameStateManagement.ScreenManager.SendMessage_LocalPlayerHasLeft();
                        }
                    }

                    if (sessionMember_SecondLocalPlayer != null)
                    {
                        if (network_gamer_id == sessionMember_SecondLocalPlayer.networkID)
                        {
                            sessionMember_SecondLocalPlayer = null;

                            // Also we must send a message to the main game screen... if we don't, we will carry on "AS IF" we are still ALIVE - EW!
                            GameStateManagement.ScreenManager.SendMessage_LocalPlayerHasLeft();
                        }
                    }

                    DeAllocateDummyModel(network_gamer_id);

                    // This also maintains the sorted dictionary of SessionMember so I don't need to sort the list
                    SortedDictionary_RemoveSessionMember(network_gamer_id);

                    Update_SplitscreenModeForLocalsState();

                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Takes in the new gamer
        /// </summary>
        static void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            try
            {
                int gamer_index = networkSession.AllGamers.IndexOf(e.Gamer);

                // Yes... in the code, Processing and NetworkSession are two very naff terms that will have to be erm... rationalised!
                AddSessionMember(e.Gamer);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes out the leaving gamer
        /// </summary>
        static void GamerLeftEventHandler(object sender, GamerLeftEventArgs e)
        {
            try
            {
                int gamer_index = networkSession.AllGamers.IndexOf(e.Gamer);

                // Yes... in the code, Processing and NetworkSession are two very naff terms that will have to be erm... rationalised!
                RemoveSessionMember(e.Gamer);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called when a session has ended!... everyone... out... of... the .... sessionnnnnn...!
        /// </summary>
        static void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            if (networkSession == null)
                return;

            try
            {
                errorMessage = e.EndReason.ToString();

                // You should never see this as the host should have left the game. But if it does occur, just end it all with the main menu!
                GameStateManagement.ScreenManager.CloseEverything_GoTo_MainMenu();
            }
            catch (Exception)
            {
            }
        }

        static void HostChanged_EventHandler(object sender, HostChangedEventArgs e)
        {
            if (e == null)
                return;

            try
            {
                NetworkGamer new_host = e.NewHost;
                NetworkGamer old_host = e.OldHost;

                // If the host has left... the lobby will deal with this...
                if (old_host != null)
                {
                    if (sessionMember_FirstLocalPlayer != null)
                    {
                        if (sessionMember_FirstLocalPlayer.networkID == old_host.Id)
                        {
                            GameStateManagement.ScreenManager.CloseEverything_GoTo_MainMenu();
                            return;
                        }
                    }
                    if (sessionMember_SecondLocalPlayer != null)
                    {
                        if (sessionMember_SecondLocalPlayer.networkID == old_host.Id)
                        {
                            GameStateManagement.ScreenManager.CloseEverything_GoTo_MainMenu();
                            return;
                        }
                    }
                }

                if (new_host != null && sessionMember_FirstLocalPlayer.networkID == new_host.Id)
                {
                    GameStateManagement.OnlineLobbyScreen ols = GameStateManagement.ScreenManager.GetScreen_LobbyScreen() as GameStateManagement.OnlineLobbyScreen;
                    if (ols != null)
                    {
                        // Do something on the lobby screen...
                        AudioManager.PlaySound(SoundNames.UIOnline_CouldNotJoin);

                        ols.HostHasChanged_RebuildMainMenu(true);
                    }

                    GameStateManagement.OnlineGameplayScreen ogs = GameStateManagement.ScreenManager.GetScreen_LobbyScreen() as GameStateManagement.OnlineGameplayScreen;
                    if (ogs != null)
                    {
                        ogs.HostHasChanged_RebuildMainMenu(true);
                    }
                }
            }
            catch
            {
            }
        }

        static void GameStarted_EventHandler(object sender, GameStartedEventArgs e)
        {
            AudioManager.PlaySound(SoundNames.UIOnline_GameStart);
        }

        static void GameEnded_EventHandler(object sender, GameEndedEventArgs e)
        {
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Kept as reference
        /// </summary>
        public static void DrawPlayersInSessionBoard(int x, int y, float alpha, bool is_open_lobby_with_no_comms)
        {
            x += 43;

            SpriteFont font = UIRenderer.uiFontSmall;
            SpriteBatch spriteBatch = UIRenderer.spriteBatch;
            Texture2D uiWidgetsTex = UIRenderer.uiWidgetsTex;
            if (spriteBatch == null || font == null)

                return;

            Color local_gamer_micon_colour  = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_SpookyLightGreen, alpha);

            Color red_semi_transparent_colour = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQ_TextRed) * 0.6f * alpha, alpha));
            Color red_corner_colour = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQ_TextRed) * 0.4f * alpha, alpha));
            Color green_semi_transparent_colour = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQX_SpookyLightGreen) * 0.22f * alpha, alpha));

            Color faded_white_colour = new Color(alpha, alpha, alpha, alpha);
            Color black_colour = new Color(0f, 0f, 0f, alpha);

            Vector2 position = new Vector2(x, y);

            int max_session_members = 7;
            for (int i = 0; i < max_session_members; ++i)
            {
                int height = 35;

                y += height;

                position = new Vector2(x, y);
                const int width = 32;
                const int width_offset = -42;
                const int height_offset = 0;
                int rectangle_height = height - 2;
                int rectangle_width = 557;
                
                Rectangle microphone = new Rectangle(x + width_offset, y + height_offset, width, width);

                Rectangle box_rect = new Rectangle(x - 50, y, rectangle_width, rectangle_height);

                const int thickness = 2;
                Rectangle box_outline = new Rectangle(box_rect.X - thickness, box_rect.Y - thickness,
                                                      rectangle_width + thickness + thickness,
                                                      rectangle_height + thickness + thickness);

                if (i == 0)
                {
                    const int height_offset_rect = 6;
                    const int height_offset_text = 4;

                    box_outline.Y = box_outline.Y + height_offset_rect;
                    box_outline.Height = box_outline.Height - height_offset_rect;

                    box_rect.Y = box_rect.Y + height_offset_rect;
                    box_rect.Height = box_rect.Height - height_offset_rect;

                    spriteBatch.Draw(uiWidgetsTex, box_outline, UIWidgets.Get(UIWidgetsNames.WhiteSquare), red_semi_transparent_colour);
                    spriteBatch.Draw(uiWidgetsTex, box_rect, UIWidgets.Get(UIWidgetsNames.WhiteSquare), red_corner_colour);

                    const int width_offset_text_col2 = -1;

                    spriteBatch.DrawString(font, "Current Session", new Vector2(position.X - 44, position.Y + height_offset_text + width_offset_text_col2), black_colour);
                    spriteBatch.DrawString(font, "Ping Milliseconds", new Vector2(position.X + 274, position.Y + height_offset_text + width_offset_text_col2), black_colour);
                }
                else
                {
                    spriteBatch.Draw(uiWidgetsTex, box_outline, UIWidgets.Get(UIWidgetsNames.WhiteSquare), red_semi_transparent_colour);

                    spriteBatch.Draw(uiWidgetsTex, box_rect, UIWidgets.Get(UIWidgetsNames.WhiteSquare), black_colour);
                }

                if (i != 0)
                {
                    int session_member_index = i - 1;
                    if (session_member_index >= 0 && session_member_index < sessionMembersList.Count)
                    {
                        SessionMember sm = sessionMembersList[session_member_index];

                        // Draw the microphone!
                        int x_offset = 0;
                        if (!is_open_lobby_with_no_comms)
                        {
                            if (sm.HasHeadset())
                            {
                                if (sm.HasHeadsetPermission())
                                {
                                    if (sm.IsTalking())
                                    {
                                        spriteBatch.Draw(uiWidgetsTex, microphone, UIWidgets.Get(UIWidgetsNames.SpeakerWhiteLoud), local_gamer_micon_colour);
                                    }
                                    else
                                    {
                                        spriteBatch.Draw(uiWidgetsTex, microphone, UIWidgets.Get(UIWidgetsNames.SpeakerWhiteLoud), green_semi_transparent_colour);
                                        spriteBatch.Draw(uiWidgetsTex, microphone, UIWidgets.Get(UIWidgetsNames.SpeakerWhiteNoSound), local_gamer_micon_colour);
                                    }
                                }
                            }
                            else
                            {
                                if (sm.HasHeadsetPermission())
                                {
                                    spriteBatch.Draw(uiWidgetsTex, microphone, UIWidgets.Get(UIWidgetsNames.SpeakerWhiteLoud), green_semi_transparent_colour);
                                }
                            }
                        }
                        else
                        {
                            // Mic levels usually sit 6 pixels in - as there is no mic, sit the text near 
                            const int mic_x_pos = -41;
                            x_offset = mic_x_pos;
                        }

                        Color text_colour = local_gamer_micon_colour;
                        if (!sm.isLocalPlayer)
                        {
                            text_colour = faded_white_colour;
                        }
                        spriteBatch.DrawString(font, sm.gamertagName, new Vector2(position.X + x_offset, position.Y), text_colour);

                        spriteBatch.DrawString(font, sm.GetString_Ping(), new Vector2(position.X + 275, position.Y), text_colour);
                    }
                }
            }
        }

        public static void DrawScoreBoard(int x, int y, float alpha)
        {
            SpriteFont font = UIRenderer.uiFontSmall;
            SpriteBatch spriteBatch = UIRenderer.spriteBatch;
            Texture2D uiWidgetsTex = UIRenderer.uiWidgetsTex;
            if (spriteBatch == null || font == null)

                return;

            Color local_gamer_score_colour = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_SpookyLightGreen, alpha);
            Color remote_gamer_score_colour = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_ScoreboardGrey, alpha);

            Color red_semi_transparent_colour = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQ_TextRed) * 0.6f * alpha, alpha));
            Color red_corner_colour = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQ_TextRed) * 0.4f * alpha, alpha));

            Color faded_white_colour = new Color(alpha, alpha, alpha, alpha);
            Color black_colour = new Color(0f, 0f, 0f, alpha);
            
            Vector2 position = new Vector2(x, y);

            Color last_game_text = new Color(0.326f * alpha, 0.650f * alpha, 0.479f * alpha, alpha);

            // Create horizontal columns
            const int col_2 = 274;
            const int col_3 = 333;
            const int col_4 = 434;

            int max_session_members = 7;
            for (int i = 0; i < max_session_members; ++i)
            {
                int height = 35;

                y += height;

                position = new Vector2(x, y);
                int rectangle_height = height - 2;
                int rectangle_width = 557;

                int width_offset = -7;
                int height_offset = 0;

                Rectangle box_rect = new Rectangle(x + width_offset, y + height_offset, rectangle_width, rectangle_height);

                int horzizontal_thickness = 2;
                int vertical_thickness = 2;

                Rectangle box_outline = new Rectangle(box_rect.X - horzizontal_thickness, box_rect.Y - vertical_thickness, 
                                                      rectangle_width + horzizontal_thickness + horzizontal_thickness,
                                                      rectangle_height + vertical_thickness + vertical_thickness);

                if (i == 0)
                {
                    const int height_offset_rect = 6;
                    const int height_offset_text = 4;

                    box_outline.Y = box_outline.Y + height_offset_rect;
                    box_outline.Height = box_outline.Height - height_offset_rect;

                    box_rect.Y = box_rect.Y + height_offset_rect;
                    box_rect.Height = box_rect.Height - height_offset_rect;

                    spriteBatch.Draw(uiWidgetsTex, box_outline, UIWidgets.Get(UIWidgetsNames.WhiteSquare), red_semi_transparent_colour);
                    spriteBatch.Draw(uiWidgetsTex, box_rect, UIWidgets.Get(UIWidgetsNames.WhiteSquare), red_corner_colour);

                    spriteBatch.DrawString(font, "Last Game", new Vector2(position.X, position.Y + height_offset_text), black_colour);
                    spriteBatch.DrawString(font, "Kills", new Vector2(position.X + col_2, position.Y + height_offset_text), black_colour);
                    spriteBatch.DrawString(font, "Deaths", new Vector2(position.X + col_3, position.Y + height_offset_text), black_colour);
                    spriteBatch.DrawString(font, "KD Ratio", new Vector2(position.X + col_4, position.Y + height_offset_text), black_colour);
                }
                else
                {
                    spriteBatch.Draw(uiWidgetsTex, box_outline, UIWidgets.Get(UIWidgetsNames.WhiteSquare), red_semi_transparent_colour);

                    spriteBatch.Draw(uiWidgetsTex, box_rect, UIWidgets.Get(UIWidgetsNames.WhiteSquare), black_colour);
                }

                int session_member_index = i - 1;

                if (session_member_index >= 0 && session_member_index < OnlineMultiplayerManager.MaxGamers)
                {
                    OnlinePlayerScore player_score = lastGameScores[session_member_index];

                    Color text_colour = player_score.isLocalPlayer ? last_game_text : remote_gamer_score_colour;

                    spriteBatch.DrawString(font, player_score.GetString_Gamertag(), new Vector2(x, y), text_colour);
                    spriteBatch.DrawString(font, player_score.GetString_Kills(), new Vector2(x + col_2, y), text_colour);
                    spriteBatch.DrawString(font, player_score.GetString_Deaths(), new Vector2(x + col_3, y), text_colour);
                    spriteBatch.DrawString(font, player_score.GetString_KDRatio(), new Vector2(x + col_4, y), text_colour);
                }
            }
        }

        static int SortScoreboard()
        {
            int num_scores = sessionMembersList.Count;
            if (num_scores > sortSessionMemberOrder.Length)
                return 0;

            for (int session_member_index = 0; session_member_index < num_scores; ++session_member_index)
            {
                SessionMember sm = sessionMembersList[session_member_index];
                sortSessionMemberOrder[session_member_index] = new Point(sm.CalculatePlayerScore(), session_member_index);
            }

            // Insert Sort my scores here!
            for (int i = 0; i < num_scores; ++i)
            {
                for (int j = i + 1; j < num_scores; ++j)
                {
                    // Descending sort - compare the X part of the score
                    if (sortSessionMemberOrder[i].X < sortSessionMemberOrder[j].X)
                    {
                        Point temp = sortSessionMemberOrder[i];
                        sortSessionMemberOrder[i] = sortSessionMemberOrder[j];
                        sortSessionMemberOrder[j] = temp;
                    }
                }
            }

            return num_scores;
        }

        public static void DrawScoreBoard_Ingame(int x, int y, float alpha, float multiscreens_scoreboard_scale, 
                                                 SplitscreenPlayer player_view)
        {
            SpriteFont font = UIRenderer.uiFontSmall;
            SpriteBatch spriteBatch = UIRenderer.spriteBatch;
            Texture2D uiWidgetsTex = UIRenderer.uiWidgetsTex;
            if (spriteBatch == null || font == null)

                return;

            Color local_gamer_colour = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_SpookyLightGreen, alpha);
            Color remote_gamer_colour = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_ScoreboardGrey, alpha);

            Color red_semi_transparent_colour = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQ_TextRed) * 0.6f * alpha, alpha));
            Color red_corner_colour = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQ_TextRed) * 0.4f * alpha, alpha));

            Color faded_white_colour = new Color(alpha, alpha, alpha, alpha);
            Color black_colour = new Color(0f, 0f, 0f, alpha);
            
            Vector2 position = new Vector2(x, y);

            // Create horizontal columns
            float col_2 = 274f;
            float col_3 = 365f;

            float scale = multiscreens_scoreboard_scale;
            Vector2 scale_text = new Vector2(scale, 1f);

            // Sort the player names we have with an insert sort so we get the order we want!
            int num_session_members = SortScoreboard();

            int max_session_members = 7;
            for (int i = 0; i < max_session_members; ++i)
            {
                int height = 35;

                y += height;

                position = new Vector2(x, y);
                int rectangle_height = height - 2;
                int rectangle_width = (int)(557 * scale);

                int width_offset = -7;
                int height_offset = 0;

                Rectangle box_rect = new Rectangle(x + width_offset, y + height_offset, rectangle_width, rectangle_height);

                int horzizontal_thickness = 2;
                int vertical_thickness = 2;

                Rectangle box_outline = new Rectangle(box_rect.X - horzizontal_thickness, box_rect.Y - vertical_thickness,
                                                      rectangle_width + horzizontal_thickness + horzizontal_thickness,
                                                      rectangle_height + vertical_thickness + vertical_thickness);

                if (i == 0)
                {
                    const int height_offset_rect = 6;
                    const int height_offset_text = 4;

                    box_outline.Y = box_outline.Y + height_offset_rect;
                    box_outline.Height = box_outline.Height - height_offset_rect;

                    box_rect.Y = box_rect.Y + height_offset_rect;
                    box_rect.Height = box_rect.Height - height_offset_rect;

                    spriteBatch.Draw(uiWidgetsTex, box_outline, UIWidgets.Get(UIWidgetsNames.WhiteSquare), red_semi_transparent_colour);
                    spriteBatch.Draw(uiWidgetsTex, box_rect, UIWidgets.Get(UIWidgetsNames.WhiteSquare), red_corner_colour);

                    spriteBatch.DrawString(font, "Kills", new Vector2(position.X + col_2 * scale, position.Y + height_offset_text), black_colour, 0f, Vector2.Zero, scale_text, SpriteEffects.None, 0f);
                    spriteBatch.DrawString(font, "Deaths", new Vector2(position.X + col_3 * scale, position.Y + height_offset_text), black_colour, 0f, Vector2.Zero, scale_text, SpriteEffects.None, 0f);
                }
                else
                {
                    spriteBatch.Draw(uiWidgetsTex, box_outline, UIWidgets.Get(UIWidgetsNames.WhiteSquare), red_semi_transparent_colour);

                    spriteBatch.Draw(uiWidgetsTex, box_rect, UIWidgets.Get(UIWidgetsNames.WhiteSquare), black_colour);
                }

                int session_member_index_ordered = i - 1;

                if (session_member_index_ordered < num_session_members &&
                    session_member_index_ordered >= 0 &&
                    session_member_index_ordered < OnlineMultiplayerManager.MaxGamers)
                {
                    session_member_index_ordered = sortSessionMemberOrder[session_member_index_ordered].Y;
                    if (session_member_index_ordered < 0)
                        session_member_index_ordered = 0;

                    if (sessionMembersList != null)
                    {
                        if (sessionMembersList.Count > session_member_index_ordered)
                        {
                            SessionMember sm = sessionMembersList[session_member_index_ordered];
                            if (sm != null)
                            {
                                Color text_colour = sm.isLocalPlayer && sm.playerSide == player_view ? local_gamer_colour : remote_gamer_colour;

                                spriteBatch.DrawString(font, sm.gamertagName, new Vector2(x, y), text_colour, 0f, Vector2.Zero, scale_text, SpriteEffects.None, 0f);
                                spriteBatch.DrawString(font, UINumericStrings.GetStr(sm.playerKills), new Vector2(x + col_2 * scale, y), text_colour, 0f, Vector2.Zero, scale_text, SpriteEffects.None, 0f);
                                spriteBatch.DrawString(font, UINumericStrings.GetStr(sm.numDeaths), new Vector2(x + col_3 * scale, y), text_colour, 0f, Vector2.Zero, scale_text, SpriteEffects.None, 0f);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
