using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZombieDeathQuota
{
	/// <summary>
	/// Joypad vibration.
	/// Gameplay adds a force per RumblerType, the forces decay each frame in UpdateRumble,
	/// and the result goes to the pad(s) playing the level (player 2's pad too in a two player game).
	/// The pads stay still outside a level and when the rumble option is off in the user settings.
	/// </summary>
	public static class RumbleManager
	{

#region Constant Values

		private const int MaxPads = 4;

		/// <summary>
		/// How much each motor loses per frame (30fps): a full strength force dies away in a third of a second.
		/// </summary>
		private const float DecayPerFrame = 0.1f;

#endregion

#region Static Members

		private static PlayerIndex? rumbleJoypad = null;

		private static bool isInGameLevel = false;

		// left = the heavy low frequency motor, right = the light high frequency motor
		private static float leftMotor = 0.0f;
		private static float rightMotor = 0.0f;

		// what was last sent to each pad, so SetVibration is only called when it changes
		private static float[] padLeftMotorSent = new float[MaxPads];
		private static float[] padRightMotorSent = new float[MaxPads];

		private static bool[] isPadInLevel = new bool[MaxPads];

#endregion

#region Setting the State

		/// <summary>
		/// The joypad of the player controlling the level (the gameplay screen's ControllingPlayer).
		/// </summary>
		public static void SetRumbleJoypad( PlayerIndex? controlling_player )
		{
			rumbleJoypad = controlling_player;
		}

		/// <summary>
		/// True while a level is being played, false on menus and pause.
		/// </summary>
		public static void SetState_IsInGameLevel( bool is_in_game_level )
		{
			isInGameLevel = is_in_game_level;
		}

#endregion

#region Adding Rumble

		/// <summary>
		/// Things happening to the player: landing from a fall, being hit, water, pickups...
		/// </summary>
		public static void AddRumbleForce( RumblerType rumble_type )
		{
			AddForce( rumble_type );
		}

		/// <summary>
		/// The kick of a weapon being fired (called once per shot, or per frame for the flamethrower).
		/// </summary>
		public static void AddRumbleForce_Weapon( RumblerType rumble_type )
		{
			AddForce( rumble_type );
		}

		private static void AddForce( RumblerType rumble_type )
		{
			float left = 0.0f;
			float right = 0.0f;

			switch ( rumble_type )
			{
				case RumblerType.PistolShot:		left = 0.0f;	right = 0.35f;	break;
				case RumblerType.MachineGunShot:	left = 0.15f;	right = 0.4f;	break;
				case RumblerType.RifleShot:			left = 0.45f;	right = 0.6f;	break;
				case RumblerType.ShotgunShot:		left = 0.7f;	right = 0.8f;	break;
				case RumblerType.FlameThrower:		left = 0.1f;	right = 0.25f;	break;
				case RumblerType.Water:				left = 0.25f;	right = 0.0f;	break;
				case RumblerType.Fall:				left = 0.9f;	right = 0.3f;	break;
				case RumblerType.HitByZombie:		left = 0.8f;	right = 0.5f;	break;
				case RumblerType.Pickup:			left = 0.0f;	right = 0.3f;	break;
				default:
					break;
			}

			// the strongest force wins, so repeated forces (a held trigger, wading) don't build up
			leftMotor = Math.Max( leftMotor, left );
			rightMotor = Math.Max( rightMotor, right );
		}

#endregion

#region Update and Stop

		/// <summary>
		/// Once a frame, after the screens have updated.
		/// </summary>
		public static void UpdateRumble()
		{
			bool can_rumble = isInGameLevel && World.HACK_IsOnGameScreen && PlayerBadgesLevelsScoringAndSettings.IsJoypadRumbleOn();

			if ( !can_rumble )
			{
				StopAllRumble();
				return;
			}

			FindPadsInLevel();

			for ( int i = 0; i < MaxPads; ++i )
			{
				if ( isPadInLevel[i] )
				{
					SetPadVibration( i, leftMotor, rightMotor );
				}
				else
				{
					SetPadVibration( i, 0.0f, 0.0f );
				}
			}

			leftMotor = Math.Max( 0.0f, leftMotor - DecayPerFrame );
			rightMotor = Math.Max( 0.0f, rightMotor - DecayPerFrame );
		}

		/// <summary>
		/// Forgets every force and stills every pad that was vibrating.
		/// </summary>
		public static void StopAllRumble()
		{
			leftMotor = 0.0f;
			rightMotor = 0.0f;

			for ( int i = 0; i < MaxPads; ++i )
			{
				SetPadVibration( i, 0.0f, 0.0f );
			}
		}

		private static void FindPadsInLevel()
		{
			for ( int i = 0; i < MaxPads; ++i )
			{
				isPadInLevel[i] = false;
			}

			if ( rumbleJoypad.HasValue )
			{
				isPadInLevel[(int)rumbleJoypad.Value] = true;
			}

			if ( World.IsTwoPlayerGame() )
			{
				isPadInLevel[World.ericPlayer2.GetThisPlayersJoypadIndex()] = true;
			}
		}

		private static void SetPadVibration( int pad, float left, float right )
		{
			if ( ( padLeftMotorSent[pad] == left ) && ( padRightMotorSent[pad] == right ) )
			{
				return;
			}

			padLeftMotorSent[pad] = left;
			padRightMotorSent[pad] = right;

			GamePad.SetVibration( (PlayerIndex)pad, left, right );
		}

#endregion

	}
}
