namespace ZombieDeathQuota.Tests.Front
{
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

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
    }
}
