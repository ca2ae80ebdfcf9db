// Stand-in for a device these machines lack: a gamepad. The game component that plays a PadScript on the virtual
// pads, frame by frame, and saves the screenshots it asks for. The pad launcher adds it to the real game; the game
// itself never does.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Input.StandIn
{
	public class PadScriptComponent : DrawableGameComponent
	{
		readonly PadScript script;
		int nextStep;

		readonly List<string> screenshotsDue = new List<string>();

		/// <summary>Seeds the game's random numbers (the launcher hands in LanmeLin's GenerateRandom.SetSeed).</summary>
		public Action<int> SeedRandom;

		/// <summary>The frames (Update calls) run so far; in frame N's Update this is N.</summary>
		public int Frame { get; private set; }

		/// <summary>Attaches the script's pads; add it to the game after the game's constructor, before Run.</summary>
		public PadScriptComponent(Game game, PadScript script)
			: base(game)
		{
			this.script = script;

			// before the screens read the pads, and drawn after everything else (the bloom that puts the scene on
			// the back buffer too)
			UpdateOrder = int.MinValue;
			DrawOrder = int.MaxValue;

			VirtualPads.Attach(script.Pads);
		}

		public override void Update(GameTime gameTime)
		{
			Frame++;

			bool pads_changed = false;

			while (nextStep < script.Steps.Count && script.Steps[nextStep].Frame <= Frame)
			{
				PadStep step = script.Steps[nextStep++];

				switch (step.Kind)
				{
					case PadStepKind.Press:
					case PadStepKind.Release:
						VirtualPads.SetButton(step.Pad, step.Button, step.Kind == PadStepKind.Press);
						pads_changed = true;
						break;

					case PadStepKind.Stick:
						VirtualPads.SetStick(step.Pad, step.Left, step.X, step.Y);
						pads_changed = true;
						break;

					case PadStepKind.Trigger:
						VirtualPads.SetTrigger(step.Pad, step.Left, step.X);
						pads_changed = true;
						break;

					case PadStepKind.Screenshot:
						RequestScreenshot(step.Path);
						break;

					case PadStepKind.Seed:
						SeedRandom?.Invoke(step.Seed);
						break;

					case PadStepKind.Quit:
						Game.Exit();
						break;
				}
			}

			// the screens update after this component: they see this frame's steps in this frame
			if (pads_changed)
			{
				VirtualPads.Refresh();
			}
		}

		/// <summary>Saves the back buffer as the next Draw leaves it to a PNG file.</summary>
		public void RequestScreenshot(string path)
		{
			screenshotsDue.Add(path);
		}

		public override void Draw(GameTime gameTime)
		{
			foreach (string path in screenshotsDue)
			{
				SaveBackBuffer(GraphicsDevice, path);
				Console.WriteLine("pad script: frame " + Frame + ": screenshot " + path);
			}

			screenshotsDue.Clear();
		}

		public static void SaveBackBuffer(GraphicsDevice device, string path)
		{
			int width = device.PresentationParameters.BackBufferWidth;
			int height = device.PresentationParameters.BackBufferHeight;

			Color[] pixels = new Color[width * height];
			device.GetBackBufferData(pixels);

			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i].A = 255;
			}

			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(folder);

			using (Texture2D texture = new Texture2D(device, width, height))
			using (FileStream file = File.Create(path))
			{
				texture.SetData(pixels);
				texture.SaveAsPng(file, width, height);
			}
		}
	}
}
