using System;
using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
	/// <summary>
	/// The playlist of one sound (AudioManager keeps one per SoundNames) for one frame.
	/// The 3D sounds asked for during the world update are sorted by their distance to the listener,
	/// and only the closest few are played at the end of the update: thirty zombies groaning at once
	/// are heard as the two or three nearest ones.
	/// No garbage: the list is preallocated and cleared, never reallocated.
	/// </summary>
	public class SoundSorter
	{

#region Constant Values

		/// <summary>
		/// The most instances of one sound played in one frame.
		/// </summary>
		private const int MaxSoundsInPlaylist = 3;

#endregion

#region Members

		private int numberInPlaylist;

		// sorted closest first
		private int[] soundIndex;
		private Vector3[] soundPosition;
		private int[] soundDistanceHash;
		private SplitscreenPlayer[] soundListener;

#endregion

#region Constructor

		public SoundSorter()
		{
			soundIndex = new int[MaxSoundsInPlaylist];
			soundPosition = new Vector3[MaxSoundsInPlaylist];
			soundDistanceHash = new int[MaxSoundsInPlaylist];
			soundListener = new SplitscreenPlayer[MaxSoundsInPlaylist];

			QuickClear();
		}

#endregion

		public void QuickClear()
		{
			numberInPlaylist = 0;
		}

		public int GetNumberInPlaylist()
		{
			return numberInPlaylist;
		}

		/// <summary>
		/// Adds the sound to the playlist if it is one of the closest so far this frame.
		/// </summary>
		/// <param name="sound_index">(int) of the SoundNames</param>
		/// <param name="position">where the sound is in the world</param>
		/// <param name="hash_distance">squared distance to the closest listener (bigger is further)</param>
		/// <param name="listener">the player side the sound is closest to, so it's panned for that player</param>
		public void AddToPlaylist_NewVersion_RobotGame( int sound_index, Vector3 position, int hash_distance, SplitscreenPlayer listener )
		{
			// find where it goes in the list, closest first
			int insert_at = numberInPlaylist;

			while ( ( insert_at > 0 ) && ( soundDistanceHash[insert_at - 1] > hash_distance ) )
			{
				insert_at--;
			}

			if ( insert_at >= MaxSoundsInPlaylist )
			{
				return; // further than every sound already in a full list
			}

			// move the further ones down, the furthest falls off the end of a full list
			int last = Math.Min( numberInPlaylist, MaxSoundsInPlaylist - 1 );

			for ( int i = last; i > insert_at; --i )
			{
				soundIndex[i] = soundIndex[i - 1];
				soundPosition[i] = soundPosition[i - 1];
				soundDistanceHash[i] = soundDistanceHash[i - 1];
				soundListener[i] = soundListener[i - 1];
			}

			soundIndex[insert_at] = sound_index;
			soundPosition[insert_at] = position;
			soundDistanceHash[insert_at] = hash_distance;
			soundListener[insert_at] = listener;

			if ( numberInPlaylist < MaxSoundsInPlaylist )
			{
				numberInPlaylist++;
			}
		}

		/// <summary>
		/// Plays what is in the playlist through AudioManager's 3D cue, then empties it.
		/// </summary>
		public void Play_SoundPlaylist()
		{
			for ( int i = 0; i < numberInPlaylist; ++i )
			{
				AudioManager.PlaySound3D_PlaysSound( (SoundNames)soundIndex[i], soundPosition[i], soundListener[i] );
			}

			QuickClear();
		}
	}
}
