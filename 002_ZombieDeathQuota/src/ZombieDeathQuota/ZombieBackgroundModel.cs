using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ZDQContentPipelineFiles;

namespace ZombieDeathQuota
{
    /// <summary>
    /// The level's cubes: the vertex buffer of the level file (ZombieLevelVertex, a triangle list),
    /// its opaque triangles first and its translucent ones after them.
    /// Drawn with vertex colours: the base colour lit by the level's baked lighting colour, in fog.
    /// </summary>
    public class ZombieBackgroundModel
    {
        GraphicsDevice graphicsDevice;
        BasicEffect effectLevelCubes;

        VertexBuffer vertexBuffer;
        int numOpaqueTriangles;
        int numTranslucentTriangles;

        public ZombieBackgroundModel()
        {
            graphicsDevice = null;
            effectLevelCubes = null;
            vertexBuffer = null;
            numOpaqueTriangles = 0;
            numTranslucentTriangles = 0;
        }

        public void Initialize(GraphicsDevice graphicsDev, ContentManager content)
        {
            graphicsDevice = graphicsDev;

            effectLevelCubes = new BasicEffect(graphicsDev);
            effectLevelCubes.VertexColorEnabled = true;
            effectLevelCubes.LightingEnabled = false;   // the lighting is baked into the vertex colours
            effectLevelCubes.TextureEnabled = false;
            effectLevelCubes.World = Matrix.Identity;
            effectLevelCubes.FogEnabled = true;
        }

        public void LoadBackgroundCubes(ZombieLevelFile zombielevel)
        {
            vertexBuffer = null;
            numOpaqueTriangles = 0;
            numTranslucentTriangles = 0;

            if (zombielevel == null || zombielevel.vertexBuffer == null)
            {
                return;
            }

            // keep the counts inside the buffer
            int num_triangles_in_buffer = zombielevel.vertexBuffer.VertexCount / 3;
            numOpaqueTriangles = MathHelper.Clamp(zombielevel.numOpaquePolygons, 0, num_triangles_in_buffer);
            numTranslucentTriangles = MathHelper.Clamp(zombielevel.numTranslucentPolygons, 0, num_triangles_in_buffer - numOpaqueTriangles);

            vertexBuffer = BakeLightingIntoBaseColour(zombielevel.vertexBuffer);
        }

        /// <summary>
        /// BasicEffect only reads the first vertex colour, so the level's lighting colour (COLOR1)
        /// is multiplied into its base colour (COLOR0) once, in a copy of the buffer.
        /// The vertices are read as bytes, at the offsets of the buffer's own declaration.
        /// A buffer that can't be read back, or has no lighting colour, is drawn as it is, with its base colours.
        /// </summary>
        VertexBuffer BakeLightingIntoBaseColour(VertexBuffer level_vertices)
        {
            VertexDeclaration declaration = level_vertices.VertexDeclaration;
            int base_colour_offset = -1;
            int lighting_colour_offset = -1;

            foreach (VertexElement element in declaration.GetVertexElements())
            {
                if (element.VertexElementUsage == VertexElementUsage.Color && element.VertexElementFormat == VertexElementFormat.Color)
                {
                    if (element.UsageIndex == 0) base_colour_offset = element.Offset;
                    else if (element.UsageIndex == 1) lighting_colour_offset = element.Offset;
                }
            }

            if (level_vertices.BufferUsage == BufferUsage.WriteOnly || base_colour_offset < 0 || lighting_colour_offset < 0)
            {
                return level_vertices;
            }

            int stride = declaration.VertexStride;
            byte[] vertex_bytes = new byte[level_vertices.VertexCount * stride];
            level_vertices.GetData(vertex_bytes);

            for (int vertex_start = 0; vertex_start < vertex_bytes.Length; vertex_start += stride)
            {
                // r, g, b multiplied; the base colour's alpha (translucency) is kept
                for (int channel = 0; channel < 3; ++channel)
                {
                    int base_colour = vertex_bytes[vertex_start + base_colour_offset + channel];
                    int light = vertex_bytes[vertex_start + lighting_colour_offset + channel];
                    vertex_bytes[vertex_start + base_colour_offset + channel] = (byte)((base_colour * light) / 255);
                }
            }

            VertexBuffer lit_vertices = new VertexBuffer(graphicsDevice, declaration, level_vertices.VertexCount, BufferUsage.WriteOnly);
            lit_vertices.SetData(vertex_bytes);
            return lit_vertices;
        }

        public void DrawBackground()
        {
            if (vertexBuffer == null)
            {
                return;
            }

            Matrix view = World.Hack_ViewMatrix;
            effectLevelCubes.View = view;
            effectLevelCubes.Projection = Matrix.Invert(view) * World.ViewProjectionMatrix;

            effectLevelCubes.FogStart = Renderer.GetGlobalGraphicSettings_FogStart();
            effectLevelCubes.FogEnd = Renderer.GetGlobalGraphicSettings_FogEnd();
            effectLevelCubes.FogColor = Renderer.GetGlobalGraphicSettings_FogColour();

            graphicsDevice.SetVertexBuffer(vertexBuffer);
            graphicsDevice.Indices = null;

            // opaque
            if (numOpaqueTriangles > 0)
            {
                Renderer.SetDeviceState_BacktoDefault();
                effectLevelCubes.CurrentTechnique.Passes[0].Apply();
                graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, numOpaqueTriangles);
            }

            // translucent (water, glass...) after, blended over what is behind them
            if (numTranslucentTriangles > 0)
            {
                Renderer.SetDeviceState_AlphaBlendDepthRead();
                effectLevelCubes.CurrentTechnique.Passes[0].Apply();
                graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, numOpaqueTriangles * 3, numTranslucentTriangles);
            }

            Renderer.SetDeviceState_BacktoDefault();
        }
    }
}
