/*
 * Runs one spectral hound that is placed beside a player in one of three moods, fades in and out
 * by frame count, and removes itself after a set number of frames. PutBririniaInWorld activates
 * it. Update advances the mood's frame-keyed script, then rebuilds the collision spheres from the
 * new pose. Draw and DrawHellHoundParticles render it. The mood scripts share frameCounter,
 * animFrame and animState with the animation helpers. Weapon checks test against the spheres and
 * pass hits to DogHasBeenHit, which may switch the mood to the attack script; during its jump
 * window AttackPlayers strikes each player at most once.
 */
namespace ZombieDeathQuota
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using LanmeLin;

	public class HellHound
	{
		/// <summary>
		/// While false, Update and Draw return at once; while true, PutBririniaInWorld ignores a
		/// second placement.
		/// </summary>
		private bool activeInWorld;
		private Vector3 position;
		private Matrix rotation;
		private Vector3 particlePos1, particlePos2;

		private float direction;
		private int particleCounter;

		private CubeEmitterInstanceList emittersList;

		/// <summary>
		/// Selects which frame script Update runs; a value other than the three handled moods runs
		/// no script, and only the shared per-frame work happens.
		/// </summary>
		private HellHoundMood colinsMood;
		/// <summary>
		/// Frames since placement; every mood script keys its sounds, fades and removal on exact
		/// values of this count.
		/// </summary>
		private int frameCounter;
		private float alphaTranspanrency;
		private SplitscreenPlayer playerScaring;
		private bool appearanceBririniaCamTex;

		/// <summary>
		/// for animations
		/// </summary>
		private int animFrame;
		private float animFrameTimer;
		private HellHoundAnimState animState;
		/// <summary>
		/// Frames since the last ChangeAnimState; it drives the jump and death sequences and
		/// advances only in the attack script.
		/// </summary>
		private int animState_FrameCounter;
		private bool isJumpingForward, isBeingHitBack;
		private float hitBackDirection;
		private float jumpingAccel;
		private Vector2 jumpForce;
		private float hitbackSpeed;

		/// <summary>
		/// collision
		/// </summary>
		private BoundingSphere boundingSphere_HitBox1, boundingSphere_HitBox2, boundingSphere_AttackBox;
		/// <summary>
		/// Set only by the jump sequence and read by UpdateAttackAttemptsOnPlayer in the same
		/// Update.
		/// </summary>
		private bool dogAttackingThisFrame;
		/// <summary>
		/// Cleared only by ResetForNewLevel, so each player can be struck once per appearance even
		/// though the attack window lasts many frames.
		/// </summary>
		private bool hasHitPlayer1, hasHitPlayer2;

		/// <summary>
		/// constructor
		/// </summary>
		public HellHound()
		{
			// Created before ResetForNewLevel because the reset starts by returning this list's
			// emitters.
			emittersList = new CubeEmitterInstanceList();
			ResetForNewLevel();
		}

		internal void ResetForNewLevel()
		{
			ReturnAllParticles();
			activeInWorld = false;

			this.position = new Vector3(20.599640f, 1f, 87.565800f);

			this.rotation = Matrix.Identity;
			this.direction = 0f;
			this.particlePos1 = new Vector3();
			this.particlePos2 = new Vector3();
			this.particleCounter = 0;
			this.colinsMood = HellHoundMood.NotSet;
			this.frameCounter = 0;
			this.alphaTranspanrency = 0f;
			this.playerScaring = SplitscreenPlayer.One_LHS_Della;
			this.appearanceBririniaCamTex = false;
			this.animFrame = 0;
			this.animFrameTimer = 0f;
			this.animState = HellHoundAnimState.NotSet;
			this.animState_FrameCounter = 0;
			this.isJumpingForward = false;
			this.isBeingHitBack = false;
			this.hitBackDirection = 0f;
			this.jumpingAccel = 0f;
			this.boundingSphere_HitBox1 = new BoundingSphere();
			this.boundingSphere_HitBox2 = new BoundingSphere();
			this.boundingSphere_AttackBox = new BoundingSphere();
			this.hitbackSpeed = 0f;
			this.jumpForce = new Vector2();

			this.dogAttackingThisFrame = false;
			this.hasHitPlayer1 = false;
			this.hasHitPlayer2 = false;
		}

		/// <summary>
		/// a stupid name, but the point is that if the ghost dog has already been hit it is locked in a death sequence so should not be hitting players, or affected by other fire
		/// </summary>
		public bool IsDieingHasAlreadyBeenHit()
		{
			return isBeingHitBack;
		}

		/// <summary>
		/// per frame update
		/// </summary>
		internal void Update()
		{
			if (!activeInWorld)
			{
				return;
			}

			// The mood script runs first so that turning, moving and pose changes made this frame
			// are seen by the collision spheres built below.
			if (colinsMood == HellHoundMood.BririniaSad)
			{
				Update_BririniaSad();
			}
			else if (colinsMood == HellHoundMood.HellHoundScare)
			{
				Update_HellHoundScare();
			}
			else if (colinsMood == HellHoundMood.HellhoundAttack)
			{
				Update_HellHoundAttack();
			}

			rotation = Matrix.CreateRotationY(direction);

			TransformParticlePositions();
			UpdateCollisionSphere();

			// Cycles 0 to 30, wrapping back to 0 after 30.
			particleCounter++;
			if (particleCounter > 30)
			{
				particleCounter = 0;
			}

			// Incremented after the script, so the first Update after placement sees 0 and the
			// next sees 1. If a script removed the hound this frame, the rest of this Update still
			// runs once on the reset state.
			frameCounter++;
			UpdateParticles();
			AddShadow();

			UpdateAttackAttemptsOnPlayer();
		}

		/// <summary>
		/// Checks if this ghost dog's attack box overlaps with a players hitbox AND if success calls the function to actually do the physical player punch.
		/// </summary>
		private void UpdateAttackAttemptsOnPlayer()
		{
			// Only the jump window of the attack script sets the flag, and a hound already knocked
			// back never attacks.
			if (!dogAttackingThisFrame)
			{
				return;
			}
			else if (IsDieingHasAlreadyBeenHit())
			{
				return;
			}

			AttackPlayers();
		}

		private void AddParticles_DogAppears()
		{
			this.emittersList.AddEffect_GhostDogEmitter(particlePos1);
			this.emittersList.AddEffect_GhostDogEmitter(new Vector3(0f, -0.5f, 0f));
		}

		private void AddParticles_DogAppears2()
		{
			this.emittersList.AddEffect_GhostDogEmitter(new Vector3(0f, 0f, 0f));
			this.emittersList.AddEffect_GhostDogEmitter(new Vector3(0f, 0.2f, 0f));
			this.emittersList.AddEffect_GhostDogEmitter(new Vector3(0f, -0.3f, 0f));
		}

		private void Update_HellHoundScare()
		{
			// Alpha is derived from frameCounter using the four frame marks 5, 20, 100 and 130.
			this.alphaTranspanrency = GeneralMathsHelpers.MapTo_FadeIn_Hold_FadeOut(5, 20, 100, 130, this.frameCounter);

			// Frames 1, 33 and 65 pass this test, giving three particle bursts.
			if (this.frameCounter % 32 == 1 && this.frameCounter < 90)
			{
				this.AddParticles_DogAppears();
			}

			if (this.frameCounter == 1)
			{
				AudioManager.PlaySound(SoundNames.DogAppears);
				TurnToFacePlayer(this.playerScaring);
			}

			if (this.frameCounter > 1)
			{
				// After snapping to face the player at frame 1, it tracks them at Pi/150 radians
				// per frame.
				TurnToFacePlayerSlowly(this.playerScaring);
			}

			if (this.frameCounter == 20)
			{
				AudioManager.PlaySound(SoundNames.DogSnarl);
			}

			if (this.frameCounter == 65)
			{
				AudioManager.PlaySound(SoundNames.DogSnarl);
			}

			// Removed at frame 151; the sad script uses the same limit.
			if (this.frameCounter > 150)
			{
				RemoveFromWorld();
			}

			CycleStandingAnimFrames_Scare();
		}

		private void Update_BririniaSad()
		{
			this.alphaTranspanrency = GeneralMathsHelpers.MapTo_FadeIn_Hold_FadeOut(5, 20, 80, 140, this.frameCounter);

			if (this.frameCounter == 1)
			{
				AudioManager.PlaySound(SoundNames.DogAppears);
				TurnToFacePlayer(this.playerScaring);
			}

			if (this.frameCounter > 1)
			{
				TurnToFacePlayerSlowly(this.playerScaring);
			}

			if (this.frameCounter == 15)
			{
				AudioManager.PlaySound(SoundNames.DogBeg);
			}

			if (this.frameCounter > 150)
			{
				RemoveFromWorld();
			}

			CycleStandingAnimFrames();
		}

		private void ChangeAnimState(HellHoundAnimState state)
		{
			this.animState_FrameCounter = 0;
			this.animState = state;
		}

		private void DebugPosition()
		{
			this.position = new Vector3(33.5f, 2f, 81.5f);
			this.direction = 0f;
		}

		private void Update_HellHoundAttack()
		{
			int atkHold = 92;
			// Uses the same first two marks as the other moods but ends at atkHold and atkHold +
			// 10 (92 and 102), well before removal at frame 121.
			this.alphaTranspanrency = GeneralMathsHelpers.MapTo_FadeIn_Hold_FadeOut(5, 20, atkHold, atkHold + 10, this.frameCounter);

			// A fresh attack starts with the howl; a hit during the sad mood enters this script
			// later with JumpAttack already set.
			if (this.frameCounter == 0)
			{
				this.ChangeAnimState(HellHoundAnimState.Howl);
			}

			if (this.frameCounter == 28)
			{
				this.AddParticles_DogAppears2();
			}

			if (this.frameCounter == 60)
			{
				this.AddParticles_DogAppears2();
			}

			if (this.frameCounter == 1)
			{
				AudioManager.PlaySound(SoundNames.DogAppears);
			}

			// walking towards player
			if (this.frameCounter < 77)
			{
				// Approach and facing stop at frame 77 and are skipped during HitBack, so a hit
				// hound is left to its knock-back slide.
				if ((this.animState == HellHoundAnimState.Howl) || (this.animState == HellHoundAnimState.JumpAttack))
				{
					MoveTowardsPlayer(this.playerScaring);
					TurnToFacePlayer(this.playerScaring);
				}
			}

			// remove from world
			if (this.frameCounter > 120)
			{
				this.RemoveFromWorld();
			}

			if (this.animState == HellHoundAnimState.Howl)
			{
				this.CycleAnimFrames_Attack_Howl();
			}
			else if (this.animState == HellHoundAnimState.JumpAttack)
			{
				this.CycleAnimFrames_Attack_JumpingAttack();
			}
			else if (this.animState == HellHoundAnimState.HitBack)
			{
				this.CycleAnimFrames_Attack_DogDeath();
			}

			this.animState_FrameCounter++;
		}

		private void CycleAnimFrames_Attack_Howl()
		{
			if (this.frameCounter < 64)
			{
				this.animFrameTimer += 0.7f;
			}

			if (this.frameCounter == 0)
			{
				this.animFrame = 6;
				this.AddParticles_DogAppears2();
			}

			if (this.frameCounter == 20)
			{
				AudioManager.PlaySound(SoundNames.DogHowl);
			}

			// The timer gains 0.7 per frame and steps the pose once it passes 1, so steps land on
			// odd frames 1 to 17: nine steps take pose 6 to 15, where the cap holds it.
			if (this.frameCounter < 18)
			{
				if (this.animFrame < 15)
				{
					if (this.animFrameTimer > 1f)
					{
						this.animFrame++;
						this.animFrameTimer = 0f;
					}
				}
			}

			// From frame 51 to 63 the later checks override the earlier ones, stepping the pose
			// back to 14, 13, 12, 11 and 10 at frames 51, 52, 54, 57 and 61.
			int hld = 50;
			if (this.frameCounter > hld)
			{
				if (this.frameCounter < 64)
				{
					if (this.frameCounter > hld)
					{
						this.animFrame = 14;
					}
					if (this.frameCounter > hld + 1)
					{
						this.animFrame = 13;
					}
					if (this.frameCounter > hld + 3)
					{
						this.animFrame = 12;
					}
					if (this.frameCounter > hld + 6)
					{
						this.animFrame = 11;
					}
					if (this.frameCounter > hld + 10)
					{
						this.animFrame = 10;
					}
				}
				// From frame 64 the standing cycle takes over (pose 10 wraps to 0), and at frame
				// 68 the jump attack begins.
				if (this.frameCounter > hld + 13)
				{
					this.CycleStandingAnimFrames();
				}
				if (this.frameCounter > hld + 17)
				{
					this.ChangeAnimState(HellHoundAnimState.JumpAttack);
				}
			}
		}

		private void CycleAnimFrames_Attack_JumpingAttack()
		{
			// Players can be struck only on state frames 9 to 31, 23 frames in all.
			dogAttackingThisFrame = (this.animState_FrameCounter >= 9) && (this.animState_FrameCounter < 32);
			if (IsDieingHasAlreadyBeenHit())
			{
				dogAttackingThisFrame = false;
			}

			if (this.animState_FrameCounter == 1)
			{
				this.animFrame = 26;
			}

			if (this.animState_FrameCounter == 5)
			{
				this.animFrame = 27;
			}

			if (this.animState_FrameCounter == 7)
			{
				this.AddJumpForce();
			}

			if (this.animState_FrameCounter == 9)
			{
				AudioManager.PlaySound(SoundNames.DogAttack);
				this.animFrame = 28;
			}

			if (this.animState_FrameCounter == 13)
			{
				this.animFrame = 29;
			}

			if (this.animState_FrameCounter == 24)
			{
				this.animFrame = 30;
			}

			if (this.animState_FrameCounter == 28)
			{
				this.animFrame = 31;
			}

			if (this.animState_FrameCounter == 32)
			{
				this.animFrame = 26;
			}

			// From state frame 7 the lunge speed grows by 0.05 each frame (0.05, 0.10, 0.15...),
			// so after n frames it has covered 0.05·n(n+1)/2 units, e.g. 0.75 after five.
			if (this.isJumpingForward)
			{
				this.jumpingAccel += 0.05f;
				// Negative Forward is the rotated +Z axis, the same side as the attack box offset.
				this.position += Matrix.CreateRotationY(this.direction).Forward * -this.jumpingAccel;
			}
		}

		private void CycleAnimFrames_Attack_DogDeath()
		{
			if (this.animState_FrameCounter == 0)
			{
				AudioManager.PlaySound(SoundNames.DogDeath);
				this.hitbackSpeed = 0.60f;
			}

			// Poses 19 to 25 change every two state frames, reaching 25 at state frame 12 and
			// holding it.
			int hit_frame_speed = 2;

			if (this.animState_FrameCounter == 0)
			{
				this.animFrame = 19;
			}
			else if (this.animState_FrameCounter == hit_frame_speed)
			{
				this.animFrame = 20;
			}
			else if (this.animState_FrameCounter == (hit_frame_speed * 2))
			{
				this.animFrame = 21;
			}
			else if (this.animState_FrameCounter == (hit_frame_speed * 3))
			{
				this.animFrame = 22;
			}
			else if (this.animState_FrameCounter == (hit_frame_speed * 4))
			{
				this.animFrame = 23;
			}
			else if (this.animState_FrameCounter == (hit_frame_speed * 5))
			{
				this.animFrame = 24;
			}
			else if (this.animState_FrameCounter == (hit_frame_speed * 6))
			{
				this.animFrame = 25;
			}

			if (this.isBeingHitBack)
			{
				// Speed starts at 0.60 and loses 0.09 in that same frame, so the slide runs 0.51,
				// 0.42, 0.33, 0.24, 0.15, 0.06 and then 0, 1.71 units over six frames.
				float decel = 0.09f;
				this.hitbackSpeed -= decel;
				if (this.hitbackSpeed < 0f)
				{
					this.hitbackSpeed = 0f;
				}
				// Negative Backward is the rotated -Z axis, opposite to the lunge.
				this.position += Matrix.CreateRotationY(this.direction).Backward * -this.hitbackSpeed;
			}
		}

		private void AddJumpForce()
		{
			this.isJumpingForward = true;
		}

		public void DogHasBeenHit_O(Vector3 dir)
		{
			this.isBeingHitBack = true;
			this.hitBackDirection = AIHelpers.CalculateAngle(-dir);
			this.direction = this.hitBackDirection;
			this.dogAttackingThisFrame = false;
			this.ChangeAnimState(HellHoundAnimState.HitBack);
		}

		/// <summary>
		/// The effect depends on mood. An attacking hound starts its death sequence, a sad one
		/// becomes an attacker that jumps at once, and a scaring one switches to the attack mood
		/// and starts the death sequence. Direction is taken from the reversed impact vector.
		/// </summary>
		public void DogHasBeenHit(Vector3 dir)
		{
			if (this.colinsMood == HellHoundMood.HellhoundAttack)
			{
				this.isBeingHitBack = true;
				this.hitBackDirection = AIHelpers.CalculateAngle(-dir);
				this.direction = this.hitBackDirection;
				this.dogAttackingThisFrame = false;
				this.ChangeAnimState(HellHoundAnimState.HitBack);
			}
			else if (this.colinsMood == HellHoundMood.BririniaSad)
			{
				// alert him very quickly!
				this.frameCounter = 69;
				// remove the camtex effect, replace with real textures!
				this.appearanceBririniaCamTex = false;
				// change to attack mode
				this.colinsMood = HellHoundMood.HellhoundAttack;
				// At frame 69 the attack script is past the howl and inside the full-alpha hold,
				// leaving approach until frame 77 and removal after frame 120.
				this.ChangeAnimState(HellHoundAnimState.JumpAttack);
			}
			else if (this.colinsMood == HellHoundMood.HellHoundScare)
			{
				// change into attack mode
				this.colinsMood = HellHoundMood.HellhoundAttack;
				// Switching mood makes Update run the attack script, the only one that advances
				// animState_FrameCounter and plays the death poses.
				this.isBeingHitBack = true;
				this.hitBackDirection = AIHelpers.CalculateAngle(-dir);
				this.direction = this.hitBackDirection;
				this.dogAttackingThisFrame = false;
				this.ChangeAnimState(HellHoundAnimState.HitBack);
			}
		}

		/// <summary>
		/// standing animations when ghost dog is 'sad'
		/// </summary>
		private void CycleStandingAnimFrames()
		{
			// Half a step per frame with a strict greater-than-1 test steps the pose every third
			// frame (0.5, 1.0, 1.5), cycling poses 0 to 9.
			this.animFrameTimer += 0.5f;

			if (this.animFrameTimer > 1f)
			{
				this.animFrame++;
				this.animFrameTimer = 0f;
			}

			if (this.animFrame >= 10)
			{
				this.animFrame = 0;
			}
		}

		/// <summary>
		/// standing animations when ghost dog is scaring a player
		/// </summary>
		private void CycleStandingAnimFrames_Scare()
		{
			// Same timing as the sad cycle but wraps at 7, cycling poses 0 to 6.
			this.animFrameTimer += 0.5f;

			if (this.animFrameTimer > 1f)
			{
				this.animFrame++;
				this.animFrameTimer = 0f;
			}

			if (this.animFrame >= 7)
			{
				this.animFrame = 0;
			}
		}

		private void RemoveFromWorld()
		{
			this.activeInWorld = false;
			// Also clears mood and frame count, so the next placement starts from frame 0.
			this.ResetForNewLevel();
		}

		private void TransformParticlePositions()
		{
		}

		private void UpdateCollisionSphere()
		{
			float radius = 0.6f;

			// Sphere offsets are in local space, rotated by direction and moved to position,
			// matching Draw's world matrix.
			Matrix mx = Matrix.CreateRotationY(direction);
			mx.Translation = position;

			Vector3 hitbox1, hitbox2;
			hitbox1 = new Vector3();
			hitbox2 = new Vector3();
			Vector3 attackBoxExtended = new Vector3(0f, 0.588f + 1.0f, 0f + 0.811f);

			// Poses 29 and 30 of the jump raise both body spheres by 1.0; poses 14 and 15 lift the
			// front sphere.
			if ((this.animFrame == 29) || (this.animFrame == 30))
			{
				hitbox1 = new Vector3(0f, 0.512f + 1.0f, 0.672f);
				hitbox2 = new Vector3(0f, 0.512f + 1.0f, -0.239f);
			}
			else if ((this.animFrame == 14) || (this.animFrame == 15))
			{
				hitbox1 = new Vector3(0f, 0.833f, 0.493f);
				hitbox2 = new Vector3(0f, 0.576f, -0.239f);
			}
			else
			{
				hitbox1 = new Vector3(0f, 0.576f, 0.672f);
				hitbox2 = new Vector3(0f, 0.576f, -0.239f);
			}

			boundingSphere_HitBox1 = new BoundingSphere(Vector3.Transform(hitbox1, mx), radius);

			boundingSphere_HitBox2 = new BoundingSphere(Vector3.Transform(hitbox2, mx), radius);

			// The attack box is smaller than the body spheres, with radius 0.5 against 0.6.
			boundingSphere_AttackBox = new BoundingSphere(Vector3.Transform(attackBoxExtended, mx), 0.5f);
		}

		public void Draw(SplitscreenPlayer player_view)
		{
			if (!activeInWorld)
			{
				return;
			}

			Matrix worldmx = Matrix.CreateRotationY(direction) * Matrix.CreateTranslation(position);

			Renderer.DrawDog(ref worldmx, 1f, this.alphaTranspanrency, this.animFrame, this.appearanceBririniaCamTex, player_view);
		}

		private void AddShadow()
		{
			// Shadow strength follows the fade: 0.6 at full alpha, 0 when invisible.
			Renderer.shadowRenderer.AddShadowToDrawThisFrame(position, 0.60f * this.alphaTranspanrency);
		}

		private void UpdateParticles()
		{
			if (!this.emittersList.HaveActiveParticles())
			{
				return;
			}

			Matrix mx = Matrix.CreateTranslation(position);
			this.emittersList.Update(ref mx);
		}

		public void ReturnAllParticles()
		{
			if (this.emittersList == null)
			{
				return;
			}

			this.emittersList.ReturnAllEmitters();
		}

		internal void DrawHellHoundParticles()
		{
			if (!this.emittersList.HaveActiveParticles())
			{
				return;
			}

			this.emittersList.Draw();
		}

		public void TurnToFacePlayer(SplitscreenPlayer player_to_face)
		{
			Vector3 player_pos = World.GetPlayerPosition(player_to_face);
			float angle = 0f;
			if (AIHelpers.CalculateAngle(this.position, player_pos, 0.5f, ref angle))
			{
				this.direction = angle;
			}
		}

		public void TurnToFacePlayerSlowly(SplitscreenPlayer player_to_face)
		{
			Vector3 player_pos = World.GetPlayerPosition(player_to_face);
			// Pi/150 radians (1.2 degrees) per frame, so a half turn takes 150 frames.
			this.AI_TurnTowardsFacePoint(player_pos, MathHelper.Pi / 150f);
		}

		public void TurnToFacePlayerSlowly(SplitscreenPlayer player_to_face, float sp)
		{
			Vector3 player_pos = World.GetPlayerPosition(player_to_face);
			// Turns sp × 2Pi/30 radians per frame; with sp = 1 a full turn takes 30 frames.
			this.AI_TurnTowardsFacePoint(player_pos, sp * MathHelper.Pi * 2 / 30f);
		}

		private float AI_TurnTowardsFacePoint(Vector3 point, float amount)
		{
			float angle = 0f;
			if (AIHelpers.CalculateAngle(this.position, point, ref angle))
			{
				float amtToTurn = 0f;
				// Turns by a fixed step toward the side ClosestRotationalDirection picks. The
				// return is 1 minus |amtToTurn|/Pi clamped, e.g. Pi/2 left gives 0.5, and it is 0
				// when no angle is found.
				AIHelperRotationalDirection iDir = AIHelpers.ClosestRotationalDirection(this.direction, angle, 0.1f, out amtToTurn);

				if (iDir == AIHelperRotationalDirection.Left)
				{
					this.direction += amount;
				}
				else if (iDir == AIHelperRotationalDirection.Right)
				{
					this.direction -= amount;
				}

				return (1f - GeneralMathsHelpers.Clamp0To1((System.Math.Abs(amtToTurn) / MathHelper.Pi)));
			}

			return 0f;
		}

		public void MoveTowardsPlayer(SplitscreenPlayer player_to_face)
		{
			Vector3 player_pos = World.GetPlayerPosition(player_to_face);

			Vector3 backToPlayer = player_pos - this.position;
			// Y is dropped so the approach stays level and the distance is horizontal.
			backToPlayer.Y = 0f;
			float distBackToPlayer = backToPlayer.Length();

			// Stops 4 units away; otherwise it moves 0.1 per frame, so from 10 units out it stops
			// after 60 frames.
			if (distBackToPlayer > 4f)
			{
				backToPlayer /= distBackToPlayer;
				float moveSpeed = 0.1f;
				this.position += (backToPlayer * moveSpeed);
			}
		}

		public void PutBririniaInWorld(HellHoundMood mood, SplitscreenPlayer player_to_scare, Vector3 pos)
		{
			if (activeInWorld)
			{
				return;
			}

			ResetForNewLevel();
			activeInWorld = true;

			this.position = pos;
			this.colinsMood = mood;
			this.playerScaring = player_to_scare;
			switch (mood)
			{
				// Only the sad mood draws with the camtex look; DogHasBeenHit clears it when that
				// mood turns to attack.
				case HellHoundMood.BririniaSad: this.appearanceBririniaCamTex = true; break;
				default: this.appearanceBririniaCamTex = false; break;
			}
		}

		public bool CheckDelaHandToHandCombatCollision(Dela player_character)
		{
			ActiveAmmo actveAmo = player_character.GetThisPlayersActiveAmmo();

			Vector3 dir;
			dir = new Vector3();

			actveAmo.combatMoves.GetActiveCombatMove();
			dir = actveAmo.combatMoves.GetActiveCombatMovePushOrPunchDirection();

			// A hit on either body sphere counts, and the push or punch direction becomes the
			// knock-back direction.
			if (actveAmo.combatMoves.IsHitboxAffectingGhostDog(position, ref this.boundingSphere_HitBox1, ref this.boundingSphere_HitBox2))
			{
				DogHasBeenHit(dir);
				return true;
			}

			return false;
		}

		public bool CheckAmmoCollision(ActiveAmmo activeAmmo)
		{
			float? intersectDist = 0f;
			// Ray.Intersects gives null on a miss, and the distance must also be under the
			// bullet's range. Sphere 1 is tested first and a hit there skips sphere 2, so one
			// bullet registers once.
			activeAmmo.bulletFlightPath.Intersects(ref boundingSphere_HitBox1, out intersectDist);

			if ((intersectDist.HasValue) && (intersectDist.Value < activeAmmo.bulletRange))
			{
				DogHasBeenHit(activeAmmo.bulletFlightPath.Direction);
				return true;
			}

			activeAmmo.bulletFlightPath.Intersects(ref boundingSphere_HitBox2, out intersectDist);

			if ((intersectDist.HasValue) && (intersectDist.Value < activeAmmo.bulletRange))
			{
				DogHasBeenHit(activeAmmo.bulletFlightPath.Direction);
				return true;
			}

			return false;
		}

		internal void CheckFlameCollision(ActiveAmmo activeAmmo)
		{
			// Flame and explosion tests use a point 0.9 above position instead of the body
			// spheres.
			Vector3 boxCentre = new Vector3(position.X, position.Y + 0.9f, position.Z);
			Vector3 impactDir;
			impactDir = new Vector3();
			if (activeAmmo.flameThrowerFlames.IsFlameAffecting(boxCentre, ref impactDir))
			{
				DogHasBeenHit(impactDir);
			}
		}

		/// <summary>
		/// Unlike the flame check, this reports whether the hound was hit.
		/// </summary>
		internal bool CheckExplosionCollision(ActiveAmmo activeAmmo)
		{
			Vector3 boxCentre = new Vector3(position.X, position.Y + 0.9f, position.Z);
			Vector3 impactDir;
			impactDir = new Vector3();
			if (activeAmmo.grenadesAndExplosions.IsExplosionAffecting(boxCentre, ref impactDir))
			{
				DogHasBeenHit(impactDir);
				return true;
			}

			return false;
		}

		public void AttackPlayers()
		{
			if (!hasHitPlayer1)
			{
				// The flag is set only when the player reports a hit, so a miss can be retried on
				// later frames of the window.
				if (World.delaPlayer1.AI_GhostDogAttack(ref boundingSphere_AttackBox))
				{
					hasHitPlayer1 = true;
				}
			}
			if (!hasHitPlayer2)
			{
				if (World.ericPlayer2.AI_GhostDogAttack(ref boundingSphere_AttackBox))
				{
					hasHitPlayer2 = true;
				}
			}
		}

		public bool IsActive()
		{
			return activeInWorld;
		}
	}
}
