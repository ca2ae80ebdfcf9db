/*
 * Defines a compact particle vertex: position and birth frame packed as four half floats in eight
 * bytes, followed by a colour at byte offset 8.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using LanmeLin;

namespace ZombieDeathQuota
{
	#region Structures

	public struct CubeEmitterVertex : IVertexType
	{
		uint vp1;
		uint vp2;
		Color vertexColour;

		public readonly static VertexDeclaration VertexDeclaration = new VertexDeclaration(
				new VertexElement(0, VertexElementFormat.HalfVector4, VertexElementUsage.Position, 0),
				new VertexElement(8, VertexElementFormat.Color, VertexElementUsage.Color, 0));

		public CubeEmitterVertex(Vector3 pos, Color colour, int birthFrame)
		{
			vp2 = new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector2(pos.X, pos.Y).PackedValue;
			// vp1 is declared first, so the Position element's four half floats read as Z, birth
			// frame, X, Y; half precision holds whole frame numbers exactly only up to 2048.
			vp1 = new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector2(pos.Z, birthFrame).PackedValue;
			vertexColour = colour;
		}

		public Color VertexColour { get { return vertexColour; } set { vertexColour = value; } }



		VertexDeclaration IVertexType.VertexDeclaration
		{
			get { return VertexDeclaration; }
		}
	}
	#endregion
} // end of namespace
