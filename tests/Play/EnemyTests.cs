namespace ZombieDeathQuota.Tests.Play
{
    using System.Linq;
    using System.Reflection;
    using Microsoft.Xna.Framework;
    using Xunit;
    using ZombieDeathQuota;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>Issue 10, job 21: the zombies and the drones hunt the player and hurt him.</summary>
    [Collection(GameCollection.Name)]
    public class EnemyTests
    {
        readonly GameHarness game;
        readonly Dela player = World.delaPlayer1;

        public EnemyTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        int Health
        {
            get { return game.OnGameThread(() => player.healthWeaponsAndItems.player_Health); }
        }

        [Fact]
        public void AZombieRunsUpAndBitesAndADroneInRangeFiresPlasmaAtThePlayer()
        {
            Play.StartLevel(game);

            // a green runner 8 m off, facing the player, sees him, runs up and bites: 5
            MonsterZombie zombie = Play.PlaceZombie(game, player, 8f, ZombieTypes.GreenRunner, ZombieStates.Resting);
            Assert.True(game.RunUntil(() => player.healthWeaponsAndItems.player_Health < 99, 300));
            Assert.Equal(94, Health);
            Assert.True(game.OnGameThread(() => Vector3.Distance(zombie.position, player.GetPosition())) < 3f);
            game.OnGameThread(() => MonsterManager.ClearZombies_AlsoReturnEmittersFromZombies());

            // a drone that has the player within 15 m fires; its plasma's blast takes 10
            object ships = typeof(DroneManager).GetField("droneShips", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(World.droneManager);
            FieldInfo drone_position = typeof(DroneShip).GetField("position", BindingFlags.Instance | BindingFlags.NonPublic);
            DroneShip drone = game.OnGameThread(() => ((DroneShip[])ships).First(d => d.IsActive() && ((Vector3)drone_position.GetValue(d)).Y < 14f));
            game.OnGameThread(() =>
            {
                Vector3 at = (Vector3)drone_position.GetValue(drone);
                player.SetPosition(new Vector3(at.X + 6f, player.GetPosition().Y, at.Z));
            });
            Assert.True(game.RunUntil(() => World.droneManager.isDronePlasmaExploding, 300));
            int before = Health;
            game.Run(1);
            Assert.Equal(before - 10, Health);
        }

        [Fact]
        public void ADroneFiresAtTheSecondPlayerWhileTheFirstIsOutOfItsSight()
        {
            Play.StartCoopLevel(game);
            Dela player2 = World.ericPlayer2;

            // no robots; player one under the flyover, far off and hidden from the drone; player two in the open 6 m from it
            object ships = typeof(DroneManager).GetField("droneShips", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(World.droneManager);
            FieldInfo drone_position = typeof(DroneShip).GetField("position", BindingFlags.Instance | BindingFlags.NonPublic);
            DroneShip drone = game.OnGameThread(() => ((DroneShip[])ships).First(d => d.IsActive() && ((Vector3)drone_position.GetValue(d)).Y < 14f));
            game.OnGameThread(() =>
            {
                Vector3 at = (Vector3)drone_position.GetValue(drone);
                player.SetPosition(new Vector3(31.5f, 2.7f, 170.5f));
                player2.SetPosition(new Vector3(at.X + 6f, player2.GetPosition().Y, at.Z));
                MonsterManager.ClearZombies_AlsoReturnEmittersFromZombies();
            });
            Assert.True(game.RunUntil(() => player2.healthWeaponsAndItems.player_Health < 99, 300));
            Assert.Equal(89, game.OnGameThread(() => player2.healthWeaponsAndItems.player_Health));
        }
    }
}
