namespace ZombieDeathQuota.Tests.Front
{
    using System.Collections.Generic;
    using System.Linq;
    using GameStateManagement;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>What the front end's tests do alike: go through the main menu, read a menu as it is drawn.</summary>
    static class FrontEnd
    {
        // the main menu's entries, top first; "Buy Full Game" is there in the trial only
        public const int SinglePlayer = 0, Coop = 1, Online = 2, Options = 3, Credits = 4, Bririnia = 5, Catalogue = 6,
            Buy = 7, ExitInTrial = 8;

        /// <summary>From the title: A, down to the main menu's entry, the pad's A; the screen it opens comes on.</summary>
        public static void OpenFromMainMenu(this GameHarness game, int entry, string screen, int pad = 1)
        {
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("MainMenuScreen"));

            game.TapTimes(Buttons.DPadDown, entry);
            game.Tap(Buttons.A, pad);
            Assert.True(game.RunUntilTop(screen), "on top: " + game.TopScreenType);
        }

        /// <summary>The top menu's entries as it draws them: each one's text and its slider's value.</summary>
        public static string[] MenuTexts(this GameHarness game)
        {
            return game.Field<List<MenuEntry>>(game.TopScreen, "menuEntries")
                .Select(entry => entry.Text + ((entry as MenuEntrySlider)?.rightSideText ?? ""))
                .ToArray();
        }

        public static void TapTimes(this GameHarness game, Buttons button, int times, int pad = 1)
        {
            for (int i = 0; i < times; i++)
            {
                game.Tap(button, pad);
            }
        }
    }
}
