/*
 * Shows a credits screen that fades in and out over half a second, draws only a darkened bar and a
 * back prompt, and closes itself when any player presses Back or B.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ZombieDeathQuota;

namespace GameStateManagement
{
    class CreditsScreen : GameScreen
    {
        public CreditsScreen()
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
        }

        public override void UnloadContent()
        {
        }
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        }

        public override void HandleInput(InputState input)
        {
            // Input is checked before the base handler runs, so ExitScreen is called on the same
            // frame the button is seen.
            if (input.HasAnyonePushedBackOrB() == true)
                this.ExitScreen();

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            // Both draws take TransitionAlpha, so the bar and the prompt fade together with the
            // screen's transition.
            UIRenderer.DrawDarkenedBar(TransitionAlpha);

            UIRenderer.DrawBottomBarText_Back(TransitionAlpha);
        }
    }
}
