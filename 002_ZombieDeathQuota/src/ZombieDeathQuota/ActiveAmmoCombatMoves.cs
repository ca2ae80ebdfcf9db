/*
 * Holds the hit volumes of the player's current melee move for one frame. The punch and push
 * setters record the move kind, up to three bounding spheres and a direction, and the query
 * methods test a zombie's box or a ghost dog's two spheres against them.
 * ResetCombatMovesForThisFrame puts everything back to NotSet with default spheres, so a move can
 * hit only after a setter has been called since the last reset.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using LanmeLin;

namespace ZombieDeathQuota
{
	public class ActiveAmmoCombatMoves
	{
		// key frames are where there is either a bullet or a melee hit from a punch.
		// note a combat move must return back to idle!

		/// <summary>
		/// remembers where hits might land one game frame before detect interactions as zombies have moved and then missed.
		/// </summary>
		public CombatMoveNames activeCombatMove;
		/// <summary>
		/// After a reset these are default spheres at the origin with zero radius.
		/// </summary>
		public BoundingSphere hitSphere1;
		public BoundingSphere hitSphere2;
		public BoundingSphere hitSphere3;
		public Vector3 hitDirection;

		public ActiveAmmoCombatMoves()
		{
			ResetAll();
		}

		public void ResetAll()
		{
			activeCombatMove = CombatMoveNames.NotSet;
			hitSphere1 = new BoundingSphere();
			hitSphere2 = new BoundingSphere();
			hitSphere3 = new BoundingSphere();
			hitDirection = new Vector3();
		}

		public bool IsAnyHitFrameActive()
		{
			return (activeCombatMove != CombatMoveNames.NotSet);
		}
		public void Update()
		{
		}


		public void ResetCombatMovesForThisFrame()
		{
			ResetAll();
		}

		public CombatMoveNames GetActiveCombatMove() { return activeCombatMove; }

		internal bool IsHitboxAffectingZombie(Vector3 zombie_pos, ref BoundingBox zombie_boundingbox, ref Vector3 push_punch_dir)
		{
			bool bIntersects1 = zombie_boundingbox.Intersects(hitSphere1);
			bool bIntersects2 = zombie_boundingbox.Intersects(hitSphere2);
			bool bIntersects3 = false;
			// Only a plain Punch tests the third sphere; GrenadePunch and Push are tested with the
			// first two.
			if (activeCombatMove == CombatMoveNames.Punch)
			{
				bIntersects3 = zombie_boundingbox.Intersects(hitSphere3);
			}

			bool bDoesHitBoxAffectZombie = bIntersects1 || bIntersects2 || bIntersects3;

			// For a push, the caller's direction is replaced by the flat direction from player 1
			// to the zombie; for other moves push_punch_dir is left as passed in.
			if (bDoesHitBoxAffectZombie == true && activeCombatMove == CombatMoveNames.Push)
			{
				Vector3 dela_hitdirection = zombie_pos - World.delaPlayer1.GetPosition();
				// Y is zeroed so the push direction lies in the ground plane.
				dela_hitdirection.Y = 0;
				GeneralMathsHelpers.SafeNormalize(ref dela_hitdirection);
				push_punch_dir = dela_hitdirection;
			}
			return bDoesHitBoxAffectZombie;

		}

		internal bool IsHitboxAffectingGhostDog(Vector3 zombie_pos, ref BoundingSphere boundingSphere_HitBox1, ref BoundingSphere boundingSphere_HitBox2)
		{
			// Unlike the zombie test, all three spheres are checked whatever the move kind.
			bool bIntersects1 = boundingSphere_HitBox1.Intersects(hitSphere1) || boundingSphere_HitBox1.Intersects(hitSphere2) || boundingSphere_HitBox1.Intersects(hitSphere3);
			bool bIntersects2 = boundingSphere_HitBox2.Intersects(hitSphere1) || boundingSphere_HitBox2.Intersects(hitSphere2) || boundingSphere_HitBox2.Intersects(hitSphere3);
			bool bDoesHitBoxAffectZombie = bIntersects1 || bIntersects2;

			return bDoesHitBoxAffectZombie;
		}

		internal void SetActiveCombatMoveHitbox_Punch(BoundingSphere boundingSphere, BoundingSphere boundingSphere2, BoundingSphere boundingSphere3, Vector3 dela_direction, bool is_grenade_punch)
		{
			// The grenade flag only changes the recorded kind, and that kind decides how many
			// spheres the zombie test uses.
			activeCombatMove = is_grenade_punch ? CombatMoveNames.GrenadePunch : CombatMoveNames.Punch;
			hitSphere1 = boundingSphere;
			hitSphere2 = boundingSphere2;
			hitSphere3 = boundingSphere3;
			hitDirection = dela_direction;
		}

		internal void SetActiveCombatMoveHitbox_Push(BoundingSphere boundingSphere, BoundingSphere boundingSphere2, Vector3 dela_direction)
		{
			activeCombatMove = CombatMoveNames.Push;
			hitSphere1 = boundingSphere;
			hitSphere2 = boundingSphere2;
			hitDirection = dela_direction;
		}

		internal Vector3 GetActiveCombatMovePushOrPunchDirection()
		{
			// This is the direction given to the setter, not the per-zombie push direction
			// computed in IsHitboxAffectingZombie.
			return hitDirection;
		}

	}
}
