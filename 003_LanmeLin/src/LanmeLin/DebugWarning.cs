using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin
{
  public static class DebugWarning
  {
    public static void CheckThisCode()
    {
    }
    
    public static void IsNull(object valueToCheck)
    {
    }
  }
}
