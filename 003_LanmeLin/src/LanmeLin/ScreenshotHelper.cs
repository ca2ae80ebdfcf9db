using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace LanmeLin
{
  internal static class ScreenshotHelper
  {
    // Call this anywher within the draw process...
    public static void TakeScreenshot(GraphicsDevice dev, string fileName)
    {
      string folderName = "Screenshots";
      TakeScreenshot(dev, folderName, fileName);
    }
    public static void TakeScreenshot(GraphicsDevice dev, string folderName, string fileName)
    {
      Directory.CreateDirectory(folderName);
      Save(dev, Path.Combine(folderName, fileName));
    }

    private static void Save(GraphicsDevice dev, string str)
    {
      int width = dev.PresentationParameters.BackBufferWidth;
      int height = dev.PresentationParameters.BackBufferHeight;

      int size = width * height;

      // 1. This code sets all alphas to 1.0f so premultiplied alphas don't give fuzzy edges.
      if (dev.PresentationParameters.BackBufferFormat == SurfaceFormat.Color)
      {
        Color[] texPixels = new Color[width * height];
        dev.GetBackBufferData<Color>(texPixels, 0, size);
        SetAllAlphaToOne(texPixels);

        // 2. Take the contents of the back buffer and save them as a Texture2D's data.
        Texture2D tex = new Texture2D(dev, width, height, false, SurfaceFormat.Color);

        tex.SetData<Color>(texPixels);

        // Create a file
        using (Stream fs = File.Open(str, FileMode.Create))
        {
          tex.SaveAsPng(fs, width, height);
        }

        tex.Dispose();
      }
    }

    private static void SetAllAlphaToOne(Color[] texPixels)
    {
      for (int i = 0; i < texPixels.Length; i++)
      {
        texPixels[i].A = 255;
      }
    }
  }
}
