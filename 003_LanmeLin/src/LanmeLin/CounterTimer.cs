using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanmeLin
{
	/// <summary>
	/// Counter Timer counts things and converts to time. 
	/// Example: at 5 FPS, use Counter Timer and a combination of Start, Stop, Pause 
	/// and RestartFromBeginning to control the animation. Use Frame, i.e. countValue, 
	/// to determine the animation frame to paint, and use the other methods, 
	/// e.g. IsWithinRange, to determine the ending, start etc of an	animation. 
	/// Convert a given CounterTimer.Frame to Milliseconds, Seconds and vice 
	/// versa, useful for particle effects, e.g. moving stars at semi-random 
	/// velocities, then after a given time moving back to the start. This class 
	/// can automatically handle the speed regardless of CPU for this. Can also 
	/// use IsWithinRange or similar methods to activate different things after 
	/// different times. Of course you can also just look at Frame itself, but 
	/// Seconds and so on are what will probably be used by most coders.
	/// </summary>
	public class CounterTimer
	{
		#region Member fields
		
		public int countValue;
		bool isCounting;

		static float MillisecondsPerFrame;

		#endregion

		#region Public properties

		/// <summary>
		/// The current frame for this instance of CounterTimer.
		/// </summary>
		public int Frame
		{
			get { return countValue; }
		}

		/// <summary>
		/// The current time for this instance of CounterTimer, in milliseconds.
		/// </summary>
		public float Time_Milliseconds
		{
			get { return countValue * MillisecondsPerFrame; }
		}

		/// <summary>
		/// The current time for this instance of CounterTimer, in seconds.
		/// </summary>
		public float Time_Seconds
		{
			get { return (countValue  * MillisecondsPerFrame) / 1000.0f; }
		}

		/// <summary>
		/// Whether this instance of CounterTimer is currently counting or not (true or false).
		/// </summary>
		public bool IsCounting
		{
			get { return isCounting; }
		}

		#endregion


		#region Constructors
		
		/// <summary>
		/// Static constructor
		/// </summary>
		static CounterTimer()
		{
			// Set default of about 60 frames per second (about 16.68 milliseconds per frame)
			MillisecondsPerFrame = 16.6833320f;
		}
		/// <summary>
		/// Sets milliseconds per frame for class.
		/// </summary>
		/// <param name="milliseconds"></param>
		public static void SetMillisecondsPerFrameForClass(float milliseconds)
		{
			MillisecondsPerFrame = milliseconds;
		}

		
		/// <summary>
		/// Constructor for CounterTimer. Either specify true/false for whether this instance of CounterTimer should start counting immediately on instantiation of the class, or use the method Start to start counting (CounterTimer instances doesn't start 'say at game time 0'... You have to start it!).
		/// e.g. CounterTimer ct = new CounterTimer(true);
		/// </summary>
		/// <param name="startCounting"></param>
		public CounterTimer(bool startCounting)
		{
			// Set number to zero
			countValue = 0;

			// Initialize start or not
			isCounting = false;

			// Check startCounting bool...
			if (startCounting == true)
			{
				Start();
			}

		}

		#endregion

		#region Math/helper methods

		/// <summary>
		/// Gets frame number, from a time in seconds, using the most recent value of milliseconds per frame (class property). Linear.
		/// </summary>
		/// <param name="timeSeconds"></param>
		/// <returns></returns>
		public int GetFrameFromTime(float timeSeconds)
		{
			float frames = timeSeconds / (MillisecondsPerFrame / 1000.0f);
			return (int) frames;
		}

		/// <summary>
		/// Gets the time, in seconds, of the given frame, using the most recent value of milliseconds per frame (class property).
		/// </summary>
		/// <param name="frameNumber"></param>
		/// <returns></returns>
		public float GetTimeInSecondsFromFrame(int frameNumber)
		{
			return (frameNumber * MillisecondsPerFrame) / 1000.0f;
		}

		#endregion

		#region Counter methods (modifying and getting state of)
		/// <summary>
		/// Call every frame to update this CounterTimer instance. Used when working out what frame we're on, or comparing it to certain frames/times.
		/// </summary>
		public void Update()
		{
			// Return if not counting...
			if (isCounting == false)
			{ 
				return; 
			}

			// Increment counter...
			countValue++;

		}

		/// <summary>
		/// Start the counter for this instance of CounterTimer. Counters do not automatically start at 0... you have to start them.
		/// </summary>
		public void Start()
		{
			isCounting = true;
		}

		/// <summary>
		/// Pause this instance CounterTimer... Doesn't reset frame or anything else.
		/// </summary>
		public void Pause()
		{
			isCounting = false;
		}

		/// <summary>
		/// Stop, then reset too, for this instance of CounterTimer... Sets Frame to 0, Time_Seconds to 0, Time_Milliseconds to 0, and everything to stopped. Basically resets the timer.
		/// </summary>
		public void Stop()
		{
			isCounting = false;
			countValue = 0;
		}

		/// <summary>
		/// Convenience method for a typical usage of this class... Stops, resets, starts counting.
		/// </summary>
		public void RestartFromBeginning()
		{
			Stop();
			Start();
		}

		#endregion

		#region Convenience methods (modifying what we're doing based on the current frame)

		/// <summary>
		/// true when in the initial state, i.e. at Frame 0, Time_Milliseconds 0, and Time_Seconds 0... Equivalent to IsAtFrame(0).
		/// </summary>
		/// <returns></returns>
		public bool IsAtBeginning()
		{
			return (countValue == 0);
		}

		/// <summary>
		/// Returns true when this instance of CounterTimer is counting between two values, the min and the max, inclusively. Min is the earliest frame, max is the latest frame... 
		/// Uses CounterTimer.Frame for the value of our current frame.
		/// </summary>
		/// <param name="inclusiveMin"></param>
		/// <param name="inclusiveMax"></param>
		/// <returns></returns>
		public bool IsWithinRange(int inclusiveMin, int inclusiveMax)
		{
			if (countValue >= inclusiveMin)
			{
				if (countValue <= inclusiveMax)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true when this instance of CounterTimer has Frame equal to the parameter.
		/// </summary>
		/// <param name="frameNumber"></param>
		/// <returns></returns>
		public bool IsAtFrame(int frameNumber)
		{
			return (countValue == frameNumber);
		}

		/// <summary>
		/// Returns true when this instance of CounterTimer has Frame greater than the parameter.
		/// </summary>
		/// <param name="frameNumber"></param>
		/// <returns></returns>
		public bool IsPastFrame(int frameNumber)
		{
			return (countValue > frameNumber);
		}

		/// <summary>
		/// Returns true when this instance of CounterTimer has Frame less than the parameter.
		/// </summary>
		/// <param name="frameNumber"></param>
		/// <returns></returns>
		public bool IsBeforeFrame(int frameNumber)
		{
			return (countValue < frameNumber);
		}

		/// <summary>
		/// Returns true when this instance of CounterTimer is counting (inclusively) between two frames, between two time values (in seconds).
		/// </summary>
		/// <param name="inclusiveMinTimeSeconds"></param>
		/// <param name="inclusiveMaxTimeSeconds"></param>
		/// <returns></returns>
		public bool IsWithinRange(float inclusiveMinTimeSeconds, float inclusiveMaxTimeSeconds)
		{
			if (countValue >= GetFrameFromTime(inclusiveMinTimeSeconds))
			{
				if (countValue <= GetFrameFromTime(inclusiveMaxTimeSeconds))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true when this instance of CounterTimer has time equal to the parameter, in seconds. 
		/// Effectively converts the parameter into a frame (rounding etc in the process) before
		/// evaluating it.
		/// </summary>
		/// <param name="timeSeconds"></param>
		/// <returns></returns>
		public bool IsAtTime(float timeSeconds)
		{
			return (countValue == GetFrameFromTime(timeSeconds));
		}

		/// <summary>
		/// Returns true when this instance of CounterTimer has time greater than the parameter, in seconds. 
		/// Effectively converts the parameter into a frame (rounding etc in the process) before
		/// evaluating it.
		/// </summary>
		/// <param name="timeSeconds"></param>
		/// <returns></returns>
		public bool IsPastTime(float timeSeconds)
		{
			return (countValue > GetFrameFromTime(timeSeconds));
		}

		/// <summary>
		/// Returns true when this instance of CounterTimer has time less than the parameter, in seconds. 
		/// Effectively converts the parameter into a frame (rounding etc in the process) before
		/// evaluating it.
		/// </summary>
		/// <param name="timeSeconds"></param>
		/// <returns></returns>
		public bool IsBeforeTime(float timeSeconds)
		{
			return (countValue < GetFrameFromTime(timeSeconds));
		}

		#endregion

		
	}
}
