using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLin
{
  static class ClipboardHelper
  {
    private static string textToClipboard;

    static ClipboardHelper()
    {
      textToClipboard = " ";
    }

    // NOTE: Setting the clipboard needs its own message loop, so this does nothing for now.
    public static void SendTextToClipboard( string str )
    {
    }

    private static void ThreadProc()
    {
    }
  }
}
