namespace ZombieDeathQuota.Tests.Play
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota;
    using ZombieDeathQuota.Tests.Harness;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>Issue 10: the rules the gameplay jobs rest on: damage, the pickups' effects and caps, the drops.</summary>
    [Collection(GameCollection.Name)]
    public class RulesTests
    {
        readonly GameHarness game;
        readonly Dela player = World.delaPlayer1;

        public RulesTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        DelaHealthWeaponsItemsAndScore Hands
        {
            get { return player.healthWeaponsAndItems; }
        }

        /// <summary>How many rounds of this ammo, each through the head or the body, until the zombie is dead.</summary>
        static int RoundsToKill(MonsterZombie zombie, ActiveAmmoName ammo_type, bool head)
        {
            Vector3 forward = zombie.GetForwardDirection();
            Vector3 target = head ? zombie.position + new Vector3(0, 1.56f, 0) + forward * 0.12f : zombie.position + new Vector3(0, 0.8f, 0);
            Vector3 across = Vector3.Cross(forward, Vector3.Up);

            ActiveAmmo ammo = new ActiveAmmo(SplitscreenPlayer.One_LHS_Della);
            ammo.ammoType = ammo_type;
            ammo.bulletRange = 50f;
            ammo.bulletFlightPath = new Ray(target - across * 5f, across);

            int rounds = 0;
            while (zombie.AI_IsDead() == false && rounds < 10)
            {
                Assert.True(zombie.CheckAmmoCollision(ammo));
                rounds++;
            }
            return rounds;
        }

        [Fact]
        public void DamageFromTheGunsToTheZombiesAndFromTheZombiesAndDronesToThePlayer()
        {
            Play.StartLevel(game);

            // the guns: a green runner has 100, a red jumper 200; the pistol takes 34 (51 in the head), the rifle 70
            // (101), the machine gun 26 (34)
            float distance = 20f;
            MonsterZombie Zombie(ZombieTypes type)
            {
                distance += 3f;
                return Play.PlaceZombie(game, player, distance, type);
            }
            var expected = new (ZombieTypes, ActiveAmmoName, bool, int)[]
            {
                (ZombieTypes.GreenRunner, ActiveAmmoName.Bullet9MM, false, 3),
                (ZombieTypes.GreenRunner, ActiveAmmoName.Bullet9MM, true, 2),
                (ZombieTypes.RedJumper, ActiveAmmoName.Bullet9MM, true, 4),
                (ZombieTypes.GreenRunner, ActiveAmmoName.RifleRound, false, 2),
                (ZombieTypes.GreenRunner, ActiveAmmoName.RifleRound, true, 1),
                (ZombieTypes.RedJumper, ActiveAmmoName.RifleRound, true, 2),
                (ZombieTypes.GreenRunner, ActiveAmmoName.MachineGunBullet, false, 4),
                (ZombieTypes.GreenRunner, ActiveAmmoName.MachineGunBullet, true, 3),
            };
            foreach (var (type, ammo, head, rounds) in expected)
            {
                MonsterZombie zombie = Zombie(type);
                Assert.Equal(rounds, game.OnGameThread(() => RoundsToKill(zombie, ammo, head)));
            }

            // the player: a bite takes 5 (a second within 5 frames nothing), a drone's plasma 10, a crawler's blast 20
            game.OnGameThread(() => Hands.Message_DelaHasBeenHit(ZombieTypes.GreenRunner));
            game.OnGameThread(() => Hands.Message_DelaHasBeenHit(ZombieTypes.RedJumper));
            Assert.Equal(94, game.OnGameThread(() => Hands.player_Health));
            game.Run(6);
            game.OnGameThread(() => Hands.Message_DelaHasBeenHit(ZombieTypes.RedJumper));
            Assert.Equal(89, game.OnGameThread(() => Hands.player_Health));
            game.OnGameThread(() => Hands.Message_DelaHasBeenHit_Explosion(false));
            Assert.Equal(79, game.OnGameThread(() => Hands.player_Health));
            game.OnGameThread(() => Hands.Message_DelaHasBeenHit_Explosion(true));
            Assert.Equal(59, game.OnGameThread(() => Hands.player_Health));
            Assert.Equal(40, game.OnGameThread(() => Hands.stats_AmountOfHealthLost));

            // a zombie's arm against the player's body: nothing through the shield, 5 once it is down
            game.Run(6);
            game.Tap(Buttons.LeftTrigger);
            Assert.True(game.OnGameThread(() => player.AI_ZombieAttack(player.GetPosition(), 1.4f, ZombieTypes.GreenRunner)));
            Assert.Equal(59, game.OnGameThread(() => Hands.player_Health));
            game.Run(60);
            Assert.True(game.OnGameThread(() => player.AI_ZombieAttack(player.GetPosition(), 1.4f, ZombieTypes.GreenRunner)));
            Assert.Equal(54, game.OnGameThread(() => Hands.player_Health));
        }

        [Fact]
        public void PickupsGiveTheirItemsUpToTheirCapsAndKilledZombiesDropByTheLevel()
        {
            Play.StartLevel(game);

            void PickUp(PickupItemNames item)
            {
                Play.PlacePickup(game, player, item);
                game.Run(2);
            }

            // grenades: 2 a box, 10 at most (the effective cap, though a box could take them to 20)
            PickUp(PickupItemNames.Grenades);
            Assert.Equal(6, game.OnGameThread(() => Hands.player_NumGrenadeCarried));
            game.OnGameThread(() => Hands.player_NumGrenadeCarried = 9);
            PickUp(PickupItemNames.Grenades);
            Assert.Equal(10, game.OnGameThread(() => Hands.player_NumGrenadeCarried));

            // first aid: 1 a pack, 5 at most
            PickUp(PickupItemNames.Heatlh_FirstAidPack);
            Assert.Equal(2, game.OnGameThread(() => Hands.player_NumFirstAidPacksCarried));
            game.OnGameThread(() => Hands.player_NumFirstAidPacksCarried = 5);
            PickUp(PickupItemNames.Heatlh_FirstAidPack);
            Assert.Equal(5, game.OnGameThread(() => Hands.player_NumFirstAidPacksCarried));

            // a weapon: held full once; picked up again, filled up, still held once
            FirearmWeapon rifle = Hands.weaponRifle;
            PickUp(PickupItemNames.Rifle);
            Assert.True(game.OnGameThread(() => Hands.AreWeHolding(WeaponNames.Rifle)));
            Assert.Equal((12, 48), game.OnGameThread(() => (rifle.numBulletsLeftInCartridge, rifle.numRucksackBulletsLeft)));
            game.OnGameThread(() => { rifle.numBulletsLeftInCartridge = 0; rifle.numRucksackBulletsLeft = 0; });
            PickUp(PickupItemNames.Rifle);
            Assert.Equal((12, 48), game.OnGameThread(() => (rifle.numBulletsLeftInCartridge, rifle.numRucksackBulletsLeft)));
            Assert.Equal(3, game.OnGameThread(() => Hands.numWeaponsHeld));

            // ammo: each weapon held (not the pistol, which never runs out) gets a full magazine and 40 % of its rucksack
            game.OnGameThread(() => { rifle.numBulletsLeftInCartridge = 1; rifle.numRucksackBulletsLeft = 10; });
            PickUp(PickupItemNames.Ammo);
            Assert.Equal((12, 10 + 19), game.OnGameThread(() => (rifle.numBulletsLeftInCartridge, rifle.numRucksackBulletsLeft)));
            game.OnGameThread(() => rifle.numRucksackBulletsLeft = 40);
            PickUp(PickupItemNames.Ammo);
            Assert.Equal(48, game.OnGameThread(() => rifle.numRucksackBulletsLeft));
            Assert.Equal(9999990, game.OnGameThread(() => Hands.weaponPistol.numRucksackBulletsLeft));

            // drops: 1 in 5 a powercore, else 1 in 3 grenades, else ammo; on the pistol-only levels (1 and 4) grenades
            // instead of ammo
            try
            {
                Assert.Equal(new[] { PickupItemNames.BioHazard, PickupItemNames.Grenades }, Drops(WorldLevelName.First));
                Assert.Equal(new[] { PickupItemNames.BioHazard, PickupItemNames.Grenades, PickupItemNames.Ammo }, Drops(WorldLevelName.Second));
            }
            finally
            {
                game.OnGameThread(() => Levels.InitialiseLevelValues(WorldLevelName.First));
            }
        }

        /// <summary>The kinds of 30 drops on that level (with the random numbers seeded, so always the same draws).</summary>
        PickupItemNames[] Drops(WorldLevelName level)
        {
            return game.OnGameThread(() =>
            {
                Levels.InitialiseLevelValues(level);
                World.pickupManager.ClearUpRemoveAllPickupsFromWorldAndCollision();
                global::LanmeLin.GenerateRandom.SetSeed(10);

                var kinds = new List<PickupItemNames>();
                for (int i = 0; i < 60 && kinds.Count < 30; i++)
                {
                    Vector3 at = player.GetPosition() + new Vector3(i % 10 - 5, 3f, i / 10 - 3);
                    int before = World.pickupManager.iNextPickupToAdd;
                    if (World.pickupManager.AddPickupToWorld_RobotDrop(at))
                    {
                        kinds.Add(World.pickupManager.pickups[before].pickupType);
                    }
                }
                Assert.Equal(30, kinds.Count);
                return kinds.Distinct().OrderBy(k => k).ToArray();
            });
        }
    }
}
