namespace ZombieDeathQuota.Tests.Game
{
    using System;
    using System.IO;
    using Xunit;
    using ZombieDeathQuota;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>Issue 7: the player's profile, its file and its badges.</summary>
    [Collection("Game statics")]
    public class ProfileTests
    {
        /// <summary>
        /// LoadSaveHelpers keeps the profile under LocalApplicationData, which .NET takes on Linux from $XDG_DATA_HOME
        /// (or ~/.local/share): pointing that at a temporary folder keeps the user's own profile out of the test.
        /// </summary>
        static void WithSaveFolder(Action<string> test)
        {
            string old_data_home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            string data_home = Path.Combine(Path.GetTempPath(), "zdq-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data_home);
            try
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", data_home);
                Assert.Equal(data_home, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                test(Path.Combine(data_home, "ZombieDeathQuota", "ZombieDeathQuota.sav"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", old_data_home);
                Directory.Delete(data_home, true);
            }
        }

        [Fact]
        public void TheProfileComesBackFromItsFileAndNoFileOrABrokenOneIsANewProfile()
        {
            WithSaveFolder(path =>
            {
                var profile = new PlayerSavedSettings();
                profile.savesBadgesEtc.totalNumZombie_Kills = 321;
                profile.savesBadgesEtc.totalNumZombies_SetAlight = 17;
                profile.BadgeAwarded_CheckHasNotAlreadyBeenAwarded(BadgeName.Explorer);
                profile.BadgeAwarded_CheckHasNotAlreadyBeenAwarded(BadgeName.UltimateMaster);
                profile.savesLevels[0].ReceiveParseCompletedLevelStats(GameType.SinglePlayer, 40, 5, 3, 2, 9, 25, 61, true);
                profile.savesLevels[0].attempts_FinishedLevel = 2;
                profile.savesLevels[0].attempts_Died = 4;
                profile.savesLevels[5].ReceiveParseCompletedLevelStats(GameType.TwoPlayer, 1, 1, 1, 1, 1, 1, 1, false);
                profile.savesUserSettings.isPushupToLookup = false;
                profile.savesUserSettings.joypadSensitivity = 3;
                profile.savesUserSettings.rumbleOn = true;
                LoadSaveHelpers.Save_ZombieDeathQuotaFile(profile);

                Assert.Equal(324, new FileInfo(path).Length);              // the format's size

                var loaded = new PlayerSavedSettings();
                LoadSaveHelpers.Load_ZombieDeathQuotaFile(loaded);
                Assert.Equal(321, loaded.savesBadgesEtc.totalNumZombie_Kills);
                Assert.Equal((false, 3, true), (loaded.savesUserSettings.isPushupToLookup,
                    loaded.savesUserSettings.joypadSensitivity, loaded.savesUserSettings.rumbleOn));
                Assert.Equal(17, loaded.savesBadgesEtc.totalNumZombies_SetAlight);
                Assert.True(loaded.HasBadgeBeenAwarded(BadgeName.Explorer));
                Assert.True(loaded.HasBadgeBeenAwarded(BadgeName.UltimateMaster));
                Assert.Equal(2, loaded.savesBadgesEtc.NumberOfBadgesAwarded());
                PlayerSaves_LevelData first = loaded.savesLevels[0];
                Assert.True(first.levelFinished_Silver && first.levelFinished_Gold);
                Assert.Equal((40, 5, 3, 2, 9, 25, 61, 2, 4),
                    (first.mostZombiesKilled, first.mostZombiesKilled_Headshots, first.mostZombiesKilled_BurntToDeath,
                     first.mostZombiesKilled_BlownUp, first.mostBiohazCollected, first.leastHealthLost, first.highestAccuracy,
                     first.attempts_FinishedLevel, first.attempts_Died));
                Assert.False(loaded.savesLevels[1].HasHealthLostGotValue());   // "not set" survives the file
                Assert.True(loaded.savesLevels[5].levelFinished_TwoPlayerCoop);
                Assert.False(loaded.savesLevels[5].levelFinished_Silver);
                // (the user settings - look up, sensitivity, rumble - are read back too, above)

                // a file cut short is a new profile, as is no file at all; both replace what was in memory
                File.WriteAllBytes(path, new byte[100]);
                LoadSaveHelpers.Load_ZombieDeathQuotaFile(loaded);
                Assert.Equal(0, loaded.savesBadgesEtc.NumberOfBadgesAwarded());
                Assert.Equal(0, loaded.savesBadgesEtc.totalNumZombie_Kills);

                File.Delete(path);
                LoadSaveHelpers.Load_ZombieDeathQuotaFile(profile);
                Assert.Equal(0, profile.savesBadgesEtc.NumberOfBadgesAwarded());
                Assert.Equal(0, profile.savesLevels[0].attempts_FinishedLevel);
                Assert.False(profile.savesLevels[0].levelFinished_Silver);
            });
        }

        [Fact]
        public void ABadgeIsAwardedOnceAndTenBadgesWithAllCompleteAwardTheirOwnBadgeOnce()
        {
            PlayerSavedSettings saved = Levels.savedSettings;
            try
            {
                saved.ClearToDefaults();
                Assert.True(Levels.AwardBadge_BadgeName(BadgeName.Pull));
                Assert.False(Levels.AwardBadge_BadgeName(BadgeName.Pull));
                Assert.True(saved.HasBadgeBeenAwarded(BadgeName.Pull));
                Assert.False(saved.HasBadgeBeenAwarded(BadgeName.Explorer));   // another badge is still to be had
                Assert.True(Levels.AwardBadge_BadgeName(BadgeName.Explorer));

                // Get_10_Badges comes with the tenth badge once AllComplete is one of them
                BadgeName[] more =
                {
                    BadgeName.AllComplete, BadgeName.Rampage, BadgeName.Accuracy, BadgeName.LoseNoHealth,
                    BadgeName.FlameGrilled, BadgeName.UseOnlyShotgun, BadgeName.UseOnlyMachineGun, BadgeName.UnnecessaryViolence,
                };
                foreach (BadgeName badge in more)
                {
                    Assert.False(saved.HasBadgeBeenAwarded(BadgeName.Get_10_Badges));
                    Assert.True(Levels.AwardBadge_BadgeName(badge));
                }
                Assert.True(saved.HasBadgeBeenAwarded(BadgeName.Get_10_Badges));
                Assert.Equal(11, saved.savesBadgesEtc.NumberOfBadgesAwarded());
                Assert.False(Levels.AwardBadge_BadgeName(BadgeName.Get_10_Badges));
            }
            finally
            {
                saved.ClearToDefaults();
            }
        }
    }
}
