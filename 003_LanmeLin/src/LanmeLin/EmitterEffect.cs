/*
 * Declares the class EmitterEffect, which has no members.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLin
{
  public class EmitterEffect
  {
  }
}
