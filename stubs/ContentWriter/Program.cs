// Stand-in for the XNA content pipeline, which can't run here: writes the game's and LanmeLin's assets as blank
// placeholders (white textures, trivial effects, simple meshes, silent audio, the level in its plainest working form)
// in the formats MonoGame 3.8.3's readers take. Run by the game's build: ContentWriter <Content folder>
using System;
using System.IO;

namespace ContentWriter
{
	static class Program
	{
		static int Main(string[] args)
		{
			string contentDir = args.Length > 0 ? args[0] : "Content";
			Directory.CreateDirectory(contentDir);
			Textures.Write(contentDir);
			Effects.Write(contentDir);
			Xact.Write(contentDir);
			Models.Write(contentDir);
			Level.Write(contentDir);
			Sounds.Write(contentDir);
			return 0;
		}

		/// <summary>
		/// Where LanmeLin's assets go: SyvoFenContent beside the Content folder, since every LanmeLin loader resolves
		/// there (content managers rooted at "" loading "SyvoFenContent\X", or rooted at "SyvoFenContent").
		/// </summary>
		public static string SyvoFenDir(string contentDir)
		{
			return Path.Combine(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(Path.GetFullPath(contentDir))), "SyvoFenContent");
		}
	}
}
