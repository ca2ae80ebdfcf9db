/*
 * Wraps an XACT audio engine and its sound and wave banks as global static state for the whole
 * game. One-shot effects go straight to the sound bank. Positional effects are first queued into
 * one SoundSorter per SoundNames value, and Play3D_Playlists flushes those queues. Music is kept
 * as long-lived Cue objects in a dictionary keyed by the MusicNames value, and a cue is disposed
 * and recreated whenever it is found stopped or paused. Emitter positions are made relative to a
 * stored eye position and rotation for each splitscreen player. Each frame, Update clears the
 * second player's positioning flag, so that player's listener has to be set again after Update and
 * before any sounds are queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using LanmeLin;

namespace ZombieDeathQuota
{
	/// <summary>
	/// LoadAndInitialiseContent must run before any play, music, pitch or Update call, because
	/// those calls use the engine and banks without a null check. Only the volume setters guard
	/// against an engine that has not been loaded.
	/// </summary>
	public static class AudioManager
	{

#region Constant Values

		/// <summary>
		/// Applied to the SFX and helicopter categories after the stored volume is kept, so a
		/// requested 1.0 reaches the category as 0.95. Music uses its own factor instead.
		/// </summary>
		private const float Hack_Overall_Max = 0.95f;

#endregion

#region Static Members

		/// <summary>
		/// Player one's eye position and transposed view rotation, written by the HackPan listener
		/// setters. They serve both to express emitter positions relative to this player and to
		/// measure the distance hash for queued sounds.
		/// </summary>
		private static Vector3 hackPan_DelaPosition = Vector3.Zero;
		private static Matrix hackPan_DelaRotation = Matrix.Identity;

		/// <summary>
		/// Player two's listener. Hashing only looks at it while useEricSoundPositioningThisFrame
		/// is set, but the side-specific transform uses it for any side that is not One_LHS_Della.
		/// </summary>
		private static Vector3 hackPan_EricPosition = Vector3.Zero;
		private static Matrix hackPan_EricRotation = Matrix.Identity;

		/// <summary>
		/// Set only when player two's listener is supplied through
		/// HackPan_Set3DSound_Listener_NewVersion, and cleared in every Update, so it holds for at
		/// most one frame.
		/// </summary>
		private static bool useEricSoundPositioningThisFrame = false;

		/// <summary>
		/// Null until LoadAndInitialiseContent runs; the volume setters treat null as "not loaded
		/// yet" and do nothing.
		/// </summary>
		private static AudioEngine audioEngine = null;

		private static SoundBank soundBank = null;
		private static WaveBank waveBank = null;

		/// <summary>
		/// One shared emitter and listener. Each 3D call overwrites the emitter position just
		/// before a cue is played or has Apply3D called on it, so the values only mean anything for
		/// that one cue.
		/// </summary>
		private static AudioEmitter audioEmitter = null;
		private static AudioListener audioListener = null;

		/// <summary>
		/// Looked up by category name from the engine when content loads. Volumes are pushed into
		/// these handles.
		/// </summary>
		private static AudioCategory sfxCategory;
		private static AudioCategory musicCategory;
		private static AudioCategory HelicopterCategory;

		/// <summary>
		/// Last requested volume after clamping at zero, kept before the overall scaling factor is
		/// applied.
		/// </summary>
		private static float sfxCategoryVolume = 1.0f;
		private static float musicCategoryVolume = 1.0f;
		private static float helicopterCategoryVolume = 1.0f;

		/// <summary>
		/// This is my dictionary of all the music pieces.
		/// </summary>
		private static Dictionary<int, Cue> musicCues = new Dictionary<int, Cue>();

		/// <summary>
		/// Indexed by the integer value of SoundNames. A sound whose value falls outside 0 to
		/// Length-1 is dropped by PlaySound3D.
		/// </summary>
		private static SoundSorter[] soundsPlaylists;

		/// <summary>
		/// Stops sound effects being triggered that are too similar
		/// </summary>
		private static bool isRunningSlow = false;
		
		/// <summary>
		/// Used as the lerp factor for the pitch in Update: 0 keeps the base pitch and 1 gives -35.
		/// SlowMo_SoundPitch holds the last pitch value sent to the engine's "SlowMo" variable.
		/// </summary>
		public static float SlowMoStrength = 0.0f;
		public static float SlowMo_SoundPitch = 0.0f;

#endregion

#region Constructor

		/// <summary>
		/// Runs before the first use of the class, so the playlists exist even before content is
		/// loaded. Playlists do not need the audio engine.
		/// </summary>
		static AudioManager()
		{
			// Creates 86 slots, so PlaySound3D accepts sound indices 0 to 85.
			soundsPlaylists = new SoundSorter[86];

			for ( int i = 0; i < soundsPlaylists.Length; ++i )
			{
				soundsPlaylists[i] = new SoundSorter();
			}

			isRunningSlow = false;

			// Clearing runs only after every slot has been filled, because QuickClear is called on
			// each element and an empty slot would throw.
			ClearSoundPlaylists();

			Debug_CheckNecessaryListSize();
		}

		/// <summary>
		/// This is here to remind me to check the size of the list is correct (in the constructor)
		/// </summary>
		private static void Debug_CheckNecessaryListSize()
		{
			int len_cur_array = 84;

			int debug = len_cur_array;
			debug++;
		}

#endregion

		/// <summary>
		/// Calls QuickClear on every playlist, one after another. It does not touch music cues or
		/// cues that are already playing.
		/// </summary>
		public static void ClearSoundPlaylists()
		{
			for ( int i = 0; i < soundsPlaylists.Length; ++i )
			{
				soundsPlaylists[i].QuickClear();
			}
		}

		/// <summary>
		/// The engine is created first because both banks are built from it. The categories are
		/// looked up by name afterwards. Setting the three volumes to 1.0 resets the stored fields
		/// and pushes the scaled values to the categories: 0.95 for SFX and helicopter, 1.425 for
		/// music.
		/// </summary>
		public static void LoadAndInitialiseContent()
		{
			audioEngine = new AudioEngine( "Content\\ZDQAudio.xgs" );

			soundBank = new SoundBank( audioEngine, "Content\\Sound Bank.xsb" );
			waveBank = new WaveBank( audioEngine, "Content\\Wave Bank.xwb" );

			audioEmitter = new AudioEmitter();
			audioListener = new AudioListener();

			sfxCategory = audioEngine.GetCategory( "SFX" );
			musicCategory = audioEngine.GetCategory( "Music" );
			HelicopterCategory = audioEngine.GetCategory( "Helicopter" );

			SetMusicVolume( 1.0f );
			SetSFXVolume( 1.0f );
			SetHelicopterVolume( 1.0f );
		}

		/// <summary>
		/// Only the shared listener's position changes; orientation is left alone. Emitter
		/// positions are made relative to the HackPan listener state instead.
		/// </summary>
		public static void Set3DSound_Listener( Vector3 position )
		{
			audioListener.Position = position;
		}

		/// <summary>
		/// The emitter is always placed relative to player one's stored eye position and rotation,
		/// whatever side the sound belongs to.
		/// </summary>
		public static void Set3DSound_Emitter( Vector3 position )
		{
			HackPan_TransformIntoListenerSpace( ref position );
			audioEmitter.Position = position;
		}

		public static void Set3DSound_Emitter( Vector3 position, SplitscreenPlayer transform_for_player_side )
		{
			HackPan_TransformIntoListenerSpace( ref position, transform_for_player_side );
			audioEmitter.Position = position;
		}

		private static void Debug_VolumeToZero()
		{
			SetMusicVolume( 0.0f );
			SetSFXVolume( 0.0f );
		}

#region 3D Sound Functions

		/// <summary>
		/// Stops every level track except the requested one, then asks for the requested one to
		/// play. Skipping the match means a track that is already playing keeps running, and
		/// PlayMusic will not restart it because it checks IsPlaying.
		/// </summary>
		public static void StopAllLevelMusic_AndPlay( MusicNames name )
		{
			DisableSlowMo();

			Boolean stopping_cool = false;

			stopping_cool |= StopMusic_HACKOnlyIfDoesNotMatch( MusicNames.MissionComplete, name );
			stopping_cool |= StopMusic_HACKOnlyIfDoesNotMatch( MusicNames.Atmospheric_Intro1, name );
			stopping_cool |= StopMusic_HACKOnlyIfDoesNotMatch( MusicNames.Helicopter, name );
			stopping_cool |= StopMusic_HACKOnlyIfDoesNotMatch( MusicNames.Atmospheric_GrassLand, name );
			stopping_cool |= StopMusic_HACKOnlyIfDoesNotMatch( MusicNames.Atmospheric_Intro2, name );
			stopping_cool |= StopMusic_HACKOnlyIfDoesNotMatch( MusicNames.TitleMusic, name );
			stopping_cool |= StopMusic_HACKOnlyIfDoesNotMatch( MusicNames.FlameThrower, name );

			// True as soon as any listed track differs from name. Each such track has been passed
			// to StopMusic, whether or not it was actually playing.
			if ( stopping_cool )
			{
				PlayMusic( name );
			}
		}

		/// <summary>
		/// Same list as StopAllMusic minus TitleMusic, and unlike StopAllMusic it leaves the
		/// slow-motion state alone.
		/// </summary>
		public static void StopAllMusicExceptTitleMusic()
		{
			StopMusic( MusicNames.MissionComplete );
			StopMusic( MusicNames.Atmospheric_Intro1 );
			StopMusic( MusicNames.Helicopter );
			StopMusic( MusicNames.Atmospheric_GrassLand );
			StopMusic( MusicNames.Atmospheric_Intro2 );
			StopMusic( MusicNames.FlameThrower );
		}

		public static void StopAllMusic()
		{
			DisableSlowMo();

			StopMusic( MusicNames.TitleMusic );
			StopMusic( MusicNames.MissionComplete );
			StopMusic( MusicNames.Atmospheric_Intro1 );
			StopMusic( MusicNames.Helicopter );
			StopMusic( MusicNames.Atmospheric_GrassLand );
			StopMusic( MusicNames.Atmospheric_Intro2 );
			StopMusic( MusicNames.FlameThrower );
		}

		/// <summary>
		/// Only cues that are playing get paused. Use ResumeAllLevelMusic to continue them, because
		/// PlayMusic treats a paused cue as finished and replaces it with a fresh one from the
		/// start.
		/// </summary>
		public static void PauseAllLevelMusic()
		{
			DisableSlowMo();

			PauseMusic( MusicNames.MissionComplete );
			PauseMusic( MusicNames.Atmospheric_Intro1 );
			PauseMusic( MusicNames.Helicopter );
			PauseMusic( MusicNames.Atmospheric_GrassLand );
			PauseMusic( MusicNames.Atmospheric_Intro2 );
			PauseMusic( MusicNames.FlameThrower );
		}

		/// <summary>
		/// Resumes only cues in the paused state. Stopped cues met during the lookup are disposed
		/// and their slot set to null.
		/// </summary>
		public static void ResumeAllLevelMusic()
		{
			ResumeMusic( MusicNames.MissionComplete );
			ResumeMusic( MusicNames.Atmospheric_Intro1 );
			ResumeMusic( MusicNames.Helicopter );
			ResumeMusic( MusicNames.Atmospheric_GrassLand );
			ResumeMusic( MusicNames.Atmospheric_Intro2 );
			ResumeMusic( MusicNames.FlameThrower );
		}



		/// <summary>
		/// This function should kill the music and sound effects at the end of the game
		/// that have looping parts, or are otherwise currently playing
		/// </summary>
		public static void StopLevel_SoundEffectsAndMusic_AlsoRumble()
		{
			DisableSlowMo();

			// MissionComplete and TitleMusic are left playing.
			StopMusic( MusicNames.Atmospheric_Intro1 );
			StopMusic( MusicNames.Helicopter );
			StopMusic( MusicNames.Atmospheric_GrassLand );
			StopMusic( MusicNames.Atmospheric_Intro2 );
			StopMusic( MusicNames.FlameThrower );
		}





		public static void PlayTitleScreenMusic()
		{
			PlayMusic( MusicNames.TitleMusic );
		}

		public static void StopTitleScreenMusic()
		{
			StopMusic( MusicNames.TitleMusic );
		}



		/// <summary>
		/// The banks were built from the engine, so they are disposed before it. Calling this
		/// before LoadAndInitialiseContent would dereference null fields.
		/// </summary>
		public static void ReleaseObjects()
		{
			soundBank.Dispose();
			waveBank.Dispose();
			audioEngine.Dispose();
		}

		/// <summary>
		/// Call once per frame. It pushes the pitch, records whether the game is running slowly,
		/// which PlaySound3D uses to thin out repeated requests, clears player two's positioning
		/// flag and lets the engine process its cues.
		/// </summary>
		public static void Update( bool slow )
		{
			// The silly hyper speed only counts while the game screen is active. In that mode the
			// pitch starts from 80 rather than 0.
			bool is_silly_speed = World.HACK_IsOnGameScreen && ( World.hyperSpeed == HyperSpeed.Hyper_3_Silly );

			if ( !is_silly_speed )
			{
				// For example, SlowMoStrength 0.5 gives Lerp(0, -35, 0.5) = -17.5, while the
				// silly-speed branch gives Lerp(80, -35, 0.5) = 22.5.
				SetSoundPitch( MathHelper.Lerp( 0.0f, -35.0f, SlowMoStrength ) );
			}
			else
			{
				SetSoundPitch( MathHelper.Lerp( 80.0f, -35.0f, SlowMoStrength ) );
			}

			isRunningSlow = slow;

			// Cleared before the engine update, so player two's listener must be set again after
			// this call in each frame for hashing to consider that player.
			useEricSoundPositioningThisFrame = false;
			audioEngine.Update();
		}

		/// <summary>
		/// Writes to the engine only when the new pitch differs noticeably from the last one sent,
		/// which avoids setting the global variable every frame.
		/// </summary>
		private static void SetSoundPitch( float pitch_val )
		{
			if ( !GeneralMathsHelpers.AreEqualRoughly( SlowMo_SoundPitch, pitch_val ) )
			{
				SlowMo_SoundPitch = pitch_val;
				audioEngine.SetGlobalVariable( "SlowMo", SlowMo_SoundPitch );
			}
		}

		public static void Debug_PlayDebugSound1()
		{
		}

		public static void Debug_PlayDebugSound2()
		{
		}

		/// <summary>
		/// This plays the sound, localised to the player,
		/// for playing online.
		/// </summary>
		/// <param name="name"></param>
		public static void PlaySound_OnlineVersion( SoundNames name, Vector3 pos )
		{
			// Queues the sound through PlaySound3D rather than playing it at once, so it passes
			// through the same range check, slow-running filter and distance hashing.
			PlaySound3D( name, pos );
		}



		/// <summary>
		/// This will play the sound directly.  It won't worry about loud sounds killing other sounds.
		/// Use this functionis for sound effects with the appropriate enum tags.
		/// </summary>
		/// <param name="name"></param>
		public static void PlaySound( SoundNames name )
		{
			// Each case fires a cue with no position and keeps no reference to it, so these sounds
			// cannot be stopped or moved later. Some names share a cue, such as ZombieGroan and
			// ZombieAttack1, and both lobby leave events.
			switch ( name )
			{
				case SoundNames.PistolShot:
					soundBank.PlayCue( "PistolShot1" );
					break;

				case SoundNames.ReloadPistol:
					soundBank.PlayCue( "ReloadPistol" );
					break;

				case SoundNames.MachineGunShot:
					soundBank.PlayCue( "MachineGunShot" );
					break;

				case SoundNames.RifleShot:
					soundBank.PlayCue( "RifleShot" );
					break;

				case SoundNames.ShotgunShot:
					soundBank.PlayCue( "ShotgunShot" );
					break;

				case SoundNames.SplashLarge:
					soundBank.PlayCue( "SplashLarge" );
					break;

				case SoundNames.ZombieGroan:
					soundBank.PlayCue( "ZombieGrowl1" );
					break;

				case SoundNames.ZombieAttack1:
					soundBank.PlayCue( "ZombieGrowl1" );
					break;

				case SoundNames.ZombieHurt:
					soundBank.PlayCue( "ZombieGrowl2" );
					break;

				case SoundNames.ZombieAlertBobble:
					soundBank.PlayCue( "ZombieFootstep" );
					break;

				case SoundNames.FootstepGrassBlock:
					soundBank.PlayCue( "DelaFootstepDirt" );
					break;

				case SoundNames.GrenadeExplosion:
					soundBank.PlayCue( "Grenade" );

					break;

				case SoundNames.DelaHitThud:
					soundBank.PlayCue( "HitThud" );
					break;

				case SoundNames.DelaHurt1:
					soundBank.PlayCue( "DelaHurt1" );
					break;

				case SoundNames.FlameThrower:
					soundBank.PlayCue( "FlameThrower" );
					break;

				case SoundNames.Jetpack:
					soundBank.PlayCue( "Jetpack" );
					break;

				case SoundNames.ZombieIgnite:
					soundBank.PlayCue( "ZombieIgnite" );
					break;

				case SoundNames.BadgeSaw:
					soundBank.PlayCue( "BadgeSaw" );
					break;

				case SoundNames.DelaAttack1:
					//Basically, the Badgesaw handles its own attack sound.
					break;

				case SoundNames.DelaDeath:
					soundBank.PlayCue( "DelaDeath" );
					break;

				case SoundNames.DelaBreakBack:
					soundBank.PlayCue( "BreakBack" );
					break;

				case SoundNames.DelaHeal:
					soundBank.PlayCue( "DelaHeal" );
					break;

				case SoundNames.DelaMachete:
					soundBank.PlayCue( "DelaMachete" );
					break;

				case SoundNames.FleshShot:
					soundBank.PlayCue( "FleshShot" );
					break;

				case SoundNames.Headshot:
					soundBank.PlayCue( "Headshot" );
					break;

				case SoundNames.Heartbeat:
					soundBank.PlayCue( "Heartbeat" );
					break;

				case SoundNames.PickupAmmo:
					soundBank.PlayCue( "PickupAmmo" );
					break;

				case SoundNames.PickupBiohazard:
					soundBank.PlayCue( "PickupBiohazard" );
					break;

				case SoundNames.PickupGeneral:
					soundBank.PlayCue( "PickupGeneral" );
					break;

				case SoundNames.PickupGeneral2:
					soundBank.PlayCue( "PickupGeneral2" );
					break;

				case SoundNames.PickupFlameThrower:
					soundBank.PlayCue( "PickupFlameThrower" );
					break;

				case SoundNames.Reload3:
					soundBank.PlayCue( "Reload3" );
					break;

				case SoundNames.ReloadShotgun:
					soundBank.PlayCue( "ReloadShotgun" );
					break;

				case SoundNames.Ricochet:
					soundBank.PlayCue( "Ricochet" );
					break;

				case SoundNames.SwapWeapon:
					soundBank.PlayCue( "SwapWeapon" );
					break;


				case SoundNames.ZombieArmWhoosh:
					soundBank.PlayCue( "ZombieArmWhoosh" );
					break;

				case SoundNames.ZombieDeath_RedZombie:
					soundBank.PlayCue( "ZombieDeath1" );
					break;

				case SoundNames.ZombieFall:
					soundBank.PlayCue( "ZombieFall" );
					break;

				case SoundNames.ZombieHiss:
					soundBank.PlayCue( "ZombieHiss" );
					break;

				case SoundNames.JumpWhoosh:
					soundBank.PlayCue( "JumpWhoosh" );
					break;

				case SoundNames.ThrowGrenade:
					soundBank.PlayCue( "ThrowGrenade" );
					break;

				case SoundNames.EmptyCartridge:
					soundBank.PlayCue( "EmptyCartridge" );
					break;

				case SoundNames.TorchSwitch:
					soundBank.PlayCue( "TorchSwitch" );
					break;

				case SoundNames.FishTeeth:
					soundBank.PlayCue( "FishTeeth" );
					break;

				case SoundNames.FishSplash:
					soundBank.PlayCue( "FishSplash" );
					break;


				case SoundNames.UIBack:
					soundBank.PlayCue( "UIBack" );
					break;

				case SoundNames.UIAccept:
					soundBank.PlayCue( "UIAccept" );
					break;

				case SoundNames.UIMove:
					soundBank.PlayCue( "UIMove" );
					break;

				case SoundNames.UIMoveSlider:
					soundBank.PlayCue( "UIMoveSlider" );
					break;

				case SoundNames.UIScoreBeep:
					soundBank.PlayCue( "ScoreBeep" );
					break;





				case SoundNames.DelaGrenadePunch:
					soundBank.PlayCue( "DelaGrenadePunch" );
					break;








				case SoundNames.SlowMoIn:
					soundBank.PlayCue( "SlowMoIn" );
					break;

				case SoundNames.SlowMoOut:
					soundBank.PlayCue( "SlowMoOut" );
					break;

				case SoundNames.PunchHit:
					soundBank.PlayCue( "PunchHit" );
					break;

				case SoundNames.PushHit:
					soundBank.PlayCue( "PushHit" );
					break;

				case SoundNames.DelaArmSwish1:
					soundBank.PlayCue( "DelaArmSwish1" );
					break;

				case SoundNames.DelaArmSwish2:
					soundBank.PlayCue( "DelaArmSwish2" );
					break;

				case SoundNames.DelaBlockSwish:
					soundBank.PlayCue( "DelaBlockSwish" );
					break;




				case SoundNames.DogAppears:
					soundBank.PlayCue( "DogAppears" );
					break;

				case SoundNames.DogAttack:
					soundBank.PlayCue( "DogAttack" );
					break;

				case SoundNames.DogBeg:
					soundBank.PlayCue( "DogBeg" );
					break;

				case SoundNames.DogDeath:
					soundBank.PlayCue( "DogDeath" );
					break;

				case SoundNames.DogHowl:
					soundBank.PlayCue( "DogHowl" );
					break;

				case SoundNames.DogSnarl:
					soundBank.PlayCue( "DogSnarl" );
					break;


				case SoundNames.UIOnline_Joined:
					soundBank.PlayCue( "LobbyJoin" );
					break;

				case SoundNames.UIOnline_CouldNotJoin:
					soundBank.PlayCue( "LobbyLeave" );
					break;

				case SoundNames.UIOnline_PlayerLeft:
					soundBank.PlayCue( "LobbyLeave" );
					break;

				case SoundNames.UIOnline_GameStart:
					soundBank.PlayCue( "LobbyStart" );
					break;

				case SoundNames.CaptureZone:
					soundBank.PlayCue( "CaptureZone" );
					break;

				case SoundNames.JetBoost:
					soundBank.PlayCue( "JetBoost" );
					break;

				case SoundNames.DroneScan:
					soundBank.PlayCue( "DroneScan" );
					break;

				case SoundNames.DronePlasma:
					soundBank.PlayCue( "DronePlasma" );
					break;

				case SoundNames.ForceFieldHit:
					soundBank.PlayCue( "ForceFieldHit" );
					break;

				case SoundNames.ForceField:
					soundBank.PlayCue( "ForceField" );
					break;

				case SoundNames.RobotDrop:
					soundBank.PlayCue( "RobotDrop" );
					break;

				case SoundNames.RobotLaugh:
					soundBank.PlayCue( "RobotLaugh" );
					break;

				case SoundNames.EvacFlare:
					soundBank.PlayCue( "Flare" );
					break;




				case SoundNames.ZombieFootstepDirt1:
				case SoundNames.HeavyBreathing:
				case SoundNames.JumpSound:
				case SoundNames.WadingWaterSplash:
				case SoundNames.DelaPunchVoice:
				case SoundNames.RobotTeleport:
					//These sounds are (or will be) in the environment or ambience, not here.
					break;

				// Any SoundNames value not listed plays nothing and raises no error.
				default:
					break;
			}
		}

		/// <summary>
		/// Queues a positional sound rather than playing it. The sound is heard only when
		/// Play3D_Playlists runs.
		/// </summary>
		public static void PlaySound3D( SoundNames sound_name, Vector3 position )
		{
			// The enum value doubles as the playlist index, so a SoundNames value of 86 or more,
			// or a negative one, is dropped silently.
			int index = (int)sound_name;

			//Early-out check
			if ( index < 0 )
			{
				return;
			}

			if ( index >= soundsPlaylists.Length )
			{
				return;
			}

			// While the game runs slowly, a sound whose playlist already holds at least one entry
			// is refused, so only the first request of that kind in the frame is kept.
			if ( isRunningSlow && ( soundsPlaylists[(int)sound_name].GetNumberInPlaylist() >= 1 ) )
			{
				return;
			}

			// The hash is the squared distance to the chosen listener times 10000, truncated to an
			// int. For example, a sound 0.5 units away gets 0.25 × 10000 = 2500. The nearest
			// listener's side is passed along with it.
			int hash_dist = 0;
			SplitscreenPlayer listen = CalculateDistanceHash_NewVersion( ref position, ref hash_dist );

			soundsPlaylists[(int)sound_name].AddToPlaylist_NewVersion_RobotGame( (int)sound_name, position, hash_dist, listen );
		}

		/// <summary>
		/// Visits the playlists in index order and calls Play_SoundPlaylist on each. Call it after
		/// the frame's PlaySound3D requests have been queued.
		/// </summary>
		public static void Play3D_Playlists()
		{
			for ( int i = 0; i < soundsPlaylists.Length; ++i )
			{
				soundsPlaylists[i].Play_SoundPlaylist();
			}
		}

		/// <summary>
		/// This plays the sound straight away, positioned relative to the listener of the given player side.
		/// It is better to use PlaySound3D( SoundNames sound_name, Vector3 position ), which queues the sound.
		/// </summary>
		public static void PlaySound3D_PlaysSound( SoundNames name, Vector3 position, SplitscreenPlayer transform_for_player_side )
		{
			// The emitter must be placed before the switch, because DebugPlayCue passes the shared
			// emitter into the cue.
			Set3DSound_Emitter( position, transform_for_player_side );

			switch ( name )
			{
				case SoundNames.PistolShot:
					DebugPlayCue( "PistolShot1", audioListener, audioEmitter );
					break;

				// These names fall through to an empty case, so a direct 3D request for them makes
				// no sound here.
				case SoundNames.ReloadPistol:
				case SoundNames.MachineGunShot:
				case SoundNames.RifleShot:
				case SoundNames.ShotgunShot:
				case SoundNames.DelaHitThud:
				case SoundNames.FlameThrower:
				case SoundNames.BadgeSaw:
				case SoundNames.DelaAttack1:
				case SoundNames.DelaBreakBack:
				case SoundNames.DelaHeal:
				case SoundNames.DelaMachete:
				case SoundNames.SwapWeapon:
				case SoundNames.JumpWhoosh:
				case SoundNames.ThrowGrenade:
				case SoundNames.EmptyCartridge:
				case SoundNames.TorchSwitch:
					break;

				case SoundNames.RobotTeleport:
					DebugPlayCue( "Teleport", audioListener, audioEmitter );
					break;

				case SoundNames.JetBoost:
					DebugPlayCue( "JetBoost", audioListener, audioEmitter );
					break;

				case SoundNames.SplashLarge:
					DebugPlayCue( "SplashLarge", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieGroan:
					DebugPlayCue( "ZombieGrowl1", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieAttack1:
					DebugPlayCue( "ZombieGrowl1", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieHurt:
					DebugPlayCue( "ZombieGrowl2", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieAlertBobble:
					DebugPlayCue( "ZombieFootstep", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieFootstepDirt1:
					DebugPlayCue( "RobotFootstep", audioListener, audioEmitter );
					break;

				case SoundNames.FootstepGrassBlock:
					DebugPlayCue( "DelaFootstepDirt", audioListener, audioEmitter );
					break;

				case SoundNames.GrenadeExplosion:
					DebugPlayCue( "Grenade", audioListener, audioEmitter );
					break;

				case SoundNames.Jetpack:
					DebugPlayCue( "Jetpack", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieIgnite:
					DebugPlayCue( "ZombieIgnite", audioListener, audioEmitter );
					break;

				case SoundNames.DelaDeath:
					DebugPlayCue( "DelaDeath", audioListener, audioEmitter );
					break;

				case SoundNames.FleshShot:
					DebugPlayCue( "FleshShot", audioListener, audioEmitter );
					break;

				case SoundNames.Headshot:
					DebugPlayCue( "Headshot", audioListener, audioEmitter );
					break;

				case SoundNames.Ricochet:
					DebugPlayCue( "Ricochet", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieArmWhoosh:
					DebugPlayCue( "ZombieArmWhoosh", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieDeath_RedZombie:
					DebugPlayCue( "ZombieDeath1", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieFall:
					DebugPlayCue( "ZombieFall", audioListener, audioEmitter );
					break;

				case SoundNames.ZombieHiss:
					DebugPlayCue( "ZombieHiss", audioListener, audioEmitter );
					break;

				case SoundNames.WadingWaterSplash:
					DebugPlayCue( "WadeWater", audioListener, audioEmitter );
					break;

				case SoundNames.DelaHurt1:
					DebugPlayCue( "DelaHurt1", audioListener, audioEmitter );
					break;


				default:
					break;
			}
		}

		/// <summary>
		/// Plays the cue with the current shared listener and emitter applied at start. Later moves
		/// of the emitter do not affect the returned cue, which is discarded.
		/// </summary>
		private static void DebugPlayCue( string cue_name, AudioListener aud_listener, AudioEmitter aud_emitter )
		{
			soundBank.PlayCue( cue_name, aud_listener, aud_emitter );
		}

#endregion

		/// <summary>
		/// This will play the music.
		/// </summary>
		/// <param name="name"></param>
		public static void PlayMusic( MusicNames name )
		{
			// May create and store a new cue. Play is called only when the cue is prepared and not
			// already playing, so repeated calls do not restart a running track.
			Cue music_cue = GetNewOrCurrentManagedCueItem( name );

			//Okay, this next check is kind of hacky
			if ( ( music_cue != null ) && ( !music_cue.IsPlaying ) && ( music_cue.IsPrepared ) )
			{
				music_cue.Play();
			}
		}

		public static void PlayMusic3D( MusicNames name, Vector3 sound_position )
		{
			// The 3D settings are applied even when the track is already playing, so calling this
			// each frame also moves a running track. A stopped or paused track is replaced by a
			// fresh cue first.
			Cue music_cue = GetNewOrCurrentManagedCueItem( name );

			if ( music_cue != null )
			{
				Set3DSound_Emitter( sound_position );
				music_cue.Apply3D( audioListener, audioEmitter );

				if ( ( !music_cue.IsPlaying ) && ( music_cue.IsPrepared ) )
				{
					music_cue.Play();
				}
			}
		}

		public static void UpdateMusic3D( MusicNames name, Vector3 sound_position )
		{
			// Unlike PlayMusic3D, this never creates a cue. It only repositions a cue that is
			// currently playing, and a stopped cue found here is disposed and its slot cleared.
			Cue music_cue = GetCurrentManagedCueItemIfAvailable( name );

			if ( music_cue != null )
			{
				if ( music_cue.IsPlaying )
				{
					Set3DSound_Emitter( sound_position );
					music_cue.Apply3D( audioListener, audioEmitter );
				}
			}
		}



		/// <summary>
		/// This is a specific Hack where I want to check if the names match first.
		/// This is because I might be about to play the same music that another object is about to stop.
		/// Trouble with just us of "StopMusic" is that you can get changing order problems depending on what order
		/// objects update in. I can't seem to get an Asynchronous stop to work.
		/// This function returns true if the music stopped.  If they matched (and hence it didn't even check) it returns false.
		/// </summary>
		/// <returns></returns>
		public static bool StopMusic_HACKOnlyIfDoesNotMatch( MusicNames musicToStop, MusicNames checkMatch )
		{
			// Returns false only when the two names are equal. Otherwise it returns true after
			// calling StopMusic, even if that track was not playing.
			if ( musicToStop == checkMatch )
			{
				return false;
			}

			StopMusic( musicToStop );
			return true;
		}

		/// <summary>
		/// A playing cue is stopped immediately and disposed, and a cue that already stopped is
		/// disposed. A cue that is paused, or prepared but never played, is left in place
		/// untouched.
		/// </summary>
		public static void StopMusic( MusicNames name )
		{
			Cue music_cue = null;
			// A missing key and a null slot, meaning an earlier removal, are both treated as
			// nothing to stop.
			if ( musicCues.TryGetValue( (int)name, out music_cue ) && ( music_cue != null ) )
			{
				if ( music_cue.IsPlaying )
				{
					music_cue.Stop( AudioStopOptions.Immediate );
					RemoveManagedCueItem( name, music_cue );
				}
				else if ( music_cue.IsStopped )
				{
					RemoveManagedCueItem( name, music_cue );
				}
			}
		}

		public static void PauseMusic( MusicNames name )
		{
			Cue music_cue = GetCurrentManagedCueItemIfAvailable( name );

			if ( music_cue != null )
			{
				if ( music_cue.IsPlaying )
				{
					music_cue.Pause();
				}
			}
		}

		public static void ResumeMusic( MusicNames name )
		{
			Cue music_cue = GetCurrentManagedCueItemIfAvailable( name );

			if ( music_cue != null )
			{
				if ( music_cue.IsPaused )
				{
					music_cue.Resume();
				}
			}
		}

		/// <summary>
		/// Returns null for a null slot and for a stopped cue, disposing the stopped one first. A
		/// paused or prepared cue is returned as it is, and a name that was never stored gives null
		/// from TryGetValue.
		/// </summary>
		private static Cue GetCurrentManagedCueItemIfAvailable( MusicNames name )
		{
			Cue result = null;

			if ( musicCues.TryGetValue( (int)name, out result ) )
			{
				if ( result == null )
				{
					return null;
				}

				if ( result.IsStopped )
				{
					RemoveManagedCueItem( name, result );
					return null;
				}
			}

			return result;
		}

		/// <summary>
		/// Finds the cue for a track, creating one when needed. A paused cue counts as finished
		/// here and is replaced, which restarts the track from the beginning.
		/// </summary>
		private static Cue GetNewOrCurrentManagedCueItem( MusicNames name )
		{
			Cue result = null;

			//There is were we haven't force-killed that cue yet.
			//So something is using it.

			if ( !musicCues.TryGetValue( (int)name, out result ) )
			{
				// For a name seen for the first time, the result is stored only when the bank
				// returned a cue, so unmapped names never get a key.
				result = CreateNewCue( name );
				if ( result != null )
				{
					musicCues[(int)name] = result;
				}
			}
			else if ( result == null )
			{
				// For a key already holding null, the new result is stored even if it is null.
				result = CreateNewCue( name );
				musicCues[(int)name] = result;
			}
			else if ( result.IsStopped || result.IsPaused )
			{
				//Okay, this cue seems to exist. For some reason it has been cancelled or stopped.
				//So it gets disposed and removed from the list, and a fresh cue takes its place.

				RemoveManagedCueItem( name, result );
				// The old cue is disposed and its slot set to null before the replacement is
				// stored in the same slot.
				result = CreateNewCue( name );
				musicCues[(int)name] = result;
			}

			return result;
		}

		/// <summary>
		/// Keeps the key but sets its value to null. Later lookups tell this "removed" state apart
		/// from "never created", and GetNewOrCurrentManagedCueItem refills it.
		/// </summary>
		private static void RemoveManagedCueItem( MusicNames name, Cue cue )
		{
			if ( !cue.IsDisposed )
			{
				cue.Dispose();
			}

			musicCues[(int)name] = null;
		}

		/// <summary>
		/// Maps each track to its cue name in the sound bank and asks the bank for a cue. Names
		/// with no mapping return null.
		/// </summary>
		private static Cue CreateNewCue( MusicNames name )
		{
			switch ( name )
			{
				case MusicNames.Helicopter:
					return soundBank.GetCue( "HeliRepeat" );

				case MusicNames.Atmospheric_GrassLand:
					return soundBank.GetCue( "MusicAtmosphere" );

				case MusicNames.Atmospheric_Intro1:
					return soundBank.GetCue( "MusicLevelIntro1" );

				case MusicNames.Atmospheric_Intro2:
					return soundBank.GetCue( "MusicLevelIntro2" );

				case MusicNames.TitleMusic:
					return soundBank.GetCue( "MusicTitle" );

				case MusicNames.FlameThrower:
					return soundBank.GetCue( "MusicFlameThrower" );

				case MusicNames.MissionComplete:
					return soundBank.GetCue( "MusicMissionComplete" );

				default:
					break;
			}

			return null;
		}

#region Extra Sound Functions (for specific Sounds)

		/// <summary>
		/// Plays the up-down sound for menus.
		/// Indendet for the menu "under-layer" on the main menu.
		/// </summary>
		public static void PlayMenuMoveUpDownSound()
		{
		}

		/// <summary>
		/// Plays the left-right sound for menus.
		/// Indendet for the menu "under-layer" on the main menu.
		/// </summary>
		public static void PlayMenuMoveLeftRightSound()
		{
		}

		/// <summary>
		/// Plays the accept sound sound for menus.
		/// Indendet for the menu "under-layer" on the main menu.
		/// </summary>
		public static void PlayMenuAcceptSound()
		{
		}

		/// <summary>
		/// Plays the cancel-back sound sound for menus.
		/// Indendet for the menu "under-layer" on the main menu.
		/// </summary>
		public static void PlayMenuCancelSound()
		{
		}

		/// <summary>
		/// Plays the swipe for turning a page in a comic effect.
		/// Indendet for the menu "under-layer" on the main menu.
		/// </summary>
		public static void PlayMenuComicPageTurn()
		{
		}

#endregion

#region Volume Settings/Getting
		/// <summary>
		/// Negative values are clamped to 0, with no upper clamp. The unscaled value is stored,
		/// then scaled before reaching the category: for example, 0.8 becomes 0.76.
		/// </summary>
		public static void SetSFXVolume( float vol )
		{
			if ( audioEngine != null )
			{
				if ( vol < 0.0f )
				{
					vol = 0.0f;
				}

				sfxCategoryVolume = vol;

				vol *= Hack_Overall_Max;

				sfxCategory.SetVolume( vol );
			}
		}

		/// <summary>
		/// Music is scaled by 1.425 instead of the shared factor, so 0.8 reaches the category as
		/// 1.14, above 1.0.
		/// </summary>
		public static void SetMusicVolume( float vol )
		{
			if ( audioEngine != null )
			{
				if ( vol < 0.0f )
				{
					vol = 0.0f;
				}

				musicCategoryVolume = vol;

				//Cheese needed (because global volume would be different)
				vol *= 1.425f;

				musicCategory.SetVolume( vol );
			}
		}

		/// <summary>
		/// This come from an annoying hack I made.
		/// This is gonna be called due an annoyance with loading music when you are in lobby
		/// the lobby loading will happen first, then switch off and stop the lobby music
		/// immediately when the gamescreen loads.
		/// So this is an annoying hack to get over that.
		/// </summary>
		public static void SetMusicVolumeForLobby()
		{
			// Also resets the stored music volume to 0, so any later volume has to be set again
			// explicitly.
			SetMusicVolume( 0.0f );
		}

		/// <summary>
		/// Clamps and stores the volume the same way as SFX, then applies the shared 0.95 factor to
		/// the helicopter category.
		/// </summary>
		public static void SetHelicopterVolume( float vol )
		{
			if ( audioEngine != null )
			{
				if ( vol < 0.0f )
				{
					vol = 0.0f;
				}

				helicopterCategoryVolume = vol;

				vol *= Hack_Overall_Max;

				HelicopterCategory.SetVolume( vol );
			}
		}

		/// <summary>
		/// Sets the cue variable "Vol", clamped to 0 to 100, so 150 becomes 100 and -5 becomes 0.
		/// It does nothing when the engine is not loaded or the flamethrower cue is absent or
		/// stopped.
		/// </summary>
		public static void SetFlameMusicVolume( float vol )
		{
			if ( audioEngine != null )
			{
				Cue music_cue = GetCurrentManagedCueItemIfAvailable( MusicNames.FlameThrower );

				if ( music_cue != null )
				{
					if ( vol > 100.0f )
					{
						vol = 100.0f;
					}
					else if ( vol < 0.0f )
					{
						vol = 0.0f;
					}

					music_cue.SetVariable( "Vol", vol );
				}
			}
		}
#endregion


		/// <summary>
		/// Clears the slow-motion values without touching bloom, then makes sure a live cue exists
		/// for every level track. That way later play, pause, resume and volume calls find an
		/// entry. TitleMusic is not included.
		/// </summary>
		internal static void ResetForNewLevelCreateNewCues()
		{
			SlowMoStrength = 0.0f;
			SlowMo_SoundPitch = 0.0f;

			//Initialise cues we can play.
			//This is so we can still have references to the cues after we played them.
			GetNewOrCurrentManagedCueItem( MusicNames.Helicopter );
			GetNewOrCurrentManagedCueItem( MusicNames.MissionComplete );
			GetNewOrCurrentManagedCueItem( MusicNames.Atmospheric_GrassLand );
			GetNewOrCurrentManagedCueItem( MusicNames.Atmospheric_Intro1 );
			GetNewOrCurrentManagedCueItem( MusicNames.Atmospheric_Intro2 );
			GetNewOrCurrentManagedCueItem( MusicNames.FlameThrower );
		}

		/// <summary>
		/// Thin wrappers that play the matching UI cue through PlaySound, with no position.
		/// </summary>
		public static void PlaySound_UIBack()
		{
			PlaySound( SoundNames.UIBack );
		}

		public static void PlaySound_UIAccept()
		{
			PlaySound( SoundNames.UIAccept );
		}

		public static void PlaySound_UIMove()
		{
			PlaySound( SoundNames.UIMove );
		}

		public static void PlaySound_UIMoveSlider()
		{
			PlaySound( SoundNames.UIMoveSlider );
		}

		/// <summary>
		/// Moves the point by player one's eye position, then rotates it by the stored transposed
		/// view rotation. For a pure rotation matrix, that transpose is its inverse.
		/// </summary>
		private static void HackPan_TransformIntoListenerSpace( ref Vector3 position )
		{
			Vector3 delta = position - hackPan_DelaPosition;
			Vector3.Transform( ref delta, ref hackPan_DelaRotation, out position );
		}

		/// <summary>
		/// Uses player one's listener only for One_LHS_Della. Every other side, not just
		/// Two_RHS_Eric, uses player two's stored listener.
		/// </summary>
		private static void HackPan_TransformIntoListenerSpace( ref Vector3 position, SplitscreenPlayer transform_for_player_side )
		{
			if ( transform_for_player_side == SplitscreenPlayer.One_LHS_Della )
			{
				Vector3 delta = position - hackPan_DelaPosition;
				Vector3.Transform( ref delta, ref hackPan_DelaRotation, out position );
			}
			else
			{
				Vector3 delta = position - hackPan_EricPosition;
				Vector3.Transform( ref delta, ref hackPan_EricRotation, out position );
			}
		}

		/// <summary>
		/// Same scale as the hash in the newer version, but it measures only against player one.
		/// For example, 1 unit away gives 10000.
		/// </summary>
		private static int CalculateDistanceHash( ref Vector3 position )
		{
			Vector3 delta = position - hackPan_DelaPosition;
			return (int)( delta.LengthSquared() * 10000.0f );
		}

		/// <summary>
		/// When player two's listener was set this frame, the position is measured against both
		/// listeners and the nearer one is reported with its hash. Otherwise player one is
		/// reported.
		/// </summary>
		private static SplitscreenPlayer CalculateDistanceHash_NewVersion( ref Vector3 position, ref int hash_distance )
		{
			if ( useEricSoundPositioningThisFrame )
			{
				Vector3 della_delta = position - hackPan_DelaPosition;
				Vector3 eric_delta = position - hackPan_EricPosition;
				int della_dist = (int)( della_delta.LengthSquared() * 10000.0f );
				int eric_dist = (int)( eric_delta.LengthSquared() * 10000.0f );

				// Ties go to player one. For example, with player one 2 units away (40000) and
				// player two 1 unit away (10000), player two wins with hash 10000.
				if ( della_dist <= eric_dist )
				{
					hash_distance = della_dist;
					return SplitscreenPlayer.One_LHS_Della;
				}
				else
				{
					hash_distance = eric_dist;
					return SplitscreenPlayer.Two_RHS_Eric;
				}
			}
			else
			{
				Vector3 delta = position - hackPan_DelaPosition;
				hash_distance = (int)( delta.LengthSquared() * 10000.0f );
				return SplitscreenPlayer.One_LHS_Della;
			}
		}

		/// <summary>
		/// Call this at the start of each frame during drawing new screen parts
		/// </summary>
		/// <param name="eye_pos"></param>
		/// <param name="rotation"></param>
		/// <param name="player_side"></param>
		internal static void HackPan_Set3DSound_Listener( Vector3 eye_pos, Matrix rotation, SplitscreenPlayer player_side )
		{
			hackPan_DelaPosition = eye_pos;
			// The transposed rotation is stored so the transform functions can take world-space
			// offsets into this listener's view space. The player_side argument is not read here.
			hackPan_DelaRotation = Matrix.Transpose( rotation );
		}

		/// <summary>
		/// Stores the listener for whichever side is given, and any other side value is ignored.
		/// Setting player two also enables two-listener hashing until the next Update.
		/// </summary>
		internal static void HackPan_Set3DSound_Listener_NewVersion( Vector3 eye_pos, Matrix rotation, SplitscreenPlayer player_side )
		{
			if ( player_side == SplitscreenPlayer.One_LHS_Della )
			{
				hackPan_DelaPosition = eye_pos;
				hackPan_DelaRotation = Matrix.Transpose( rotation );
			}
			else if ( player_side == SplitscreenPlayer.Two_RHS_Eric )
			{
				hackPan_EricPosition = eye_pos;
				hackPan_EricRotation = Matrix.Transpose( rotation );

				useEricSoundPositioningThisFrame = true;
			}
		}

		/// <summary>
		/// Zeroes both slow-motion values and resets bloom. Stopping, pausing and switching all
		/// level music all call this first.
		/// </summary>
		public static void DisableSlowMo()
		{
			SlowMoStrength = 0.0f;
			SlowMo_SoundPitch = 0.0f;

			BloomPostprocess.BloomComponent.ResetBloom();
		}
	}
}
