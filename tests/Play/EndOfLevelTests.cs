namespace ZombieDeathQuota.Tests.Play
{
    using System;
    using System.Reflection;
    using GameStateManagement;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota;
    using ZombieDeathQuota.Tests.Harness;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>
    /// Issue 10, second half: how a level started from the menus ends (the helicopter and the score round-up, death and
    /// "MISSION FAILED"), pausing it, and the badges it awards - played through the real game with the virtual pads.
    /// Powercores, kills and damage are handed in through the game's own pickup, kill and damage code.
    /// </summary>
    [Collection(GameCollection.Name)]
    public class EndOfLevelTests
    {
        readonly GameHarness game;

        public EndOfLevelTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
            game.OnGameThread(() => Levels.savedSettings.ClearToDefaults());   // a new profile (in memory; saved as played)
        }

        /// <summary>Title, main menu, level select (co-op: player select, pad 2 joins), level n; until the player may move.</summary>
        void StartLevel(int level, bool coop = false)
        {
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("MainMenuScreen"));
            if (coop)
            {
                game.Tap(Buttons.DPadDown);
            }
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop(coop ? "PlayerSelectScreen" : "LevelSelectScreen"));
            for (int i = 0; i < Levels.Number_Of_Levels; i++)
            {
                game.Tap(Buttons.DPadLeft);
            }
            for (int i = 1; i < level; i++)
            {
                game.Tap(Buttons.DPadRight);
            }
            if (coop)
            {
                game.Tap(Buttons.A, 2);
            }
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("GameplayScreen", 600));
            Assert.Equal((WorldLevelName)(level - 1), Levels.initLevel_LevelName);
            Assert.Equal(coop ? GameType.TwoPlayer : GameType.SinglePlayer, World.gameType);
            Wait(() => World.aiMasterBrain.LevelIntroTextHasFinishedShowing(), 200);
        }

        /// <summary>
        /// Game frames without drawing (the screens' Update, the world's with them), for the long waits: a frame drawn
        /// in software takes a sixth of a second, and the helicopter flies for 900 frames.
        /// </summary>
        void Wait(Func<bool> until, int max_frames)
        {
            bool done = game.OnGameThread(() =>
            {
                ScreenManager screens = ScreenManager.GetGlobalScreenManager();
                GameTime time = new GameTime(TimeSpan.Zero, game.Game.TargetElapsedTime);
                for (int i = 0; i < max_frames && !until(); i++)
                {
                    screens.Update(time);
                }
                return until();
            });
            Assert.True(done, "waited " + max_frames + " frames; on top: " + game.TopScreenType);
        }

        /// <summary>Powercores put where the player stands, one a frame, for the pickup code to collect.</summary>
        void CollectPowercores(Dela player, int count)
        {
            for (int i = 0; i < count; i++)
            {
                game.OnGameThread(() =>
                {
                    Vector3 at = player.GetPosition();
                    Assert.True(World.pickupManager.AddPickupToWorld(PickupItemNames.BioHazard, (int)at.X, (int)(at.Y - 1.2f), (int)at.Z));
                });
                game.Run(1);
            }
        }

        static PlayerSavedSettings SaveFile()
        {
            PlayerSavedSettings file = new PlayerSavedSettings();
            LoadSaveHelpers.Load_ZombieDeathQuotaFile(file);
            return file;
        }

        static T Field<T>(object owner, string name)
        {
            BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
            Type type = (owner as Type) ?? owner.GetType();
            return (T)type.GetField(name, any).GetValue(owner is Type ? null : owner);
        }

        [Fact]
        public void TheQuotaBringsTheHelicopterAndBoardingItEndsInTheRoundUpWhichRecordsTheLevelAndOffersTheNext()
        {
            StartLevel(1);
            Dela player = World.delaPlayer1;

            // kills of every kind, through the game's message for a dead zombie
            game.OnGameThread(() =>
            {
                foreach (DeathType death in new[] { DeathType.Headshot, DeathType.Headshot, DeathType.BlownUp, DeathType.FlamedBurnt,
                                                    DeathType.Shot, DeathType.Shot, DeathType.Shot })
                {
                    World.Message_ZombieDied(ZombieTypes.GreenRunner, death, SplitscreenPlayer.One_LHS_Della, SplitscreenPlayer.One_LHS_Della);
                }
            });

            CollectPowercores(player, Levels.initLevel_NumBiohazardContainersRequired - 1);
            game.Run(5);
            Assert.False(game.OnGameThread(() => World.evacHeli.IsVisible()));
            CollectPowercores(player, 1);
            Assert.True(game.OnGameThread(() => World.evacHeli.IsVisible()));

            // it flies to the evac point nearest the player (level 1 starts beside one); a jump reaches it
            Wait(() => World.evacHeli.IsAtEvacPoint(), 1000);
            Vector3 above = game.OnGameThread(() => World.evacHeli.GetPosition()) - player.GetPosition();
            Assert.True(new Vector2(above.X, above.Z).Length() < 3);
            game.Tap(Buttons.A);
            game.Run(10);
            Assert.True(player.evacuationSuccessOnBoardHeli);
            Assert.True(game.RunUntilTop("ScoreRoundupScreen", 200));

            // the counters come to the level's counts
            ScoreRoundupScreen roundup = (ScoreRoundupScreen)game.TopScreen;
            RoundUpCounters counters = Field<RoundUpCounters>(roundup, "roundupCounters");
            Wait(() => Field<int>(roundup, "frameCounter") > 400, 450);
            int health_lost = player.healthWeaponsAndItems.stats_AmountOfHealthLost;   // the robots may have hit while waiting
            Assert.Equal((1, 3, 7, 9, health_lost, 0), game.OnGameThread(() => (counters.GetCounter_BlownUp_DisplayValue(),
                counters.GetCounter_GunKills_DisplayValue(), counters.GetCounter_Kills_DisplayValue(), counters.GetCounter_Biohazard_DisplayValue(),
                counters.GetCounter_Harm_DisplayValue(), counters.GetCounter_Accuracy_DisplayValue())));

            // the file has the level finished, with its counts and the lifetime kills
            PlayerSavedSettings file = game.OnGameThread(SaveFile);
            PlayerSaves_LevelData first = file.savesLevels[0];
            Assert.Equal((true, false, 1, 7, 2, 9, health_lost), (first.levelFinished_Silver, first.levelFinished_Gold, first.attempts_FinishedLevel,
                first.mostZombiesKilled, first.mostZombiesKilled_Headshots, first.mostBiohazCollected, first.leastHealthLost));
            Assert.Equal(7, file.savesBadgesEtc.totalNumZombie_Kills);

            // Continue: the level select, at level 2
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("LevelSelectScreen", 200));
            Assert.Equal(1, Field<int>(typeof(LevelSelectScreen), "levelNumber"));
        }

        [Fact]
        public void InCoOpTheHelicopterLeavesWithBothPlayersAndAfterTheLastLevelTheEpilogueLeadsToTheTitle()
        {
            game.OnGameThread(() =>
            {
                Guide.SetPaidForTests(true);
                for (int level = 0; level < Levels.Number_Of_Levels - 1; level++)
                {
                    Levels.savedSettings.savesLevels[level].ReceiveParseCompletedLevelStats(GameType.TwoPlayer, 0, 0, 0, 0, 0, 0, 0, false);
                }
            });
            StartLevel(Levels.Number_Of_Levels, true);

            CollectPowercores(World.ericPlayer2, Levels.initLevel_NumBiohazardContainersRequired);
            Wait(() => World.evacHeli.IsAtEvacPoint(), 1000);

            // both stand under it; player one jumps aboard, and the helicopter waits for player two
            game.OnGameThread(() =>
            {
                Vector3 heli = World.evacHeli.GetPosition();
                World.delaPlayer1.SetPosition(heli.X, 2.7f, heli.Z + 1);   // on the ground: out of reach without a jump
                World.ericPlayer2.SetPosition(heli.X, 2.7f, heli.Z - 1);
            });
            game.Tap(Buttons.A, 1);
            game.Run(100);
            Assert.True(World.delaPlayer1.evacuationSuccessOnBoardHeli);
            Assert.Equal("GameplayScreen", game.TopScreenType);
            game.Tap(Buttons.A, 2);
            Assert.True(game.RunUntilTop("ScoreRoundupScreen", 200));
            Assert.True(World.ericPlayer2.evacuationSuccessOnBoardHeli);

            Wait(() => Field<int>(game.TopScreen, "frameCounter") > 60, 100);
            game.Tap(Buttons.A, 2);
            Assert.True(game.RunUntilTop("EpilogueScreen", 200));
            Assert.True(game.OnGameThread(SaveFile).savesLevels[Levels.Number_Of_Levels - 1].levelFinished_TwoPlayerCoop);
            game.Run(61);
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("TitleScreen", 200));
        }

        [Fact]
        public void HealthAtNoneIsMissionFailedWhichKeepsTheDeathInTheFileAndGoesBackToTheTitle()
        {
            StartLevel(1);
            game.OnGameThread(() =>
            {
                while (World.delaPlayer1.healthWeaponsAndItems.player_Health > 0)
                {
                    World.delaPlayer1.healthWeaponsAndItems.Message_DelaHasBeenHit_Explosion(true);
                }
            });

            // the fade to red, then the game over screen, which saves and goes back to the title by itself
            Assert.True(game.RunUntilTop("GameOverScreen", 200));
            game.Run(20);
            PlayerSaves_LevelData first = game.OnGameThread(SaveFile).savesLevels[0];
            Assert.Equal((1, 0, false), (first.attempts_Died, first.attempts_FinishedLevel, first.levelFinished_Silver));
            Assert.True(game.RunUntilTop("TitleScreen", 200));
        }

        [Fact]
        public void StartPausesTheLevelResumeCarriesOnAndQuitGoesToTheTitle()
        {
            StartLevel(1);
            Dela player = World.delaPlayer1;
            game.Stick(true, 0, 1);
            game.Run(5);

            game.Tap(Buttons.Start);
            Assert.Equal("PauseMenuScreen", game.TopScreenType);
            Vector3 paused_at = player.GetPosition();
            game.Run(10);
            Assert.Equal(paused_at, player.GetPosition());

            // Resume Game (B too): the player walks on
            game.Tap(Buttons.B);
            Assert.True(game.RunUntilTop("GameplayScreen"));
            Assert.NotEqual(paused_at, player.GetPosition());
            game.Stick(true, 0, 0);

            // Options opens over the pause menu and comes back to it
            game.Tap(Buttons.Start);
            Assert.True(game.RunUntilTop("PauseMenuScreen"));
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("OptionsMenuScreen"));
            game.Tap(Buttons.B);
            Assert.True(game.RunUntilTop("PauseMenuScreen"));

            // Quit Level, and yes
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("MessageBoxScreen"));
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("TitleScreen", 200));
        }

        [Fact]
        public void ABadgeWonInALevelIsAwardedOnceAndKeptInTheFile()
        {
            StartLevel(1);
            PlayerSaves_BadgeData badges = Levels.savedSettings.savesBadgesEtc;
            game.OnGameThread(() => badges.totalNumZombie_Kills = 198);

            // the 200th kill of a lifetime is "Mild Exterminator"; the 201st awards nothing more
            void Kill() => game.OnGameThread(() => World.Message_ZombieDied(ZombieTypes.RedJumper, DeathType.Shot,
                SplitscreenPlayer.One_LHS_Della, SplitscreenPlayer.One_LHS_Della));
            Kill();
            Assert.False(badges.badge_MildExterminator);
            Kill();
            Assert.True(badges.badge_MildExterminator);
            Assert.Equal(1, badges.NumberOfBadgesAwarded());
            Kill();
            Assert.Equal(1, badges.NumberOfBadgesAwarded());

            // the end of the level (here a death) writes it with the lifetime count
            game.OnGameThread(() => World.delaPlayer1.healthWeaponsAndItems.Message_DelaHasFallen(100));
            game.OnGameThread(() => World.delaPlayer1.healthWeaponsAndItems.Message_DelaHasFallen(100));
            Assert.True(game.RunUntilTop("GameOverScreen", 200));
            game.Run(20);
            PlayerSavedSettings file = game.OnGameThread(SaveFile);
            Assert.True(file.HasBadgeBeenAwarded(BadgeName.MildExterminator));
            Assert.Equal((201, 1), (file.savesBadgesEtc.totalNumZombie_Kills, file.savesBadgesEtc.NumberOfBadgesAwarded()));
        }

        /// <summary>A rule (the round-up's counting), here as its counters beep through the game's sound bank.</summary>
        [Fact]
        public void TheRoundUpCountsEachRowInTurnToItsTargetAndItsTotalKillsAreEveryKill()
        {
            game.OnGameThread(() =>
            {
                // in the screen's order: headshots, burnt, blown up, gun kills, collected, health lost (in threes), accuracy
                var counters = new RoundUpCounters();
                foreach ((int target, int step) in new[] { (2, 1), (1, 1), (4, 1), (3, 1), (9, 1), (10, 3), (50, 1) })
                {
                    counters.AddCounter(target, step, 5);
                }

                counters.Update();
                counters.Update();
                counters.Update();
                Assert.Equal((2, 0, 0), (counters.GetCounter_Headshots_DisplayValue(), counters.GetCounter_Burnt_DisplayValue(),
                    counters.GetCounter_GunKills_DisplayValue()));

                for (int frame = 0; frame < 500; frame++)
                {
                    counters.Update();
                }
                Assert.Equal((4, 3, 10, 9, 10, 50), (counters.GetCounter_BlownUp_DisplayValue(), counters.GetCounter_GunKills_DisplayValue(),
                    counters.GetCounter_Kills_DisplayValue(), counters.GetCounter_Biohazard_DisplayValue(), counters.GetCounter_Harm_DisplayValue(),
                    counters.GetCounter_Accuracy_DisplayValue()));
            });
        }
    }

    /// <summary>The rules under the end of a level: the level records, gold and silver, the level's badges.</summary>
    [Collection("Game statics")]
    public class EndOfLevelRulesTests
    {
        static void PlayLevel(int kills, int health_lost, int shots_fired, int shots_hit)
        {
            DelaHealthWeaponsItemsAndScore stats = World.delaPlayer1.healthWeaponsAndItems;
            stats.ClearPlayerStats();
            stats.stats_NumGreenZombiesDeaths = kills;
            stats.Stats_HasLostHealth(health_lost);
            stats.stats_Accuracy_ShotsFired = shots_fired;
            stats.stats_Accuracy_ShotsHit = shots_hit;
        }

        [Fact]
        public void AWinIsSilverASecondWinGoldAndTheLevelKeepsItsBestCounts()
        {
            PlayerSavedSettings saved = Levels.savedSettings;
            try
            {
                saved.ClearToDefaults();
                Levels.InitialiseLevelValues(WorldLevelName.Second);
                PlayerSaves_LevelData second = saved.savesLevels[1];

                PlayLevel(12, 30, 10, 5);
                Levels.SendLevelStatsToSaveSettings(false, GameType.SinglePlayer);
                Assert.False(second.levelFinished_Silver);
                Levels.SendLevelStatsToSaveSettings(true, GameType.SinglePlayer);
                Assert.Equal((true, false), (second.levelFinished_Silver, second.levelFinished_Gold));
                Assert.Equal((12, 30, 50), (second.mostZombiesKilled, second.leastHealthLost, second.highestAccuracy));

                // every gold mark is 0 (and 10000 health): any second win is gold; the bests stay the best of both
                PlayLevel(8, 45, 10, 9);
                Levels.SendLevelStatsToSaveSettings(true, GameType.SinglePlayer);
                Assert.Equal((true, true, 2, 1), (second.levelFinished_Silver, second.levelFinished_Gold, second.attempts_FinishedLevel, second.attempts_Died));
                Assert.Equal((12, 30, 90), (second.mostZombiesKilled, second.leastHealthLost, second.highestAccuracy));
                Assert.False(saved.savesLevels[0].levelFinished_Silver);
            }
            finally
            {
                saved.ClearToDefaults();
                World.delaPlayer1.healthWeaponsAndItems.ClearPlayerStats();
            }
        }

        [Fact]
        public void AWonLevelAwardsTheBadgesForHowItWasPlayedAndTheLastLevelToFinishAwardsComplete()
        {
            PlayerSavedSettings saved = Levels.savedSettings;
            DelaHealthWeaponsItemsAndScore stats = World.delaPlayer1.healthWeaponsAndItems;
            try
            {
                saved.ClearToDefaults();
                Levels.InitialiseLevelValues(WorldLevelName.First);

                // only the shotgun, no damage, 96 % hits - but lost: nothing
                PlayLevel(5, 0, 25, 24);
                stats.Stats_WeaponUsed_Shotgun();
                Levels.SendLevelStatsToSaveSettings(false, GameType.SinglePlayer);
                Assert.Equal(0, saved.savesBadgesEtc.NumberOfBadgesAwarded());

                // won: "Shotgun Massacre", "Healthy", "Ammo Miser"
                Levels.SendLevelStatsToSaveSettings(true, GameType.SinglePlayer);
                Assert.True(saved.HasBadgeBeenAwarded(BadgeName.UseOnlyShotgun));
                Assert.True(saved.HasBadgeBeenAwarded(BadgeName.LoseNoHealth));
                Assert.True(saved.HasBadgeBeenAwarded(BadgeName.Accuracy));
                Assert.Equal(3, saved.savesBadgesEtc.NumberOfBadgesAwarded());

                // the machine gun and a grenade, hurt, 90 % hits: none
                saved.ClearToDefaults();
                PlayLevel(5, 5, 20, 18);
                stats.Stats_WeaponUsed_MachineGun();
                stats.Stats_GrenadesUsedIncreaseCounter();
                Levels.SendLevelStatsToSaveSettings(true, GameType.SinglePlayer);
                Assert.Equal(0, saved.savesBadgesEtc.NumberOfBadgesAwarded());

                // only the machine gun: "Machine Gunner"; the sixth level finished of six: "Complete"
                PlayLevel(5, 5, 0, 0);
                stats.Stats_WeaponUsed_MachineGun();
                for (int level = 0; level < Levels.Number_Of_Levels; level++)
                {
                    Assert.False(saved.HasBadgeBeenAwarded(BadgeName.AllComplete));
                    Levels.InitialiseLevelValues((WorldLevelName)level);
                    Levels.SendLevelStatsToSaveSettings(true, GameType.SinglePlayer);
                }
                Assert.True(saved.HasBadgeBeenAwarded(BadgeName.UseOnlyMachineGun));
                Assert.True(saved.HasBadgeBeenAwarded(BadgeName.AllComplete));
                Assert.Equal(2, saved.savesBadgesEtc.NumberOfBadgesAwarded());
            }
            finally
            {
                saved.ClearToDefaults();
                stats.ClearPlayerStats();
                Levels.InitialiseLevelValues(WorldLevelName.First);
            }
        }
    }
}
