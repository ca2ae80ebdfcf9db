/*
 * Keeps per-level AI timing from a frame counter that Update advances once per call. From that
 * counter it derives a zombie attention distance that swings along a sine wave, raises that
 * distance by 10 once an evac is under way, plays one delayed sound, and produces the intro text
 * and HUD fade values and two decaying power cooldowns. ResetForNewLevel zeroes the counter, flag
 * and cooldowns, and the constructor calls it too. The getters read state written by Update, so
 * their values match the current frame only after Update has run.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using LanmeLin;


namespace ZombieDeathQuota
{
	/// <summary>
	/// This Brain handles commands for nearly everything in the world that requires undulation and decision making.          
	/// Controls zombie attention distance, special power cooldowns and the level intro timing.
	/// </summary>
	public class AIMasterBrain
	{
		/// <summary>
		/// Number of Update calls since the last ResetForNewLevel; the sound cue, intro fades, time
		/// getters and attention wave all key off it.
		/// </summary>
		private int framesActive;

		private float undulator;
		private int undulatorPeriod;
		private float zombieAttention_UndulatorStartValue;
		private float zombieAttention_UndulatorRange;    // the range from above.
		private float zombieAttentionDistance;

		private bool evacIsHappening;
		private float teleportCooldown;
		private float tauntCooldown;

		public AIMasterBrain()
		{
			ResetForNewLevel();
		}

		public void ResetForNewLevel()
		{
			// constructor / initialise   called first time when the world is created.      // ResetForNewLevel is called after it and at start of each new level
			// and clears and sets up for the first time for this level.
			framesActive = 0;

			undulator = 0.0f;
			undulatorPeriod = 300;
			zombieAttention_UndulatorStartValue = 20.0f;
			zombieAttention_UndulatorRange = 10.0f;
			zombieAttentionDistance = zombieAttention_UndulatorStartValue;   // get it going
			evacIsHappening = false;
			teleportCooldown = 0.0f;
			tauntCooldown = 0.0f;
		}


		public void Update()
		{

			// These overwrite the reset values of 20 and 10 on every frame, so after the first
			// Update the distance swings between 14 and 30.
			zombieAttention_UndulatorStartValue = 22.0f;
			zombieAttention_UndulatorRange = 8.0f;
			// One full cycle every 300 frames: at frame 75, rads is 2π·75/300 = π/2, sin is 1 and
			// the distance is 22 + 8 = 30; at frame 225 it is 22 − 8 = 14.
			float rads = MathHelper.TwoPi * (framesActive % undulatorPeriod) / undulatorPeriod;
			zombieAttentionDistance = zombieAttention_UndulatorStartValue + (float)Math.Sin(rads) * zombieAttention_UndulatorRange;


			// react to things
			ReactToHeliEvac();


			// short wait for sound... i.e. play sound with delay.
			if (framesActive == (15 * 5) + 40)
			{
				// Plays once, on the Update where the counter is 115, because the comparison runs
				// before the increment.
				AudioManager.PlaySound(SoundNames.SwapWeapon);
			}

			UpdateTeleportCooldown();
			UpdateTauntCooldown();

			// Incremented last, so the first Update after a reset sees 0 in every check above.
			framesActive++;
		}

		private void ReactToHeliEvac()
		{
			int iHeliEvacAge = World.evacHeli.GetNumberOfFramesActive();
			// Because this is an equality test, the flag is set only on the frame the helicopter's
			// age is exactly 150; once set it stays true until ResetForNewLevel.
			if (iHeliEvacAge == 150)
			{
				evacIsHappening = true;
			}
		}

		public float GetCurrentZombieAttentionDistance()
		{
			float zomAttHeliEvac = 0.0f;

			// During an evac the returned range moves up to 24..40.
			if (evacIsHappening == true) zomAttHeliEvac = 10.0f;
			return zombieAttentionDistance + zomAttHeliEvac;
		}

		public float GetZombieMaximumAttentionDistance()
		{
			// Gives 30 both before and after the first Update (20 + 10, then 22 + 8).
			return zombieAttention_UndulatorStartValue + zombieAttention_UndulatorRange;  //range comes from Update()
		}

		public void ReceiveMessage_EvacuationHasJustStartedHelicopterEnRoute()
		{
		}

		public int GetTimePlayingThisLevel()
		{
			// Whole seconds at 30 frames per second, truncated: 95 frames gives 3.
			return framesActive / 30;
		}

		public int GetFramesPlayingThisLevel()
		{
			return framesActive;
		}

		private void Debug_OutputTimePlayingThisLevel()
		{
			int iSeconds = framesActive / 30;
			int iMinutes = iSeconds % 60;
			int iHours = iSeconds / 60;
		}


		public float LevelIntroTextFadeValue()
		{
			float fLevelFadeInValue = 0.0f;
			// The keys passed to the helper are 25, 40, 115 and 125 frames; this local constant
			// hides the class constant of the same value.
			const int LENGTH_OF_INTRO_IN_LEVEL_FRAMES = 125;
			const int INTRO_HOLD_VALUE = 0;
			const int INTRO_FADEIN = INTRO_HOLD_VALUE + 25;
			const int INTRO_HOLD_END = INTRO_FADEIN + 15;
			const int INTRO_FADEOUT = LENGTH_OF_INTRO_IN_LEVEL_FRAMES - 10;
			const int INTRO_FADEOUT_END = LENGTH_OF_INTRO_IN_LEVEL_FRAMES;


			fLevelFadeInValue = GeneralMathsHelpers.MapTo_FadeIn_Hold_FadeOut
												(INTRO_FADEIN, INTRO_HOLD_END, INTRO_FADEOUT, INTRO_FADEOUT_END, this.framesActive);
			return fLevelFadeInValue;
		}

		public float LevelIntro_HUDFadeInValue()
		{
			// Uses the 115..125 frame window, the same span as the intro text fade-out.
			return GeneralMathsHelpers.MapToBetween0And1(LENGTH_OF_INTRO_IN_LEVEL_FRAMES - 10, LENGTH_OF_INTRO_IN_LEVEL_FRAMES, this.framesActive);
		}

		public bool LevelIntroTextHasFinishedShowing()
		{
			// True from frame 126 onward.
			if (this.framesActive > LENGTH_OF_INTRO_IN_LEVEL_FRAMES) return true;
			else return false;
		}

		private const int LENGTH_OF_INTRO_IN_LEVEL_FRAMES = 125;

		#region Special actions with Cooldown timers

		public bool HaveThereBeenTooManyTeleportsRecently()
		{
			// Each use adds 1, so one use on its own (1.0) never passes 1.1; two quick uses reach
			// 2.0 and block for about (2.0 − 1.1) × 150 = 135 frames.
			if (this.teleportCooldown > 1.1f) return true;
			return false;
		}
		public void UseTeleportPower()
		{
			this.teleportCooldown += 1.0f;
		}
		private void UpdateTeleportCooldown()
		{
			this.teleportCooldown -= 1.0f / 150.0f;
			// Clamped at zero so idle time does not bank extra uses.
			if (this.teleportCooldown < 0.0f) this.teleportCooldown = 0.0f;
		}

		public bool HaveThereBeenTooManyTauntsRecently()
		{
			if (this.tauntCooldown > 1.1f) return true;
			return false;
		}
		public void UseTauntPower()
		{
			this.tauntCooldown += 1.0f;
		}
		private void UpdateTauntCooldown()
		{
			// Decays more slowly than the teleport cooldown: two quick taunts block for about (2.0
			// − 1.1) × 180 = 162 frames.
			this.tauntCooldown -= 1.0f / 180.0f;
			if (this.tauntCooldown < 0.0f) this.tauntCooldown = 0.0f;
		}
		#endregion


	}
}
