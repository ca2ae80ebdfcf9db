namespace ZombieDeathQuota.Tests.Online
{
    using System.Linq;
    using System.Reflection;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Net;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>Issue 11: rules the online jobs rest on: the start message's format, and a change of host.</summary>
    [Collection(GameCollection.Name)]
    public sealed class OnlineRulesTests
    {
        readonly GameHarness game;

        public OnlineRulesTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        [Fact]
        public void TheStartMessageIsFourReliableBytesThatReadBackAsTheStart()
        {
            byte[] data = game.OnGameThread(() =>
            {
                using (NetworkSession session = NetworkSession.Create(NetworkSessionType.PlayerMatch,
                    new[] { new SignedInGamer(PlayerIndex.One, "Host"), new SignedInGamer(PlayerIndex.Two, "Guest") }, 6, 0, null))
                {
                    PacketMessenger messenger = new PacketMessenger();
                    messenger.SendNetworkDataNow_ReliableMessage_StartGame(session.LocalGamers[0]);
                    session.Update();
                    session.LocalGamers[1].ReceiveData(messenger.packetReader, out NetworkGamer sender);
                    Assert.Equal("Host", sender.Gamertag);
                    return ((System.IO.MemoryStream)messenger.packetReader.BaseStream).ToArray();
                }
            });

            Assert.Equal(new byte[] { (byte)MultiplayerMessageType.StartGameplay, (byte)MultiplayerMessageGameMode.Activate, 0, 0 }, data);

            PacketMessenger reader = new PacketMessenger();
            reader.packetReader.Load(data);
            bool is_alive = true, is_on_map = true;
            Assert.Equal(MultiplayerMessageType.StartGameplay, reader.ReadMessage_MessageType(ref is_alive, ref is_on_map));
            Assert.False(is_alive || is_on_map);
        }

        [Fact]
        public void AGuestWhoBecomesHostGetsTheHostsLobbyAndAHostWhoIsNoLongerHostLeaves()
        {
            // the game joins another machine's friends lobby by an accepted invitation, as a guest
            NetworkSession host = game.OnGameThread(() => NetworkSession.Create(NetworkSessionType.PlayerMatch,
                new[] { new SignedInGamer(PlayerIndex.One, "Host") }, 6, 0, OnlineMultiplayerHelpers.SessionProperties_FriendsAndInvitesLobby));
            try
            {
                game.OnGameThread(() =>
                {
                    Guide.SetPaidForTests(true);
                    OnlineMultiplayerManager.InviteAcceptedEventHandler(null, new InviteAcceptedEventArgs(Gamer.SignedInGamers[PlayerIndex.One], false));
                });
                Assert.True(game.RunUntilTop("OnlineLobbyScreen"));
                Assert.Equal(new[] { "Invite Player", "Character " }, MenuTexts());

                // the host changes to the game's player: its lobby is now the host's
                game.OnGameThread(() => HostChanged(session => session.RemoteGamers[0], session => session.LocalGamers[0]));
                Assert.Equal(new[] { "Start", "Invite Player", "Character " }, MenuTexts());

                // and from it: it leaves for the main menu
                game.OnGameThread(() => HostChanged(session => session.LocalGamers[0], session => session.RemoteGamers[0]));
                Assert.True(game.RunUntilTop("MainMenuScreen"));
            }
            finally
            {
                game.OnGameThread(() =>
                {
                    host.Dispose();
                    Guide.SetPaidForTests(false);
                    OnlineMultiplayerManager.EndNetworkSessionClearManager("test end");
                });
            }
        }

        /// <summary>The game's session raises HostChanged (the session stand-in has no host migration).</summary>
        static void HostChanged(System.Func<NetworkSession, NetworkGamer> old_host, System.Func<NetworkSession, NetworkGamer> new_host)
        {
            NetworkSession session = (NetworkSession)typeof(OnlineMultiplayerManager).GetField("networkSession", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            typeof(OnlineMultiplayerManager).GetMethod("HostChanged_EventHandler", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { session, new HostChangedEventArgs(old_host(session), new_host(session)) });
        }

        string[] MenuTexts()
        {
            return game.OnGameThread(() =>
            {
                object lobby = game.TopScreen;
                var entries = (System.Collections.IEnumerable)lobby.GetType().BaseType.GetProperty("MenuEntries", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lobby);
                return entries.Cast<object>().Select(entry => (string)entry.GetType().GetProperty("Text").GetValue(entry)).ToArray();
            });
        }
    }
}
