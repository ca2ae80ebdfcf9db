namespace ZombieDeathQuota.Tests.Front
{
    using GameStateManagement;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>Jobs 9, 11 and 13: the options, Bririnia, the buy screen.</summary>
    [Collection(GameCollection.Name)]
    public class OptionsAndExtrasTests
    {
        readonly GameHarness game;

        public OptionsAndExtrasTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        [Fact]
        public void ChangedLookSettingsArePlayedWithSavedInTheProfileAndShownAgainAfterARestart()
        {
            DellaOnlineExtra player_one = World.delaPlayer1.onlineExtraInfo;

            try
            {
                game.OpenFromMainMenu(FrontEnd.Options, "OptionsMenuScreen");
                Assert.Equal(new[] { "Sensitivity Medium", "Look Up Push Up" }, game.MenuTexts());

                game.Tap(Buttons.DPadRight);
                game.Tap(Buttons.DPadDown);
                game.Tap(Buttons.DPadRight);
                Assert.Equal(new[] { "Sensitivity High", "Look Up Pull Back" }, game.MenuTexts());
                game.Tap(Buttons.B);
                Assert.True(game.RunUntilTop("MainMenuScreen"));

                Assert.Equal((JoypadSensitivity.High, false), (player_one.Sensitivity, player_one.UpIsUp));
                PlayerSavedSettings on_file = new PlayerSavedSettings();
                LoadSaveHelpers.Load_ZombieDeathQuotaFile(on_file);
                Assert.Equal(((int)JoypadSensitivity.High, false),
                    (on_file.savesUserSettings.joypadSensitivity, on_file.savesUserSettings.isPushupToLookup));

                // a restart: player one's settings as a new game has them, then the boot
                game.OnGameThread(() =>
                {
                    player_one.Sensitivity = JoypadSensitivity.Medium;
                    player_one.UpIsUp = true;
                    Levels.savedSettings.ClearToDefaults();
                    LoadingScreen.Load(ScreenManager.GetGlobalScreenManager(), false, null, new BackgroundScreen(), new BootScreen());
                });
                Assert.True(game.RunUntilTop("TitleScreen"));

                game.OpenFromMainMenu(FrontEnd.Options, "OptionsMenuScreen");
                Assert.Equal(new[] { "Sensitivity High", "Look Up Pull Back" }, game.MenuTexts());
                Assert.Equal((JoypadSensitivity.High, false), (player_one.Sensitivity, player_one.UpIsUp));
            }
            finally
            {
                game.OnGameThread(() =>
                {
                    Levels.SetUserSettingsFromOptionSettings(true, false, JoypadSensitivity.Medium);
                    player_one.Sensitivity = JoypadSensitivity.Medium;
                    player_one.UpIsUp = true;
                });
            }
        }

        [Fact]
        public void YAsksBririniaForAWisdomLineWhileTheRobotsWorshipHerUntilB()
        {
            game.OpenFromMainMenu(FrontEnd.Bririnia, "BririniaTheDogScreen");
            AnimateCyberBririnia bririnia = game.Field<AnimateCyberBririnia>(game.TopScreen, "cyberBririnia");
            Assert.Equal(0f, bririnia.wisdomAlpha);
            Assert.NotEqual(1, UIRenderer.bgImageAnim.GetAnimFrame());

            game.Tap(Buttons.Y);

            Assert.True(game.RunUntil(() => bririnia.wisdomAlpha == 1f, 200));
            Assert.False(string.IsNullOrWhiteSpace(bririnia.wisdomOfBririnia));

            game.Tap(Buttons.B);
            Assert.True(game.RunUntilTop("MainMenuScreen"));
            Assert.Equal(1, UIRenderer.bgImageAnim.GetAnimFrame());
        }

        [Fact]
        public void TheBuyScreensXBuysNothingAndOncePaidTheBuyScreenAndEntryGo()
        {
            game.OpenFromMainMenu(FrontEnd.Buy, "BuySplashScreen");

            game.Tap(Buttons.X);
            game.Run(30);
            Assert.True(Guide.IsTrialMode);
            Assert.Equal("BuySplashScreen", game.TopScreenType);

            game.OnGameThread(() => Guide.SetPaidForTests(true));
            Assert.True(game.RunUntilTop("MainMenuScreen"));
            Assert.DoesNotContain("Buy Full Game", game.MenuTexts());
        }
    }
}
