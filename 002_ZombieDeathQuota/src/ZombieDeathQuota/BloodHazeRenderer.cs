/*
 * Draws the full-screen damage overlays: two alternating blood hazes, a red-screen layer fed by a
 * counter plus three externally set levels, a second red-out counter, a shield tint, a heartbeat
 * pulse and a pool of small blood splats. Game code calls the Start, Set and AddBloodSplats
 * methods to trigger effects, then Update once per tick to advance the counters, heartbeat, splats
 * and splatter effects, and Draw to layer them over a fixed 1280x720 rectangle.
 * LoadAndInitialiseContent must run before Draw, because both textures start null. Splats and
 * splatter effects live in fixed arrays that are reused as ring buffers, and ResetForNewLevel
 * clears the effect state between levels.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using LanmeLin;

namespace ZombieDeathQuota
{
	
	
	public class BloodHazeRenderer
	{
		/// <summary>
		/// Added to heartCycler on every Update while the heartbeat runs, and one beat covers 0..1,
		/// so at this base speed a beat takes about 45 updates (1 / 0.0222).
		/// </summary>
		private const float HeartCyclerStartSpeed = 0.022222223f;
		private const int MaxBloodSplats = 100;
		private const int MaxBloodLookupColours = 5;

		private const int MaxSplatterEffects = 10;
		
		/// <summary>
		/// Extra inputs to the red-screen layer. GetHaze3Alpha adds the largest of the three, so
		/// any one above 0.001 keeps that layer drawing even after haze3Counter stops; the drowning
		/// methods drive the second and SetFadeToRedDeath the third.
		/// </summary>
		public float haze3_ExtraController1, haze3_ExtraController2, haze3_ExtraController3;
		
		float haze1EffectStrength, haze2EffectStrength, haze3EffectStrength;
		
		/// <summary>
		/// Source rectangles in the BloodHaze texture; haze3Rect is a single texel stretched across
		/// the whole screen and tinted, giving a flat colour wash.
		/// </summary>
		Rectangle haze1Rect, haze2Rect, haze3Rect;
		
		Rectangle[] bloodSplatRectangles;
		
		float heartCycler,heartCyclerSpeed;
		bool isHeartBeatEffectOn;
		float heartBeatEffectStrength;
		Curve heartBeatCurve;
		
		/// <summary>
		/// Fixed pool used as a ring: bloodSplatsHead_NextToAdd is the next slot to fill, and
		/// numActiveBloodSplats is recounted by UpdateBloodSplats each tick rather than tracked
		/// when splats are added.
		/// </summary>
		BloodSplat[] bloodSplats;
		int bloodSplatsHead_NextToAdd;
		int numActiveBloodSplats;
		
		/// <summary>
		/// Palette for GetBloodColourRandom; GetBloodColour falls back to index 0 for any
		/// out-of-range index.
		/// </summary>
		Vector3[] bloodLookupColours;
		
		/// <summary>
		/// Ring of splatter effects with iNextSplatterEffect as the next slot to use; each effect
		/// is handed this renderer when updated.
		/// </summary>
		BloodSplatterEffect[] splatterEffects;
		int iNextSplatterEffect;
		
		float shieldAlpha;
		
		private Texture2D bloddHazeTextures;
		private Texture2D shieldTexture;
		
		CounterStopAtEnd haze1Counter;
		CounterStopAtEnd haze2Counter;
		CounterStopAtEnd haze3Counter;
		CounterStopAtEnd haze4Counter;
		
		public BloodHazeRenderer ()
		{
		    //constructor

		    bloddHazeTextures = null;
		    shieldTexture = null;
		    
		    haze1Counter = new CounterStopAtEnd();
		    haze2Counter = new CounterStopAtEnd();
		    haze3Counter = new CounterStopAtEnd();
		    haze4Counter = new CounterStopAtEnd();
		    haze1EffectStrength = 0;
		    haze2EffectStrength = 0;
		    haze3EffectStrength = 0;
		    
		    haze3_ExtraController1 = 0;
		    haze3_ExtraController2 = 0;
		    haze3_ExtraController3 = 0;
		    
		    haze1Rect = new Rectangle( 0,   0, 448,256 );
		    haze2Rect = new Rectangle( 0, 256, 448,256 );
		    haze3Rect = new Rectangle( 477, 27,  1,  1 );
		    
		    bloodSplatRectangles = new Rectangle[8];
			for( int a=0 ; a < 8 ; ++a)
			{
				// Eight 62x62 splat shapes stacked in a column at x 449, 64 pixels apart with a
				// 1-pixel margin; splatPattern indexes this array, so patterns must stay within
				// 0..7.
				bloodSplatRectangles[a] = new Rectangle( 449, 64*a+1, 62, 62 );
			}
		    

		    heartCycler = 0;
		    heartCyclerSpeed = HeartCyclerStartSpeed;
		    isHeartBeatEffectOn = false;
		    heartBeatEffectStrength = 0;
		    
		    // One heartbeat pulse per cycle: zero until 0.1, rising to 0.93 at 0.17, back to zero
		    // by 0.31, then flat to 1.0; the Constant loop types hold the end values outside that
		    // range.
		    heartBeatCurve = CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant,
		                                                    		new CurveKey(0,0, 0,0, CurveContinuity.Smooth),
		                                                    		new CurveKey(0.1f,0, 0, 0.93f, CurveContinuity.Smooth),
		                                                    		new CurveKey(0.17f,0.93f, 0.93f,-0.93f, CurveContinuity.Smooth),
		                                                    		new CurveKey(0.31f,0, -0.93f,0, CurveContinuity.Smooth),
		                                                    		new CurveKey(0.49f,0, 0,0, CurveContinuity.Smooth),
		                                                    		new CurveKey(1.0f,0, 0,0, CurveContinuity.Smooth) );

			bloodSplats = new BloodSplat[MaxBloodSplats];
			for( int a=0 ; a < MaxBloodSplats ; ++a)
			{
				bloodSplats[a] = new BloodSplat();
			}
			bloodSplatsHead_NextToAdd = 0;
			numActiveBloodSplats = 0;
		    
			bloodLookupColours = new Vector3[MaxBloodLookupColours];
			bloodLookupColours[0] = (new Color(106,8,8)).ToVector3();
			bloodLookupColours[1] = (new Color(90,16,16)).ToVector3();
			bloodLookupColours[2] = (new Color(95,26,26)).ToVector3();
			bloodLookupColours[3] = (new Color(77,27,27)).ToVector3();
			bloodLookupColours[4] = (new Color(94,0,0)).ToVector3();	
		    
			splatterEffects = new BloodSplatterEffect[MaxSplatterEffects];
			for( int a=0 ; a < MaxSplatterEffects ; ++a)
			{
				splatterEffects[a] = new BloodSplatterEffect();
			}
			iNextSplatterEffect = 0;		
		
		}
		
		
		public void LoadAndInitialiseContent(GraphicsDevice graphicsDev, ContentManager content)
		{
			bloddHazeTextures = content.Load<Texture2D>("BloodHaze");
			shieldTexture = content.Load<Texture2D>("Shield");
		}
		
		
		public void Update()
		{
			haze1Counter.Update();
			haze2Counter.Update();
			haze3Counter.Update();
			haze4Counter.Update();
			
            // heartCycler wraps by subtracting 1 rather than resetting to 0, so the overshoot is
            // kept (1.01 becomes 0.01). The heartbeat and breathing sounds play once per wrap,
            // just before the visual pulse at 0.1–0.31 of the new cycle.
            if( isHeartBeatEffectOn )
            {
                heartCycler += heartCyclerSpeed;
            	if( heartCycler > 1.0f )
            	{
            		heartCycler -= 1.0f;

					AudioManager.PlaySound(SoundNames.Heartbeat);
					AudioManager.PlaySound(SoundNames.HeavyBreathing);
            	}
            }
			
            UpdateBloodSplats();
            UpdateBloodSplatterEffects();
		}
		
		
		/// <summary>
		/// Triangle ramp: t is clamped to 0..1 and mapped to -1..1, so the result rises from 0 at
		/// t=0 to 1 at t=0.5 and falls back to 0 at t=1; t=0.25 gives (0.25-0.5)*2 = -0.5, returned
		/// as 0.5.
		/// </summary>
		public float ShieldUpAndDown(float t_0_1)
		{
			
			if( t_0_1 < 0 )
			{
				t_0_1 = 0;
			}
			else if( t_0_1 > 1 )
			{
				t_0_1 = 1;
			}
			
			t_0_1 = (t_0_1 - 0.5f) * 2;
			
			return 1.0f - Math.Abs(t_0_1);
		}
		
		
		public void StartHazeAnimation_Random()
		{
			int dur = GenerateRandom.Integer(6,15);
			float str = GenerateRandom.Float(0.25f,0.5f);
			
			StartHazeAnimation(dur,str);
		}
		
		
		public void StartHazeAnimation_ZombiePunch()
		{
			int dur = 10;
			float str = 0.391125f;
			
			
			StartRedScreenAnimation(dur,str);
		}
		
		
		/// <summary>
		/// A coin flip picks haze1 or haze2. If the chosen one is still counting the request is
		/// dropped, even when the other haze is idle, and the running animation keeps its own
		/// duration and strength.
		/// </summary>
		public void StartHazeAnimation(int dur, float hazstr)
		{
			if( GenerateRandom.Chance_OneOutOf(2) )
			{
				if( haze1Counter.IsCounting == false )
				{
					haze1Counter = new CounterStopAtEnd(dur);
					haze1EffectStrength = hazstr;
					haze1Counter.Start();
				}
			}
			else
			{
				if( haze2Counter.IsCounting == false )
				{
					haze2Counter = new CounterStopAtEnd(dur);
					haze2EffectStrength = hazstr;
					haze2Counter.Start();
				}
			}
		}
		
		/// <summary>
		/// Unlike the other starters this always replaces haze3Counter, so repeated punches restart
		/// the red flash from the beginning.
		/// </summary>
		public void StartRedScreenAnimation(int dur, float hazstr)
		{
			haze3Counter = new CounterStopAtEnd(dur);
			haze3EffectStrength = hazstr;
			haze3Counter.Start();
		}

		/// <summary>
		/// Ignored while a red-out is already running, so repeated calls don't restart it.
		/// </summary>
		public void StartOnlineDeathRedOut(int dur)
		{
			if( haze4Counter.IsCounting == false )
			{
				haze4Counter = new CounterStopAtEnd(dur);
				haze4Counter.Start();
			}
		}

		
		/// <summary>
		/// Layers are drawn back to front: shield, haze1, haze2, haze3, haze4, then splats on top,
		/// and each layer is skipped when its alpha is at or below 0.001.
		/// </summary>
		public void Draw()
		{
			// The early-out uses the sum of all alphas against 0.01, so two layers at 0.004 each
			// (sum 0.008) are skipped together even though each passes its own 0.001 test.
			if( ThereAreNoScreenSplatsOrHazeOnScreen() )
				return;
			
			SpriteBatch spriteBatch = Renderer.spriteBatch;
			Rectangle scrnRect = new Rectangle(0,0, 1280,720);
			
			Stereo3D.Begin();


			if (shieldAlpha > 0.001f)
			{
				// The shield texture is tinted by fixed channel factors, with every channel and
				// the alpha scaled by shieldAlpha.
				spriteBatch.Draw(shieldTexture, scrnRect, null, new Color(0.57f * shieldAlpha, 0.76f * shieldAlpha, shieldAlpha, shieldAlpha));
			}
			
            float clr = GetHaze1Alpha();
            if( clr > 0.001f )
            {
                spriteBatch.Draw(bloddHazeTextures, scrnRect, haze1Rect, new Color(clr,clr,clr,clr));
            }
            

            clr = GetHaze2Alpha();
            if( clr > 0.001f )
            {
                spriteBatch.Draw(bloddHazeTextures, scrnRect, haze2Rect, new Color(clr,clr,clr,clr));
            }
                                  
            
            clr = GetHaze3Alpha();
            if( clr > 0.001f )
            {
                // Same single-texel wash as the haze4 layer below, with each colour channel scaled
                // by the alpha.
                spriteBatch.Draw(bloddHazeTextures, scrnRect, haze3Rect, new Color(clr*0.41176f,clr*0.03137f,clr*0.03137f,clr));
            }

            clr = GetHaze4Alpha();
            if( clr > 0.001f )
            {
                spriteBatch.Draw(bloddHazeTextures, scrnRect, haze3Rect, new Color(clr*0.41176f,clr*0.03137f,clr*0.03137f,clr));
            }
                                  
                                  
            DrawBloodSplats();

			Stereo3D.End();
		}

		
		/// <summary>
		/// haze1's alpha includes the heartbeat term, which is at least 0.2 while the heartbeat is
		/// on (with non-negative strengths), so Draw does not early-out during a heartbeat.
		/// </summary>
		bool ThereAreNoScreenSplatsOrHazeOnScreen()
		{
			float combinedAlpahs = GetHaze1Alpha() + GetHaze2Alpha() + GetHaze3Alpha() + GetHaze4Alpha() + shieldAlpha;
			bool noHaze = (combinedAlpahs < 0.01f);
			bool noSplats = !AreAnyBloodSplatsActive();
			
			if( noHaze && noSplats )		
			{
				return true;
			}
			
			return false;
		}
		
		
		
		/// <summary>
		/// Parabolic fade: t is clamped, mapped to -1..1 and the result is 1 - t², which is 0 at
		/// both ends and 1 at t=0.5; t=0.25 maps to -0.5 and gives 0.75, a faster rise than
		/// ShieldUpAndDown's 0.5 at the same point.
		/// </summary>
		float QuickFadeInOutCurve(float t)
		{
			if( t < 0 )
			{
				t = 0;
			}
			else if( t > 1 )
			{
				t = 1;
			}
			
			t = (t * 2.0f) - 1.0f;
			
			float val = 1.0f - (t*t);
			
			return val;
		}
		
		
		/// <summary>
		/// Haze1 also carries the heartbeat: its fade value is scaled by strength, then the
		/// heartbeat term is added before clamping, so heartbeat haze shows through this layer even
		/// with no haze1 animation running.
		/// </summary>
		public float GetHaze1Alpha()
		{
			float pos = (float)haze1Counter.Position;
			
			float clr = QuickFadeInOutCurve(pos);
			clr *= haze1EffectStrength;
			
			clr += GetHeartBeatBloodHazeStrenth();
			

			clr = GeneralMathsHelpers.Clamp0To1(clr);
			
			return clr;
		}
		
		
		public float GetHaze2Alpha()
		{
			float pos = (float)haze2Counter.Position;
			
			float clr = QuickFadeInOutCurve(pos);
			clr *= haze2EffectStrength;
			
			clr = GeneralMathsHelpers.Clamp0To1(clr);
			
			return clr;
		}


		public float GetHaze3Alpha()
		{
			bool haveExtraControllers = (haze3_ExtraController1 > 0.001f || haze3_ExtraController2 > 0.001f || haze3_ExtraController3 > 0.001f);
			// Returns 0 only when no extra controller is above 0.001 and haze3Counter has stopped;
			// either one alone keeps the layer live.
			bool skipCalc = (haveExtraControllers == false && haze3Counter.IsCounting == false);
			
			if( skipCalc )
				return 0;
				
			float pos = (float)haze3Counter.Position;

			// The helper's result for 0.25..1 and the counter position is inverted and scaled by
			// haze3EffectStrength; the position is read whatever the counter's state, including
			// when only the extra controllers keep this layer live.
			float clr = 1 - GeneralMathsHelpers.MapToBetween0And1(0.25f,1,pos);
			clr *= haze3EffectStrength;

			clr = clr + GeneralMathsHelpers.Max(haze3_ExtraController1, haze3_ExtraController2, haze3_ExtraController3);

			clr = GeneralMathsHelpers.Clamp0To1(clr);
			
			return clr;
		}


		/// <summary>
		/// Ramps in over the first fifth of the counter position, then holds: pos*5 reaches 1 at
		/// 0.2 and is clamped, and the result is capped at 0.6, so pos 0.1 gives 0.5, returned as
		/// 0.3.
		/// </summary>
		public float GetHaze4Alpha()
		{
			if( haze4Counter.IsCounting == false )
				return 0;

			float pos = (float)haze4Counter.Position;
			
			float clr = pos * 5;

			clr = GeneralMathsHelpers.Clamp0To1(clr);
			
			return clr * 0.6f;
		}
		
		
		/// <summary>
		/// Returns 0 when off; otherwise the curve value at heartCycler, clamped to 0..1, times
		/// heartBeatEffectStrength plus a fixed 0.2 floor. With strength 0.5 the peak is
		/// 0.93*0.5+0.2 = 0.665, and between beats the haze stays at 0.2.
		/// </summary>
		float GetHeartBeatBloodHazeStrenth()
		{
			if( isHeartBeatEffectOn == false )
			{
				return 0;
			}

			float hazeStr = heartBeatCurve.Evaluate( heartCycler );
			
			hazeStr = GeneralMathsHelpers.Clamp0To1(hazeStr);
			
			hazeStr = (hazeStr * heartBeatEffectStrength) + 0.2f;
			
			return hazeStr;
		}
		
		/// <summary>
		/// Strength is always taken, but the cycle position and speed are reset only when the
		/// effect was off, so calling this again mid-beat changes intensity without restarting the
		/// beat.
		/// </summary>
		public void StartHeartBeatEffect(float strength)
		{
			heartBeatEffectStrength = strength;
			
			if(isHeartBeatEffectOn)
				return;
			
			isHeartBeatEffectOn = true;
			heartCycler = 0;
			heartCyclerSpeed = HeartCyclerStartSpeed;
			heartBeatEffectStrength = strength;
		}
		
		/// <summary>
		/// Scales the base speed rather than the current one, so speed 2 gives 0.0444 per update,
		/// about 22 updates per beat, whatever earlier calls set; starting the heartbeat from off
		/// resets it to the base speed.
		/// </summary>
		public void SetHeartBeatEffectSpeed(float speed)
		{
			heartCyclerSpeed = HeartCyclerStartSpeed * speed;
		}
		
		public void StopHeartBeatEffect()
		{
			heartCycler = 0;
			isHeartBeatEffectOn = false;
			heartBeatEffectStrength = 0;
		}
		
		/// <summary>
		/// Sets a fixed level on the second red-screen controller, which GetHaze3Alpha adds in;
		/// StopDrowningBloodHazeEffect clears it.
		/// </summary>
		public void StartDrowningBloodHazeEffect(float strength)
		{
			haze3_ExtraController2 = 0.26075f;
		}
		
		public void StopDrowningBloodHazeEffect()
		{
			haze3_ExtraController2 = 0;
		}
		
		/// <summary>
		/// Not clamped here; GetHaze3Alpha clamps the sum of its terms.
		/// </summary>
		public void SetFadeToRedDeath(float strenth)
		{
			haze3_ExtraController3 = strenth;
		}
		
		
		/// <summary>
		/// Recounts active splats from scratch each tick by counting those whose Update returns
		/// true. The count changes only here, so AreAnyBloodSplatsActive does not see a splat added
		/// since the last Update.
		/// </summary>
		void UpdateBloodSplats()
		{
			numActiveBloodSplats = 0;
			
			for( int a=0 ; a < MaxBloodSplats ; ++a )
			{
				if( bloodSplats[a].Update() )
				{
					numActiveBloodSplats++;
				}
			}
		}
		
		bool AreAnyBloodSplatsActive()
		{
			return (numActiveBloodSplats > 0);
		}
		
		
		/// <summary>
		/// Tests IsActive on each slot rather than relying on numActiveBloodSplats.
		/// </summary>
		void DrawBloodSplats()
		{
			SpriteBatch spriteBatch = Renderer.spriteBatch;
			BloodSplat bloody = null;
			
			for( int a=0 ; a < MaxBloodSplats ; ++a )
			{
				bloody = bloodSplats[a];
				
				if( bloody.IsActive() )
				{
					spriteBatch.Draw(bloddHazeTextures, bloody.GetRectangle(), bloodSplatRectangles[bloody.splatPattern], bloody.GetColor());
				}
			}
		}
		

		void UpdateBloodSplatterEffects()
		{
			BloodSplatterEffect splatterFx = null;
			for( int a=0, iLim=MaxSplatterEffects ; a < iLim ; ++a )
			{
				splatterFx = splatterEffects[a];
				splatterFx.Update(this);
			}
		}
		
		
		public void StartBloodSplatterEffect_Trail()
		{
			StartBloodSplatterEffect();
		}
		
		/// <summary>
		/// Ring rule: if the slot at iNextSplatterEffect is still active the request is dropped and
		/// the index stays put; otherwise the slot starts with age 20 at a random position and the
		/// index wraps after MaxSplatterEffects.
		/// </summary>
		void StartBloodSplatterEffect()
		{
			bool fxFree = !splatterEffects[iNextSplatterEffect].IsActive();
			if( fxFree == false )
				return;
			
			int randAge = 20;
			Vector2 initPos = GenerateRandom.Vec2Positive(1.0f);

			splatterEffects[iNextSplatterEffect].Initialise(randAge, initPos);
			
			iNextSplatterEffect++;
			if( iNextSplatterEffect >= MaxSplatterEffects )
			{
				iNextSplatterEffect = 0;
			}
		}
		
	    Vector3 GetBloodColour(int i)
		{
			if( i < 0 || i >= MaxBloodLookupColours )
				i = 0;

			return bloodLookupColours[i];
		}

		
		Vector3 GetBloodColourRandom()
		{
			// The upper bound passed is MaxBloodLookupColours-1, and any index outside the table
			// falls back to colour 0 in GetBloodColour.
			return GetBloodColour( GenerateRandom.Integer(0,MaxBloodLookupColours-1) );
		}
		
		/// <summary>
		/// A busy head slot makes this call a no-op without advancing the head, so once the ring
		/// comes round onto live splats, burst methods such as AddBloodSplats_BlastSpatter add
		/// fewer splats than they loop over. A free slot 99 is filled and the head wraps to 0.
		/// </summary>
		void AddBloodSplat(int splat_life, Vector2 splat_pos, float splat_size, float splat_thickness, Vector3 splat_colour, int splat_pattern)
		{
			bool nextSlotFree = !bloodSplats[bloodSplatsHead_NextToAdd].IsActive();
			if( nextSlotFree == false )
				return;
			
			bloodSplats[bloodSplatsHead_NextToAdd].InitialiseActiveBloodSplat(splat_life,
			                                                                  splat_pos,
			                                                                  splat_size,
			                                                                  splat_thickness,
			                                                                  splat_colour,
			                                                                  splat_pattern);
			
			bloodSplatsHead_NextToAdd++;
			if( bloodSplatsHead_NextToAdd >= MaxBloodSplats )
			{
				bloodSplatsHead_NextToAdd = 0;
			}
		}
		
		
		public void AddBloodSplats_SplatRandom()
		{
			int splat_life = GenerateRandom.Integer(10,15);
			Vector2 splat_pos = GenerateRandom.Vec2Positive(1.0f);
			float splat_size = GenerateRandom.Float(0.05f,0.1f);
			float splat_thickness = GenerateRandom.Float(0.4f,0.7f);
			Vector3 splat_colour = GetBloodColourRandom();
			// Range 0..7 matches the eight rectangles in bloodSplatRectangles.
			int splat_pattern = GenerateRandom.Integer(0,7);

			AddBloodSplat(splat_life,
			                                                                  splat_pos,
			                                                                  splat_size,
			                                                                  splat_thickness,
			                                                                  splat_colour,
			                                                                  splat_pattern);
		}
		
		
		public void AddBloodSplats_SplatRandom(Vector2 pos)
		{
			int splat_life = GenerateRandom.Integer(4,25);
			Vector2 splat_pos = pos;
			float splat_size = GenerateRandom.Float(0.01f,0.07f);
			float splat_thickness = GenerateRandom.Float(0.1f,0.5f);
			Vector3 splat_colour = GetBloodColourRandom();
			int splat_pattern = GenerateRandom.Integer(0,7);

			AddBloodSplat(splat_life,
			                                                                  splat_pos,
			                                                                  splat_size,
			                                                                  splat_thickness,
			                                                                  splat_colour,
			                                                                  splat_pattern);
		}
		
		
		/// <summary>
		/// Adds a random number of small splats, each placed within 0.1..0.9 on both axes and all
		/// using pattern 0.
		/// </summary>
		public void AddBloodSplats_LargeSplat()
		{
			int num = GenerateRandom.Integer(4,25);
			
			for( int a = 0 ; a < num ; ++a )
			{
				int splat_life = GenerateRandom.Integer(4,25);
				Vector2 splat_pos = new Vector2( GenerateRandom.Float(0.1f,0.9f), GenerateRandom.Float(0.1f,0.9f) );
				float splat_size = GenerateRandom.Float(0.01f,0.07f);
				float splat_thickness = GenerateRandom.Float(0.1f,0.5f);
				Vector3 splat_colour = GetBloodColourRandom();
				int splat_pattern = 0;
	
				AddBloodSplat(splat_life,
				              splat_pos,
				              splat_size,
				              splat_thickness,
				              splat_colour,
				              splat_pattern);
			}
		}
		
		
		public void AddBloodSplats_PiranhaBites()
		{
			int num = GenerateRandom.Integer(4,25);
			
			for( int a = 0 ; a < num ; ++a )
			{
				int splat_life = GenerateRandom.Integer(4,25);
				Vector2 splat_pos = new Vector2( GenerateRandom.Float(0.1f,0.9f), GenerateRandom.Float(0.1f,0.9f) );
				float splat_size = GenerateRandom.Float(0.01f,0.07f);
				float splat_thickness = GenerateRandom.Float(0.1f,0.5f);
				Vector3 splat_colour = GetBloodColourRandom();
				int splat_pattern = 0;
	
				AddBloodSplat(splat_life,
				              splat_pos,
				              splat_size,
				              splat_thickness,
				              splat_colour,
				              splat_pattern);
			}
		}
		
		public void AddBloodSplats_BlastSpatter()
		{
			int num = GenerateRandom.Integer(13,25);
			
			for( int a = 0 ; a < num ; ++a )
			{
				int splat_life = GenerateRandom.Integer(4,9) * 8;	//    32 to 72
				Vector2 splat_pos = new Vector2( GenerateRandom.Float(0.1f,0.9f), GenerateRandom.Float(0.1f,0.9f) );
				float splat_size = GenerateRandom.Float(0.01f,0.03f);
				float splat_thickness = GenerateRandom.Float(0.3f,0.5f);
				Vector3 splat_colour = GetBloodColourRandom();
				int splat_pattern = 0;
	
				AddBloodSplat(splat_life,
				              splat_pos,
				              splat_size,
				              splat_thickness,
				              splat_colour,
				              splat_pattern);
			}
		}
		
		
		/// <summary>
		/// Adds one central splat of size 0.08, then a ring of 10–14 smaller splats around it whose
		/// lives sit near the centre's lifeBase.
		/// </summary>
		public void AddBloodSplats_LargeSplat2()
		{
			float splat_size = 0.08f;
			float splat_thickness = 0.028f;
			float round_pos_scale = 0.08f;
			
			Vector2 pos = GenerateRandom.Vec2Range(0.1f,0.9f);
			int lifeBase = GenerateRandom.Integer(15,20);
			Vector2 splat_pos;
			float angle;
			AddBloodSplat(lifeBase,
			              pos,
			              splat_size,
			              0.5f,
			              GetBloodColourRandom(),
			              0);
			
			
			
			
			int numSplats = GenerateRandom.Integer(10,14);
			for( int a=0 ; a < numSplats ; ++a )
			{
				// Ring splats are spaced by a/numSplats of a full turn, jittered by
				// FloatPositiveOrNegative(0.25/numSplats); with zero jitter, splat 3 of 10 lands
				// at 0.3 turn (108°), at a radius of 0.064–0.08 from the centre.
				angle = ( GenerateRandom.FloatPositiveOrNegative(0.25f/numSplats) + ((float)a/(float)numSplats) ) * MathHelper.TwoPi;
				splat_pos = GeneralMathsHelpers.CalculatePointOnCircle(pos, GenerateRandom.Float(0.8f,1.0f) * round_pos_scale, angle);
				
				
		
				// Here splat_thickness (0.028) scales the size argument, giving ring splats of
				// size 0.014–0.028, while the thickness argument is drawn at random; each life is
				// lifeBase offset by IntegerPositiveOrNegative(4).
				AddBloodSplat(lifeBase + GenerateRandom.IntegerPositiveOrNegative(4),
				            			splat_pos,
				           			 	GenerateRandom.Float(0.5f,1.0f) * splat_thickness,
				            			GenerateRandom.Float(0.1f,0.5f),
				            			GetBloodColourRandom(),
				            			0);
			}
		}
		
		/// <summary>
		/// Clamped to 0..1 before it is used as both tint factor and alpha in Draw.
		/// </summary>
		public void SetShield(float strength)
		{
			shieldAlpha = GeneralMathsHelpers.Clamp0To1(strength);
		}
		

		
		/// <summary>
		/// Clears the counters, strengths, controllers, heartbeat, shield and every splat and
		/// splatter effect, and rewinds both ring indices; the textures, rectangles, palette and
		/// heartbeat curve are kept.
		/// </summary>
		internal void ResetForNewLevel()
		{
		    haze1Counter.Reset();
		    haze2Counter.Reset();
		    haze3Counter.Reset();
		    haze4Counter.Reset();
		    haze1EffectStrength = 0;
		    haze2EffectStrength = 0;
		    haze3EffectStrength = 0;
		    
		    haze3_ExtraController1 = 0;
		    haze3_ExtraController2 = 0;
		    haze3_ExtraController3 = 0;

		    heartCycler = 0;
		    heartCyclerSpeed = HeartCyclerStartSpeed;
		    isHeartBeatEffectOn = false;
		    heartBeatEffectStrength = 0;
			shieldAlpha = 0;
		    
		    bloodSplatsHead_NextToAdd = 0;
		    numActiveBloodSplats = 0;
		    
		    for( int a=0 ; a < MaxBloodSplats ; ++a )
			{
		    	bloodSplats[a].Clear();
			}
		    

			for( int a=0 ; a < MaxSplatterEffects ; ++a )
			{
		    	splatterEffects[a].Clear();
			}
			iNextSplatterEffect = 0;
		}
		
		
		
		
		
	}
	
}
