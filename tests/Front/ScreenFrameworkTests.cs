namespace ZombieDeathQuota.Tests.Front
{
    using System;
    using System.Linq;
    using GameStateManagement;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>The screen framework's rules, through the front end's own screens.</summary>
    [Collection(GameCollection.Name)]
    public class ScreenFrameworkTests
    {
        readonly GameHarness game;

        public ScreenFrameworkTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        [Fact]
        public void APopupTakesTheInputOnceOnWhileTheMenuUnderItStaysShown()
        {
            game.Tap(Buttons.A);
            game.TapTimes(Buttons.DPadDown, FrontEnd.ExitInTrial);
            MenuScreen menu = (MenuScreen)game.TopScreen;

            // the press that opened it, twice: the popup is still coming on
            game.Tap(Buttons.A);
            game.Tap(Buttons.A);
            Assert.Equal("MessageBoxScreen", game.TopScreenType);
            Assert.True(game.RunUntilTop("MessageBoxScreen"));

            game.Tap(Buttons.DPadUp);
            Assert.Equal(FrontEnd.ExitInTrial, menu.GetMenuItemIndex());
            Assert.Equal(ScreenState.Active, menu.ScreenState);
            Assert.False(game.TakeExitRequest());
        }

        [Fact]
        public void AScreenTakesOnlyItsControllingPadWhoseChoiceMadeItPlayerOne()
        {
            game.OpenFromMainMenu(FrontEnd.SinglePlayer, "LevelSelectScreen", pad: 2);
            Assert.Equal(PlayerIndex.Two, game.TopScreen.ControllingPlayer);
            Assert.Equal((int)PlayerIndex.Two, ScreenManager.Input_HACK_Player1.controllingPlayerIndex);

            game.Tap(Buttons.B, pad: 1);
            game.Run(30);
            Assert.Equal("LevelSelectScreen", game.TopScreenType);

            game.Tap(Buttons.B, pad: 2);
            Assert.True(game.RunUntilTop("MainMenuScreen"));
        }

        [Fact]
        public void AnExitingScreenStaysForItsTransitionOffThenGoes()
        {
            game.OpenFromMainMenu(FrontEnd.Credits, "CreditsScreen");
            GameScreen credits = game.TopScreen;

            game.Tap(Buttons.B);
            Assert.True(credits.IsExiting);
            Assert.Equal(ScreenState.TransitionOff, credits.ScreenState);
            Assert.Same(credits, game.TopScreen);

            game.Run((int)Math.Ceiling(credits.TransitionOffTime / game.Game.TargetElapsedTime));
            Assert.DoesNotContain(credits, game.Screens);
            Assert.Equal("MainMenuScreen", game.TopScreenType);
        }

        [Fact]
        public void LoadingScreenLoadTakesAllOffThenPutsOnTheScreensInOrderForThePlayerGiven()
        {
            game.Tap(Buttons.A);
            GameScreen[] before = game.Screens;
            GameScreen[] after = game.OnGameThread(() => new GameScreen[] { new BackgroundScreen(), new TitleScreen(), new CreditsScreen() });

            game.OnGameThread(() =>
            {
                ScreenManager manager = ScreenManager.GetGlobalScreenManager();
                LoadingScreen.Load(manager, false, PlayerIndex.Two, after);
                LoadingScreen.Load(manager, false, null, new TitleScreen());        // a second load while one waits: none
            });
            Assert.All(before, screen => Assert.True(screen.IsExiting));

            Assert.True(game.RunUntilTop("CreditsScreen"));
            Assert.Equal(after, game.Screens);
            Assert.All(after, screen => Assert.Equal(PlayerIndex.Two, screen.ControllingPlayer));
        }
    }
}
