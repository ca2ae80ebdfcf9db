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
        public void WhenTheHostLeavesTheGamerWhoJoinedFirstOfThoseLeftHostsAndOnlyTheGamesOwnPlayerGetsTheHostsLobby()
        {
            // another machine hosts a friends lobby, as the game does, another joins it, then the game by an invitation
            NetworkSession host = game.OnGameThread(() => NetworkSession.Create(NetworkSessionType.PlayerMatch,
                new[] { new SignedInGamer(PlayerIndex.One, "Host") }, 6, 0, OnlineMultiplayerHelpers.SessionProperties_FriendsAndInvitesLobby));
            NetworkSession first_guest = null;
            try
            {
                game.OnGameThread(() =>
                {
                    host.AllowHostMigration = true;
                    first_guest = NetworkSession.Join(NetworkSession.Find(NetworkSessionType.PlayerMatch, new[] { new SignedInGamer(PlayerIndex.One, "FirstGuest") },
                        OnlineMultiplayerHelpers.SessionProperties_FriendsAndInvitesLobby).Single());
                    Guide.SetPaidForTests(true);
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
            finally
            {
                game.OnGameThread(() =>
                {
                    host.Dispose();
                    first_guest?.Dispose();
                    Guide.SetPaidForTests(false);
                    OnlineMultiplayerManager.EndNetworkSessionClearManager("test end");
                });
            }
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
