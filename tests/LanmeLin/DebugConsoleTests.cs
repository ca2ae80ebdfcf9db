namespace ZombieDeathQuota.Tests.LanmeLin
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using global::LanmeLin;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>
    /// The debug console through its own API, in the tests' game (one Game a process), with a component doing the
    /// caller's part. Keys reach it the way a keyboard's do: as SDL key events (pushed onto SDL's queue) that MonoGame's
    /// loop turns into Keyboard.GetState(). The console is static, as in a program: each test has its own variables
    /// (the last in the list, after earlier tests'), saves under its own temporary folder and leaves the console closed.
    /// </summary>
    [Collection(GameCollection.Name)]
    public class DebugConsoleTests : IDisposable
    {
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_PushEvent(int[] sdlEvent);

        readonly GameHarness harness;
        readonly string saveFolder = Path.Combine(Path.GetTempPath(), "DebugConsoleTests-" + Guid.NewGuid().ToString("N"));

        public DebugConsoleTests(GameHarness harness)
        {
            this.harness = harness;
        }

        public void Dispose()
        {
            if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
        }

        /// <summary>
        /// The caller's part: updates and draws the console each frame, calls EachFrame (the caller's GetVariable
        /// calls) after each UpdateConsole, and OnDraw after drawing it.
        /// </summary>
        sealed class ConsoleCaller : DrawableGameComponent
        {
            readonly GameHarness harness;
            public Action EachFrame = () => { };
            public Action OnDraw = () => { };

            ConsoleCaller(GameHarness harness)
                : base(harness.Game)
            {
                this.harness = harness;
                DrawOrder = int.MaxValue;
            }

            public override void Update(GameTime gameTime)
            {
                DebugConsole.UpdateConsole(gameTime);
                EachFrame();
            }

            public override void Draw(GameTime gameTime)
            {
                DebugConsole.Draw();
                OnDraw();
            }

            /// <summary>Presses and releases each key, a frame for each event (the console acts on the release).</summary>
            public ConsoleCaller Press(params Keys[] keys)
            {
                foreach (Keys key in keys)
                {
                    Push(0x300, key);
                    harness.Run(1);
                    Push(0x301, key);
                    harness.Run(1);
                }
                return this;
            }

            /// <summary>Down more times than the tests have variables: selects the last one.</summary>
            public ConsoleCaller LastVariable() => Press(Enumerable.Repeat(Keys.Down, 16).ToArray());

            /// <summary>Runs a frame (the caller gets the values), then checks.</summary>
            public ConsoleCaller Then(Action check)
            {
                harness.Run(1);
                harness.OnGameThread(check);
                return this;
            }

            /// <summary>Loads the console under the save name, lets the test play with it, then takes it out of the game.</summary>
            public static void Play(GameHarness harness, string saveFolder, Action<ConsoleCaller> play)
            {
                var caller = new ConsoleCaller(harness);
                harness.OnGameThread(() =>
                {
                    DebugConsole.LoadContent(harness.Game.Services, saveFolder);
                    harness.Game.Components.Add(caller);
                });
                try
                {
                    play(caller);
                }
                finally
                {
                    harness.OnGameThread(() => harness.Game.Components.Remove(caller));
                }
            }

            // SDL_KEYDOWN (0x300) or SDL_KEYUP: the event's type, its state (pressed or not) and its key code
            static void Push(int type, Keys key)
            {
                int[] sdlEvent = new int[14];
                sdlEvent[0] = type;
                sdlEvent[3] = type == 0x300 ? 1 : 0;
                sdlEvent[5] = key switch
                {
                    Keys.Enter => 13,
                    Keys.OemPeriod => '.',
                    Keys.Right => 0x4000004F,
                    Keys.Left => 0x40000050,
                    Keys.Down => 0x40000051,
                    Keys.Up => 0x40000052,
                    Keys.RightControl => 0x400000E4,
                    _ => char.ToLowerInvariant((char)key),  // space, digits, letters
                };
                Assert.Equal(1, SDL_PushEvent(sdlEvent));
            }
        }

        [Fact]
        public void VariablesTheConsoleKeysChangeAreTheValuesTheCallerGets()
        {
            float speed = 0;
            int lives = 0;
            bool fog = false;
            ConsoleCaller.Play(harness, saveFolder, game =>
            {
                game.EachFrame = () =>
                {
                    speed = DebugConsole.GetVariable("KeysSpeed", 1f, 0.5f);
                    lives = DebugConsole.GetVariable("KeysLives", 3);
                    fog = DebugConsole.GetVariable("KeysFog", false);
                };
                // Space shows the variables; Right and Left step the selected one by its amount
                game.Press(Keys.Space).LastVariable().Press(Keys.Up, Keys.Up, Keys.Right, Keys.Right, Keys.Left)
                    .Then(() => Assert.Equal(1.5f, speed))
                    // a typed number is set on Enter
                    .Press(Keys.D2, Keys.D5, Keys.OemPeriod, Keys.D5, Keys.Enter).Then(() => Assert.Equal(25.5f, speed))
                    // R reverts to the caller's initial value
                    .Press(Keys.R).Then(() => Assert.Equal(1f, speed))
                    // Down selects the next; Up cancels typing (and selects the one above)
                    .Press(Keys.Down, Keys.Left, Keys.D9, Keys.Up).Then(() => Assert.Equal((1f, 2), (speed, lives)))
                    // bools toggle
                    .Press(Keys.Down, Keys.Down, Keys.Right).Then(() => Assert.True(fog))
                    // with the variables hidden the keys change nothing
                    .Press(Keys.Space, Keys.Left, Keys.R).Then(() => Assert.Equal((1f, 2, true), (speed, lives, fog)));
            });
        }

        [Fact]
        public void RightControlCyclesTheModesAndEnterRunsTheSelectedCommandInCommandsMode()
        {
            int first = 0, second = 0;
            DebugConsole.RegisterCommand("First", () => first++);
            DebugConsole.RegisterCommand("Second", () => second++);

            ConsoleCaller.Play(harness, saveFolder, game => game
                .Press(Keys.Enter).Then(() => Assert.Equal((0, 0), (first, second)))
                // Inactive -> Commands
                .Press(Keys.RightControl, Keys.Enter).Then(() => Assert.Equal((1, 0), (first, second)))
                .Press(Keys.Down, Keys.Enter, Keys.Enter).Then(() => Assert.Equal((1, 2), (first, second)))
                // -> Timing -> Output -> Inactive: Enter runs nothing
                .Press(Keys.RightControl, Keys.Enter, Keys.RightControl, Keys.Enter, Keys.RightControl, Keys.Enter)
                .Then(() => Assert.Equal((1, 2), (first, second)))
                // -> Commands again, with the same command selected
                .Press(Keys.RightControl, Keys.Enter).Then(() => Assert.Equal((1, 3), (first, second)))
                .Then(DebugConsole.CloseConsole));
        }

        [Fact]
        public void VariablesTheConsoleChangedComeBackWhenTheirSaveIsLoaded()
        {
            float speed = 0;
            bool fog = false;
            Action caller = () =>
            {
                speed = DebugConsole.GetVariable("SavedSpeed", 1f);
                fog = DebugConsole.GetVariable("SavedFog", false);
            };
            string saveA = Path.Combine(saveFolder, "A"), saveB = Path.Combine(saveFolder, "B");

            // saved under A: 4 and true
            ConsoleCaller.Play(harness, saveA, game =>
            {
                game.EachFrame = caller;
                game.Press(Keys.Space).LastVariable().Press(Keys.Right, Keys.Up, Keys.D4, Keys.Enter, Keys.Space);
            });
            Assert.True(File.Exists(Path.Combine(saveA, "DebugConsoleVariables.xml")));

            // under B: reverted to the initial values
            ConsoleCaller.Play(harness, saveB, game =>
            {
                game.EachFrame = caller;
                game.Press(Keys.Space).LastVariable().Press(Keys.R, Keys.Up, Keys.R, Keys.Space)
                    .Then(() => Assert.Equal((1f, false), (speed, fog)));
            });

            // loading A's brings them back
            ConsoleCaller.Play(harness, saveA, game =>
            {
                game.EachFrame = caller;
                game.Then(() => Assert.Equal((4f, true), (speed, fog)));
            });
        }

        [Fact]
        public void RevertGivesBackTheInitialColourAfterTheModeWasToggled()
        {
            Vector4 colour = default;
            Vector4 initial = ColourHelpers.HSVToRGB(new Vector4(0.55f, 0.8f, 1f, 1f));
            ConsoleCaller.Play(harness, saveFolder, game =>
            {
                game.EachFrame = () => colour = DebugConsole.GetColourVariable("ToggledColour", 0.55f, 0.8f, 1f, 1f);
                // Enter edits the colour: Up raises the hue, 1 toggles HSV to RGB (the same colour); R after Enter reverts
                game.Press(Keys.Space).LastVariable().Press(Keys.Enter, Keys.Up, Keys.D1, Keys.Enter)
                    .Then(() => Assert.NotEqual(initial, colour))
                    .Press(Keys.R, Keys.Space).Then(() => Assert.Equal(initial, colour));
            });
        }

        [Fact]
        public void AColourTheConsoleChangedComesBackWhenItsSaveIsLoaded()
        {
            Vector4 colour = default, edited = default;
            Vector4 initial = ColourHelpers.HSVToRGB(new Vector4(0.55f, 0.8f, 1f, 1f));
            Action caller = () => colour = DebugConsole.GetColourVariable("SavedColour", 0.55f, 0.8f, 1f, 1f);
            string saveA = Path.Combine(saveFolder, "A"), saveB = Path.Combine(saveFolder, "B");

            // saved under A: the hue raised, in RGB mode
            ConsoleCaller.Play(harness, saveA, game =>
            {
                game.EachFrame = caller;
                game.Press(Keys.Space).LastVariable().Press(Keys.Enter, Keys.Up, Keys.Up, Keys.D1, Keys.Enter, Keys.Space)
                    .Then(() => edited = colour);
            });

            // under B: back in HSV mode and reverted
            ConsoleCaller.Play(harness, saveB, game =>
            {
                game.EachFrame = caller;
                game.Press(Keys.Space).LastVariable().Press(Keys.Enter, Keys.D1, Keys.Enter, Keys.R, Keys.Space)
                    .Then(() => Assert.Equal(initial, colour));
            });

            // loading A's brings it back, and R still reverts it
            ConsoleCaller.Play(harness, saveA, game =>
            {
                game.EachFrame = caller;
                game.Then(() => Assert.Equal(edited, colour))
                    .Press(Keys.Space).LastVariable().Press(Keys.R, Keys.Space).Then(() => Assert.Equal(initial, colour));
            });
        }

        [Fact]
        public void AGraphSetUpFromOneYValueIsFlatAtThatValue()
        {
            harness.OnGameThread(() =>
            {
                DebugConsole.GetGraphVariable_SetupGX01Y11_OnlyYValues("FlatGraph", 0.5f);
                Assert.Equal(0.5f, DebugConsole.GetGraphVariable("FlatGraph", 0.25f));
            });
        }

        [Fact]
        public void AGraphSetUpFromACurveShowsItsLowestKey()
        {
            Color[] backBuffer = null;
            ConsoleCaller.Play(harness, saveFolder, game =>
            {
                harness.OnGameThread(() =>
                {
                    Curve curve = new Curve();
                    curve.Keys.Add(new CurveKey(0f, 0.5f));
                    curve.Keys.Add(new CurveKey(1f, 1f));
                    DebugConsole.GetGraphVariable_Setup("CurveGraph", curve);
                });
                game.Press(Keys.Space).LastVariable();
                game.OnDraw = () =>
                {
                    GraphicsDevice device = harness.Game.GraphicsDevice;
                    backBuffer = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
                    device.GetBackBufferData(backBuffer);
                    game.OnDraw = () => { };
                };
                game.Press(Keys.Space);
            });
            // the selected variable's graph is drawn, with its selected key (the first, the lowest) as a red dot
            Assert.Contains(backBuffer, pixel => pixel.R >= 250 && pixel.G < 100 && pixel.B < 100);
        }

        [Fact]
        public void AGraphsInitialiserStringIsCSharpWhateverTheCulture()
        {
            Curve curve = new Curve();
            curve.Keys.Add(new CurveKey(0.5f, 1000f));
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant, "
                    + "new CurveKey(0.50f, 1000.00f, 0.00f, 0.00f, CurveContinuity.Smooth));", CurveHelpers.CreateCurveInitialiserString(curve));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TakeScreenshotSavesTheBackBufferAsAPng()
        {
            string folder = Path.Combine(saveFolder, "Screenshots");
            Color[] backBuffer = null;
            ConsoleCaller.Play(harness, saveFolder, game =>
            {
                game.OnDraw = () =>
                {
                    DebugConsole.TakeScreenshot(folder, "shot.png");
                    GraphicsDevice device = harness.Game.GraphicsDevice;
                    backBuffer = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
                    device.GetBackBufferData(backBuffer);
                    game.OnDraw = () => { };
                };
                harness.Run(1);
                game.Then(() =>
                {
                    using Texture2D shot = Texture2D.FromFile(harness.Game.GraphicsDevice, Path.Combine(folder, "shot.png"));
                    Color[] pixels = new Color[shot.Width * shot.Height];
                    shot.GetData(pixels);
                    Assert.Equal(harness.Game.GraphicsDevice.PresentationParameters.Bounds.Size, new Point(shot.Width, shot.Height));
                    Assert.Equal(backBuffer, pixels);
                });
            });
        }
    }
}
