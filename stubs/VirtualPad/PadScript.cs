// Stand-in for a device these machines lack: a gamepad. A plain-text script of what the virtual pads
// (VirtualPads.cs) do, frame by frame, read by PadScriptComponent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Input.StandIn
{
	// The script: one step a line, "<frame> <step> [pad <n>]"; blank lines and anything after '#' are skipped.
	// <frame> is the game frame (the Update call, counted from 1) the step is taken in; the game sees it in that frame.
	//   60 press A             hold a button down: A B X Y Back Start BigButton LeftShoulder RightShoulder LeftStick
	//                          RightStick DPadUp DPadDown DPadLeft DPadRight LeftTrigger RightTrigger
	//   65 release A           let it go
	//   70 tap A               press it in frame 70, let go in frame 71 (a menu acts on the press)
	//   90 stick left 0 1      a stick's position, x and y from -1 to 1, y up (XNA's ThumbSticks); 0 0 lets go
	//   95 trigger right 0.5   a trigger's position, 0 to 1
	//   120 screenshot a.png   save the back buffer as drawn after that frame as a PNG (path from the working folder)
	//   140 seed 7             seed the game's random numbers (LanmeLin's GenerateRandom.SetSeed, as the game itself does
	//                          for its flame emitter) before the screens update in that frame: in the frame a level
	//                          is begun, its powercores, pickups and robots fall in the same places every run
	//   300 quit               Game.Exit()
	// "pad 2" at a line's end makes the step player two's pad (PlayerIndex.Two); without it, pad 1. As many pads are
	// attached as the highest pad a line names.
	public enum PadStepKind
	{
		Press,
		Release,
		Stick,
		Trigger,
		Screenshot,
		Seed,
		Quit,
	}

	public class PadStep
	{
		public int Frame;
		public PadStepKind Kind;
		public int Pad = 1;
		public Buttons Button;
		public bool Left;
		public float X;
		public float Y;
		public string Path;
		public int Seed;
	}

	public class PadScript
	{
		public readonly List<PadStep> Steps = new List<PadStep>();

		/// <summary>How many pads to attach: at least one, and as many as the highest pad a step names.</summary>
		public int Pads = 1;

		public static PadScript Load(string file)
		{
			return Parse(File.ReadAllLines(file), file);
		}

		public static PadScript Parse(IEnumerable<string> lines, string name)
		{
			PadScript script = new PadScript();
			int line_number = 0;

			foreach (string line in lines)
			{
				line_number++;

				string text = line.Split('#')[0].Trim();

				if (text.Length == 0)
				{
					continue;
				}

				try
				{
					script.ParseLine(text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
				}
				catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
				{
					throw new FormatException(name + ":" + line_number + ": '" + text + "': " + e.Message, e);
				}
			}

			// in frame order; steps of one frame in the order written
			List<PadStep> sorted = script.Steps.OrderBy(s => s.Frame).ToList();
			script.Steps.Clear();
			script.Steps.AddRange(sorted);

			return script;
		}

		void ParseLine(string[] words)
		{
			int pad = 1;

			if (words.Length >= 2 && words[words.Length - 2] == "pad")
			{
				pad = int.Parse(words[words.Length - 1], CultureInfo.InvariantCulture);
				Array.Resize(ref words, words.Length - 2);

				if (pad < 1 || pad > 4)
				{
					throw new FormatException("pads are 1 to 4");
				}
			}

			PadStep step = new PadStep();
			step.Frame = int.Parse(words[0], CultureInfo.InvariantCulture);
			step.Pad = pad;

			switch (words[1])
			{
				case "press":
				case "release":
				case "tap":
					step.Kind = (words[1] == "release") ? PadStepKind.Release : PadStepKind.Press;
					step.Button = Enum.Parse<Buttons>(words[2], true);
					Expect(words, 3);

					if (words[1] == "tap")
					{
						Steps.Add(step);
						step = new PadStep { Frame = step.Frame + 1, Kind = PadStepKind.Release, Pad = pad, Button = step.Button };
					}
					break;

				case "stick":
					step.Kind = PadStepKind.Stick;
					step.Left = LeftOrRight(words[2]);
					step.X = Number(words[3]);
					step.Y = Number(words[4]);
					Expect(words, 5);
					break;

				case "trigger":
					step.Kind = PadStepKind.Trigger;
					step.Left = LeftOrRight(words[2]);
					step.X = Number(words[3]);
					Expect(words, 4);
					break;

				case "screenshot":
					step.Kind = PadStepKind.Screenshot;
					step.Path = words[2];
					Expect(words, 3);
					break;

				case "seed":
					step.Kind = PadStepKind.Seed;
					step.Seed = int.Parse(words[2], CultureInfo.InvariantCulture);
					Expect(words, 3);
					break;

				case "quit":
					step.Kind = PadStepKind.Quit;
					Expect(words, 2);
					break;

				default:
					throw new FormatException("unknown step '" + words[1] + "'");
			}

			Steps.Add(step);
			Pads = Math.Max(Pads, pad);
		}

		static void Expect(string[] words, int count)
		{
			if (words.Length != count)
			{
				throw new FormatException("expected " + count + " words");
			}
		}

		static bool LeftOrRight(string word)
		{
			if (word != "left" && word != "right")
			{
				throw new FormatException("left or right, not '" + word + "'");
			}

			return word == "left";
		}

		static float Number(string word)
		{
			return float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
