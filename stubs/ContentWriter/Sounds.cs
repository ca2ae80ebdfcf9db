// Part of the content-pipeline stand-in: the SoundEffects LanmeLin's DebugConsole loads (NoteAlert, NoteAlienSomething,
// NoteFrequency900), as silent PCM in SyvoFenContent beside Content.
using System.IO;

namespace ContentWriter
{
	static class Sounds
	{
		static readonly string[] LanmeLin = { "NoteAlert", "NoteAlienSomething", "NoteFrequency900" };

		public static void Write(string contentDir)
		{
			foreach (string name in LanmeLin)
			{
				WriteSilence(Path.Combine(Program.SyvoFenDir(contentDir), name + ".xnb"));
			}
		}

		/// <summary>
		/// SoundEffectReader's layout: the WAVEFORMATEX header (PCM, 1 channel, 44100 Hz, 16-bit), the sample data
		/// (0.1 s of silence), loop start and length in samples, duration in milliseconds.
		/// </summary>
		static void WriteSilence(string path)
		{
			const int sampleRate = 44100, samples = 4410;
			Xnb.Write(path, new[] { "Microsoft.Xna.Framework.Content.SoundEffectReader" }, w =>
			{
				w.Write(18);					// header size
				w.Write((short)1);				// format tag: PCM
				w.Write((short)1);				// channels
				w.Write(sampleRate);
				w.Write(sampleRate * 2);		// average bytes per second
				w.Write((short)2);				// block align
				w.Write((short)16);				// bits per sample
				w.Write((short)0);				// extra size
				w.Write(samples * 2);
				w.Write(new byte[samples * 2]);
				w.Write(0);						// loop start
				w.Write(samples);				// loop length
				w.Write(samples * 1000 / sampleRate);
			});
		}
	}
}
