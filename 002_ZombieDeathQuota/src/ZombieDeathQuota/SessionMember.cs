#region File Description
//-----------------------------------------------------------------------------
// SessionMember.cs
//
// The online state of one gamer in the network session: who they are, their
// score in the current game, and their messages to the other machines
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
#endregion

namespace ZombieDeathQuota
{
    /// <summary>
    /// One gamer of the network session, local or remote. OnlineMultiplayerManager makes one when the gamer joins
    /// and it is kept in the gamer's Tag. A local member sends its messages through the PacketMessenger.
    /// </summary>
    public class SessionMember
    {
        #region Fields

        // Who the gamer is - networkID is the gamer's Id in the session
        public int networkID;
        public string gamertagName;
        public bool isLocalPlayer;

        // Only set for the gamers on this machine: the one that sends and receives the packets
        public LocalNetworkGamer localNetworkGamer;

        // The side of the split screen a local gamer plays on
        public SplitscreenPlayer playerSide;

        // The OnlineWorldPlayerDummy that draws this gamer in the world
        public int dummyModelIndex;

        // Scores of the current gameplay session - a local player's are counted here, a remote player's
        // arrive in their movement messages
        public int playerKills;
        public int playerCaptures;
        public int numDeaths;
        public int killedByID;
        public int playerHealth;

        NetworkGamer networkGamer;

        // Round trip time of our Synchronize message to this gamer
        int pingMilliseconds;
        bool hasPingMeasurement;

        // The time stamp our last ping request carried: a reply must echo it
        static uint pingRequestTimeStamp;
        static bool hasSentPingRequest = false;

        #endregion

        #region Initialization

        public SessionMember(NetworkGamer network_gamer)
        {
            networkGamer = network_gamer;

            networkID = network_gamer.Id;
            gamertagName = network_gamer.Gamertag;
            isLocalPlayer = network_gamer.IsLocal;
            localNetworkGamer = network_gamer as LocalNetworkGamer;

            playerSide = SplitscreenPlayer.One_LHS_Della;
            dummyModelIndex = 0;

            pingMilliseconds = 0;
            hasPingMeasurement = false;

            ResetForNextGameplaySession();

            network_gamer.Tag = this;
        }

        /// <summary>
        /// A new game starts everyone's score from nothing
        /// </summary>
        public void ResetForNextGameplaySession()
        {
            playerKills = 0;
            playerCaptures = 0;
            numDeaths = 0;
            killedByID = 0;
            playerHealth = DellaOnlineExtra.MAX_HEALTH;
        }

        /// <summary>
        /// Picks the first world dummy model no other session member draws with
        /// </summary>
        public void DesignateDummyModelIndex()
        {
            OnlineMultiplayerManager.FindNextAvailableDummyModelIndex(out dummyModelIndex);
        }

        /// <summary>
        /// Which side of the screen this local gamer plays on. The split itself is the World's business
        /// (a second local player makes it a two player game), so only the side is kept
        /// </summary>
        public void SetSplitscreenMode(bool is_splitscreen, SplitscreenPlayer player_side)
        {
            playerSide = player_side;
        }

        #endregion

        #region Score

        /// <summary>
        /// The score the scoreboard ranks by: the rule of the last game's scores (OnlinePlayerScore)
        /// </summary>
        public int CalculatePlayerScore()
        {
            return OnlinePlayerScore.CalculateScore(playerKills, playerCaptures);
        }

        public float GetHealth()
        {
            return playerHealth / (float)DellaOnlineExtra.MAX_HEALTH;
        }

        public void CapturedZone(int zone_index)
        {
            playerCaptures++;
        }

        /// <summary>
        /// A local player has died: one more death, and who did it
        /// </summary>
        public void LocalPlayerUpdate_DeathCountIncreaseKillerID(int killer_id)
        {
            numDeaths++;
            killedByID = killer_id;
        }

        public void ReceiveNetworkUpdate_KillsAndCapturesAndHealth(int kills, int captures, int health)
        {
            playerKills = kills;
            playerCaptures = captures;
            playerHealth = health;
        }

