using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;


namespace LanmeLin
{
  // description of this object, that knows how to draw itself (what shader to set, what texture/indices to use etc.
  // many many primitiveRenderers will share the same opinion of WHICH PrimitiveRendererBatch they would prefer to work with...

  public class PrimitiveRendererBatch
  {
    public PrimitiveRendererType type;
    public Texture2D texture2D;
    public Texture3D texture3D;
    public bool IsTextured;
    
    public TextureAddressMode SamplerState0AddressU;
    public TextureAddressMode SamplerState0AddressV;
    public Color              SamplerState0BorderColour;
    
    // these are the render state variables (the ones we can check the current render state via snapshotting and replicate)
    public bool ZBufferEnable;
    public bool AlphaBlendEnable;
    public Blend SourceBlend;
    public Blend DestinationBlend;
    public BlendFunction BlendFunc;

    public int startIndex;
    public int numPrimitives;
    
    public float alphaMultiplier;   // used to movve the colour between a larger range
    public float alphaBaseValue;
    public float colourMultiplier;
    public float colourBaseValue;
    
    public PrimitiveRendererBatch(PrimitiveRendererType primitiveType)
    {
      ResetToNewInstance(primitiveType);
    }

    public static PrimitiveRendererBatch CreateNewInstance()
    {
      PrimitiveRendererBatch render = new PrimitiveRendererBatch(PrimitiveRendererType.Quadrilateral);
      return(render);
    }
    
    // this is only really for use with the cache recall...
    public void ResetToNewInstance(PrimitiveRendererType primitiveType)
    {
      type = primitiveType;
      texture2D = null;
      texture3D = null;
      IsTextured = true;
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.One;
      DestinationBlend = Blend.One;
      BlendFunc = BlendFunction.Add;
      startIndex = 0;
      numPrimitives = 0;
      SamplerState0AddressU = TextureAddressMode.Wrap;
      SamplerState0AddressV = TextureAddressMode.Wrap;
      SamplerState0BorderColour = new Color(0, 0, 0, 0);

      alphaMultiplier = 1.0f;  
      alphaBaseValue = 0.0f;    
      colourMultiplier = 1.0f; 
      colourBaseValue = 0.0f;  
    }

    public void SetStateTransparentBlend() {
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.SourceAlpha;
      DestinationBlend = Blend.InverseSourceAlpha;
      BlendFunc = BlendFunction.Add;
    }

    // Used with the particle system, so the diffuse texture didnt clip itself
    // Pretty much identical to transparency, but with ZBuffer disabled
    public void SetStateTransparentBlendNoZ() {
      AlphaBlendEnable = true;
      ZBufferEnable = false;
      SourceBlend = Blend.SourceAlpha;
      DestinationBlend = Blend.InverseSourceAlpha;
      BlendFunc = BlendFunction.Add;
    }

    public void SetStateTransparentBlend_Premultiplied() {
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.One;
      DestinationBlend = Blend.InverseSourceAlpha;
      BlendFunc = BlendFunction.Add;
    }


    public void SetStateAdditiveBlend() {
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.SourceAlpha;
      DestinationBlend = Blend.One;
      BlendFunc = BlendFunction.Add;
    }

    public void SetStateAdditiveBlendNoZ() {
      AlphaBlendEnable = true;
      ZBufferEnable = false;
      SourceBlend = Blend.One;
      DestinationBlend = Blend.One;
      BlendFunc = BlendFunction.Add;
    }

    public void SetStateAdditiveBlend2() {
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.SourceAlpha;
      DestinationBlend = Blend.One;
      BlendFunc = BlendFunction.Add;
    }

    public void SetStateTransparentBlend_TakeAlphaFromColour() {
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.One;
      DestinationBlend = Blend.InverseSourceColor;
      BlendFunc = BlendFunction.Add;
    }

    public void SetBlendingState_MultiplicativeBlending() {
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.One;
      DestinationBlend = Blend.SourceColor;
      BlendFunc = BlendFunction.Add;
    }

    public void SetBlendingState_MultiplicativeX2Blending() {
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.DestinationColor;
      DestinationBlend = Blend.SourceColor;
      BlendFunc = BlendFunction.Add;
    }

    public void SetBlendingState_TestBlendFuncs() {
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.One;
      DestinationBlend = Blend.One;
      BlendFunc = BlendFunction.ReverseSubtract;
    }

    public void SetStateSubtractiveBlend() {
      AlphaBlendEnable = true;
      ZBufferEnable = true;
      SourceBlend = Blend.SourceAlpha;
      DestinationBlend = Blend.One;
      BlendFunc = BlendFunction.Subtract;
    }
  
  }
}
