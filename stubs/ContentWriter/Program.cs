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
			Xact.Write(contentDir);
			Models.Write(contentDir);
			Level.Write(contentDir);
			return 0;
		}
	}
}
