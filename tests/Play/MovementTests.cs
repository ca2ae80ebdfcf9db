namespace ZombieDeathQuota.Tests.Play
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota;
    using ZombieDeathQuota.Tests.Harness;
    using Sensitivity = GameStateManagement.JoypadSensitivity;

    /// <summary>Issue 10, job 16: walk, look (with the options' sensitivity and look-up), jump and double jump.</summary>
    [Collection(GameCollection.Name)]
    public class MovementTests
    {
        readonly GameHarness game;

        public MovementTests(GameHarness game)
        {
            this.game = game;
            game.GoToTitle();
        }

        static float Yaw(Vector3 direction)
        {
            return (float)Math.Atan2(direction.X, direction.Z);
        }

        [Fact]
        public void TheStickWalksAndLooksWithTheOptionsChosenAndAJumpsTwiceInTheAir()
        {
            Dela player = World.delaPlayer1;
            DellaOnlineExtra options = player.onlineExtraInfo;
            Sensitivity sensitivity_before = game.OnGameThread(() => options.Sensitivity);
            bool up_is_up_before = game.OnGameThread(() => options.UpIsUp);
            var saved_before = game.OnGameThread(() => PlayerBadgesLevelsScoringAndSettings.savedSettings.savesUserSettings);
            bool saved_up_is_up = saved_before.isPushupToLookup;
            int saved_sensitivity = saved_before.joypadSensitivity;
            try
            {
                // Options: Sensitivity from Medium to Very High, Look Up from Push Up to Pull Back; B keeps them
                Play.OpenMainMenu(game);
                for (int i = 0; i < 3; i++)
                {
                    game.Tap(Buttons.DPadDown);
                }
                game.Tap(Buttons.A);
                Assert.True(game.RunUntilTop("OptionsMenuScreen"));
                game.Tap(Buttons.DPadLeft);
                game.Tap(Buttons.DPadLeft);
                game.Tap(Buttons.DPadLeft);
                game.Tap(Buttons.DPadRight);
                game.Tap(Buttons.DPadRight);
                game.Tap(Buttons.DPadRight);
                game.Tap(Buttons.DPadDown);
                if (game.OnGameThread(() => options.UpIsUp == false))
                {
                    game.Tap(Buttons.DPadRight);    // a profile may have it already
                }
                game.Tap(Buttons.DPadRight);
                game.Tap(Buttons.B);
                Assert.True(game.RunUntilTop("MainMenuScreen"));
                for (int i = 0; i < 3; i++)
                {
                    game.Tap(Buttons.DPadUp);
                }
                Play.StartLevelFromMainMenu(game);

                // walk: the left stick forward carries the player along the way they face
                Vector3 start = game.OnGameThread(() => player.GetPosition());
                Vector3 facing = game.OnGameThread(() => player.GetDirection());
                game.Stick(true, 0, 1);
                game.Run(20);
                game.Stick(true, 0, 0);
                game.Run(10);
                Vector3 walked = game.OnGameThread(() => player.GetPosition()) - start;
                Assert.True(Vector3.Dot(walked, facing) > 2f, "walked " + walked);

                // look: Very High turns 0.09 a frame at first (Medium 0.055), rising to three times that while held
                float yaw_before = Yaw(game.OnGameThread(() => player.GetDirection()));
                game.Stick(false, 1, 0);
                game.Run(5);
                game.Stick(false, 0, 0);
                game.Run(1);
                float turned = Math.Abs(MathHelper.WrapAngle(Yaw(game.OnGameThread(() => player.GetDirection())) - yaw_before));
                Assert.InRange(turned, 0.5f, 0.7f);

                // Pull Back: the stick pushed up looks down
                game.Stick(false, 0, 1);
                game.Run(3);
                game.Stick(false, 0, 0);
                game.Run(1);
                Assert.True(game.OnGameThread(() => player.GetDirection().Y) < -0.1f);

                // jump: A; A again in the air jumps again, higher
                float ground = game.OnGameThread(() => player.GetPosition().Y);
                float single = HighestJump(() => game.Tap(Buttons.A));
                float twice = HighestJump(() =>
                {
                    game.Tap(Buttons.A);
                    game.Run(8);
                    game.Tap(Buttons.A);
                });
                Assert.InRange(single - ground, 2f, 3f);
                Assert.True(twice - ground > single - ground + 1.5f, "double jump to " + (twice - ground));
            }
            finally
            {
                game.OnGameThread(() =>
                {
                    options.Sensitivity = sensitivity_before;
                    options.UpIsUp = up_is_up_before;
                    PlayerOptionsByIndex.SetSensitivity(PlayerIndex.One, (Sensitivity)sensitivity_before);
                    PlayerOptionsByIndex.SetUpisUp(PlayerIndex.One, up_is_up_before);
                    saved_before.isPushupToLookup = saved_up_is_up;
                    saved_before.joypadSensitivity = saved_sensitivity;
                });
            }
        }

        /// <summary>The highest the player's eye goes from the jump until landing again.</summary>
        float HighestJump(Action jump)
        {
            Dela player = World.delaPlayer1;
            float highest = game.OnGameThread(() => player.GetPosition().Y);
            jump();
            for (int i = 0; i < 80; i++)
            {
                highest = Math.Max(highest, game.OnGameThread(() => player.GetPosition().Y));
                if (i > 2 && game.OnGameThread(() => player.isTouchingGround))
                {
                    break;
                }
                game.Run(1);
            }
            return highest;
        }
    }
}
