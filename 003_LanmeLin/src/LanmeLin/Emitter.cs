/*
 * Base for particle emitters. Each emitter keeps its live particles in a GFLinkedList whose nodes
 * come from a shared dispenser, updates them, and hands back to its dispenser any particle that
 * flags itself for deletion. SendToRenderer opens a new batch on the renderer and has each
 * particle submit itself. ResetToInitialStateClearLists empties the list and restores the default
 * settings so a derived emitter can be used again. ParticleProcessorEmitter is a permanent kind
 * that only runs the particle update loop.
 */
using System.Collections.Generic;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLin
{
  public abstract class Emitter
  {
    private Axes3D axes;        // NOT IMPLIMENTED YET!
    protected Vector3 position;
    protected GFLinkedList<Particle> particles;

    protected bool isEmitting;
    protected int maxParticleLife;
    protected int maxNumberPerFrame;

    private bool isToBeDeleted;

    public abstract bool IsPermanentType { get; }


    internal bool IsToBeDeleted
    {
      get { return isToBeDeleted; }
    }


    public Emitter()
      : this(Vector3.Zero)
    {
    }

    public Emitter(Vector3 pos)
    {
      axes = new Axes3D();
      // Makes sure the shared Particle node dispenser holds at least 600 free nodes; the list
      // itself starts empty.
      particles = new GFLinkedList<Particle>(600);
      Initialise(pos);
    }

    private void Initialise(Vector3 pos)
    {
      position = pos;
      isEmitting = false;
      maxParticleLife = 60;         // in frames
      maxNumberPerFrame = 1;
      isToBeDeleted = false;
    }

    // Must be called at base of Reset so that emitter can easily be used again!
    protected void ResetToInitialStateClearLists()
    {
      ReturnParticles();

      // Position goes back to zero, not to the position given to the constructor.
      Initialise(Vector3.Zero);
    }

    public void StartEmitting()
    {
      isEmitting = true;
    }

    public void StopEmitting()
    {
      isEmitting = false;
    }


    public virtual void Update()
    {
      GenericUpdateParticles();
    }

    public virtual void ReturnEmitterToDispenser()
    {
      // Not needed here
    }



    #region Behaviour methods


    #region Particle general methods

    public void GenericUpdateParticles()
    {
      LinkedListNode<Particle> next;

      // process all particles
      for (LinkedListNode<Particle> node = particles.First; node != null; node = next)
      {
        next = node.Next; // remember, as we might remove this node
        node.Value.Update();

        // Checked after Update, so a particle that finishes this frame is removed in the same
        // pass.
        if (node.Value.IsToBeDeleted == true)
        {
          // The particle goes back to its dispenser first; Remove then clears the node's value and
          // returns the node to its own dispenser.
          node.Value.ReturnParticleTo_Dispenser();
          particles.Remove(node);
        }
      }
    }

    public void AddParticle(Particle newParticle)
    {
      // Sets the back link before adding; new particles go to the front, where the update loop
      // starts.
      newParticle.parentEmitter = this;
      particles.AddFirst(newParticle);
    }

    public void ReturnParticles()
    {
      LinkedListNode<Particle> next;

      // process all particles
      for (LinkedListNode<Particle> node = particles.First; node != null; node = next)
      {
        next = node.Next; // remember, as we might remove this node

        node.Value.ReturnParticleTo_Dispenser();
        particles.Remove(node);
      }
    }
    #endregion


    public virtual void SendToRenderer(ParticleRenderer polygonRenderer)
    {
      // Skips StartNewBatch entirely when there is nothing to draw.
      if (particles.Count != 0)
      {
        polygonRenderer.StartNewBatch();


        foreach (Particle p in particles.linkedList)
        {
          p.SendToBeRendered();
        }
      }
    }



    protected void SetToBeDeleted()
    {
      isToBeDeleted = true;
    }
    #endregion
  }

  public class ParticleProcessorEmitter : Emitter
  {
    #region Behaviour methods

    public override void Update()
    {
      LinkedListNode<Particle> next;

      // process all particles
      for (LinkedListNode<Particle> node = particles.First; node != null; node = next)
      {
        next = node.Next; // remember, as we might remove this node
        node.Value.Update();

        if (node.Value.IsToBeDeleted == true)
        {
          node.Value.ReturnParticleTo_Dispenser();
          particles.Remove(node);
        }
      }
    }
    #endregion

    public override bool IsPermanentType
    {
      get { return true; }
    }
  }
}
