/*
 * Holds data for drawing a person model. PersonModelAnimFrame describes one animation frame by
 * name, its index counts and a vertex offset. PersonModelInstance is the per-draw record: which
 * frame to show, the world transform, direct and ambient lighting vectors and an emissive blend
 * factor. Its parameterless constructor chains to the full one with frame 0, the identity matrix,
 * zero lighting and no emissive blend. Both constructors go through Initialise, so an existing
 * instance can be refilled in place instead of allocating a new one.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LanmeLin;

namespace ZombieDeathQuota
{
    // -------------------------------------------- //
    public class PersonModelAnimFrame
    {
        public String name;
        //
        public int numIndicesUsed;
        public int numIndices;
        /// <summary>
        /// Not set in the constructor, so it starts at the int default of 0.
        /// </summary>
        public int vertexOffset;
        //
        public PersonModelAnimFrame()
        {
            name = " ";
            numIndicesUsed = 0;
            numIndices = 0;
        }
    }
    // -------------------------------------------- //
    public class PersonModelInstance
    {
        public int animFrameNumber;
        public Matrix transform;
        //
        // ------------------------------------------------------------------------- //
        // Lighting info - calculated from the lt maps within the game/shooting range
        // ------------------------------------------------------------------------- //
        public Vector4 lighting_Direct;
        /// <summary>
        /// Direct and ambient lighting are kept separate; the default constructor leaves both all
        /// zero.
        /// </summary>
        public Vector4 lighting_Ambient;
        //
        // ------------------------------------------------------------------------- //
        // some effects such as tickling work better if we can be a bit hacky, applies only to shaded noemissive at the moment
        // ------------------------------------------------------------------------- //
        public float emissiveBlend;
        //
        // ------------------------------ // 
        public PersonModelInstance()
            : this(0, Matrix.Identity, new Vector4(), new Vector4(), 0.0f)
        { }
        public PersonModelInstance(int anim_frameNumber, Matrix person_transform,
                                   Vector4 lighting_direct, Vector4 lighting_ambient, float emissive_blend)
        {
            Initialise(anim_frameNumber, person_transform,
                       lighting_direct, lighting_ambient, emissive_blend);
        }
        public void Initialise(int anim_frameNumber, Matrix person_transform,
                               Vector4 lighting_direct, Vector4 lighting_ambient, float emissive_blend)
        {
            animFrameNumber = anim_frameNumber;
            transform = person_transform;
            //
            // lighting & hackyness
            lighting_Direct = lighting_direct;
            lighting_Ambient = lighting_ambient;
            emissiveBlend = emissive_blend;
            //
        }



    }
}
