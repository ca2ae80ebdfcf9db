// Stand-in help for a device these machines lack: a gamepad. Runs the game a frame at a time, each frame one Update of
// exactly TargetElapsedTime and one Draw, at once rather than at the wall clock's pace, through MonoGame 3.8.3's own
// frame parts (the event loop pass the pads arrive through, DoUpdate, DoDraw). Game.Run catches up with several Updates
// before one Draw when drawing is slow, and the game draws with its random numbers too, so a pad script played that
// way goes otherwise from run to run; played this way, a seeded run goes the same every time.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Input.StandIn
{
	public class FrameByFrame
	{
		const BindingFlags Inside = BindingFlags.Instance | BindingFlags.NonPublic;

		[DllImport("libSDL2-2.0.so.0")]
		static extern void SDL_ShowWindow(IntPtr window);

		readonly Game game;
		readonly Action pumpEvents;
		readonly Action<GameTime> update;
		readonly Action<GameTime> draw;
		readonly FieldInfo shouldExit;

		GameTime time = new GameTime();

		/// <summary>Call it after the game's constructor, then Start.</summary>
		public FrameByFrame(Game game)
		{
			this.game = game;

			object platform = typeof(Game).GetField("Platform", Inside)?.GetValue(game);
			MethodInfo pump = platform?.GetType().GetMethod("SdlRunLoop", Inside);
			MethodInfo do_update = typeof(Game).GetMethod("DoUpdate", Inside);
			MethodInfo do_draw = typeof(Game).GetMethod("DoDraw", Inside);
			shouldExit = typeof(Game).GetField("_shouldExit", Inside);

			if (pump == null || do_update == null || do_draw == null || shouldExit == null)
			{
				throw new InvalidOperationException("MonoGame's Game.Platform, SdlRunLoop, DoUpdate, DoDraw or _shouldExit is not there (3.8.3 has them)");
			}

			pumpEvents = pump.CreateDelegate<Action>(platform);
			update = do_update.CreateDelegate<Action<GameTime>>(game);
			draw = do_draw.CreateDelegate<Action<GameTime>>(game);
		}

		/// <summary>Initialize, LoadContent and the first frame (as Game.Run begins), and the window shown.</summary>
		public void Start()
		{
			game.RunOneFrame();

			// VirtualPads points this assembly's SDL at MonoGame's
			SDL_ShowWindow(game.Window.Handle);
		}

		public void RunFrame(bool drawToo = true)
		{
			pumpEvents();

			TimeSpan step = game.TargetElapsedTime;
			time = new GameTime(time.TotalGameTime + step, step);

			update(time);

			if (!drawToo)
			{
				return;
			}

			draw(time);

			// as Game.Tick does after each frame
			PresentationParameters pp = game.GraphicsDevice.PresentationParameters;
			game.GraphicsDevice.Viewport = new Viewport(0, 0, pp.BackBufferWidth, pp.BackBufferHeight);
		}

		/// <summary>
		/// Has the game asked to end (Game.Exit) since the last look? MonoGame only notes it for its run loop's next
		/// tick, which is never run here; looking forgets it.
		/// </summary>
		public bool TakeExitRequest()
		{
			bool asked = (bool)shouldExit.GetValue(game);
			shouldExit.SetValue(game, false);
			return asked;
		}
	}
}
