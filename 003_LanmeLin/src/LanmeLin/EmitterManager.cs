/*
 * Keeps a static list of emitters and drives it. AddEmitter appends an emitter, and Update
 * advances each one and unlinks any that report IsToBeDeleted. Reset removes every non-permanent
 * emitter and strips the particles from the rest, while SendToRenderer passes each emitter the
 * given renderer. A removed emitter first returns its particles, then itself, through
 * ReturnParticles and ReturnEmitterToDispenser.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanmeLin
{
    public static class EmitterManager
    {
        public static GFLinkedList<Emitter> gfEmitters;
        public static ParticleRenderer renderer;

        static EmitterManager()
        {
            gfEmitters = new GFLinkedList<Emitter>( 200 );
            // This stays null until ConnectToRenderer is called; SendToRenderer uses its argument,
            // not this field.
            renderer = null;
        }

        public static void ConnectToRenderer( ParticleRenderer polygonRenderer ) 
        {
            renderer = polygonRenderer;
        }

        public static void Reset()
        {
            var node = gfEmitters.First;
            var nextNode = node;

            while ( node != null )
            {
                // Next is read before the node may be removed, so the walk carries on from a node
                // that is still linked.
                nextNode = node.Next;

                if (!node.Value.IsPermanentType)
                {
                    node.Value.ReturnParticles();
                    node.Value.ReturnEmitterToDispenser();
                    gfEmitters.Remove( node );
                }
                else 
                {
                    //Just remove your particles leave yourself there.
                    node.Value.ReturnParticles();
                }

                node = nextNode;
            }
        }

        //For all emitter types at start
        public static void RegisterEmitterType( Emitter emitter ) 
        {
        }

        public static void AddEmitter( Emitter emitter ) 
        {
            // A null emitter is ignored rather than stored.
            if( emitter == null )
                return;

            gfEmitters.AddLast( emitter );
        }

        public static void Update() 
        {
            var node = gfEmitters.First;
            var nextNode = node;
            
            while ( node != null ) 
            {
                nextNode = node.Next;

                node.Value.Update();
                // Deletion is checked after the emitter's own Update, so an emitter that finishes
                // this frame is removed in the same call.
                if (node.Value.IsToBeDeleted) 
                {
                    node.Value.ReturnParticles();
                    node.Value.ReturnEmitterToDispenser();
                    gfEmitters.Remove( node );
                }

                node = nextNode;
            }
        }

        public static void SendToRenderer( ParticleRenderer polygonRenderer ) 
        {
            foreach ( var emitter in gfEmitters.linkedList )
            {
                emitter.SendToRenderer( polygonRenderer );
            }
        }

        public static void AddParticle( Particle particle ) 
        {
            // The particle chooses which emitter receives it.
            var e = particle.GetDefaultEmitter();
            e.AddParticle( particle );
        }

    }

}