        /// <summary>
        /// Movement messages carry the death count only while the gamer is dying (0 otherwise),
        /// so only a higher count is news. A kill by one of our local players is counted here: it
        /// then travels in their movement messages
        /// </summary>
        public void ReceiveNetworkUpdate_DeathCount(int death_count, byte killer_id)
        {
            if (death_count > numDeaths)
            {
                numDeaths = death_count;
                killedByID = killer_id;

                SessionMember local_killer = OnlineMultiplayerManager.GetSessionMember_OnlyIfLocal(killer_id);
                if (local_killer != null)
                {
                    local_killer.playerKills++;
                }
            }
        }

        #endregion

        #region Gamer Queries

        public PlayerIndex? GetJoypadIndex()
        {
            if (localNetworkGamer == null)
                return null;

            try
            {
                return localNetworkGamer.SignedInGamer.PlayerIndex;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// For local members: is this machine the host
        /// </summary>
        public bool IsHostOnLocalMachine()
        {
            if (!isLocalPlayer)
                return false;

            return OnlineMultiplayerManager.IsHostMachine();
        }

        /// <summary>
        /// For remote members: is this gamer the host
        /// </summary>
        public bool IsHost_UseForRemotePlayers()
        {
            try
            {
                return networkGamer.IsHost;
            }
            catch
            {
                return false;
            }
        }

        public bool HasHeadset()
        {
            try
            {
                return networkGamer.HasVoice;
            }
            catch
            {
                return false;
            }
        }

        public bool HasHeadsetPermission()
        {
            try
            {
                return !networkGamer.IsMutedByLocalUser;
            }
            catch
            {
                return false;
            }
        }

        public bool IsTalking()
        {
            try
            {
                return networkGamer.IsTalking;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Messages

        public void SendMessage_StartGame()
        {
            if (OnlineMultiplayerManager.packetMessenger == null)
                return;

            OnlineMultiplayerManager.packetMessenger.SendNetworkDataNow_ReliableMessage_StartGame(localNetworkGamer);
        }

        /// <summary>
        /// The host's lobby menu changed: tell the others which item of which menu
        /// </summary>
        public void SendMessage_MenuItemChanged(int menu_index, int menu_item_index)
        {
            PacketMessenger packet_messenger = OnlineMultiplayerManager.packetMessenger;
            if (packet_messenger == null || localNetworkGamer == null)
                return;

            packet_messenger.WriteMessage_LobbyMenu(GetTimeStamp(), menu_index, menu_item_index);
            packet_messenger.SendNetworkDataNow(this);
        }

        /// <summary>
        /// Asks everyone for a Synchronize reply: each reply gives the ping to the gamer who sent it
        /// </summary>
        public void StartMeasuringPing()
        {
            PacketMessenger packet_messenger = OnlineMultiplayerManager.packetMessenger;
            if (packet_messenger == null || localNetworkGamer == null)
                return;

            pingRequestTimeStamp = GetTimeStamp();
            hasSentPingRequest = true;

            packet_messenger.WriteMessage_Synchronize(pingRequestTimeStamp, 0, 0);
            packet_messenger.SendNetworkDataNow(this);
        }

        /// <summary>
        /// A Synchronize message from this member. No bounces yet: they ask for our time, so our first local player
        /// answers with their time echoed. One bounce: they answer our request, and the time since it is the ping
        /// </summary>
        public void ReceiveSynchronizationMessage(uint their_time, uint our_time_they_echo, short number_of_bounces)
        {
            PacketMessenger packet_messenger = OnlineMultiplayerManager.packetMessenger;

            if (number_of_bounces == 0)
            {
                SessionMember local_member = OnlineMultiplayerManager.sessionMember_FirstLocalPlayer;
                if (packet_messenger == null || local_member == null || local_member.localNetworkGamer == null)
                    return;

                packet_messenger.WriteMessage_Synchronize(GetTimeStamp(), their_time, 1);
                packet_messenger.SendNetworkDataNow(local_member);
            }
            else if (hasSentPingRequest && our_time_they_echo == pingRequestTimeStamp)
            {
                pingMilliseconds = (int)(GetTimeStamp() - our_time_they_echo);
                hasPingMeasurement = true;
            }
        }

        /// <summary>
        /// Blank for local players and until a ping has been measured
        /// </summary>
        public string GetString_Ping()
        {
            if (isLocalPlayer || !hasPingMeasurement)
                return " ";

            return UINumericStrings.GetStr(pingMilliseconds);
        }

        static uint GetTimeStamp()
        {
            return (uint)Environment.TickCount;
        }

        #endregion
    }
}
