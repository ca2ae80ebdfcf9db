namespace ZombieDeathQuota.Tests.Play
{
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>Issue 10, job 19: the torch, the force field and first aid; the blood haze of low health.</summary>
    [Collection(GameCollection.Name)]
    public class ItemTests
    {
        readonly GameHarness game;
        readonly Dela player = World.delaPlayer1;

        public ItemTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        [Fact]
        public void RBSwitchesTheTorchLTRaisesTheShieldForTwoSecondsAndBUsesFirstAidAgainstTheHaze()
        {
            Play.StartLevel(game);

            game.Tap(Buttons.RightShoulder);
            Assert.True(game.OnGameThread(() => player.IsLightOn()));
            game.Tap(Buttons.RightShoulder);
            Assert.False(game.OnGameThread(() => player.IsLightOn()));

            // the shield: one of the two charges, up for 60 frames
            game.Tap(Buttons.LeftTrigger);
            Assert.True(game.OnGameThread(() => player.onlineExtraInfo.IsShieldActive()));
            Assert.Equal(1, game.OnGameThread(() => player.onlineExtraInfo.numShieldsLeft));
            game.Run(58);
            Assert.False(game.OnGameThread(() => player.onlineExtraInfo.IsShieldActive()));

            // below 30 health the red haze and the heartbeat come; a first-aid pack gives 50 back and they go
            DelaHealthWeaponsItemsAndScore hands = player.healthWeaponsAndItems;
            game.OnGameThread(() => hands.player_Health = 25);
            game.Run(1);
            Assert.True(game.OnGameThread(() => Renderer.bloodHazeRenderer.haze3_ExtraController1) > 0f);
            game.Tap(Buttons.B);
            Assert.Equal(75, game.OnGameThread(() => hands.player_Health));
            Assert.Equal(0, game.OnGameThread(() => hands.player_NumFirstAidPacksCarried));
            Assert.Equal(0f, game.OnGameThread(() => Renderer.bloodHazeRenderer.haze3_ExtraController1));

            // with no pack left B does nothing
            game.Tap(Buttons.B);
            Assert.Equal(75, game.OnGameThread(() => hands.player_Health));
        }
    }
}
