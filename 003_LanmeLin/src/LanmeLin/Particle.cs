using System.Linq;
using Microsoft.Xna.Framework;

namespace LanmeLin
{
    /// <summary>
    /// bare minimum particle engine.  Including the bare minimum to
    /// separate the engine from any particular logic.
    /// This little particle has a Vector3 position, a colour, and a life.
    /// </summary>
    public abstract class Particle
    {
        protected internal static ParticleRenderer polyRenderer = null;
        /// <summary>
        /// Tip: I would pass renderer into the constructor
        /// as a dependency injection.  But then I only have one system for managing
        /// rendering in this project so a static will do all.
        /// </summary>
        public static void ConnectToRenderer(ParticleRenderer renderer)
        {
            polyRenderer = renderer;
        }

        public Particle()
        {
            life = 0;
            isToBeDeleted = false;
            parentEmitter = null;
        }

        // At the moment, not used.
        public void ResetToInitialState()
        {
            life = 0;
            isToBeDeleted = false;
            parentEmitter = null;
        }
        /// <summary>
        /// no position, nor colour - use derived classes for this.
        /// I want a generic system so that I can use it for any kind of
        /// of particle.  I want different attributes in each derived class.
        /// </summary>
        public int life;

        /// <summary>
        /// Please don't allow ANY code to change this directly.  Originally thought
        /// that I'd be able to do that, but there are issues with enumeration in the
        /// emitter class that mean I need to delete the particle and add a different one
        /// in.
        /// </summary>
        internal bool IsToBeDeleted
        {
            get { return isToBeDeleted; }
        }
        /// <summary>
        /// no position, nor colour - use derived classes for this.
        /// I want a generic system so that I can use it for any kind of
        /// of particle. I want different attributes in each derived class.
        /// </summary>
        public Emitter parentEmitter;

        protected internal bool isToBeDeleted;

        /// <summary>
        /// Ages the particle.  Note that no other logic is included.
        /// </summary>
        public virtual void Update()
        {
            life++;
        }


        internal Emitter GetDefaultEmitter()
        {
            return DefaultEmitter();
        }

        /// <summary>
        /// This initally used to be called in a constructor, but there were issues with
        /// it being called when at a time when variables
        /// were not initialised properly.  So better to call it when the Particle'S been
        /// initialised.
        /// </summary>
        public void AddParticleToDefaultEmitter()
        {
            Emitter emitter = GetDefaultEmitter();
            emitter.AddParticle(this);
        }

        /// <summary>
        /// Can be overridden in derived classes.  This is used when the particle is
        /// finished.  Many particles are in Dispensers.  Depending on a user config
        /// options, they'd either be sent back to the dispenser's cache or deleted.
        /// 
        /// In order to separate this class from that class, I left the function empty,
        /// so that this class can be reused even if the rest AREN'T used.
        /// </summary>
        public virtual void ReturnParticleTo_Dispenser()
        {
        }

        /// <summary>
        /// This is the only thing you MUST be aware of.  If you make a new type of particle, you
        /// MUST implement this in the derived class of this particle.
        /// </summary>
        public abstract Vector3 Position { get; }

        /// <summary>
        /// This is the only thing you MUST be aware of.  If you make a new type of particle, you
        /// MUST implement this in the derived class of this particle.
        /// </summary>
        public abstract Color Colour { get; }

        /// <summary>
        /// Sends the particle to the renderer.
        /// </summary>
        public abstract void SendToBeRendered();

        protected abstract Emitter DefaultEmitter();




    }



    public class SimpleParticle : Particle
    {
        /// <summary>
        /// many will use a Dispenser as the default emitter, but with variable angles in Vector3s etc.
        /// In order to use Default constructors, these must be set to the right thing.
        /// Don't do this in the constructor, it takes up time and since it's static, it can be set
        /// after the program has started running.
        /// 
        /// A range of processor types need to be used, so use generic setting to Emitter class
        /// so that virtual method GetEmitter can be called.
        /// </summary>
        private static Emitter DefaultEmitterForSimpleParticle;


        public Axes3DStruct positionAndDirection;

        public Vector3 position;

        public Vector3 direction;

        public Vector4 colour;

        public override Vector3 Position
        {
            get { return position; }
        }

        public override Color Colour
        {
            get { return new Color(colour); }
        }


        protected SimpleParticle()
        {
            positionAndDirection = new Axes3DStruct();
            position = new Vector3();
            direction = new Vector3();
            life = 0;
            colour = Color.Beige.ToVector4();
            isToBeDeleted = false;
        }

        static SimpleParticle()
        {
            DefaultEmitterForSimpleParticle = new ParticleProcessorEmitter();
            EmitterManager.AddEmitter(DefaultEmitterForSimpleParticle);
        }
        /// <summary>
        /// This will get called at the end of each update cycle
        /// </summary>
        public override void Update()
        {

            position += direction * 0.0005f;
            colour += new Vector4(0.5f, -0.01f, -0.01f, 0);
            life++;
        }

        public override void SendToBeRendered()
        {
            polyRenderer.AddScreenAlignedPolygon(Position, 0.001f, 0.001f, Colour);
        }


        protected override Emitter DefaultEmitter()
        {
            return DefaultEmitterForSimpleParticle;
        }



    }

}
