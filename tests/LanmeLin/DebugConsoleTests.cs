namespace ZombieDeathQuota.Tests.LanmeLin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using global::LanmeLin;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Xunit;

    /// <summary>
    /// The debug console through its own API, in a game that does the caller's part. Keys reach it the way a keyboard's
    /// do: as SDL key events (pushed onto SDL's queue) that MonoGame's loop turns into Keyboard.GetState(). The games
    /// run on the MonoGame thread, with no X server needed. The console is static, as in a program: each test
    /// has its own variables (the last in the list, after earlier tests'), saves under its own temporary folder and
    /// leaves the console closed.
    /// </summary>
    [Collection("MonoGame")]
    public class DebugConsoleTests : IDisposable
    {
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_PushEvent(int[] sdlEvent);

        readonly string saveFolder = Path.Combine(Path.GetTempPath(), "DebugConsoleTests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
        }

        /// <summary>
        /// Loads, updates and draws the console, calls EachFrame (the caller's GetVariable calls) after each
        /// UpdateConsole, and runs one step of its script a frame; it quits when the script is done.
        /// </summary>
        sealed class ConsoleGame : Game
        {
            readonly string saveFolder;
            readonly Queue<Action> script = new Queue<Action>();
            public Action EachFrame = () => { };
            public Action OnDraw = () => { };

            public ConsoleGame(string saveFolder)
            {
                this.saveFolder = saveFolder;
                new GraphicsDeviceManager(this);
                IsFixedTimeStep = false;  // one Update per loop, so each key event is seen
            }

            protected override void LoadContent() => DebugConsole.LoadContent(Services, saveFolder);

            protected override void Update(GameTime gameTime)
            {
                DebugConsole.UpdateConsole(gameTime);
                EachFrame();
                if (script.Count == 0) Exit(); else script.Dequeue()();
            }

            protected override void Draw(GameTime gameTime)
            {
                GraphicsDevice.Clear(Color.Orange);
                DebugConsole.Draw();
                OnDraw();
            }

            /// <summary>Presses and releases each key, a frame for each event (the console acts on the release).</summary>
            public ConsoleGame Press(params Keys[] keys)
            {
                foreach (Keys key in keys)
                {
                    script.Enqueue(() => Push(0x300, key));
                    script.Enqueue(() => Push(0x301, key));
                }
                return this;
            }

            /// <summary>Down more times than the tests have variables: selects the last one.</summary>
            public ConsoleGame LastVariable() => Press(Enumerable.Repeat(Keys.Down, 16).ToArray());

            public ConsoleGame Then(Action step)
            {
                script.Enqueue(step);
                return this;
            }

            /// <summary>Makes a game on the MonoGame thread, lets the test give it its script, runs and disposes it.</summary>
            public static void Play(string saveFolder, Action<ConsoleGame> setUp) => MonoGameThread.Run(() =>
            {
                using var game = new ConsoleGame(saveFolder);
                setUp(game);
                game.Run();
            });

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
            ConsoleGame.Play(saveFolder, game =>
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

            ConsoleGame.Play(saveFolder, game => game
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
            ConsoleGame.Play(saveA, game =>
            {
                game.EachFrame = caller;
                game.Press(Keys.Space).LastVariable().Press(Keys.Right, Keys.Up, Keys.D4, Keys.Enter, Keys.Space);
            });
            Assert.True(File.Exists(Path.Combine(saveA, "DebugConsoleVariables.xml")));

            // under B: reverted to the initial values
            ConsoleGame.Play(saveB, game =>
            {
                game.EachFrame = caller;
                game.Press(Keys.Space).LastVariable().Press(Keys.R, Keys.Up, Keys.R, Keys.Space)
                    .Then(() => Assert.Equal((1f, false), (speed, fog)));
            });

            // loading A's brings them back
            ConsoleGame.Play(saveA, game =>
            {
                game.EachFrame = caller;
                game.Then(() => Assert.Equal((4f, true), (speed, fog)));
            });
        }

        [Fact]
        public void TakeScreenshotSavesTheBackBufferAsAPng()
        {
            string folder = Path.Combine(saveFolder, "Screenshots");
            ConsoleGame.Play(saveFolder, game =>
            {
                game.OnDraw = () => DebugConsole.TakeScreenshot(folder, "shot.png");
                // the first Draw comes after the second Update
                game.Then(() => { }).Then(() => { }).Then(() =>
                {
                    using Texture2D shot = Texture2D.FromFile(game.GraphicsDevice, Path.Combine(folder, "shot.png"));
                    Color[] pixels = new Color[shot.Width * shot.Height];
                    shot.GetData(pixels);
                    Assert.Equal(game.GraphicsDevice.PresentationParameters.Bounds.Size, new Point(shot.Width, shot.Height));
                    Assert.All(pixels, p => Assert.Equal(Color.Orange, p));
                });
            });
        }
    }
}
