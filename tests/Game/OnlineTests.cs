namespace ZombieDeathQuota.Tests.Game
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Net;
    using Xunit;
    using ZombieDeathQuota;

    /// <summary>Issues 4 and 7: the online messages and the online score.</summary>
    [Collection("Game statics")]
    public class OnlineTests
    {
        [Fact]
        public void AMessageTypeOutsideTheMessagesIsInvalidAndAMovementMessageReadsBackWhatWasSent()
        {
            var messenger = new PacketMessenger();
            MultiplayerMessageType Read(byte type)
            {
                messenger.packetReader.Load(new[] { type });
                return messenger.ReadMessage_MessageType();
            }
            Assert.Equal(MultiplayerMessageType.Invalid, Read(0));
            Assert.Equal(MultiplayerMessageType.Invalid, Read((byte)MultiplayerMessageType.MessageCount));
            Assert.Equal(MultiplayerMessageType.Invalid, Read(255));
            Assert.Equal(MultiplayerMessageType.SynchronizeClockTime, Read(1));
            Assert.Equal(MultiplayerMessageType.StartGameplay, Read((byte)MultiplayerMessageType.StartGameplay));

            // a dying player's movement message, as the receiving loop reads it: its type byte carries two flags
            messenger.WriteMessage_CharacterMovementData(new Vector3(50.0f, 12.5f, 180.0f), 1.0f, true, false, false, true, false,
                false, 0, 12, 3, 345, true, 4, 2, 80, true, false);
            messenger.packetReader.Load(messenger.packetWriter.TakeData());
            bool is_alive = false, is_on_map = true;
            Assert.Equal(MultiplayerMessageType.MovementData_Dieing, messenger.ReadMessage_MessageType(ref is_alive, ref is_on_map));
            Assert.True(is_alive);
            Assert.False(is_on_map);

            Vector3 position = Vector3.Zero;
            float heading = 0;
            bool invincible = true, hit = false, firing = true, flag1 = false, flag2 = true;
            int hit_id = 0, kills = 0, captures = 0, killer = 0, deaths = 0, frame = 0, health = 0;
            messenger.ReadMessage_CharacterMovementData(ref position, ref heading, ref invincible, ref hit, ref firing, false,
                ref hit_id, ref kills, ref captures, true, ref killer, ref deaths, ref frame, ref flag1, ref flag2, ref health);
            Assert.Equal((12, 3, 4, 2, 80, 345), (kills, captures, killer, deaths, health, frame));
            Assert.Equal((false, true, false, true, false), (invincible, hit, firing, flag1, flag2));
            Assert.True(Vector3.Distance(new Vector3(50.0f, 12.5f, 180.0f), position) < 0.02f);
            Assert.Equal(1.0f, heading, 1);
        }

        [Fact]
        public void AMembersScoreIsItsKillsAndStartsAgainWithEachGame()
        {
            var gamers = new[] { new SignedInGamer(PlayerIndex.One, "Host"), new SignedInGamer(PlayerIndex.Two, "Guest") };
            using (NetworkSession session = NetworkSession.Create(NetworkSessionType.PlayerMatch, gamers, 8, 0, null))
            {
                var me = new SessionMember(session.LocalGamers[0]);
                var them = new SessionMember(session.LocalGamers[1]);
                Assert.Same(me, session.LocalGamers[0].Tag);            // where the game finds a gamer's member

                // a local player's kills are counted on the member (OnlineWorld); captured zones do not score
                me.playerKills++;
                me.playerKills++;
                me.CapturedZone(4);
                me.CapturedZone(9);
                Assert.Equal(2, me.CalculatePlayerScore());
                Assert.Equal(2, me.playerCaptures);

                // a remote player's arrive in their movement messages
                them.ReceiveNetworkUpdate_KillsAndCapturesAndHealth(7, 0, 50);
                Assert.Equal(7, them.CalculatePlayerScore());
                Assert.Equal(0.5f, them.GetHealth());

                // and their deaths only while they are dying (0 otherwise): only a higher count is news
                them.ReceiveNetworkUpdate_DeathCount(2, 5);
                them.ReceiveNetworkUpdate_DeathCount(0, 0);
                Assert.Equal(2, them.numDeaths);
                Assert.Equal(5, them.killedByID);

                me.LocalPlayerUpdate_DeathCountIncreaseKillerID(them.networkID);
                me.ResetForNextGameplaySession();
                Assert.Equal(0, me.CalculatePlayerScore());
                Assert.Equal((0, 0, 1f), (me.playerCaptures, me.numDeaths, me.GetHealth()));
            }
        }
    }
}
