namespace ZombieDeathQuota.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// Where every Game of the test process runs, one after another (tests that make a Game are in the "MonoGame"
    /// collection, and dispose it), with no X server or sound card: SDL's offscreen video driver and OpenAL's null
    /// driver, unless the environment names others. MonoGame takes the first thread that uses it as its UI thread for
    /// the rest of the process, while xunit runs tests on whichever thread is free: so the games all run here. And
    /// MonoGame looks up some GL functions (glViewport, glScissor) only once per process, while SDL unloads the GL
    /// library when a Game is disposed: so the GL library is kept loaded, where those pointers lead.
    /// </summary>
    public static class MonoGameThread
    {
        [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);

        static readonly BlockingCollection<Action> work = Start();

        static BlockingCollection<Action> Start()
        {
            setenv("SDL_VIDEODRIVER", "offscreen", 0);
            setenv("ALSOFT_DRIVERS", "null", 0);
            NativeLibrary.TryLoad("libGL.so.1", out _);
            var queue = new BlockingCollection<Action>();
            new Thread(() => { foreach (Action action in queue.GetConsumingEnumerable()) action(); }) { IsBackground = true, Name = "MonoGame" }.Start();
            return queue;
        }

        /// <summary>Runs the action on the MonoGame thread and waits for it; its exception is rethrown here.</summary>
        public static void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { action(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            error?.Throw();
        }
    }
}
