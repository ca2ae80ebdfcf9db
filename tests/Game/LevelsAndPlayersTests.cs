namespace ZombieDeathQuota.Tests.Game
{
    using System;
    using Microsoft.Xna.Framework;
    using Xunit;
    using ZombieDeathQuota;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>Tests touching the game's statics (World, the saved profile, the particle dispenser, the rumble, the
    /// environment): one at a time, never beside another test.</summary>
    [CollectionDefinition("Game statics", DisableParallelization = true)]
    public class GameStaticsCollection
    {
    }

    /// <summary>Issue 4: what the level and player numbers carry.</summary>
    [Collection("Game statics")]
    public class LevelsAndPlayersTests
    {
        [Fact]
        public void EachLevelNumberPlaysItsOwnLevelAndKeepsItsRecordInItsOwnSaveSlot()
        {
            PlayerSavedSettings saved = Levels.savedSettings;
            try
            {
                saved.ClearToDefaults();
                for (int n = 0; n < Levels.Number_Of_Levels; n++)
                {
                    // the level menu starts level n as (WorldLevelName)n; the score round-up and game over record it
                    Levels.InitialiseLevelValues((WorldLevelName)n);
                    Assert.Equal(n == Levels.Number_Of_Levels - 1, Levels.IsOnLastLevel());
                    // the pistol-only levels (all bonus pickups grenades) are the ones that give no rifle or machine gun
                    Assert.Equal(!(Levels.initLevel_StartWith_Rifle || Levels.initLevel_StartWith_MachineGun), Levels.IsOn_PistolOnlyLevel());

                    Levels.SendLevelStatsToSaveSettings(false, GameType.SinglePlayer);
                    Levels.SendLevelStatsToSaveSettings(true, GameType.SinglePlayer);

                    Assert.Equal(1, Levels.GetNumberOfTimesWeHaveFailedTheLevel(n));
                    Assert.Equal(1, Levels.GetNumberOfTimesWeHaveFinishedTheLevel(n));
                    Assert.True(Levels.HasFinishedLevel(n, false));
                    Assert.False(saved.savesLevels[n].levelFinished_TwoPlayerCoop);   // a single-player win is no co-op win
                    for (int later = n + 1; later < Levels.Number_Of_Levels; later++)
                    {
                        Assert.Equal(0, Levels.GetNumberOfTimesWeHaveFinishedTheLevel(later));
                        Assert.Equal(0, Levels.GetNumberOfTimesWeHaveFailedTheLevel(later));
                    }
                    // the level menu now reaches the next level (the last one stays the cap)
                    Assert.Equal(Math.Min(n + 1, Levels.Number_Of_Levels - 1), saved.GetLastLevelZeroBasedNotCompleted_OnlySilver(false));
                }

                // a co-op win is kept as a co-op finish of that level, not as a single-player one
                saved.ClearToDefaults();
                Levels.InitialiseLevelValues(WorldLevelName.Third);
                Levels.SendLevelStatsToSaveSettings(true, GameType.TwoPlayer);
                Assert.True(saved.savesLevels[2].levelFinished_TwoPlayerCoop);
                Assert.False(Levels.HasFinishedLevel(2, false));
                Assert.Equal(0, saved.GetLastLevelZeroBasedNotCompleted_OnlySilver(false));
                Assert.Equal(0, saved.GetLastLevelZeroBasedNotCompleted_OnlySilver(true));
                // after a win the round-up offers the next level unless it is won already, in co-op by its co-op finish
                Assert.Equal((2, 1), (saved.GetNextLevelZeroBasedNotCompleted(1, false), saved.GetNextLevelZeroBasedNotCompleted(1, true)));
            }
            finally
            {
                saved.ClearToDefaults();
                Levels.InitialiseLevelValues(WorldLevelName.First);
            }
        }

        [Fact]
        public void PlayerOneByNameOrNumberSelectsPlayerOnesView()
        {
            SplitscreenPlayer[] player_one = { SplitscreenPlayer.One_LHS_Della, (SplitscreenPlayer)0 };
            const int start_point = 1;
            Vector3 player_one_cube = Levels.GetStartLocationInt3_Player1(start_point).GetCenteOfCubeVec3();

            Assert.Same(World.ericPlayer2, World.GetWorldPlayer(SplitscreenPlayer.Two_RHS_Eric));
            Assert.Same(World.ericPlayer2, World.GetWorldPlayer((SplitscreenPlayer)1));
            foreach (SplitscreenPlayer player in player_one)
            {
                Assert.Same(World.delaPlayer1, World.GetWorldPlayer(player));
                Vector3 start = Levels.GetStartLocation(start_point, player);   // above player one's start cube
                Assert.Equal((player_one_cube.X, player_one_cube.Z), (start.X, start.Z));
            }
        }
    }
}
