namespace ZombieDeathQuota.Tests.Front
{
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>Jobs 5, 10, 12 and 14: the main menu's entries, credits, the catalogue, leaving the game.</summary>
    [Collection(GameCollection.Name)]
    public class MainMenuTests
    {
        readonly GameHarness game;

        public MainMenuTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        [Theory]
        [InlineData(FrontEnd.SinglePlayer, "LevelSelectScreen")]
        [InlineData(FrontEnd.Coop, "PlayerSelectScreen")]
        [InlineData(FrontEnd.Online, "OnlineMainMenuScreen")]
        [InlineData(FrontEnd.Options, "OptionsMenuScreen")]
        [InlineData(FrontEnd.Credits, "CreditsScreen")]
        [InlineData(FrontEnd.Bririnia, "BririniaTheDogScreen")]
        [InlineData(FrontEnd.Catalogue, "CatalogueScreen")]
        [InlineData(FrontEnd.Buy, "BuySplashScreen")]
        public void EachEntryOpensItsScreenAndBLeavesIt(int entry, string screen)
        {
            game.OpenFromMainMenu(entry, screen);

            game.Tap(Buttons.B);

            Assert.True(game.RunUntilTop("MainMenuScreen"), "on top: " + game.TopScreenType);
        }

        [Fact]
        public void ExitAsksFirstAndEndsTheGameOnlyOnceConfirmed()
        {
            game.OpenFromMainMenu(FrontEnd.ExitInTrial, "MessageBoxScreen");
            game.Tap(Buttons.B);
            Assert.True(game.RunUntilTop("MainMenuScreen"));
            Assert.False(game.TakeExitRequest());

            // B on the main menu asks too
            game.Tap(Buttons.B);
            Assert.True(game.RunUntilTop("MessageBoxScreen"));
            game.Tap(Buttons.A);
            Assert.True(game.TakeExitRequest());
        }
    }
}
