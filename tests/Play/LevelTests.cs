namespace ZombieDeathQuota.Tests.Play
{
    using System.Linq;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota;
    using ZombieDeathQuota.Tests.Harness;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>Issue 10, job 15: a level starts from level select and from co-op set-up.</summary>
    [Collection(GameCollection.Name)]
    public class LevelTests
    {
        readonly GameHarness game;

        public LevelTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        [Fact]
        public void ALevelStartsWithItsPanelItsRobotsDronesAndPickupsPlacedAndItsLoadout()
        {
            Play.OpenMainMenu(game);
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("LevelSelectScreen"));
            for (int i = 0; i < 6; i++)
            {
                game.Tap(Buttons.DPadLeft);
            }
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("GameplayScreen", 600));

            // the panel "Level 1 / Collect 9 Powercores" is up, and the player has no control under it
            Assert.True(game.RunUntil(() => World.aiMasterBrain.LevelIntroTextFadeValue() == 1f, 100));
            Assert.Equal(0, Levels.GetLevelNumberIndexZeroBased());
            Assert.Equal(9, Levels.initLevel_NumBiohazardContainersRequired);
            game.Tap(Buttons.RightTrigger);
            Assert.Equal(0, game.OnGameThread(() => World.delaPlayer1.healthWeaponsAndItems.stats_Accuracy_ShotsFired));

            Play.RunPastIntro(game);
            game.OnGameThread(() =>
            {
                MonsterZombie[] robots = MonsterManager.zombies.Where(z => z.IsActive).ToArray();
                Assert.Equal(5, robots.Count(z => z.GetZombieType() == ZombieTypes.RedJumper));
                Assert.True(robots.Count(z => z.GetZombieType() == ZombieTypes.GreenRunner) >= 15 + 20);    // runners and crawlers at least

                var drones = (System.Array)typeof(DroneManager).GetField("droneShips", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(World.droneManager);
                Assert.Contains(drones.Cast<DroneShip>(), d => d.IsActive());

                PickupItem[] pickups = World.pickupManager.pickups.Take(World.pickupManager.iNextPickupToAdd).ToArray();
                Assert.True(pickups.Count(p => p.pickupType == PickupItemNames.BioHazard) >= 20);
                // a rifle, a machine gun and first aid to find (each falls on a random spawn, and is left out if that
                // spawn is taken already)
                Assert.Contains(pickups, p => p.pickupType == PickupItemNames.Heatlh_FirstAidPack);
                Assert.Contains(pickups, p => p.pickupType == PickupItemNames.Rifle || p.pickupType == PickupItemNames.MachineGun);

                // level 1's loadout: the pistol and the grenade launcher, 4 grenades, 1 first-aid pack
                DelaHealthWeaponsItemsAndScore p1 = World.delaPlayer1.healthWeaponsAndItems;
                Assert.Equal(new[] { WeaponNames.Pistol, WeaponNames.Shotgun }, p1.weaponsCurrentlyHeld.Take(p1.numWeaponsHeld).Select(w => w.weaponType));
                Assert.Equal(WeaponNames.Pistol, p1.GetCurrentWeaponType());
                Assert.Equal(4, p1.player_NumGrenadeCarried);
                Assert.Equal(1, p1.player_NumFirstAidPacksCarried);
                Assert.Equal(99, p1.player_Health);
            });
        }

        [Fact]
        public void ACoopLevelPlacesBothPlayersWithTheLoadoutAndPlayerTwosKillAndReloadAreHis()
        {
            Play.StartCoopLevel(game);

            Assert.True(game.OnGameThread(() => World.IsTwoPlayerGame()));
            Assert.NotEqual(game.OnGameThread(() => World.delaPlayer1.GetPosition()), game.OnGameThread(() => World.ericPlayer2.GetPosition()));
            game.OnGameThread(() =>
            {
                DelaHealthWeaponsItemsAndScore p2 = World.ericPlayer2.healthWeaponsAndItems;
                Assert.Equal(new[] { WeaponNames.Pistol, WeaponNames.Shotgun }, p2.weaponsCurrentlyHeld.Take(p2.numWeaponsHeld).Select(w => w.weaponType));
                Assert.Equal(4, p2.player_NumGrenadeCarried);
                Assert.Equal(1, p2.player_NumFirstAidPacksCarried);
            });

            // player two's pad fires player two's gun
            MonsterZombie zombie = Play.PlaceZombie(game, World.ericPlayer2, 6f, ZombieTypes.GreenRunner);
            game.Tap(Buttons.RightTrigger, 2);
            game.Run(6);
            game.Tap(Buttons.RightTrigger, 2);

            Assert.True(game.RunUntil(() => World.ericPlayer2.healthWeaponsAndItems.UI_GetPlayer_NumZombiesKilled() == 1, 150));
            Assert.True(game.OnGameThread(() => zombie.AI_IsDead()));
            Assert.Equal(0, game.OnGameThread(() => World.delaPlayer1.healthWeaponsAndItems.UI_GetPlayer_NumZombiesKilled()));

            // player one looking through the rifle's scope keeps it up while player two reloads
            DelaHealthWeaponsItemsAndScore p1 = World.delaPlayer1.healthWeaponsAndItems;
            Play.PlacePickup(game, World.delaPlayer1, PickupItemNames.Rifle);
            game.Run(2);
            game.Tap(Buttons.Y);
            game.Run(25);
            game.Tap(Buttons.Y);
            game.Run(25);
            Assert.Equal(WeaponNames.Rifle, game.OnGameThread(() => p1.GetCurrentWeaponType()));
            game.Tap(Buttons.RightStick);
            game.Run(12);
            game.Tap(Buttons.X, 2);
            game.Run(5);
            Assert.Equal(WeaponState.Reloading, game.OnGameThread(() => World.ericPlayer2.healthWeaponsAndItems.GetCurrentWeapon().weaponState));
            Assert.True(game.OnGameThread(() => p1.IsInSniperMode_SlowDownWeaponMovementSpeed()));
        }
    }
}
