// Part of the content-pipeline stand-in: every Texture2D the game and LanmeLin load, as opaque white XNB textures
// (transparent ones would hide the tinted UI). Sizes cover the source rectangles the code draws from; 64x64 otherwise.
using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace ContentWriter
{
	static class Textures
	{
		// name, width, height
		static readonly (string Name, int Width, int Height)[] Game =
		{
			// preloaded by the game; MessageBoxScreen
			("gradient", 64, 64),
			// Renderer
			("WaterNormal1", 64, 64), ("WaterNormal2", 64, 64), ("SkySunset", 64, 64), ("SniperScope", 1024, 512),
			("DogHellHound", 64, 64), ("DogCamo", 64, 64),
			// DudeRenderer, MonsterRenderer, BloodHazeRenderer, MPZoneRenderer
			("ManClothes1", 64, 64), ("ManClothes2", 64, 64), ("ManClothes3", 64, 64), ("ManClothes4", 64, 64),
			("ZombieStandard", 64, 64), ("ZombieStandardGlowEyes", 64, 64),
			("BloodHaze", 512, 512), ("Shield", 64, 64),
			("ZoneTex", 64, 64),
			// screens: EpilogueScreen, BuySplashScreen, BririniaTheDogScreen, CatalogueScreen
			("ThankYouForPlaying", 1280, 720), ("BuySplash", 64, 64), ("BririniaScreen", 64, 64), ("CatalogueAdverts", 64, 64),
			// UIRenderer.LoadAndInitialiseContent: uiWidgetsTex, uiGameplayElementsTex, uiControllerConfigTex,
			// playerSelectTexture, logoTex, and the advert video's one frame
			("UIWidgets", 512, 512), ("UIGameplayElements", 512, 256), ("UIControllerConfig", 512, 256),
			("PlayerSelect", 1280, 720), ("Logo", 512, 256), ("AdvertVideo", 428, 240),
		};

		// LanmeLin's, in SyvoFenContent beside Content: SimpleParticle1 is cut in 4x4 cells, Gradients in 1x16
		static readonly (string Name, int Width, int Height)[] LanmeLin =
		{
			("SimpleParticle1", 256, 256), ("Gradients", 256, 16),
		};

		public static void Write(string contentDir)
		{
			foreach (var t in Game)
			{
				Write(Path.Combine(contentDir, t.Name + ".xnb"), t.Width, t.Height);
			}
			foreach (var t in LanmeLin)
			{
				Write(Path.Combine(Program.SyvoFenDir(contentDir), t.Name + ".xnb"), t.Width, t.Height);
			}
		}

		/// <summary>An opaque white texture for Texture2DReader: SurfaceFormat.Color, one mip level.</summary>
		public static void Write(string path, int width, int height)
		{
			byte[] pixels = new byte[width * height * 4];
			Array.Fill(pixels, (byte)255);
			Xnb.Write(path, Models.Names("Texture2DReader"), w => Models.WriteTexture(w, SurfaceFormat.Color, width, height, pixels));
		}
	}
}
