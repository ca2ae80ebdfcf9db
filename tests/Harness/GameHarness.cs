// The real game for the tests: one GameStateManagementGame per test process (MonoGame allows one Game, and the game
// keeps much static state), on a thread of its own, run a frame at a time, with two virtual pads (PlayerIndex One and
// Two, stubs/VirtualPad) and no X server (SDL's offscreen video driver, OpenAL's null driver) nor the user's profile.
// Test classes that use it share it through [Collection(GameCollection.Name)] and begin with GoToTitle().
namespace ZombieDeathQuota.Tests.Harness
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using GameStateManagement;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Input.StandIn;
    using Xunit;

    [CollectionDefinition(Name)]
    public class GameCollection : ICollectionFixture<GameHarness>
    {
        public const string Name = "Game";
    }

    public sealed class GameHarness : IDisposable
    {
        public const int Pads = 2;

        static readonly TimeSpan Timeout = TimeSpan.FromMinutes(2);

        readonly Thread thread;
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        GameStateManagementGame game;
        PadScriptComponent padComponent;
        FrameByFrame frameByFrame;
        string profileFolder;

        public GameHarness()
        {
            thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });

            thread.Name = "game";
            thread.IsBackground = true;
            thread.Start();

            OnGameThread(Start);
        }

        /// <summary>Frames run since the game started (the first is the one that loads it).</summary>
        public int Frame
        {
            get { return OnGameThread(() => padComponent.Frame); }
        }

        public GameStateManagementGame Game
        {
            get { return game; }
        }

        void Start()
        {
            // the video driver can be chosen from outside
            if (Environment.GetEnvironmentVariable("SDL_VIDEODRIVER") == null)
            {
                SetEnvironment("SDL_VIDEODRIVER", "offscreen");
            }

            SetEnvironment("ALSOFT_DRIVERS", "null");
            OffscreenWindow.UseGameSize(1280, 720);

            // a new profile in a folder of this run (.NET reads XDG_DATA_HOME for LocalApplicationData)
            profileFolder = Path.Combine(Path.GetTempPath(), "zdq-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", profileFolder);

            game = new GameStateManagementGame();
            padComponent = new PadScriptComponent(game, new PadScript { Pads = Pads });
            game.Components.Add(padComponent);

            // Initialize, LoadContent and the first frame (Boot); the pads arrive in its event loop pass
            frameByFrame = new FrameByFrame(game);
            frameByFrame.Start();
        }

        /// <summary>Runs frames: each one Update (the screens read the pads as they are now) and one Draw.</summary>
        public void Run(int frames = 1)
        {
            OnGameThread(() =>
            {
                for (int i = 0; i < frames; i++)
                {
                    frameByFrame.RunFrame();
                }
            });
        }

        /// <summary>
        /// Runs frames of Update alone, as the game does when its drawing falls behind: far quicker where a level's
        /// drawing is slow. A loading screen waits for a Draw, so screens are not changed this way.
        /// </summary>
        public void RunWithoutDrawing(int frames)
        {
            OnGameThread(() =>
            {
                for (int i = 0; i < frames; i++)
                {
                    frameByFrame.RunFrame(false);
                }
            });
        }

        /// <summary>Runs frames until the condition (checked on the game thread after each) holds; false if it never did.</summary>
        public bool RunUntil(Func<bool> condition, int maxFrames = 300)
        {
            return OnGameThread(() =>
            {
                for (int i = 0; i < maxFrames; i++)
                {
                    frameByFrame.RunFrame();

                    if (condition())
                    {
                        return true;
                    }
                }

                return false;
            });
        }

        /// <summary>Runs frames until a screen of this type (its class name) is on top and takes input.</summary>
        public bool RunUntilTop(string screenType, int maxFrames = 300)
        {
            return RunUntil(() => IsTopAndReady(screenType), maxFrames);
        }

        bool IsTopAndReady(string screenType)
        {
            GameScreen top = TopScreenOnGameThread();
            return top != null && top.GetType().Name == screenType && top.IsUIControlAllowed();
        }

        public void Press(Buttons button, int pad = 1)
        {
            OnGameThread(() => VirtualPads.SetButton(pad, button, true));
        }

        public void Release(Buttons button, int pad = 1)
        {
            OnGameThread(() => VirtualPads.SetButton(pad, button, false));
        }

        /// <summary>Presses a button for one frame and lets go for the next (2 frames): a menu acts on the press.</summary>
        public void Tap(Buttons button, int pad = 1)
        {
            Press(button, pad);
            Run(1);
            Release(button, pad);
            Run(1);
        }

        /// <summary>A stick's position, x and y from -1 to 1, y up; it stays until set again.</summary>
        public void Stick(bool left, float x, float y, int pad = 1)
        {
            OnGameThread(() => VirtualPads.SetStick(pad, left, x, y));
        }

        public void Trigger(bool left, float value, int pad = 1)
        {
            OnGameThread(() => VirtualPads.SetTrigger(pad, left, value));
        }

        /// <summary>The screen stack, bottom first.</summary>
        public GameScreen[] Screens
        {
            get { return OnGameThread(ScreensOnGameThread); }
        }

        public GameScreen TopScreen
        {
            get { return OnGameThread(TopScreenOnGameThread); }
        }

        /// <summary>The top screen's class name (the screens are internal to the game).</summary>
        public string TopScreenType
        {
            get { return TopScreen?.GetType().Name; }
        }

        static GameScreen[] ScreensOnGameThread()
        {
            ScreenManager manager = ScreenManager.GetGlobalScreenManager();
            MethodInfo get_screens = typeof(ScreenManager).GetMethod("GetScreens", BindingFlags.Instance | BindingFlags.NonPublic);
            return (GameScreen[])get_screens.Invoke(manager, null);
        }

        static GameScreen TopScreenOnGameThread()
        {
            return ScreensOnGameThread().LastOrDefault();
        }

        /// <summary>Draws one more frame and saves it to a PNG file.</summary>
        public void Screenshot(string path)
        {
            OnGameThread(() => padComponent.RequestScreenshot(path));
            Run(1);
        }

        /// <summary>
        /// Back to the title screen over the backdrop, taking input, with every pad let go, the game a trial again,
        /// no network session, no rumble and no player two: the game's own load (LoadingScreen) of its first screens.
        /// </summary>
        public void GoToTitle()
        {
            OnGameThread(() =>
            {
                VirtualPads.ReleaseAll();
                VirtualPads.Refresh();
                Guide.SetPaidForTests(false);

                OnlineMultiplayerManager.EndNetworkSessionClearManager("test harness: back to the title");
                RumbleManager.SetState_IsInGameLevel(false);
                RumbleManager.StopAllRumble();

                ScreenManager manager = ScreenManager.GetGlobalScreenManager();
                manager.GetInputForPlayer1().controllingPlayerIndex = (int)PlayerIndex.One;
                manager.GetInputForPlayer2().HACK_IS_PLAYER2 = false;

                string[] stack = ScreensOnGameThread().Select(s => s.GetType().Name).ToArray();

                if (!stack.SequenceEqual(new[] { "BackgroundScreen", "TitleScreen" }))
                {
                    Assembly game_code = typeof(ScreenManager).Assembly;
                    GameScreen background = NewScreen(game_code, "BackgroundScreen");
                    GameScreen title = NewScreen(game_code, "TitleScreen");

                    game_code.GetType("GameStateManagement.LoadingScreen").GetMethod("Load")
                        .Invoke(null, new object[] { manager, false, null, new[] { background, title } });
                }
            });

            if (!RunUntilTop("TitleScreen"))
            {
                throw new InvalidOperationException("the title screen did not come back; on top: " + TopScreenType);
            }
        }

        /// <summary>
        /// Has the game asked to end (Game.Exit) since the last look? MonoGame only notes it for its run loop's next
        /// tick, which the harness never runs; looking forgets it, so the game runs on for the next test.
        /// </summary>
        public bool TakeExitRequest()
        {
            return OnGameThread(frameByFrame.TakeExitRequest);
        }

        /// <summary>A field that no member of the game's code shows: an object's (or its base class's), or a type's static one.</summary>
        public T Field<T>(object owner, string name)
        {
            return OnGameThread(() =>
            {
                const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

                for (Type type = owner as Type ?? owner.GetType(); type != null; type = type.BaseType)
                {
                    FieldInfo field = type.GetField(name, Any);

                    if (field != null)
                    {
                        return (T)field.GetValue(owner is Type ? null : owner);
                    }
                }

                throw new MissingFieldException(owner.ToString(), name);
            });
        }

        static GameScreen NewScreen(Assembly game_code, string name)
        {
            return (GameScreen)Activator.CreateInstance(game_code.GetType("GameStateManagement." + name), true);
        }

        /// <summary>Runs code on the game's thread (where all of MonoGame's and the game's work must be done).</summary>
        public T OnGameThread<T>(Func<T> function)
        {
            if (Thread.CurrentThread == thread)
            {
                return function();
            }

            T result = default;
            ExceptionDispatchInfo error = null;

            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });

                if (!done.Wait(Timeout))
                {
                    throw new TimeoutException("the game thread did not answer in " + Timeout);
                }
            }

            error?.Throw();
            return result;
        }

        public void OnGameThread(Action action)
        {
            OnGameThread<object>(() =>
            {
                action();
                return null;
            });
        }

        public void Dispose()
        {
            if (game != null)
            {
                OnGameThread(() => game.Dispose());
            }

            work.CompleteAdding();
            thread.Join(Timeout);

            if (profileFolder != null && Directory.Exists(profileFolder))
            {
                Directory.Delete(profileFolder, true);
            }
        }

        /// <summary>For .NET and for the native libraries (SDL, OpenAL), which read the C library's copy.</summary>
        static void SetEnvironment(string name, string value)
        {
            Environment.SetEnvironmentVariable(name, value);
            setenv(name, value, 1);
        }

        [DllImport("libc.so.6")]
        static extern int setenv(string name, string value, int overwrite);
    }
}
