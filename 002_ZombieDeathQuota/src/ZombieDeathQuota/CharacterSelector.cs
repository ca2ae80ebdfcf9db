/*
 * Drives a four-character selection carousel for one of two player sides. A button press starts a
 * ten-frame quarter turn of a shared rotation. Update advances and wraps that rotation and the
 * idle animation timers, and the matrix and frame getters turn that state into each character's
 * placement and animation frame. Every move copies the chosen index into a static record for that
 * side, so a new selector and the online-match skin setup resume from the last pick until
 * ResetRecordedChoice restores 0 for side one and 1 for side two.
 */
using System;
using LanmeLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace ZombieDeathQuota
{
    public class CharacterSelector
    {
        /// <summary>
        /// Carousel angle in radians, kept between 0 and 2π by Update; each slot's own angle is
        /// this plus a multiple of SingleCharacter.
        /// </summary>
        float rotation;

        int iSelectedCharacter;

        /// <summary>
        /// Frames left in the current turn; while it is non-zero, further presses are refused.
        /// </summary>
        int countMove;
        float rotDir;
        /// <summary>
        /// Frames since the carousel came to rest; it is reset near the end of each turn and picks
        /// the idle and run frames.
        /// </summary>
        int currentSelectionCounter;

        int iRunAnim;
        int incrementAnimCounter;
        int incrementAnimEveryFrames;
        bool isPlayerTwoSide;

        /// <summary>
        /// Static, so each side's last choice outlives any single selector instance.
        /// </summary>
        static int iRecordSelectedCharacter_P1 = 0;
        static int iRecordSelectedCharacter_P2 = 1;

        public static void ResetRecordedChoice()
        {
            iRecordSelectedCharacter_P1 = 0;
            iRecordSelectedCharacter_P2 = 1;
        }

        public CharacterSelector( bool player_two_side)
        {
            iSelectedCharacter = 0;
            rotation = (0f);
            countMove = 0;
            rotDir = 1;
            currentSelectionCounter = 0;
            iRunAnim = 0;
            incrementAnimCounter = 0;
            incrementAnimEveryFrames = 3;
            isPlayerTwoSide = player_two_side;

            if ( player_two_side)
                SetCharacterAndRotation((CharacterSelectorNames)iRecordSelectedCharacter_P2);
            else
                SetCharacterAndRotation((CharacterSelectorNames)iRecordSelectedCharacter_P1);

        }

        /// <summary>
        /// Any value other than the four named characters leaves rotation and the index unchanged.
        /// </summary>
        public void SetCharacterAndRotation( CharacterSelectorNames character_name)
        {
            if ( character_name == CharacterSelectorNames.C1_Bryce)
            {
                rotation = (0f);
                iSelectedCharacter = 0;
            }

            if (character_name == CharacterSelectorNames.C2_Knox)
            {
                rotation = (4.7123885f);
                iSelectedCharacter = 1;
            }

            if (character_name == CharacterSelectorNames.C3_Calder)
            {
                rotation = (3.1415896f);
                iSelectedCharacter = 2;
            }

            if (character_name == CharacterSelectorNames.C4_Ozzie)
            {
                rotation = (1.5707946f);
                iSelectedCharacter = 3;
            }

        }

        int MoveCountdownAmount() { return 10; }

        const float SingleCharacter = (float)(Math.PI / 2.0);

        /// <summary>
        /// Trace for one press, with countMove at 10: each of the next ten calls adds rotDir times
        /// SingleCharacter/10, a full quarter turn. The ninth call leaves countMove at 1 and zeroes
        /// currentSelectionCounter. The tenth reaches 0, so the counter becomes 1 and the run
        /// animation starts ticking.
        /// </summary>
        public void Update()
        {
            if (countMove > 0)
            {
                float fInc = SingleCharacter / (float)MoveCountdownAmount();
                rotation += (rotDir * fInc);
            }

            countMove--;
            if (countMove < 0)
                countMove = 0;

            if (countMove == 1)
                currentSelectionCounter = 0;

            if (countMove == 0)
            {
                currentSelectionCounter++;

                UpdateRun();
            }

            // Wrapping by one full turn keeps the angle in range however many presses accumulate.
            if (rotation > 2f * (float)(Math.PI))
                rotation -= 2f * (float)(Math.PI);
            else if (rotation < 0f)
                rotation += 2f * (float)(Math.PI);

        }

        void Debug_writeValues()
        {
        }

        /// <summary>
        /// Turns the carousel in the negative direction and steps the index up, wrapping 3 to 0. It
        /// returns false while a turn is still running, so the caller can tell whether the press
        /// took effect.
        /// </summary>
        public bool PlayerPushed_Right()
        {
            if (countMove == 0)
            {
                countMove = MoveCountdownAmount();
                rotDir = -1;
                iSelectedCharacter++;
                if (iSelectedCharacter < 0) iSelectedCharacter = 3;
                if (iSelectedCharacter > 3) iSelectedCharacter = 0;

                SetRecordedChoices();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirror of PlayerPushed_Right: a positive turn, with the index stepping down and wrapping
        /// 0 to 3.
        /// </summary>
        public bool PlayerPushed_Left()
        {
            if (countMove == 0)
            {
                countMove = MoveCountdownAmount();
                rotDir = 1;
                iSelectedCharacter--;
                if (iSelectedCharacter < 0) iSelectedCharacter = 3;
                if (iSelectedCharacter > 3) iSelectedCharacter = 0;

                SetRecordedChoices();

                return true;
            }

            return false;
        }
        void SetRecordedChoices()
        {
            if (isPlayerTwoSide)
                iRecordSelectedCharacter_P2 = iSelectedCharacter;
            else
                iRecordSelectedCharacter_P1 = iSelectedCharacter;
        }

        /// <summary>
        /// character is a slot number, so slot 2 adds two quarter turns to the carousel angle. The
        /// model is then pushed 0.8 units along its rotated Backward axis, which puts the four
        /// slots on a ring around offset; the product rotates before it translates.
        /// </summary>
        internal Matrix GetCharacter_Matrix(float character, Vector3 offset)
        {
            float Ang90Deg = character * SingleCharacter;
            Matrix ans = Matrix.CreateRotationY(rotation + Ang90Deg);

            Matrix worldTranslation = Matrix.CreateTranslation(offset + ans.Backward * 0.8f);

            return ans * worldTranslation;
        }

        internal Matrix GetCharacter_Matrix_OnlineMultiplayer(Vector3 offset, float rot_offset)
        {
            // Scales, yaws by rot_offset, tilts 0.2 radians about X and then moves to offset,
            // without using the carousel state.
            Matrix ans = Matrix.CreateScale(0.32f) * Matrix.CreateRotationY(rot_offset) * Matrix.CreateRotationX(0.2f);

            Matrix worldTranslation = Matrix.CreateTranslation(offset);

            return ans * worldTranslation;
        }

        internal int GetCharacter_AnimFrame()
        {
            return GetCharacter_AnimFrame(iSelectedCharacter);
        }

        /// <summary>
        /// Integer division makes the thresholds 25, 12 and 18. At rest, the selected character
        /// idles for counter values 0–11, walks for 12–17, idles for 18–22 and walks for 23–24;
        /// from 25 it runs using iRunAnim. It walks during a turn, and every unselected character
        /// gets PLAYER_SINGLE.
        /// </summary>
        internal int GetCharacter_AnimFrame(int i)
        {
            if (i == iSelectedCharacter)
            {
                if (countMove != 0) return (int)(EnemyAnimFrames.PLAYER_WALK_0_1);

                if (currentSelectionCounter < 4 * 100 / 16)
                {
                    if (currentSelectionCounter < 2 * 100 / 16)
                        return (int)(EnemyAnimFrames.PLAYER_IDLE_LEFT);
                    else if (currentSelectionCounter < 3 * 100 / 16)
                        return (int)(EnemyAnimFrames.PLAYER_WALK_0_1);
                    else if (currentSelectionCounter < 23)
                        return (int)(EnemyAnimFrames.PLAYER_IDLE_LEFT);
                    else
                        return (int)(EnemyAnimFrames.PLAYER_WALK_0_1);
                }
                else
                    return (int)(EnemyAnimFrames.PLAYER_RUN_LEFT_0) + iRunAnim;
            }

            return (int)(EnemyAnimFrames.PLAYER_SINGLE);
        }

        /// <summary>
        /// For the first 100 rested frames, the run frame advances on every second call and after
        /// that on every call. iRunAnim wraps after 9, giving a ten-frame cycle, and neither
        /// counter resets when the selection changes.
        /// </summary>
        void UpdateRun()
        {
            if (currentSelectionCounter < 100)
                incrementAnimEveryFrames = 2;
            else
                incrementAnimEveryFrames = 1;

            if (incrementAnimCounter >= incrementAnimEveryFrames)
            {
                incrementAnimCounter = 0;
                iRunAnim++;
                if (iRunAnim > 9)
                    iRunAnim = 0;
            }

            incrementAnimCounter++;
        }

        /// <summary>
        /// Any value that does not match the first three names falls through to Ozzie.
        /// </summary>
        public string GetCurrentlySelectedCharacterName()
        {
            CharacterSelectorNames name = GetCurrentlySelectedCharacter();

            if (name == CharacterSelectorNames.C1_Bryce)
                return "Bryce";
            else if (name == CharacterSelectorNames.C2_Knox)
                return "Knox";
            else if (name == CharacterSelectorNames.C3_Calder)
                return "Calder";
            else
                return "Ozzie";
        }

        public CharacterSelectorNames GetCurrentlySelectedCharacter() { return (CharacterSelectorNames)iSelectedCharacter; }

        /// <summary>
        /// Scales a random pair from GenerateRandom.Float(-0.5, 0.5) by 1.5 × gitterfade, so a fade
        /// of zero gives no offset.
        /// </summary>
        public Vector2 GenerateMenuGitter(float gitterfade)
        {
            return new Vector2(GenerateRandom.Float(-0.5f, 0.5f), GenerateRandom.Float(-0.5f, 0.5f)) * (1.5f * gitterfade);
        }

        /// <summary>
        /// Allows skin choices to be saved across levels *without* saving skin choices for LevelSelect on LHS and RHS 
        /// </summary>
        public static void HACK_SetPlayerskinsForOnlineMatch()
        {
            // Reads the static records directly, so each side gets whatever it last picked in any
            // selector.
            World.delaPlayer1.SetPlayerSkin((CharacterSelectorNames)CharacterSelector.iRecordSelectedCharacter_P1);
            World.ericPlayer2.SetPlayerSkin((CharacterSelectorNames)CharacterSelector.iRecordSelectedCharacter_P2);
        }
    }

}
