/*
 * Holds one frame's span of vertices as a start index plus a count; the constructor only copies
 * both values into the public fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LanmeLin;

namespace ZombieDeathQuota
{
    public struct CubeEmitterFrame
    {
        public int startVertexIndex;
        public int numVertices;

        public CubeEmitterFrame(int startVertIndex, int numVerts)
        {
            startVertexIndex = startVertIndex;
            numVertices = numVerts;
        }
    }
}
