namespace ZombieDeathQuota.Tests.Front
{
    using GameStateManagement;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>Jobs 6, 7, 8 and 15's start: level select, the character choice, co-op set-up.</summary>
    [Collection(GameCollection.Name)]
    public class LevelSelectTests
    {
        readonly GameHarness game;

        public LevelSelectTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
            game.OnGameThread(CharacterSelector.ResetRecordedChoice);
        }

        [Fact]
        public void InTheTrialLevelsPastThreeDoNotStartAndTheChosenLevelStartsWithTheChosenCharacter()
        {
            // levels 1 to 5 finished: the slider goes up to level 6
            game.OnGameThread(() =>
            {
                for (int level = 0; level < 5; level++)
                {
                    Levels.savedSettings.savesLevels[level].levelFinished_Silver = true;
                }
            });

            try
            {
                game.OpenFromMainMenu(FrontEnd.SinglePlayer, "LevelSelectScreen");
                game.TapTimes(Buttons.DPadLeft, 6);
                Assert.Equal("Level 1", game.MenuTexts()[0]);

                game.TapTimes(Buttons.DPadRight, 6);
                Assert.Equal("Level Not available in trial", game.MenuTexts()[0]);
                game.Tap(Buttons.A);
                game.Run(30);
                Assert.Equal("LevelSelectScreen", game.TopScreenType);

                game.TapTimes(Buttons.DPadLeft, 3);
                Assert.Equal("Level 3", game.MenuTexts()[0]);

                // the character, the entry below: Bryce to Knox
                game.Tap(Buttons.DPadDown);
                game.Tap(Buttons.DPadRight);
                game.Tap(Buttons.A);

                Assert.True(game.RunUntilTop("GameplayScreen", 600), "on top: " + game.TopScreenType);
                Assert.Equal((WorldLevelName.Third, GameType.SinglePlayer), (Levels.initLevel_LevelName, World.gameType));
                Assert.Equal(CharacterSelectorNames.C2_Knox, World.delaPlayer1.GetPlayerSkin());
            }
            finally
            {
                game.OnGameThread(Levels.savedSettings.ClearToDefaults);
            }
        }

        [Fact]
        public void ASecondPadsAJoinsAsPlayerTwoAndOnlyThenPlayerOneStartsTheCoopLevel()
        {
            game.OpenFromMainMenu(FrontEnd.Coop, "PlayerSelectScreen");
            game.TapTimes(Buttons.DPadLeft, 6);

            game.Tap(Buttons.A);
            game.Run(30);
            Assert.Equal("PlayerSelectScreen", game.TopScreenType);

            game.Tap(Buttons.A, pad: 2);
            Assert.True(game.Field<bool>(game.TopScreen, "hasPlayerTwoJoined"));
            Assert.Equal((int)PlayerIndex.Two, ScreenManager.GetGlobalScreenManager().GetPlayerTwoIndex());

            // player two's own character: Knox to Calder
            game.Tap(Buttons.DPadRight, pad: 2);
            game.Tap(Buttons.A);

            Assert.True(game.RunUntilTop("GameplayScreen", 600), "on top: " + game.TopScreenType);
            Assert.Equal((WorldLevelName.First, GameType.TwoPlayer), (Levels.initLevel_LevelName, World.gameType));
            Assert.Equal(CharacterSelectorNames.C3_Calder, World.ericPlayer2.GetPlayerSkin());
        }
    }
}
