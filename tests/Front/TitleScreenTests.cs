namespace ZombieDeathQuota.Tests.Front
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using GameStateManagement;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>Jobs 1 to 4: the start, the profile read at boot, the backdrop, the title.</summary>
    [Collection(GameCollection.Name)]
    public class TitleScreenTests
    {
        readonly GameHarness game;

        public TitleScreenTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        [Fact]
        public void AOnTheTitlePutsTheMainMenuOnTop()
        {
            Assert.Equal("TitleScreen", game.TopScreenType);

            game.Tap(Buttons.A);

            Assert.Equal("MainMenuScreen", game.TopScreenType);
        }

        [Fact]
        public void TheTitleShowsOverTheMarchingRobotsWithTheTitleMusicPlaying()
        {
            Assert.Equal(new[] { "BackgroundScreen", "TitleScreen" }, game.Screens.Select(screen => screen.GetType().Name));

            Cue title_music = game.Field<Dictionary<int, Cue>>(typeof(AudioManager), "musicCues")[(int)MusicNames.TitleMusic];
            Assert.True(title_music.IsPlaying);

            // the robots come on a step each frame, drawn in the screen's lower part where the title draws nothing
            float robots_at = UIRenderer.bgImageAnim.firstRobotPosition;
            string shot = Path.Combine(Path.GetTempPath(), "zdq-title-" + Environment.ProcessId + ".png");
            game.Screenshot(shot);
            Assert.NotEqual(robots_at, UIRenderer.bgImageAnim.firstRobotPosition);

            Color[] pixels = game.OnGameThread(() =>
            {
                using (Texture2D texture = Texture2D.FromFile(game.Game.GraphicsDevice, shot))
                {
                    Color[] data = new Color[texture.Width * texture.Height];
                    texture.GetData(data);
                    return data;
                }
            });
            File.Delete(shot);

            Assert.True(pixels.Skip(1280 * 450).Take(1280 * 150).Count(pixel => pixel.R > 100) > 1280 * 150 / 4);
        }

        [Fact]
        public void BootReadsTheProfileOnFileAndLevelSelectGoesUpToItsFirstLevelNotFinished()
        {
            // on file, level 1 finished; in memory, nothing
            game.OnGameThread(() =>
            {
                Levels.savedSettings.savesLevels[0].levelFinished_Silver = true;
                Levels.SaveFile();
                Levels.savedSettings.ClearToDefaults();
            });

            try
            {
                game.OnGameThread(() => LoadingScreen.Load(ScreenManager.GetGlobalScreenManager(), false, null,
                    new BackgroundScreen(), new BootScreen()));
                Assert.True(game.RunUntilTop("TitleScreen"));
                Assert.True(Levels.savedSettings.savesLevels[0].levelFinished_Silver);

                game.OpenFromMainMenu(FrontEnd.SinglePlayer, "LevelSelectScreen");
                game.TapTimes(Buttons.DPadRight, 5);
                Assert.Equal("Level 2", game.MenuTexts()[0]);
            }
            finally
            {
                game.OnGameThread(() =>
                {
                    Levels.savedSettings.ClearToDefaults();
                    Levels.SaveFile();
                });
            }
        }
    }
}
