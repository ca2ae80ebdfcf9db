/*
 * Animates a face from a sprite sheet and fades a randomly chosen text line in and out beside it.
 * Update is called once per tick. The first animation step comes on the fourth call and later
 * steps come every third call. Each step runs NextAnimFrame, which picks a cell of a 4 by 3 sheet,
 * and GetAnimFrameRect turns that cell into a source rectangle. ActivateBririniaResponse moves
 * Idle to Wait. Wait moves itself to Howl after a random number of steps, and Howl returns to Idle
 * after eight steps. The text stays fully transparent until the first Howl has passed tick 9.
 * After that it fades out during Wait and fades back in, with fresh text, late in each Howl.
 */
using LanmeLin;
using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
    public class AnimateCyberBririnia
    {
        //Bririnia's face (head 1024 * 1024 image size, 340 frame size y) 4 * wide and 3 * down
        private const int MaxNumFrames = 12;
        /// <summary>
        /// Number of columns in the sheet; GetAnimFrameRect takes the cell index modulo this for
        /// the column and divides by it for the row.
        /// </summary>
        private const int AnimNumFramesAcross = 4;
        private const int AnimNumFramesDown = 3;

        private Point imageDimensions;
        private Point frameDimensions;
        /// <summary>
        /// Step count within the current animation, reset to 0 by SetCurrentAnimation; Idle wraps
        /// it at 10, Wait compares it with waitFrames and Howl ends at 8.
        /// </summary>
        private int iCurrentAnimFrame;
        /// <summary>
        /// Sheet cell, 0 to 11, that is actually drawn; the tables in NextAnimFrame derive it from
        /// iCurrentAnimFrame.
        /// </summary>
        private int iCurrentAnimFrameRemapped;
        /// <summary>
        /// Ticks since the last step, compared with countPerAnimFrame at the start of Update.
        /// </summary>
        private int iCounter;
        private int countPerAnimFrame;
        /// <summary>
        /// Number of Wait steps before Howl starts, rerolled each time Wait is entered.
        /// </summary>
        private int waitFrames;
        /// <summary>
        /// Ticks since the current animation was set; Howl uses it to time the text change and the
        /// fade-in.
        /// </summary>
        private int stateCounter;

        private CyberBririniaAnimation currentAnim;
        /// <summary>
        /// Text opacity, kept within 0 to 1 after each Update and forced to 0 until haveBeenAsked
        /// is set.
        /// </summary>
        public float wisdomAlpha;
        public string wisdomOfBririnia;
        /// <summary>
        /// Set once a Howl's state counter passes 9; nothing here clears it, so the text can show
        /// from then on.
        /// </summary>
        private bool haveBeenAsked;

        public AnimateCyberBririnia()
        {
            int blockSize = 1024;
            imageDimensions = new Point(blockSize, blockSize);
            // Cells are 256 by 340, so four across fill the 1024 width and three down use 1020 of
            // the 1024 height.
            frameDimensions = new Point(256, 340);
            iCurrentAnimFrame = 0;
            iCurrentAnimFrameRemapped = 0;
            iCounter = 0;
            countPerAnimFrame = 3;
            currentAnim = CyberBririniaAnimation.Idle;
            waitFrames = 10;
            wisdomAlpha = 1f;
            stateCounter = 0;

            // This line is hidden until the first Howl, which picks a new one at tick 7 before any
            // fade-in.
            wisdomOfBririnia = WisdomOfBririnia.GetWisdomRandom();
            haveBeenAsked = false;
        }

        public void Update()
        {
            // The reset to 0 is followed at once by the increment to 1, so after the first step a
            // new step comes every third call.
            if (iCounter >= countPerAnimFrame)
            {
                NextAnimFrame();
                iCounter = 0;
            }

            iCounter++;

            if (currentAnim == CyberBririniaAnimation.Idle)
            {
                this.IncrementWisdomAlpha();
            }
            else if (this.currentAnim == CyberBririniaAnimation.Wait)
            {
                this.DecrementWisdomAlpha();
            }
            else if (this.currentAnim == CyberBririniaAnimation.Howl)
            {
                // The text is swapped at tick 7, while still at zero opacity, and fades in from
                // tick 10 at 0.15 per tick, reaching 1 after seven ticks.
                if (this.stateCounter == 7)
                {
                    this.wisdomOfBririnia = WisdomOfBririnia.GetWisdomRandom();
                }
                if (this.stateCounter > 9)
                {
                    this.IncrementWisdomAlpha();
                    haveBeenAsked = true;
                }
            }

            stateCounter++;

            // Clamping comes after the state changes, so a step of 0.15 can overshoot without
            // leaving the 0 to 1 range.
            if (wisdomAlpha < 0f)
                wisdomAlpha = 0f;

            if (wisdomAlpha > 1f)
                wisdomAlpha = 1f;


            // This runs last so it overrides the clamp and keeps the text hidden until the first
            // Howl.
            if(haveBeenAsked == false)
            {
                wisdomAlpha = 0f;
            }
        }

        private void Debug_ShowTextQuicker()
        {
            this.wisdomAlpha = 1f;
            this.wisdomOfBririnia = WisdomOfBririnia.GetWisdomRandom();
        }

        // ----------------------------------------------------------------
        #region SET ANIMATION STATE
        public void SetCurrentAnimation(CyberBririniaAnimation anim)
        {
            // Resets every counter, so the new animation starts at step 0 with a fresh tick count.
            this.currentAnim = anim;
            this.countPerAnimFrame = 3;
            this.iCounter = 0;
            this.iCurrentAnimFrame = 0;
            this.iCurrentAnimFrameRemapped = 0;
            this.stateCounter = 0;
                    
            // Howl and Wait both open on cell 7; Idle keeps cell 0 until its first step.
            if (anim == CyberBririniaAnimation.Howl)
            {
                this.iCurrentAnimFrameRemapped = 7;
            }
            else if (anim == CyberBririniaAnimation.Wait)
            {
                this.iCurrentAnimFrameRemapped = 7;
                // Wait length in steps; each step lasts three ticks.
                this.waitFrames = LanmeLin.GenerateRandom.Integer(4, 25);
            }
        }

        /// <summary>
        /// Advances the current animation's step and maps it to a sheet cell; Idle loops, while
        /// Wait and Howl hand over to the next animation through SetCurrentAnimation.
        /// </summary>
        private void NextAnimFrame()
        {
            if (this.currentAnim == CyberBririniaAnimation.Idle)
            {
                this.iCurrentAnimFrame++;
                if (this.iCurrentAnimFrame >= 10)
                {
                    this.iCurrentAnimFrame = 0;
                }
                this.iCurrentAnimFrameRemapped = this.iCurrentAnimFrame;
                // Idle steps 0 to 9 map to cells 1, 2, 3, 4, 5, 6, 5, 4, 3, 2, so the face swings
                // back and forth between cells 1 and 6.
                if (this.iCurrentAnimFrame == 0)
                {
                    this.iCurrentAnimFrameRemapped = 1;
                }
                else if (this.iCurrentAnimFrame == 1)
                {
                    this.iCurrentAnimFrameRemapped = 2;
                }
                else if (this.iCurrentAnimFrame == 2)
                {
                    this.iCurrentAnimFrameRemapped = 3;
                }
                else if (this.iCurrentAnimFrame == 3)
                {
                    this.iCurrentAnimFrameRemapped = 4;
                }
                else if (this.iCurrentAnimFrame == 4)
                {
                    this.iCurrentAnimFrameRemapped = 5;
                }
                else if (this.iCurrentAnimFrame == 5)
                {
                    this.iCurrentAnimFrameRemapped = 6;
                }
                else if (this.iCurrentAnimFrame == 6)
                {
                    this.iCurrentAnimFrameRemapped = 5;
                }
                else if (this.iCurrentAnimFrame == 7)
                {
                    this.iCurrentAnimFrameRemapped = 4;
                }
                else if (this.iCurrentAnimFrame == 8)
                {
                    this.iCurrentAnimFrameRemapped = 3;
                }
                else if (this.iCurrentAnimFrame == 9)
                {
                    this.iCurrentAnimFrameRemapped = 2;
                }
            }
            else if (this.currentAnim == CyberBririniaAnimation.Wait)
            {
                this.iCurrentAnimFrame++;
                // Switching to Howl resets iCurrentAnimFrame to 0, and 0 modulo 3 is 0, so the
                // lines below show cell 7 on this step.
                if (this.iCurrentAnimFrame >= this.waitFrames)
                {
                    this.SetCurrentAnimation(CyberBririniaAnimation.Howl);
                }
                this.iCurrentAnimFrameRemapped = 7;
                // Step numbers divisible by 3 show cell 7 and all others show cell 8; for example,
                // steps 1, 2 and 3 show 8, 8 and 7.
                if ((this.iCurrentAnimFrame % 3) > 0)
                {
                    this.iCurrentAnimFrameRemapped = 8;
                }
            }
            else if (this.currentAnim == CyberBririniaAnimation.Howl)
            {
                this.iCurrentAnimFrame++;
                // Reaching step 8 calls SetCurrentAnimation(Idle), which resets the step to 0, so
                // the chain below still picks cell 7 and Idle's own cells appear from its next
                // step.
                if (this.iCurrentAnimFrame >= 8)
                {
                    this.SetCurrentAnimation(CyberBririniaAnimation.Idle);
                }

                // Howl steps 1 to 7 show cells 9, 10, 11, 11, 11, 10 and 9, holding cell 11 for
                // three steps.
                if (this.iCurrentAnimFrame == 0)
                {
                    this.iCurrentAnimFrameRemapped = 7;
                }
                else if (this.iCurrentAnimFrame == 1)
                {
                    this.iCurrentAnimFrameRemapped = 9;
                }
                else if (this.iCurrentAnimFrame == 2)
                {
                    this.iCurrentAnimFrameRemapped = 10;
                }
                else if (this.iCurrentAnimFrame == 3)
                {
                    this.iCurrentAnimFrameRemapped = 11;
                }
                else if (this.iCurrentAnimFrame == 4)
                {
                    this.iCurrentAnimFrameRemapped = 11;
                }
                else if (this.iCurrentAnimFrame == 5)
                {
                    this.iCurrentAnimFrameRemapped = 11;
                }
                else if (this.iCurrentAnimFrame == 6)
                {
                    this.iCurrentAnimFrameRemapped = 10;
                }
                else if (this.iCurrentAnimFrame == 7)
                {
                    this.iCurrentAnimFrameRemapped = 9;
                }

                // The sound plays once per Howl, on the first step that shows cell 11.
                if(this.iCurrentAnimFrame == 3)
                {
                    AudioManager.PlaySound(SoundNames.DogAttack);
                }
            }

        }

        #endregion

        private void IncrementWisdomAlpha()
        {
            this.wisdomAlpha += 0.15f;
        }

        private void DecrementWisdomAlpha()
        {
            this.wisdomAlpha -= 0.15f;
        }

        /// <summary>
        /// Cell 9, for example, is column 1, row 2, which gives a 256 by 340 rectangle at (256,
        /// 680).
        /// </summary>
        public Rectangle GetAnimFrameRect()
        {
            int animFrame = this.iCurrentAnimFrameRemapped;
            int x = animFrame % AnimNumFramesAcross;
            int y = animFrame / AnimNumFramesAcross;

            return new Rectangle(frameDimensions.X*x, frameDimensions.Y*y, frameDimensions.X, frameDimensions.Y);
        }

        /// <summary>
        /// Only Idle responds, so calls during Wait or Howl do not restart the sequence.
        /// </summary>
        internal void ActivateBririniaResponse()
        {
            if (this.currentAnim == CyberBririniaAnimation.Idle)
            {
                SetCurrentAnimation(CyberBririniaAnimation.Wait);
            }
        }
    }
}
