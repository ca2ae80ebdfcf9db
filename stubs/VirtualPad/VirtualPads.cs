// Stand-in for a device these machines lack: a gamepad. SDL's virtual game controllers (SDL 2.0.14 and later), one
// per player: the first attached is PlayerIndex.One, the second PlayerIndex.Two. MonoGame's GamePad reads them as it
// reads real pads, with SDL's button and axis indices. Nothing in the game uses this:
// the pad launcher (stubs/PadLauncher) and the tests' harness do.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.Input.StandIn
{
	public static class VirtualPads
	{
		const string SdlLib = "libSDL2-2.0.so.0";

		const int JoystickTypeGameController = 1;
		const int AxisCount = 6;
		const int ButtonCount = 15;

		// SDL_GameControllerAxis: LeftX LeftY RightX RightY TriggerLeft TriggerRight
		const int AxisLeftX = 0;
		const int AxisRightX = 2;
		const int AxisTriggerLeft = 4;
		const int AxisTriggerRight = 5;

		[DllImport(SdlLib)]
		static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

		[DllImport(SdlLib)]
		static extern IntPtr SDL_JoystickOpen(int device_index);

		[DllImport(SdlLib)]
		static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

		[DllImport(SdlLib)]
		static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

		[DllImport(SdlLib)]
		static extern void SDL_JoystickUpdate();

		[DllImport(SdlLib)]
		static extern IntPtr SDL_GetError();

		static readonly List<IntPtr> pads = new List<IntPtr>();

		static VirtualPads()
		{
			// Call into the very SDL MonoGame loaded (on x64 its own copy from the NuGet package).
			NativeLibrary.SetDllImportResolver(typeof(VirtualPads).Assembly, ResolveSdl);
		}

		static IntPtr ResolveSdl(string name, Assembly assembly, DllImportSearchPath? path)
		{
			if (name != SdlLib)
			{
				return IntPtr.Zero;
			}

			FieldInfo handle = typeof(Game).Assembly.GetType("Sdl")?.GetField("NativeLibrary", BindingFlags.Public | BindingFlags.Static);
			return (handle != null) ? (IntPtr)handle.GetValue(null) : IntPtr.Zero;
		}

		/// <summary>How many pads are attached.</summary>
		public static int Count
		{
			get { return pads.Count; }
		}

		/// <summary>
		/// Attaches pads until there are this many. Call it after the Game's constructor (which starts SDL) and before
		/// the first frame: MonoGame takes a pad on when its event loop sees it arrive.
		/// </summary>
		public static void Attach(int count)
		{
			while (pads.Count < count)
			{
				int device_index = SDL_JoystickAttachVirtual(JoystickTypeGameController, AxisCount, ButtonCount, 0);
				IntPtr joystick = (device_index < 0) ? IntPtr.Zero : SDL_JoystickOpen(device_index);

				if (joystick == IntPtr.Zero)
				{
					throw new InvalidOperationException("SDL virtual pad: " + Marshal.PtrToStringUTF8(SDL_GetError()));
				}

				pads.Add(joystick);
				SetTrigger(pads.Count, true, 0f);
				SetTrigger(pads.Count, false, 0f);
			}
		}

		/// <summary>Holds a button down or lets it go; LeftTrigger/RightTrigger pull the trigger fully.</summary>
		public static void SetButton(int pad, Buttons button, bool down)
		{
			switch (button)
			{
				case Buttons.LeftTrigger:
					SetTrigger(pad, true, down ? 1f : 0f);
					return;
				case Buttons.RightTrigger:
					SetTrigger(pad, false, down ? 1f : 0f);
					return;
			}

			SDL_JoystickSetVirtualButton(Pad(pad), SdlButton(button), (byte)(down ? 1 : 0));
		}

		/// <summary>A stick's position, x and y from -1 to 1, y up (as XNA's ThumbSticks).</summary>
		public static void SetStick(int pad, bool left, float x, float y)
		{
			int axis = left ? AxisLeftX : AxisRightX;

			SDL_JoystickSetVirtualAxis(Pad(pad), axis, ToAxis(x));
			SDL_JoystickSetVirtualAxis(Pad(pad), axis + 1, ToAxis(-y));      // SDL's y points down
		}

		/// <summary>A trigger's position, 0 to 1.</summary>
		public static void SetTrigger(int pad, bool left, float value)
		{
			// SDL reads a virtual controller's trigger axis over its whole range: -32768 is let go (0), 32767 full
			value = MathHelper.Clamp(value, 0f, 1f);
			short axis_value = (short)Math.Round(-32768f + value * 65535f);

			SDL_JoystickSetVirtualAxis(Pad(pad), left ? AxisTriggerLeft : AxisTriggerRight, axis_value);
		}

		/// <summary>Lets go of every button, stick and trigger of every pad.</summary>
		public static void ReleaseAll()
		{
			for (int pad = 1; pad <= pads.Count; pad++)
			{
				for (int button = 0; button < ButtonCount; button++)
				{
					SDL_JoystickSetVirtualButton(Pad(pad), button, 0);
				}

				SetStick(pad, true, 0f, 0f);
				SetStick(pad, false, 0f, 0f);
				SetTrigger(pad, true, 0f);
				SetTrigger(pad, false, 0f);
			}
		}

		/// <summary>
		/// Hands what was set to SDL's pad state now, so GamePad.GetState sees it at once (else at the next pass of the
		/// game's event loop, before the next frame).
		/// </summary>
		public static void Refresh()
		{
			SDL_JoystickUpdate();
		}

		static IntPtr Pad(int pad)
		{
			if (pad < 1 || pad > pads.Count)
			{
				throw new ArgumentOutOfRangeException(nameof(pad), "pad " + pad + " is not attached (" + pads.Count + " are)");
			}

			return pads[pad - 1];
		}

		static short ToAxis(float value)
		{
			value = MathHelper.Clamp(value, -1f, 1f);
			return (short)Math.Round(value * ((value < 0f) ? 32768f : 32767f));
		}

		// SDL_GameControllerButton order, which SDL's mapping of a virtual game controller follows.
		static int SdlButton(Buttons button)
		{
			switch (button)
			{
				case Buttons.A: return 0;
				case Buttons.B: return 1;
				case Buttons.X: return 2;
				case Buttons.Y: return 3;
				case Buttons.Back: return 4;
				case Buttons.BigButton: return 5;
				case Buttons.Start: return 6;
				case Buttons.LeftStick: return 7;
				case Buttons.RightStick: return 8;
				case Buttons.LeftShoulder: return 9;
				case Buttons.RightShoulder: return 10;
				case Buttons.DPadUp: return 11;
				case Buttons.DPadDown: return 12;
				case Buttons.DPadLeft: return 13;
				case Buttons.DPadRight: return 14;
			}

			throw new ArgumentException("no such pad button: " + button);
		}
	}
}
