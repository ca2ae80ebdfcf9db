// Stand-in help for a device these machines lack: a display. Under SDL's offscreen video driver (no X server) a
// window's GL surface keeps the size the window was made at, and MonoGame makes its window at its default 800x480
// before sizing it to what the game asks for: only the 800x480 corner of a 1280x720 game would be drawn and read back.
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Input.StandIn
{
	public static class OffscreenWindow
	{
		/// <summary>
		/// Under the offscreen driver, makes MonoGame's default window size the game's. Call it before the game is
		/// constructed: it is written before any code reads it, so no compiled code holds the old value.
		/// </summary>
		public static void UseGameSize(int width, int height)
		{
			if (Environment.GetEnvironmentVariable("SDL_VIDEODRIVER") != "offscreen")
			{
				return;
			}

			Unsafe.AsRef(in GraphicsDeviceManager.DefaultBackBufferWidth) = width;
			Unsafe.AsRef(in GraphicsDeviceManager.DefaultBackBufferHeight) = height;
		}
	}
}
