// Stand-in for a device these machines lack: a gamepad. Starts the real game as its Program.Main does (construct
// GameStateManagementGame, run it), with the virtual pads and the component that plays a pad script added between
// (and, under SDL's offscreen video driver, the window made at the game's size: OffscreenWindow.cs). It runs the game
// frame by frame (FrameByFrame.cs), one Update and one Draw each, so a seeded script plays the same every run.
using System;
using GameStateManagement;
using Microsoft.Xna.Framework.Input.StandIn;

namespace PadLauncher
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: PadLauncher <pad script>   (the script's format: stubs/VirtualPad/PadScript.cs)");
				return 2;
			}

			PadScript script = PadScript.Load(args[0]);

			// with no X server: the whole 1280x720 frame drawn and read back
			OffscreenWindow.UseGameSize(1280, 720);

			using (GameStateManagementGame game = new GameStateManagementGame())
			{
				PadScriptComponent player = new PadScriptComponent(game, script);
				player.SeedRandom = LanmeLin.GenerateRandom.SetSeed;
				game.Components.Add(player);

				FrameByFrame frames = new FrameByFrame(game);
				frames.Start();

				while (!frames.TakeExitRequest())
				{
					frames.RunFrame();
				}
			}

			return 0;
		}
	}
}
