/*
 * Runs one timed HUD message board that names a left-hand and a right-hand player by gamertag and
 * network id, with flags for join and leave notices. InitializeDeathMessage resets the board and
 * starts it. Update, called once per frame, counts the board down and slides it up toward its
 * target height. MoveUpTargetLocation raises that target and shortens the board's life, and
 * GetAlpha turns the frames elapsed so far into an opacity.
 */
using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
    public class UIHudInfoBoard
    {
        /// <summary>
        /// Countdown start in frames; GetAlpha gets the elapsed frames by subtracting the remaining
        /// countdown from this.
        /// </summary>
        private const int DeathTextLength = 150;
        private const int TransitionLength = 5;

        public bool isActive;
        int countdownToOff;
        public int boardIssueNumber;
        public Vector2 position;
        Vector2 targetPosition;
        int numReTargets;

        public string lhs_Gamertag;
        public int lhs_NetworkID;
        public string rhs_Gamertag;
        public int rhs_NetworkID;
        public bool isPlayerJoinedMessage;
        public bool isPlayerLeftMessage;


        public UIHudInfoBoard()
        {
            Clear();
        }

        public void Clear()
        {
            isActive = false;
            countdownToOff = 0;
            boardIssueNumber = 0;

            position = new Vector2();
            targetPosition = new Vector2();
            numReTargets = 0;
            lhs_Gamertag = " ";
            rhs_Gamertag = " ";
                        
            lhs_NetworkID = 0; // used to make a new, more exciting, message.
            rhs_NetworkID = 0; // used to make a new, more exciting, message.

            isPlayerJoinedMessage = false;
        }


        public void InitializeDeathMessage(
            string lhs_gamertag, int lhs_id,
            string rhs_gamertag, int rhs_id,
            int issue_number, bool is_player_joined_message, bool is_player_left_message)
        {
            Clear();

            this.isPlayerJoinedMessage = is_player_joined_message;
            this.isPlayerLeftMessage = is_player_left_message;
            lhs_Gamertag = lhs_gamertag;
            rhs_Gamertag = rhs_gamertag;

            lhs_NetworkID = lhs_id;
            rhs_NetworkID = rhs_id;

            isActive = true;
            countdownToOff = DeathTextLength;
            position = new Vector2(0, 0);
            targetPosition = position;

            boardIssueNumber = issue_number;
        }

        public float GetAlpha() {

            // Elapsed frames run from 0 just after InitializeDeathMessage up to 150 at expiry. The
            // helper is given the marks 1, 6, 145 and 150 along with that count.
            int framesActive = DeathTextLength - countdownToOff;
            float br = LanmeLin.GeneralMathsHelpers.MapTo_FadeIn_Hold_FadeOut(1, 1 + TransitionLength, DeathTextLength - TransitionLength, DeathTextLength, framesActive);

            return br;
        }


        public void MoveUpTargetLocation() {

            targetPosition.Y -= 30; // i.e. move it upwards a bit with a bit of animation.
                      
            // The first two calls only count. From the third call on, a board with more than 5
            // frames left is cut to 5, so it ends within about six more Update calls.
            if (numReTargets < 2) {
                ++numReTargets;
            } else {
                // if we're already updated twice, then tell the banner to finish pretty soon.
                if (countdownToOff > TransitionLength) {
                    countdownToOff = TransitionLength;
                }
            }
        }



        public void Update()
        {
            if (isActive == true) {

                if (countdownToOff > 0) {
                    countdownToOff--;

                    // Both positions start at 0, the target moves in steps of 30 and the position
                    // moves in steps of 5, so the position lands exactly on the target; one raise
                    // takes six frames.
                    if (position.Y > targetPosition.Y) {
                        position.Y -= 5;
                    }
                }
                else {
                    // This is reached only on the Update after the countdown hits 0, so the board
                    // stays active for one extra frame.
                    isActive = false;
                }
            }


        }



        public void Draw()
        {
            

        }



    }
}
