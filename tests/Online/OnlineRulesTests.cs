namespace ZombieDeathQuota.Tests.Online
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Net;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>Issue 11: a rule the online jobs rest on: the start message's format.</summary>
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
    }
}
