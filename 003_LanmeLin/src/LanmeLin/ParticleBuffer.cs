using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace LanmeLin
{
    /// <summary>
    /// Structure for particle information to be put in a vertex buffer.
    /// vertices describe shapes in world space.
    /// generally we make use of 3 vertices that are made up of a set of geometry data that make up a triangle.
    /// These are usually made available to the vertex shader for magic, then 
    /// the results of that magic is presented to the pixel shader on a per pixel basis.
    /// Here dude, we take the geomtery data, then pass it through to the 
    /// pixel shader.
    /// note that a struct in c# can have a custom constructor with parameters, but not default.
    /// </summary>
    public struct ParticleBuffer
    {
        private void Clear()
        {
            position = Vector3.Zero;
            scaleXYZ = Vector3.Zero;
            headingPitchBank = Vector3.Zero;

            colour = Microsoft.Xna.Framework.Color.White;
            miscValues = Vector2.Zero;
            animTex1 = Vector4.Zero;
            animTex2 = Vector4.Zero;
            texStrengths = Vector3.Zero;
            iAnimCells = new Microsoft.Xna.Framework.Graphics.PackedVector.Byte4(0f, 0f, 0f, 0f);
            positionOffsetXY_PrePostRot = Vector4.Zero;

            BrightnessModulator_ColourMult_ColourAdd_AlphaMult_AlphaAdd = Vector4.Zero;
            DistortXYZ = Vector3.Zero;
        }

        public ParticleBuffer(Vector3 pos, Vector3 hpb, Vector3 scalevv)
        {
            this = new ParticleBuffer();  // initialises all !
            position = pos;
            scaleXYZ = scalevv;
            headingPitchBank = hpb;
            colour = Color.Green;
            miscValues = new Vector2(0, 0);
            DistortXYZ = new Vector3(1.1f, 1.0f, 1.0f);
            BrightnessModulator_ColourMult_ColourAdd_AlphaMult_AlphaAdd = new Vector4(1.0f, 0, 1, 0);
        }

        public void SetAnim(int iTex1Cell)
        {
            this.iAnimCells = new Microsoft.Xna.Framework.Graphics.PackedVector.Byte4((float)iTex1Cell, (float)0, (float)0, (float)0);
        }

        public void SetAnim(int iTex1Cell, int iTex2Cell, int iGradient, int iMaskCell)
        {
            this.iAnimCells = new Microsoft.Xna.Framework.Graphics.PackedVector.Byte4((float)iTex1Cell, (float)iTex2Cell, (float)iGradient, (float)iMaskCell);
        }

        public void SetOffsets(float x_preRot, float t_preRot, float x_postRot, float t_postRot)
        {
            this.positionOffsetXY_PrePostRot = new Vector4(x_preRot, t_preRot, x_postRot, t_postRot);
        }

        public Vector3 position;
        public Vector3 scaleXYZ;
        public Vector3 headingPitchBank;

        public Color colour;
        public Vector2 miscValues;   // x = time left to live, y=normalised age
        public Vector4 animTex1;
        public Vector4 animTex2;
        public Vector3 texStrengths;
        public Byte4 iAnimCells;
        public Vector4 positionOffsetXY_PrePostRot;

        public Vector4 BrightnessModulator_ColourMult_ColourAdd_AlphaMult_AlphaAdd;
        public Vector3 DistortXYZ;

        #region Colour Filtering works like this
        /// pixelRGBA = (origPixelRGBA * (BrightnessModulator.xxx + NormalisedAge*BrightnessModulator.yyy);
        ///     if (pixelRGBA.A > 255)
        /// {
        ///     pixelRGBA.R += (BrightnessModulator.zzz * 255);  //add whites
        ///     pixelRGBA.G += (BrightnessModulator.zzz * 255);
        ///     pixelRGBA.B += (BrightnessModulator.zzz * 255);
        /// }
        #endregion
    }
}
