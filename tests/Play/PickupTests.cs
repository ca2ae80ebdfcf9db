namespace ZombieDeathQuota.Tests.Play
{
    using System.Linq;
    using Xunit;
    using ZombieDeathQuota;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>Issue 10, job 20: pickups.</summary>
    [Collection(GameCollection.Name)]
    public class PickupTests
    {
        readonly GameHarness game;
        readonly Dela player = World.delaPlayer1;

        public PickupTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        [Fact]
        public void WalkingOntoAPowercoreCountsIt()
        {
            Play.StartLevel(game);
            Play.PlacePickup(game, player, PickupItemNames.BioHazard, 4f);
            int placed = game.OnGameThread(() => World.pickupManager.iNextPickupToAdd) - 1;

            game.Stick(true, 0, 1);
            bool collected = game.RunUntil(() => player.healthWeaponsAndItems.stats_NumBiohazardContainersCollected == 1, 60);
            game.Stick(true, 0, 0);

            Assert.True(collected);
            Assert.Equal(1, game.OnGameThread(() => World.UI_GetPlayer_NumBiohazardContainersCollected_BothPlayer()));
            Assert.False(game.OnGameThread(() => World.pickupManager.pickups[placed].IsInUse()));
        }
    }
}
