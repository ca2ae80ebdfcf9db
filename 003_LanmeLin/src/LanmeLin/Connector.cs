/*
 * Declares the generic classes Connector<T> and ConnectorLink<T, R>, both without members.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLin
{
  class Connector<T>
  {
  }

  class ConnectorLink<T, R>
  {
  }
}
