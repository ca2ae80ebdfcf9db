namespace ZombieDeathQuota.Tests.LanmeLin
{
    using System;
    using System.Linq;
    using System.Reflection;
    using global::LanmeLin;
    using Microsoft.Xna.Framework;
    using Xunit;

    /// <summary>
    /// What the particle renderer is given by emitters, as the example's sparks give it, and the primitive renderer by
    /// its caller: their buffers and batches, before anything is drawn. Particle's renderer is static: the tests of this
    /// class alone set it.
    /// </summary>
    public class RendererBatchTests
    {
        /// <summary>The example's spark: one particle each.</summary>
        sealed class Spark : Particle
        {
            public override Vector3 Position { get { return Vector3.Zero; } }
            public override Color Colour { get { return Color.Orange; } }
            public override void SendToBeRendered() { polyRenderer.AddPolygon(Position, Vector3.Zero, 0.1f, 1f, 1f, Colour, 0, 0); }
            protected override Emitter DefaultEmitter() { return null; }
        }

        static Emitter Emitting(int sparks)
        {
            var emitter = new ParticleProcessorEmitter();
            for (int i = 0; i < sparks; i++) emitter.AddParticle(new Spark());
            return emitter;
        }

        [Fact]
        public void AnEmitterWithMoreParticlesThanTheBufferHoldsDrawsThoseThatFit()
        {
            var particles = new ParticleRenderer();
            Particle.ConnectToRenderer(particles);

            Emitting(600).SendToRenderer(particles);
            particles.StartNewBatch();                                 // ends the emitter's batch

            Assert.Equal(500, particles.listOfBatches.active.First.Value.numPrimitives);
        }

        [Fact]
        public void EmittersPastAFullBufferDoNotDrawTheFirstEmittersParticlesAgain()
        {
            var particles = new ParticleRenderer();
            Particle.ConnectToRenderer(particles);

            foreach (Emitter emitter in new[] { Emitting(500), Emitting(1), Emitting(1) })
            {
                emitter.SendToRenderer(particles);
            }
            particles.StartNewBatch();

            Assert.Equal(new[] { 500, 0 }, particles.listOfBatches.active.Select(b => b.numPrimitives));
        }

        [Fact]
        public void EmitterManagerSendsItsEmittersToTheRendererItIsGiven()
        {
            var particles = new ParticleRenderer();
            Particle.ConnectToRenderer(particles);
            EmitterManager.ConnectToRenderer(new ParticleRenderer());
            Emitter emitter = Emitting(1);
            EmitterManager.AddEmitter(emitter);
            try
            {
                EmitterManager.SendToRenderer(particles);
                particles.StartNewBatch();

                Assert.Equal(new[] { 1, 0 }, particles.listOfBatches.active.Select(b => b.numPrimitives));
            }
            finally
            {
                EmitterManager.gfEmitters.Remove(EmitterManager.gfEmitters.linkedList.Find(emitter));
                EmitterManager.ConnectToRenderer(null);
            }
        }

        [Fact]
        public void TheSimplestAddPolygonSizesTheParticleByWidthAndHeightAsTheOthersDo()
        {
            var particles = new ParticleRenderer();
            particles.StartNewBatch();
            particles.AddPolygon(Vector3.Zero, Vector3.Zero, 0.5f, 2f, 1f, Color.White);
            particles.AddPolygon(Vector3.Zero, Vector3.Zero, 0.5f, 2f, 1f, Color.White, 0, 0);

            // what DrawBatches hands the GPU: the placeholder effect draws every particle alike, so it is read here
            var buffer = (ParticleBuffer[])typeof(ParticleRenderer).GetField("polygonBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(particles);
            Assert.Equal(new Vector3(1f, 0.5f, 0.5f), buffer[1].scaleXYZ);
            Assert.Equal(buffer[1].scaleXYZ, buffer[0].scaleXYZ);
        }

        [Fact]
        public void ABatchStartedAfterAnEmptyOneHoldsOnlyItsOwnPrimitives()
        {
            var primitives = new PrimitiveRenderer();
            primitives.StartNewBatch(PrimitiveRendererType.Line);
            primitives.AddLine(Vector3.Zero, Vector3.One, Color.White);
            primitives.StartNewBatch(PrimitiveRendererType.Quadrilateral);   // nothing added to it
            primitives.StartNewBatch(PrimitiveRendererType.Line);
            primitives.AddLine(Vector3.Zero, Vector3.Up, Color.White);
            primitives.StartNewBatch(PrimitiveRendererType.Line);

            Assert.Equal(new[] { 1, 1, 0 }, primitives.listOfBatches.active.Select(b => b.numPrimitives));
        }
    }
}
