using System.Linq;

namespace LanmeLin
{
    public struct TextFader
    {
        bool active;

        int counter;
        int fadeInOutDuration;
        int fullyOpaqueDuration;

        float alpha;
        public float Alpha { get { return alpha; } }

        public bool IsPlaying { get { return active; } }

        public TextFader(int fadeInOutFrameDuration, int fullyOpaqueFrameDuration)
        {
            active = false;
            counter = 0;
            fadeInOutDuration = fadeInOutFrameDuration;
            fullyOpaqueDuration = fullyOpaqueFrameDuration;
            alpha = 0f;
            // Validate.
            if (fadeInOutDuration < 2) { fadeInOutDuration = 2; }
            if (fullyOpaqueDuration < 2) { fullyOpaqueDuration = 2; }
        }

        public void Update()
        {
            if (active == false) { return; }
            // Fade-In.
            if (counter < fadeInOutDuration)
            {
                alpha = GeneralMathsHelpers.MapToBetween0And1(0f, fadeInOutDuration, counter);
            }
            // Fully Opaque.
            else if (counter <= fadeInOutDuration + fullyOpaqueDuration)
            {
                alpha = 1f;
            }
            // Fade-Out.
            else if (counter <= fadeInOutDuration * 2 + fullyOpaqueDuration)
            {
                alpha = 1f - GeneralMathsHelpers.MapToBetween0And1(fullyOpaqueDuration + fadeInOutDuration, fullyOpaqueDuration + fadeInOutDuration * 2, counter);
            }
            // Turn off when done.
            counter++;
            if (counter > fadeInOutDuration * 2 + fullyOpaqueDuration)
            {
                active = false;
                alpha = 0f;
            }
        }
        /// <summary>
        /// Same as Update, but actively checks if we've done a fade-in/fade-out, and if we have, restarts it.
        /// </summary>
        public void Update_ContinuousFlash()
        {
            if (active == false) { return; }
            // Fade-In.
            if (counter < fadeInOutDuration)
            {
                alpha = GeneralMathsHelpers.MapToBetween0And1(0f, fadeInOutDuration, counter);
            }
            // Fully Opaque.
            else if (counter <= fadeInOutDuration + fullyOpaqueDuration)
            {
                alpha = 1f;
            }
            // Fade-Out.
            else if (counter <= fadeInOutDuration * 2 + fullyOpaqueDuration)
            {
                alpha = 1f - GeneralMathsHelpers.MapToBetween0And1(fullyOpaqueDuration + fadeInOutDuration, fullyOpaqueDuration + fadeInOutDuration * 2, counter);
            }
            // When done, just restart it (by resetting the counter, which starts us back at the beginning)
            counter++;
            if (counter > fadeInOutDuration * 2 + fullyOpaqueDuration)
            {
                alpha = 0f;
                counter = 0;
            }
        }
        public void Start()
        {
            active = true;
            counter = 0;
        }

        public void Stop()
        {
            active = false;
            counter = 0;
        }

        public bool IsInMiddle()
        {
            int middle = (fadeInOutDuration * 2 + fullyOpaqueDuration + 1) / 2;
            return counter == middle;
        }

        /// <summary>
        /// To be used alongside the IsInMiddle check in the same scenario, when you want to wait until the middle of the flash to change a display, spawn something or otherwise modify, but
        /// if you don't check if its IN the middle the first time, then use this to increment its counter so you still get to see it in the middle on your check.
        /// </summary>
        public void HackOneFramePastMiddle_IfInMiddle()
        {
            if (IsInMiddle())
            {
                counter = ((fadeInOutDuration * 2 + fullyOpaqueDuration + 1) / 2) + 1;
            }
        }

        public void Debug_HackSetCounterToMiddleAphaTo1()
        {
            active = true;
            int middle = (fadeInOutDuration * 2 + fullyOpaqueDuration + 1) / 2;
            counter = middle;
            alpha = 1f;
        }
    }

    /// <summary>
    /// For hit flashes, with fade-out that ignores the first few frames - solely for the purpose of it working correctly with QuickFollowUp hits (Phantom Pink specific).
    /// </summary>
    public struct FlashWhiteCounter
    {
        bool active;
        int counter;
        float alpha;
        float alphaValueTakenDuringQuickFollowUpHit;


        public float Alpha { get
        {
            if (alpha + alphaValueTakenDuringQuickFollowUpHit > 1f) { return 1f; }
            return alpha + alphaValueTakenDuringQuickFollowUpHit;
        } }
        public bool IsPlaying { get { return active; } }

        public void Update()
        {
            int fadeInOutDuration = 2;
            int fullyOpaqueDuration = 5;
            if (active == false) { return; }
            // Fade-In.
            if (counter < fadeInOutDuration)
            {
                alpha = GeneralMathsHelpers.MapToBetween0And1(0f, fadeInOutDuration, counter);
            }
            // Fully Opaque.
            else if (counter <= fadeInOutDuration + fullyOpaqueDuration)
            {
                alpha = 1f;
            }
            // Fade-Out.
            else if (counter <= fadeInOutDuration * 2 + fullyOpaqueDuration)
            {
                alpha = 1f - GeneralMathsHelpers.MapToBetween0And1(fullyOpaqueDuration + fadeInOutDuration, fullyOpaqueDuration + fadeInOutDuration * 2, counter);
            }
            // Turn off when done.
            counter++;
            if (counter > fadeInOutDuration * 2 + fullyOpaqueDuration)
            {
                active = false;
                alpha = 0f;
                alphaValueTakenDuringQuickFollowUpHit = 0f;
            }
        }
        public void Hit()
        {
            // Keep continuous performance, in context of players constant bombing.
            alphaValueTakenDuringQuickFollowUpHit = Alpha;

            active = true;
            counter = 0;
            alpha = 0f;
        }

        public void Reset()
        {
            active = false;
            counter = 0;
            alpha = 0f;
            alphaValueTakenDuringQuickFollowUpHit = 0f;
        }
    }

    public struct HitFlashSimple
    {
        bool active;
        int counter;
        public float flashAmount;

        /// <summary>
        /// Checks if its currently running or not.
        /// </summary>
        public bool IsPlaying { get { return active; } }

        /// <summary>
        /// Getter method that returns the current flash amount to be set by. Only successful if active = true;
        /// </summary>
        public float GetFlashAmount()
        {
            if (active == false) { return 0f; }
            // Does nothing if active == false.
            if (counter == 0) { return 1f; }
            if (counter == 1) { return 0.6f; }
            if (counter == 2) { return 0.2f; }
            return 0f;
        }
        /// <summary>
        /// Call every frame to update the flash amount.
        /// </summary>
        public void Update()
        {
            if (active == false) { return; }
            // Does nothing if active == false.
            if (counter == 0) { flashAmount = 1f; }
            else if (counter == 1) { flashAmount = 0.6f; }
            else if (counter == 2) { flashAmount = 0.2f; }
            else if (counter == 3) { flashAmount = 0f; }
            counter++;
            if (counter > 4) { Reset(); }
        }
        /// <summary>
        /// Used to "hit" this effect, and start running it from the beginning.
        /// </summary>
        public void Hit()
        {
            active = true;
            counter = 0;
            flashAmount = 1f;
        }
        /// <summary>
        /// Resets the effect entirely.
        /// </summary>
        public void Reset()
        {
            active = false;
            counter = 0;
            flashAmount = 0f;
        }
    }
}
