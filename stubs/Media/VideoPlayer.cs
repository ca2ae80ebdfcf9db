// Stand-in for XNA 4.0's video playback, Microsoft.Xna.Framework.Media.Video and VideoPlayer: MonoGame DesktopGL has
// both types, but its VideoPlayer throws "VideoPlayer is not implemented on this platform" and it can't load a Video.
// This one plays nothing: a Video is one blank frame (a placeholder texture) and the player hands that frame out.
// Only what the game's CatalogueScreen and UIRenderer use. Its own namespace, so it doesn't clash with MonoGame's types
// of the same names: UIRenderer imports it (using Microsoft.Xna.Framework.Media.StandIn;), and CatalogueScreen, which
// also uses MonoGame's MediaState, names these two types with using aliases.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media.StandIn
{
	/// <summary>
	/// A video that is a single still frame.
	/// </summary>
	public class Video
	{
		internal readonly Texture2D frame;

		public Video(Texture2D blank_frame)
		{
			frame = blank_frame;
		}
	}

	/// <summary>
	/// Plays nothing: once told to play, it stays playing and its current frame is the video's one frame.
	/// </summary>
	public class VideoPlayer
	{
		Video video;

		public VideoPlayer()
		{
			State = MediaState.Stopped;
		}

		public MediaState State { get; private set; }

		public bool IsLooped { get; set; }

		public void Play(Video video_to_play)
		{
			video = video_to_play;
			State = MediaState.Playing;
		}

		/// <summary>
		/// The current frame: the video's blank frame, or null when there is no video.
		/// </summary>
		public Texture2D GetTexture()
		{
			if (video == null)
			{
				return null;
			}

			return video.frame;
		}
	}
}
