namespace ZombieDeathQuota.Tests.Play
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>Issue 10, jobs 17 and 18: shoot, reload, swap weapon, the grenade launcher, the rifle scope.</summary>
    [Collection(GameCollection.Name)]
    public class WeaponTests
    {
        readonly GameHarness game;
        readonly Dela player = World.delaPlayer1;

        public WeaponTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        DelaHealthWeaponsItemsAndScore Hands
        {
            get { return player.healthWeaponsAndItems; }
        }

        [Fact]
        public void FiringAtAZombieInFrontKillsItAndCountsTheKill()
        {
            Play.StartLevel(game);
            MonsterZombie zombie = Play.PlaceZombie(game, player, 6f, ZombieTypes.GreenRunner);

            // two pistol rounds in the head (51 each) end a green runner (100)
            game.Tap(Buttons.RightTrigger);
            game.Run(6);
            game.Tap(Buttons.RightTrigger);

            Assert.True(game.RunUntil(() => Hands.UI_GetPlayer_NumZombiesKilled() == 1, 150));
            game.OnGameThread(() =>
            {
                Assert.True(zombie.AI_IsDead());
                Assert.True(zombie.IsHeadless());
                Assert.Equal(1, Hands.UI_GetPlayer_NumZombiesKilled_Headshot());
                Assert.Equal(2, Hands.stats_Accuracy_ShotsFired);
                Assert.Equal(2, Hands.stats_Accuracy_ShotsHit);
                Assert.Equal(8, Hands.GetCurrentWeapon().numBulletsLeftInCartridge);
            });
        }

        [Fact]
        public void ThePistolFiresOncePerPullTheMachineGunWhileHeldXReloadsYSwapsAndTheRifleScopes()
        {
            Play.StartLevel(game);

            // held down, the pistol fires once
            game.Press(Buttons.RightTrigger);
            game.Run(15);
            game.Release(Buttons.RightTrigger);
            Assert.Equal(9, game.OnGameThread(() => Hands.GetCurrentWeapon().numBulletsLeftInCartridge));

            // Y: pistol, grenade launcher, then the machine gun picked up
            Play.PlacePickup(game, player, PickupItemNames.MachineGun);
            game.Run(2);
            game.Tap(Buttons.Y);
            game.Run(25);
            Assert.Equal(WeaponNames.Shotgun, game.OnGameThread(() => Hands.GetCurrentWeaponType()));
            game.Tap(Buttons.Y);
            game.Run(25);
            Assert.Equal(WeaponNames.MachineGun, game.OnGameThread(() => Hands.GetCurrentWeaponType()));

            // held down, the machine gun goes on firing
            FirearmWeapon machine_gun = Hands.weaponMachineGun;
            game.Press(Buttons.RightTrigger);
            game.Run(20);
            game.Release(Buttons.RightTrigger);
            game.Run(1);
            int left = game.OnGameThread(() => machine_gun.numBulletsLeftInCartridge);
            Assert.InRange(left, 20, 28);

            // X: a full magazine from the rucksack
            game.Tap(Buttons.X);
            Assert.True(game.RunUntil(() => machine_gun.weaponState == WeaponState.ReadyToFire, 40));
            Assert.Equal(32, game.OnGameThread(() => machine_gun.numBulletsLeftInCartridge));
            Assert.Equal(5 * 32 - (32 - left), game.OnGameThread(() => machine_gun.numRucksackBulletsLeft));

            // the rifle picked up is next; the right stick's click brings its scope up and down
            Play.PlacePickup(game, player, PickupItemNames.Rifle);
            game.Run(2);
            game.Tap(Buttons.Y);
            game.Run(25);
            Assert.Equal(WeaponNames.Rifle, game.OnGameThread(() => Hands.GetCurrentWeaponType()));
            game.Tap(Buttons.RightStick);
            game.Run(12);
            Assert.True(game.OnGameThread(() => Hands.IsInSniperMode_SlowDownWeaponMovementSpeed()));
            game.Tap(Buttons.RightStick);
            game.Run(12);
            Assert.False(game.OnGameThread(() => Hands.IsInSniperMode_ShowScope()));
        }

        [Fact]
        public void TheGrenadeLauncherSpendsAGrenadeBlowingUpTheZombiesAroundAndTheyDropPowercoresOrGrenades()
        {
            Play.StartLevel(game);
            game.Tap(Buttons.Y);
            game.Run(25);
            Assert.Equal(WeaponNames.Shotgun, game.OnGameThread(() => Hands.GetCurrentWeaponType()));

            // a crowd 7 m ahead: one in the middle, 6 around it at 1.2 m and 12 at 2.4 m
            var crowd = new List<MonsterZombie>();
            crowd.Add(Play.PlaceZombie(game, player, 7f, ZombieTypes.GreenRunner));
            foreach (var ring in new[] { (1.2f, 6), (2.4f, 12) })
            {
                for (int i = 0; i < ring.Item2; i++)
                {
                    double angle = MathHelper.TwoPi * i / ring.Item2;
                    crowd.Add(Play.PlaceZombie(game, player, 7f + ring.Item1 * (float)Math.Cos(angle), ZombieTypes.GreenRunner,
                                               ZombieStates.InitialState_StandingStill, ring.Item1 * (float)Math.Sin(angle)));
                }
            }
            int pickups_before = game.OnGameThread(() => World.pickupManager.iNextPickupToAdd);

            game.Tap(Buttons.RightTrigger);
            Assert.Equal(3, game.OnGameThread(() => Hands.player_NumGrenadeCarried));
            Assert.True(game.RunUntil(() => World.activeAmmo.IsExplosionActive, 30));
            Assert.True(game.OnGameThread(() => crowd.All(z => z.AI_IsDead())));

            // each is counted as blown up when it lies still, and one in three drops something: on level 1 a powercore
            // or grenades
            Assert.True(game.RunUntil(() => Hands.UI_GetPlayer_NumZombiesKilled() == crowd.Count, 150));
            game.Run(20);
            game.OnGameThread(() =>
            {
                Assert.Equal(crowd.Count, Hands.stats_NumberOfZombiesBlownUp);
                PickupItem[] drops = World.pickupManager.pickups.Skip(pickups_before).Take(World.pickupManager.iNextPickupToAdd - pickups_before).ToArray();
                Assert.NotEmpty(drops);
                Assert.All(drops, d => Assert.Contains(d.pickupType, new[] { PickupItemNames.BioHazard, PickupItemNames.Grenades }));
            });
        }
    }
}
