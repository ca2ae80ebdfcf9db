/*
 * Defines a packed 32-byte vertex format for level geometry and a plain container for one level's
 * data: a vertex buffer, opaque and translucent polygon counts, and raw byte blocks for collision,
 * spawn and light-transfer data. The vertex's static declaration tells the graphics device where
 * each field sits, so field order and sizes must stay in step with its offsets.
 */
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZDQContentPipelineFiles
{
    /// <summary>
    /// Size 32 equals the sum of the fields: 12 for the Vector3, 8 for the HalfVector4, 4 for the
    /// HalfVector2 and 4 for each Color. Sequential layout keeps them in the order that the
    /// declaration's offsets assume.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    public struct ZombieLevelVertex : IVertexType
    {
        public Vector3 vertexPosition;
        public Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4 normal;
        public Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector2 texCoords;
        public Color baseColour;
        public Color lightingColour;

        public ZombieLevelVertex(Vector3 pos, Vector3 norm, Vector2 tex_coord, Color base_colour, Color lighting_colour)
        {
            vertexPosition = pos;
            // The normal is stored in half precision with W fixed at 0, so it takes 8 bytes
            // instead of 16.
            normal = new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(norm.X,norm.Y,norm.Z,0f);
            texCoords = new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector2(tex_coord.X, tex_coord.Y);
            baseColour = base_colour;
            lightingColour = lighting_colour;
        }

        public Vector3 Position
        {
            get { return vertexPosition; }
            set { vertexPosition = value; }
        }

        public Color VertexColour
        {
            get { return baseColour; }
            set { baseColour = value; }
        }

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }

        /// <summary>
        /// Each offset is the running total of the earlier field sizes: 0, 12, 20, 24, 28. The two
        /// colours share the Color usage and are told apart by usage index, 0 for the base colour
        /// and 1 for the lighting colour.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.HalfVector4, VertexElementUsage.Normal, 0),
            new VertexElement(20, VertexElementFormat.HalfVector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(24, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(28, VertexElementFormat.Color, VertexElementUsage.Color, 1)
        );

    };

    public class ZombieLevelFile
    {
        public int fversion;
        public int misc_i1;
        public int misc_i2;
        public float misc_f1;
        public float misc_f2;
        public VertexBuffer vertexBuffer;
        public int numOpaquePolygons;
        public int numTranslucentPolygons;
        public byte[] collisionCubeData;
        public byte[] spawnPositionData;
        public byte[] lightTransferData;
        /// <summary>
        /// Sets every number to zero and every buffer and byte block to null, and they stay so
        /// until assigned.
        /// </summary>
        public ZombieLevelFile()
        {
            fversion = 0;
            misc_i1 = 0;
            misc_i2 = 0;
            misc_f1 = 0.0f;
            misc_f2 = 0.0f;
            vertexBuffer = null;
            numOpaquePolygons = 0;
            numTranslucentPolygons = 0;
            collisionCubeData = null;
            spawnPositionData = null;
            lightTransferData = null;

        }
    };
}
