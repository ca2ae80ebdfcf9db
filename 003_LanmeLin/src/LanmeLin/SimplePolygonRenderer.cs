using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin
{
  public class SimplePolygonRenderer
  {
    ContentManager contentManager;
    GraphicsDevice graphicsDevice;
    Effect         renderSimplePolygons;
    VertexDeclaration vertexDeclaration;
    Texture2D      defaultParticleTexture;

    Matrix         viewMat;
    Matrix         projectionMat;
    Matrix         worldMat;

    public SimplePolygonRenderer()
    {
      contentManager = null;
      graphicsDevice = null;
      renderSimplePolygons = null;
      vertexDeclaration = null;
      defaultParticleTexture = null;
      viewMat = Matrix.Identity;
      projectionMat = Matrix.Identity;
      worldMat = Matrix.Identity;

      SetSensibleDefaults();
    }

    void SetSensibleDefaults()
    {
      worldMat = Matrix.Identity;
      viewMat = Matrix.CreateLookAt(Vector3.Zero, Vector3.Forward, Vector3.Up);
      projectionMat = Matrix.CreatePerspectiveFieldOfView(1.0f, 1.0f, 0.1f, 10.0f);
    }

    // gets the graphics device from the game's service container and loads the shader and default texture
    public void LoadContent(GameServiceContainer gameServices)
    {
      IGraphicsDeviceService graphicsDeviceService;
      graphicsDeviceService = (IGraphicsDeviceService)(gameServices.GetService(typeof(IGraphicsDeviceService)));
      graphicsDevice = graphicsDeviceService.GraphicsDevice;

      contentManager = new ContentManager(gameServices);
      // ContentDir is the location of where the XNB file is /RELATIVE/ TO THE CONTENT MANAGER ROOT
      contentManager.RootDirectory = "SyvoFenContent";
      
      renderSimplePolygons    = contentManager.Load<Effect>("SimplePolygon");
      defaultParticleTexture  = contentManager.Load<Texture2D>("SimpleParticle1");
    }

    void SetEffectState(ref Matrix world, ref Matrix view, ref Matrix projection)
    {
      // just record / store the matrix state, it will be sent to the shader in Draw()
      worldMat = world;
      viewMat = view;
      projectionMat = projection;
    }

    public void Draw(Texture2D texture, VertexPositionColorTexture[] vertices, int primitiveCount, ref Matrix view)
    {
      if(primitiveCount == 0) return;
      viewMat = view;
      renderSimplePolygons.Parameters["ParticleTexture"].SetValue(texture);
      renderSimplePolygons.Parameters["World"].SetValue(worldMat);
      renderSimplePolygons.Parameters["View"].SetValue(viewMat);
      renderSimplePolygons.Parameters["Projection"].SetValue(projectionMat);

      renderSimplePolygons.CurrentTechnique.Passes[0].Apply();

      graphicsDevice.DrawUserPrimitives<VertexPositionColorTexture>(PrimitiveType.TriangleList, vertices, 0, primitiveCount);
    }

    public void Draw(VertexPositionColorTexture[] vertices, int primitiveCount, ref Matrix view)
    {
      if(primitiveCount == 0) return;
      Draw(defaultParticleTexture, vertices, primitiveCount, ref view);
    }

    // Simple test, draw a single triangle at 0,0,-2
    public void TestDraw()
    {
      VertexPositionColorTexture[] vertices = new VertexPositionColorTexture[3];
      float length = (float)1.2;
      float dist = -2;

      vertices[0] = (new VertexPositionColorTexture(new Vector3(0.0f, 0.0f, dist), Color.Pink, new Vector2(0.0f, 0.0f)));
      vertices[1] = (new VertexPositionColorTexture(new Vector3(length, length, dist), Color.Pink, new Vector2(1.0f, 1.0f)));
      vertices[2] = (new VertexPositionColorTexture(new Vector3(length, 0.0f, dist), Color.Pink, new Vector2(1.0f, 0.0f)));

      Draw(vertices, 1, ref viewMat);
    }
  }
}
