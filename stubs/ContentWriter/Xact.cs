// Part of the content-pipeline stand-in: the XACT audio AudioManager loads raw through MonoGame's runtime
// (ZDQAudio.xgs, Sound Bank.xsb, Wave Bank.xwb), since no XACT builder runs here.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ContentWriter
{
	/// <summary>
	/// Writes the XACT engine settings, sound bank and wave bank with what MonoGame 3.8.3's readers take: every cue
	/// AudioManager plays, each a sound in its category playing one shared silent wave (the music and the helicopter
	/// loop forever), and the variables it sets. No RPC curves: SlowMo and Vol can be set but change nothing.
	/// Most fields the readers skip are written as zero.
	/// </summary>
	static class Xact
	{
		const ushort ToolVersion = 39;			// AudioEngine.ContentVersion
		const byte Platform = 1;				// Windows
		const byte ZeroDb = 180;				// the volume byte XACT reads as about 0 dB
		const int SampleRate = 44100;
		const int WaveBytes = 4410 * 2;			// 0.1 s of 16-bit mono silence
		const string WaveBankName = "Wave Bank";

		static readonly string[] Categories = { "SFX", "Music", "Helicopter" };

		// Variables: name, flags (1 public, 2 read-only, 4 cue instance, 8 reserved), initial, min, max.
		// Cue.Apply3D (PlayCue with a listener and an emitter) sets the reserved Distance and OrientationAngle.
		static readonly (string Name, byte Flags, float Init, float Min, float Max)[] Variables =
		{
			("SlowMo", 1, 0f, -100f, 100f),		// AudioManager sets the pitch, -35 to 80
			("Vol", 1 | 4, 100f, 0f, 100f),		// the flame-thrower music's volume, 0 to 100
			("Distance", 1 | 2 | 4 | 8, 0f, 0f, float.MaxValue),
			("OrientationAngle", 1 | 2 | 4 | 8, 0f, 0f, 180f),
		};

		static readonly string[] Sfx =
		{
			"BadgeSaw", "BreakBack", "CaptureZone", "DelaArmSwish1", "DelaArmSwish2", "DelaBlockSwish", "DelaDeath",
			"DelaFootstepDirt", "DelaGrenadePunch", "DelaHeal", "DelaHurt1", "DelaMachete", "DogAppears", "DogAttack",
			"DogBeg", "DogDeath", "DogHowl", "DogSnarl", "DronePlasma", "DroneScan", "EmptyCartridge", "FishSplash",
			"FishTeeth", "FlameThrower", "Flare", "FleshShot", "ForceField", "ForceFieldHit", "Grenade", "Headshot",
			"Heartbeat", "HitThud", "JetBoost", "Jetpack", "JumpWhoosh", "LobbyJoin", "LobbyLeave", "LobbyStart",
			"MachineGunShot", "PickupAmmo", "PickupBiohazard", "PickupFlameThrower", "PickupGeneral", "PickupGeneral2",
			"PistolShot1", "PunchHit", "PushHit", "Reload3", "ReloadPistol", "ReloadShotgun", "Ricochet", "RifleShot",
			"RobotDrop", "RobotFootstep", "RobotLaugh", "ScoreBeep", "ShotgunShot", "SlowMoIn", "SlowMoOut",
			"SplashLarge", "SwapWeapon", "Teleport", "ThrowGrenade", "TorchSwitch", "UIAccept", "UIBack", "UIMove",
			"UIMoveSlider", "WadeWater", "ZombieArmWhoosh", "ZombieDeath1", "ZombieFall", "ZombieFootstep",
			"ZombieGrowl1", "ZombieGrowl2", "ZombieHiss", "ZombieIgnite",
		};

		static readonly string[] Music =
		{
			"MusicAtmosphere", "MusicFlameThrower", "MusicLevelIntro1", "MusicLevelIntro2", "MusicMissionComplete",
			"MusicTitle",
		};

		// Cues: name, category index, looping.
		static readonly (string Name, ushort Category, bool Loop)[] Cues = Sfx.Select(n => (n, (ushort)0, false))
			.Concat(Music.Select(n => (n, (ushort)1, true)))
			.Append(("HeliRepeat", (ushort)2, true))
			.ToArray();

		public static void Write(string contentDir)
		{
			WriteEngine(Path.Combine(contentDir, "ZDQAudio.xgs"));
			WriteSoundBank(Path.Combine(contentDir, "Sound Bank.xsb"));
			WriteWaveBank(Path.Combine(contentDir, "Wave Bank.xwb"));
		}

		/// <summary>Engine settings (XGSF): the header, then categories, variables and their name tables.</summary>
		static void WriteEngine(string path)
		{
			byte[] categoryNames = Names(Categories);
			int categoriesAt = 77, variablesAt = categoriesAt + 10 * Categories.Length;
			int categoryNamesAt = variablesAt + 13 * Variables.Length;
			int variableNamesAt = categoryNamesAt + categoryNames.Length;

			using var w = new BinaryWriter(File.Create(path));
			w.Write(Encoding.ASCII.GetBytes("XGSF"));
			w.Write(ToolVersion);
			w.Write((ushort)42);				// format version
			w.Write((ushort)0);					// CRC
			w.Write(0L);						// last modified
			w.Write(Platform);
			w.Write((ushort)Categories.Length);
			w.Write((ushort)Variables.Length);
			w.Write(0);							// two unread counts
			w.Write((ushort)0);					// RPC curves
			w.Write((ushort)0);					// DSP presets
			w.Write((ushort)0);					// DSP parameters
			w.Write(categoriesAt);
			w.Write(variablesAt);
			w.Write(new byte[16]);				// four unread offsets
			w.Write(categoryNamesAt);
			w.Write(variableNamesAt);
			w.Write(0);							// RPC curves' offset
			w.Write(0);
			w.Write(0);							// DSP parameters' offset

			// Category: instance limit (255 none), fade in, fade out (ms), crossfade and limit behaviour, parent,
			// volume, flags (1 background music, 2 public).
			foreach (string name in Categories)
			{
				w.Write((byte)255);
				w.Write((ushort)0);
				w.Write((ushort)0);
				w.Write((byte)0);
				w.Write((ushort)0);
				w.Write(ZeroDb);
				w.Write((byte)(name == "Music" ? 3 : 2));
			}
			foreach (var v in Variables)
			{
				w.Write(v.Flags);
				w.Write(v.Init);
				w.Write(v.Min);
				w.Write(v.Max);
			}
			w.Write(categoryNames);
			w.Write(Names(Variables.Select(v => v.Name)));
		}

		/// <summary>
		/// Sound bank (SDBK): the header, the wave bank's name, the cue names, one simple cue per name pointing at its
		/// sound, and the sounds.
		/// </summary>
		static void WriteSoundBank(string path)
		{
			byte[] cueNames = Names(Cues.Select(c => c.Name));
			const int waveBanksAt = 74, soundSize = 36;
			int cueNamesAt = waveBanksAt + 64, cuesAt = cueNamesAt + cueNames.Length;
			int soundsAt = cuesAt + 5 * Cues.Length;

			using var w = new BinaryWriter(File.Create(path));
			w.Write(Encoding.ASCII.GetBytes("SDBK"));
			w.Write(ToolVersion);
			w.Write((ushort)43);				// format version
			w.Write((ushort)0);					// CRC
			w.Write(0L);						// last modified
			w.Write(Platform);
			w.Write((ushort)Cues.Length);		// simple cues
			w.Write((ushort)0);					// complex cues
			w.Write(0);							// two unread counts
			w.Write((byte)1);					// wave banks
			w.Write((ushort)0);					// unread
			w.Write((ushort)cueNames.Length);
			w.Write((ushort)0);
			w.Write(cuesAt);					// simple cues' offset
			w.Write(0);							// complex cues' offset
			w.Write(cueNamesAt);
			w.Write(new byte[12]);				// three unread offsets
			w.Write(waveBanksAt);
			w.Write(new byte[12]);				// three unread offsets

			w.Write(Fixed(WaveBankName, 64));
			w.Write(cueNames);
			// Simple cue: flags, its sound's offset.
			for (int i = 0; i < Cues.Length; i++)
			{
				w.Write((byte)0);
				w.Write(soundsAt + soundSize * i);
			}
			for (int i = 0; i < Cues.Length; i++)
			{
				// Sound: flags (1 complex, no RPC, no reverb), category, volume, pitch, priority, unread, one clip.
				w.Write((byte)1);
				w.Write(Cues[i].Category);
				w.Write(ZeroDb);
				w.Write((short)0);
				w.Write((byte)0);
				w.Write((ushort)0);
				w.Write((byte)1);
				// Clip: volume, its events' offset (just after it), filter flags and frequency.
				w.Write(ZeroDb);
				w.Write(soundsAt + soundSize * i + 19);
				w.Write((ushort)0);
				w.Write((ushort)0);
				// One event, Play Wave: type 1 at time 0, random offset, two unread bytes, track, wave bank,
				// loop count (255 forever), two unread words.
				w.Write((byte)1);
				w.Write(1);
				w.Write((ushort)0);
				w.Write((ushort)0);
				w.Write((ushort)0);
				w.Write((byte)0);
				w.Write((byte)(Cues[i].Loop ? 255 : 0));
				w.Write(0);
			}
		}

		/// <summary>
		/// In-memory wave bank (WBND, version 46): the header with five segments (bank data, entry metadata, seek
		/// tables, entry names, wave data), the bank data naming it, one entry's metadata, and its silent PCM.
		/// </summary>
		static void WriteWaveBank(string path)
		{
			const int bankAt = 52, bankSize = 84, entryAt = bankAt + bankSize, entrySize = 24;
			const int dataAt = entryAt + entrySize;
			// Mini wave format: PCM (0), 1 channel, sample rate, block align 2, 16-bit.
			const int format = 0 | 1 << 2 | SampleRate << 5 | 2 << 23 | 1 << 31;

			using var w = new BinaryWriter(File.Create(path));
			w.Write(Encoding.ASCII.GetBytes("WBND"));
			w.Write(46);						// version
			w.Write(44);						// header version
			w.Write(bankAt);
			w.Write(bankSize);
			w.Write(entryAt);
			w.Write(entrySize);
			w.Write(dataAt);					// no seek tables
			w.Write(0);
			w.Write(dataAt);					// no entry names
			w.Write(0);
			w.Write(dataAt);
			w.Write(WaveBytes);

			// Bank data: flags (0: in memory, not compact, no names), entries, name, metadata and name sizes,
			// alignment.
			w.Write(0);
			w.Write(1);
			w.Write(Fixed(WaveBankName, 64));
			w.Write(entrySize);
			w.Write(0);
			w.Write(4);
			// Entry: flags and duration in samples (<< 4), format, offset and length in the wave data, loop
			// start and length.
			w.Write(WaveBytes / 2 << 4);
			w.Write(format);
			w.Write(0);
			w.Write(WaveBytes);
			w.Write(0);
			w.Write(0);
			w.Write(new byte[WaveBytes]);
		}

		/// <summary>Null-terminated ASCII names, one after another.</summary>
		static byte[] Names(IEnumerable<string> names)
		{
			return Encoding.ASCII.GetBytes(string.Concat(names.Select(n => n + "\0")));
		}

		/// <summary>A name in a zero-padded field of the given size.</summary>
		static byte[] Fixed(string name, int size)
		{
			byte[] field = new byte[size];
			Encoding.ASCII.GetBytes(name, field);
			return field;
		}
	}
}
